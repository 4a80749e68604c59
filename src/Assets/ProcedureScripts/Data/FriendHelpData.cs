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
}

public enum FriendHelpType {
    None,
    Spin, //  spins
    Money, //Coin
    Minishield, //shield
    Repair, //repair
}
