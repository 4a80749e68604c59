/*
 * Parses friend-help info on top of the shared interaction data: the help type, a limit code and
 * the raw reward JSON under "data". A positive limit code marks help as blocked, skips friend
 * setup for the random target and island, and maps to a failure type and a localized message.
 * SortFriendList orders friends with a weighted comparison.
 */
using LitJson;

public class FriendHelpInfoData : InteractInfoDataBase
{
    public FriendHelpType Type;

    int _limitType;
    public JsonData rewardJson;

    public FriendHelpInfoData(JsonData json) : base(json)
    {

        Type = (FriendHelpType)JsonUtils.GetInt(json, "type", 0);
        _limitType = JsonUtils.GetInt(json, "limitType", 0);
        StoreRewardInfo(json);

        for (int i = 0; i < friendList.Count; i++)
        {
            friendList[i].SetType(7);
        }

        if (IsLimit) return;
        randomTargetData.SetupFriendData();
        randomIslandData.SetupFriendData();
    }

    public void SortFriendList()
    {
        friendList.Sort(CompareBuilding);
        
    }

    static int CompareBuilding(AttackTargetData a,AttackTargetData b)
    {
        // The weights are 4 for being helpable, 2 for a higher helpMeType and 1 for FBandTencent;
        // a negative sum puts a first. Example: b helpable (+4) while a has the higher helpMeType
        // (-2) and is FBandTencent (-1) gives +1, so b still sorts first.
        int result = 0;
        //判断是否可以帮助
        if (MonoSingleton<FriendHelpMgr>.Instance.CanHelp(a))
        {
            result -= 4;
        }
        if (MonoSingleton<FriendHelpMgr>.Instance.CanHelp(b))
        {
            result += 4;
        }

        //根据复原状态排序

        if (a.helpMeType > b.helpMeType)
        {
            result -= 2;

        }
        else if (a.helpMeType < b.helpMeType)
        {
            result += 2;
            
        }

        var af = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(a.uid);
        var bf = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(b.uid);
        if (af.IsType(FriendType.FBandTencent))
            result--;
        if (bf.IsType(FriendType.FBandTencent))
            result++;
     
        

        return result;


    }

    public FriendHelpFailType GetLimitType()
    {
        // Codes 2 and 4 share one failure type, as do 3 and 5; 0 and unknown codes fall through to
        // Nofriend.
        switch (_limitType)
        {
            case 1: return FriendHelpFailType.Nofriend;
            case 2: return FriendHelpFailType.NobuildingFix;
            case 3: return FriendHelpFailType.HelpLimit;
            case 4: return FriendHelpFailType.NobuildingFix;
            case 5: return FriendHelpFailType.HelpLimit;

        }
        return FriendHelpFailType.Nofriend;
    }

    public bool IsLimit => _limitType > 0;

    public string GetFailMsg()
    {
        string str = "WheelHelp.limitType.";

        return Language.GetText(str + (int)GetLimitType(), true);
    }

    void StoreRewardInfo(JsonData json)
    {
        rewardJson = JsonUtils.GetJson(json, "data");
    }
}
