/// <summary>
/// Share handler for the OlTimeShare type that sets picture name olTimeShare, then shares through
/// ShareSession or ShareLink.
/// </summary>
public class OlTimeShareShare : ShareBase
{
    public OlTimeShareShare(object obj) : base(TencentShareType.OlTimeShare, obj)
    {
        SetPicName("olTimeShare");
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
