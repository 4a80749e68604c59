/// <summary>
/// Numbers the login methods and maps each number back to a key string.
/// </summary>
public class LoginType
{
    /// <summary>
    /// None is -1, apart from Guest's 0; iOSGuestTencent is 10, so 5 to 9 have no entry.
    /// </summary>
    public const int None = -1;
    public const int Guest = 0;
    public const int Facebook = 1;
    public const int Line = 2;
    public const int QQ = 3;
    public const int WX = 4;
    public const int iOSGuestTencent = 10;

    public static string GetAbbreviationKeyInLanguage(int type)
    {
        switch (type)
        {
            case None:
                return "None";
            case Guest:
                return "Guest";
            case Facebook:
                return "Facebook";
            case Line:
                return "Line";
            case QQ:
                return "QQ";
            case WX:
                return "WX";
            case iOSGuestTencent:
                  return "iOSGuestTencent";
            // Any other number, such as 5, yields an empty string rather than an exception.
            default:
                return string.Empty;
        }
    }
}
