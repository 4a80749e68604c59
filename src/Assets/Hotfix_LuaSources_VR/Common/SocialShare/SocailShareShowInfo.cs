/// <summary>
/// Holds the id, title and share text that SocialShareMgr builds and passes to the share window.
/// </summary>
public class SocailShareShowInfo
{
    public string id;
    public string title;
    public string share;

    public SocailShareShowInfo(string id, string title, string share)
    {
        this.id = id;
        this.title = title;
        this.share = share;
    }
}
