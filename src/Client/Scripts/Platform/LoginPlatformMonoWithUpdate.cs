public abstract class LoginPlatformMonoWithUpdate : LoginPlatformMono
{
}
