/*
 * Holds one invite step parsed from JSON, with the invited friend resolved from its uid through
 * FriendMgr.
 */
using System;
using LitJson;

public class InviteStepData
{
    public int step;
    public string uid;
    public FriendData friendData;
    public bool hasGetReward;
    public RewardData reward;

    public InviteStepData(int index, JsonData json)
    {
        // Steps count from one, so index 0 gives step 1.
        step = index + 1;
        reward = new RewardData(JsonUtils.GetJson(json, "reward"));
        JsonData infoJson = JsonUtils.GetJson(json, "info");
        uid = JsonUtils.GetString(infoJson, "uid", String.Empty);
        // Only status 2 counts as claimed; a missing status reads as 0.
        hasGetReward = (2 == JsonUtils.GetInt(infoJson, "status", 0));
        SetupFriendData();
    }
    public bool HasInviteFriend()
    {
        return null != friendData;
    }

    public bool CanGetReward()
    {
        return (false == hasGetReward && HasInviteFriend()); 
    }

    public void SetupFriendData()
    {
        int uid;
        // A non-numeric uid leaves friendData unchanged, null after construction.
        if (int.TryParse(this.uid, out uid))
        {
            friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        }
    }
}
