/// <summary>
/// Options carried from the caller into the fun-prop popups: buyButNotUse routes to purchase
/// without use, and isHeightenMask darkens the popup mask. ProtectPropUseParam adds the protect
/// target and flags, and it always passes false and true to the base.
/// </summary>
public class FunPropUseParam {
    public bool buyButNotUse;
    public bool isHeightenMask;

    public FunPropUseParam (bool justBuy, bool heightenMask) {
        buyButNotUse = justBuy;
        isHeightenMask = heightenMask;
    }
}

public class ProtectPropUseParam : FunPropUseParam {
    public int friendUid;
    public FriendProtectPropStatus friendStatus;
    public bool isTargetIslandEmpty;
    public bool reachTimesLimit;

    public ProtectPropUseParam (int uid, FriendProtectPropStatus status, bool targetEmpty, bool timesLimit) : base(false, true) {
        friendUid = uid;
        friendStatus = status;
        isTargetIslandEmpty = targetEmpty;
        reachTimesLimit = timesLimit;
    }
}
