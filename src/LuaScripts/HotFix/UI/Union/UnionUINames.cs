/// <summary>
/// Holds resource paths for union panels as public static strings, which are shared mutable fields
/// rather than constants. Most paths sit under Union/, while the unlock panel sits under Unlock/.
/// </summary>
public class UnionUIName
{
    public static string UnionInfoPanel = "Union/UI_UnionInfoPanel";

    public static string UnionUnlockPanel = "Unlock/UI_UnionUnlockPanel";

    public static string UnionMainPanel = "Union/UI_UnionPanel";

    public static string UnionCreatePanel = "Union/UI_UnionCreatePanel";

    public static string UnionFlagPanel = "Union/UI_UnionFlagPanel";

    public static string UnionRankPanel = "Union/UI_UnionRankPanel";

    public static string UnionMemberHandlePanel = "Union/UI_UnionMemberHandlePanel";

    public static string UnionMemberInfoPanel = "Union/UI_UnionMemberInfoPanel";

    public static string UnionMessagePanel = "Union/UI_UnionMessagePanel";

    public static string UnionRankHelpPanel = "Union/UI_UnionRankHelpPanel";

    public static string UnionBackReward = "Union/UnionBackRewardPanel";
}
