/// <summary>
/// Share handler for the AngryBird type: Tencent sharing uses ShareSession and Facebook sharing
/// uses ShareLink.
/// </summary>
public class AngryBirdShare : ShareBase
{
    public AngryBirdShare(object obj) : base(TencentShareType.AngryBird, obj)
    {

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
