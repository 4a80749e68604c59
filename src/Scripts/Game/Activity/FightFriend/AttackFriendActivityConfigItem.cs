/*
 * Holds one reward tier of the friend-attack activity: Param, which AttackFriendActivityMgr adds
 * into running totals against the cumulative attack count, the reward, and two flags for reached
 * and claimed. ParseData fills Param and Reward from one JSON entry. The flags start false and
 * change only through SetReachReward and SetGainReward, because every setter is private. Each
 * accessor and method runs its static XLua delegate instead of its own body when that delegate is
 * set. The constructor writes its defaults first and only then calls its delegate.
 */
using UnityEngine;

public class AttackFriendActivityConfigItem
{
    RewardData reward;
    bool reachReward;
    bool gainReward;
    int param;

    public RewardData Reward
    {
        get
        {
            if(__Hitfix0_get_Reward!= null) {
                return __Hitfix0_get_Reward(this);
            }
            return reward;
        }
        private set
        {if (__Hitfix0_set_Reward!= null) {
                 __Hitfix0_set_Reward(this,value);return;
             }
            reward = value;
        }
    }
    public bool ReachReward
    {
        get
        {
            if(__Hitfix0_get_ReachReward!= null) {
                return __Hitfix0_get_ReachReward(this);
            }
            return reachReward;
        }
        private set
        {if (__Hitfix0_set_ReachReward!= null) {
                 __Hitfix0_set_ReachReward(this,value);return;
             }
            reachReward = value;
        }
    }
    public bool GainReward
    {
        get
        {
            if(__Hitfix0_get_GainReward!= null) {
                return __Hitfix0_get_GainReward(this);
            }
            return gainReward;
        }
        private set
        {if (__Hitfix0_set_GainReward!= null) {
                 __Hitfix0_set_GainReward(this,value);return;
             }
            gainReward = value;
        }
    }
    public int Param
    {
        get
        {
            if(__Hitfix0_get_Param!= null) {
                return __Hitfix0_get_Param(this);
            }
            return param;
        }
        private set
        {if (__Hitfix0_set_Param!= null) {
                 __Hitfix0_set_Param(this,value);return;
             }
            param = value;
        }
    }

    public AttackFriendActivityConfigItem()
    {
        // The defaults go through the property setters, so a set XLua setter delegate also
        // receives these first writes.
        ReachReward = false;
        GainReward = false;
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    public void ParseData(LitJson.JsonData json)
    {
        if(__Hitfix0_ParseData!= null) {
             __Hitfix0_ParseData(this,json);return;
        }
        Param = JsonUtils.GetInt(json, "param");
        // Each call builds a new RewardData, replacing any reward parsed before.
        Reward = new RewardData(JsonUtils.GetJson(json, "reward"));
    }

    /// <summary>
    /// Called by the manager from the server's reached bits and from CompeletAttack.
    /// </summary>
    public void SetReachReward(bool isFinish)
    {
        if(__Hitfix0_SetReachReward!= null) {
             __Hitfix0_SetReachReward(this,isFinish);return;
        }
        ReachReward = isFinish;
    }

    /// <summary>
    /// Called by the manager from the server's claimed bits and after a successful claim.
    /// </summary>
    public void SetGainReward(bool isDone)
    {
        if(__Hitfix0_SetGainReward!= null) {
             __Hitfix0_SetGainReward(this,isDone);return;
        }
        GainReward = isDone;
    }

    /// <summary>
    /// Static, so every instance shares each delegate; a null field means the C# body runs.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate72 __Hitfix0_get_Reward;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_Reward;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_ReachReward;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_ReachReward;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_GainReward;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_GainReward;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_Param;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_Param;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseData;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_SetReachReward;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_SetGainReward;
}
