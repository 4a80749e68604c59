/// <summary>
/// Share handler for the DungeonShare type: Tencent sharing uses ShareSession and Facebook sharing
/// uses ShareLink.
/// </summary>
public class DungeonShareShare : ShareBase
{
    public DungeonShareShare(object obj) : base(TencentShareType.DungeonShare, obj)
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
