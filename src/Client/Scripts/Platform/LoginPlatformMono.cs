public abstract class LoginPlatformMono : LoginPlatformBase
{
}
