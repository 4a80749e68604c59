/// <summary>
/// Asset paths that UnionCompetitionModule loads and instantiates for the scene and the main UI.
/// </summary>
public class UnionCompetitionConstDefine
{
    public const string SceneAssetPath = "UnionCompetition/UnionCompetition";
    public const string MainUIAssetPath = "UnionCompetition/UIUnionCompetition";
}
