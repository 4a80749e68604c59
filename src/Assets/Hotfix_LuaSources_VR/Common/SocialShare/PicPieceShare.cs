/// <summary>
/// Share handler for the PicPiece type: Tencent sharing uses ShareSession and Facebook sharing uses
/// ShareLink.
/// </summary>
public class PicPieceShare : ShareBase
{
    public PicPieceShare(object obj) : base(TencentShareType.PicPiece, obj)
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
