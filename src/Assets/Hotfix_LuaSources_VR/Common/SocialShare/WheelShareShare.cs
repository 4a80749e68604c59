/// <summary>
/// Wheel share handler with picture name common, sharing through ShareSession for Tencent and
/// ShareLink for Facebook.
/// </summary>
public class WheelShareShare : ShareBase
{
    public WheelShareShare(object obj) : base(TencentShareType.WheelShare, obj)
    {
        SetPicName("common");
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
