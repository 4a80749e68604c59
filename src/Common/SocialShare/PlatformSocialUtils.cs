/// <summary>
/// Installation check that returns false on every call, whatever is installed.
/// </summary>
public class PlatformSocialUtils
{
    public static bool IsQQorWXInstalled()
    {
        return false;
    }
}
