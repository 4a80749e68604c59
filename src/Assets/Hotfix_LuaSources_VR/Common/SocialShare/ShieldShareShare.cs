/// <summary>
/// Shield share handler with picture name attackShare, the same string as its config id, sharing
/// through ShareSession or ShareLink.
/// </summary>
public class ShieldShareShare : ShareBase
{
    public ShieldShareShare(object obj) : base(TencentShareType.ShieldShare, obj)
    {
        SetPicName("attackShare");
    }

    public override void ShareToTencent()
    {
        ShareSession();
    }

    public override void ShareToFacebook()
    {
        ShareLink();
    }
}
