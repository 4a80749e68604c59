/// <summary>
/// Event keys for EventCenter within the union competition. Each value is the class name plus the
/// field name, so keys stay unique as long as field names differ. UnionCompetitionModule registers
/// listeners for most of them. It casts CaptainCommand and MemberOperation arguments through int to
/// their enums and ignores the value 0.
/// </summary>
public class UnionCompetitionInnerEvents
{
    /// <summary>
    /// The module opens the settlement window and passes the event argument through unchanged as
    /// window data.
    /// </summary>
    public static string WantShowSettlement = "UnionCompetitionInnerEvents.WantShowSettlement";

    /// <summary>
    /// The module opens the ranking window and passes the event argument through unchanged as
    /// window data.
    /// </summary>
    public static string WantShowRanking = "UnionCompetitionInnerEvents.WantShowRanking";

    // args: null
    public static string WantShowMiniMapPanel = "UnionCompetitionInnerEvents.WantShowMiniMapPanel";

    // args: null
    public static string WantTakeCompetitionReward = "UnionCompetitionInnerEvents.WantTakeCompetitionReward";

    // args: null
    public static string WantExit = "UnionCompetitionInnerEvents.WantExit";

    // args: null
    public static string PrepareToExit = "UnionCompetitionInnerEvents.PrepareToExit";

    // args: pb.EnumUnionCompetitionCaptainCommand
    public static string CaptainCommand = "UnionCompetitionInnerEvents.CaptainCommand";

    // args: pb.EnumUnionCompetitionMemberOperation
    public static string MemberOperation = "UnionCompetitionInnerEvents.MemberOperation";

    // args: null
    public static string MemberWantSwitchSide = "UnionCompetitionInnerEvents.MemberWantSwitchSide";

    public static string MemberOperationResulted = "UnionCompetitionInnerEvents.MemberOperationResulted";

    public static string MemberOperationRecvErrorCode = "UnionCompetitionInnerEvents.MemberOperationRecvErrorCode";

    public static string TimerAnimationCountDown = "UnionCompetitionInnerEvents.TimerAnimationCountDown";

    public static string TimerAnimationCountDownWithoutSound = "UnionCompetitionInnerEvents.TimerAnimationCountDownWithoutSound";

    public static string NetworkBuzyStateChanged = "UnionCompetitionInnerEvents.NetworkBuzyStateChanged";

    public static string SuggestReenterOnNetworkInterrupted = "UnionCompetitionInnerEvents.SuggestReenterOnNetworkInterrupted";

    // args: null
    public static string WantShowHelp = "UnionCompetitionInnerEvents.WantShowHelp";
}
