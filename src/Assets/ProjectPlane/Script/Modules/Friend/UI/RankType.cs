/// <summary>
/// Holds one rank type constant, TrophyRankWithLevel, whose value is 6.
/// </summary>
public class RankType
{
    public const int TrophyRankWithLevel = 6;
}
