public static class PlatformUtil
{
    public static bool NeedHideWXLoginButton()
    {
        return Utils.IsIPhone() && !Utils.IsAppInstalled("weixin");
    }
}
