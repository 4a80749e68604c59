/// <summary>
/// Share ids used as config keys and as the type sent in reward requests; ShieldShare's id is
/// attackShare.
/// </summary>
public class SocailShareType
{
    public const string PicPiece = "picShare";
    public const string OlTime = "olTimeShare";
    public const string AngryBird = "slingshotShare";
    public const string DungeonShare = "dungeonShare";
    public const string StealShare = "stealShare";
    public const string ShieldShare = "attackShare";
}
