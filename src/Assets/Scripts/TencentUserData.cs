/// <summary>
/// Plain holder for two strings, OpenID and AccessTokenRealTime, with no behaviour.
/// </summary>
public class TencentUserData
{
    public string OpenID;
    public string AccessTokenRealTime;
}
