/// <summary>
/// Names quiet-message kinds as string constants, most matching their constant names, with three
/// Crony entries at the end.
/// </summary>
public class QuietMessageType
{
    public const string Attack = "Attack";
    public const string WantedJoin = "WantedJoin";
    public const string WantedSend = "WantedSend";
    public const string AngryBird = "AngryBird";
    public const string Steal = "Steal";
    public const string BossDefeat = "BossDefeat";
    public const string BossInvite = "BossInvite";
    public const string PuzzleGive = "PuzzleGive";
    /// <summary>
    /// The value is "sendHeart", while FeedType.SpinSent is "SpinSent", so the two classes use
    /// different strings for these similarly named entries.
    /// </summary>
    public const string SpinSent = "sendHeart";
    /// <summary>
    /// The value is lower-case "recall", the same string as FeedType.ReCall.
    /// </summary>
    public const string ReCall = "recall";
    public const string Capitulate = "Capitulate";
    public const string PuzzleExchange = "PuzzleExchange";
    public const string AngryBirdExchange = "AngryBirdExchange";
    public const string Protect = "Protect";
    public const string EmptyIsland = "EmptyIsland";
    public const string BoomAskHelp = "BoomAskHelp";

    public const string CronyNormal = "CronyNormal";
    public const string CronyDungeon = "CronyDungeon";
    public const string CronyAngryBird = "CronyAngryBird";
}
