/// <summary>
/// Friend help enums with aliases. NofriendPlay and UnknownType equal None, and ZeroCard through
/// ThirdCard equal Spin, Money, Minishield and Repair, values 1 to 4.
/// </summary>
public enum FriendHelpActionStage {
    none,
    show,
    rotate,
    prepareToFly,
    flyToIsland,
    readyToUse,
    use,
    usePause,
    useUnpause,
}

public enum FriendHelpFailType {
    None,
    Nofriend,
    NobuildingFix,
    HelpLimit,
    NofriendPlay = None,
}

public enum FriendHelpType {
    None,
    Spin, //  spins
    Money, //Coin
    Minishield, //shield
    Repair, //repair
    UnknownType = None,
    ZeroCard = Spin,
    FirstCard = Money,
    SecondCard = Minishield,
    ThirdCard = Repair,
}
