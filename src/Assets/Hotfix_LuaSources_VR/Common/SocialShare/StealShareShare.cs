/// <summary>
/// Steal share handler with picture name stealShare, sharing through ShareSession for Tencent and
/// ShareLink for Facebook.
/// </summary>
public class StealShareShare : ShareBase
{
    public StealShareShare(object obj) : base(TencentShareType.StealShare, obj)
    {
        SetPicName("stealShare");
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
