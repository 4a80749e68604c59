/// <summary>
/// Exposes three integer constants, each copied from a LoginType value.
/// </summary>
public static class BasicLoginTypes
{
    public const int QQ = LoginType.QQ;
    public const int QQWallet = LoginType.WX;
    public const int YeahiWallet = LoginType.iOSGuestTencent;
}
