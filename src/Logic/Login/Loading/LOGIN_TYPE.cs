/// <summary>
/// Aliases for the QQ and WX login codes, equal to their LoginType values.
/// </summary>
public static class LOGIN_TYPE
{
    public const int QQ = LoginType.QQ;
    public const int WX = LoginType.WX;
}
