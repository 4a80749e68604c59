public class LoginPlatformMonoStubWithUpdate : LoginPlatformMonoStub
{
    public delegate void UpdateCallback();
}
