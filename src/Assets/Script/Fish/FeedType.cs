/// <summary>
/// Names the kinds of feed entries as string constants. Most values are lower camel case, and
/// several do not match their constant names.
/// </summary>
public class FeedType
{
    public const string Common = "common";
    public const string Steal = "steal";
    public const string Attack = "attack";
    public const string Defensed = "defensed";
    public const string Damaged = "damaged";
    public const string Destroyed = "destroyed";
    public const string Wanted = "wanted";
    public const string WantedIn = "wantedIn";
    /// <summary>
    /// The value is "wantedShare", not "wantedAttack".
    /// </summary>
    public const string WantedAttack = "wantedShare";
    public const string ExceedFriend = "exceedFriend";
    public const string olTime = "olTime";
    /// <summary>
    /// SpinSent and PuzzleSent keep a capital first letter, unlike most values here.
    /// </summary>
    public const string SpinSent = "SpinSent";
    public const string ReCall = "recall";
    public const string PuzzleSent = "PuzzleSent";
    public const string DungeonInvite = "dungeonInvite";
    public const string DungeonDefeat = "dungeonDefeat";
    public const string MercyAttack = "mercyAttack";
    public const string Mercy = "mercy";
    public const string Police = "police";
    public const string Protect = "protect";
    public const string FindIsland = "findIsland";
    public const string BeyondFriend = "beyondFriend";
    public const string AngryBird = "angryBird";
    /// <summary>
    /// The value is spelled "caoutulate"; a match must use this exact string, not the constant
    /// name.
    /// </summary>
    public const string Capitulate = "caoutulate";
    public const string PuzzleExchange = "puzzleExchange";
    public const string AngryBirdExchange = "angryBirdExchange";
    public const string EmptyIsland = "emptyIsland";
    public const string BoomAskHelp = "boomAskHelp";
}
