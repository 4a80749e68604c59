/*
 * Tracks the friend-attack activity: a set of reward tiers keyed 0 to n-1, the cumulative attack
 * count, and which tiers are reached or claimed. RequestData starts a coroutine that posts to
 * "action/detail/", parses the tiers and then the player's state, recomputes the current tier
 * index and raises "AttackFriendActionDetailUpdate". CompeletAttack raises the count locally and
 * marks tiers reached. GetReward posts to "action/reward/" for the first unclaimed tier, shows the
 * reward, marks it claimed and fetches details again. Both network paths are skipped while a guide
 * runs, and most members hand control to an XLua delegate when one is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class AttackFriendActivityMgr : CSharpSingleton<AttackFriendActivityMgr>
{
    /// <summary>
    /// Cumulative count from the server's "CumuFit", raised locally by CompeletAttack until the
    /// next fetch replaces it.
    /// </summary>
    int _cumuFitCount;
    /// <summary>
    /// Index of the first unclaimed tier, starting at 0. It is set after each detail fetch and
    /// after each claim, and it bounds the sum in GetCurrentIndexNeedTotalFitCount.
    /// </summary>
    int _currentFinisIndex;
    public int CumuFitCount {
        get
        {
            if(__Hitfix0_get_CumuFitCount!= null) {
                return __Hitfix0_get_CumuFitCount(this);
            }
            return this._cumuFitCount;
        }
    }
    /// <summary>
    /// Keys are the array positions 0 to Count-1, which lets the loops read _configData[i]
    /// directly.
    /// </summary>
    Dictionary<int, AttackFriendActivityConfigItem> _configData;
    ActivityDataFightFriend _activityData;

    public AttackFriendActivityMgr ()
    {
        _configData = new Dictionary<int, AttackFriendActivityConfigItem>();
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    void ParseData (LitJson.JsonData json)
    {
        if(__Hitfix0_ParseData!= null) {
             __Hitfix0_ParseData(this,json);return;
        }
        // Tiers must be parsed first, because SetFinish and SetDone loop over _configData.Count.
        ParseConfigData(json);
        ParseCurrentData(json);
    }

    void ParseConfigData (LitJson.JsonData json)
    {
        if(__Hitfix0_ParseConfigData!= null) {
             __Hitfix0_ParseConfigData(this,json);return;
        }
        // Clearing first lets a new fetch replace the tiers; without it, Add with an existing key
        // i would throw.
        _configData.Clear();
        LitJson.JsonData[] jsonArr = JsonUtils.GetArray(json, "config");
        for (int i = 0; i < jsonArr.Length; i++) {
            AttackFriendActivityConfigItem cfgData = new AttackFriendActivityConfigItem();
            cfgData.ParseData(jsonArr[i]);
            _configData.Add(i, cfgData);
        }
    }

    void ParseCurrentData(LitJson.JsonData json)
    {
        if(__Hitfix0_ParseCurrentData!= null) {
             __Hitfix0_ParseCurrentData(this,json);return;
        }
        LitJson.JsonData dbJson = JsonUtils.GetJson(json, "db");
        _cumuFitCount = JsonUtils.GetInt(dbJson, "CumuFit");
        // "bitDone" sets each tier's reached flag and "bitecv" sets its claimed flag.
        SetFinish(JsonUtils.GetInt(dbJson, "bitDone"));
        SetDone(JsonUtils.GetInt(dbJson, "bitecv"));
    }

    void SetFinish(int bit)
    {
        if(__Hitfix0_SetFinish!= null) {
             __Hitfix0_SetFinish(this,bit);return;
        }
        var length = _configData.Count;
        // Convert.ToString(bit, 2) gives binary text without leading zeros, for example 5 becomes
        // "101". Which character belongs to tier i is decided by Utils.GetBitValue.
        var bitArr = Convert.ToString(bit, 2).ToCharArray();
        for (var i = 0; i < length; i ++) {
            _configData[i].SetReachReward(Utils.GetBitValue(bitArr, i) == "1");
        }
    }

    void SetDone(int bit)
    {
        if(__Hitfix0_SetDone!= null) {
             __Hitfix0_SetDone(this,bit);return;
        }
        var length = _configData.Count;
        var bitArr = Convert.ToString(bit, 2).ToCharArray();
        for (var i = 0; i < length; i ++) {
            _configData[i].SetGainReward(Utils.GetBitValue(bitArr, i) == "1");
        }
    }

    /// <summary>
    /// Returns the first tier whose reward is not claimed. It returns 0 when there are no tiers or
    /// every tier is claimed.
    /// </summary>
    int GetCurrentFitIndex()
    {
        if(__Hitfix0_GetCurrentFitIndex!= null) {
            return __Hitfix0_GetCurrentFitIndex(this);
        }
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            if (!cfgData.GainReward) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Adds Param for tiers 0 through _currentFinisIndex, giving the cumulative count that
    /// completes the current tier. Example: Params 10, 20, 30 with index 1 give 30.
    /// </summary>
    public int GetCurrentIndexNeedTotalFitCount()
    {
        if(__Hitfix0_GetCurrentIndexNeedTotalFitCount!= null) {
            return __Hitfix0_GetCurrentIndexNeedTotalFitCount(this);
        }
        int self = 0;
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            if (i <= _currentFinisIndex) {
                self = self + cfgData.Param;
            }
        }
        return self;
    }

    /// <summary>
    /// Example: with a target of 30, a count of 29 gives true and a count of 30 gives false. With
    /// no tiers it is always false.
    /// </summary>
    public bool CanAttackFriend()
    {
        if(__Hitfix0_CanAttackFriend!= null) {
            return __Hitfix0_CanAttackFriend(this);
        }
        return _configData.Count > 0 && _cumuFitCount < GetCurrentIndexNeedTotalFitCount();    
    }

    /// <summary>
    /// Walks a running total of Param. A tier qualifies when that total is within the count and the
    /// tier is reached but not claimed. Example: Params 10, 20 with count 15 give totals 10 and 30,
    /// so only tier 0 can qualify.
    /// </summary>
    bool CanReward()
    {
        if(__Hitfix0_CanReward!= null) {
            return __Hitfix0_CanReward(this);
        }
        int self = 0;
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            self += cfgData.Param;
            if (self <= _cumuFitCount) {
                if (cfgData.ReachReward && !cfgData.GainReward) {
                    return true;
                }
            }
        }
        return false;
    }

    public void CompeletAttack(int multiple)
    {
        if(__Hitfix0_CompeletAttack!= null) {
             __Hitfix0_CompeletAttack(this,multiple);return;
        }
        _cumuFitCount += multiple;
        int self = 0;
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            // Same test as self + Param <= count. Example: Params 10, 20 with count 25: tier 0
            // passes (10 <= 25), tier 1 fails (20 > 15). Flags are only ever set, never cleared
            // here.
            if (cfgData.Param <= (_cumuFitCount - self)) {
                cfgData.SetReachReward(true);
            }
            self += cfgData.Param;
        }
    }

    public AttackFriendActivityConfigItem GetCurrentAttackFriendItem()
    {
        if(__Hitfix0_GetCurrentAttackFriendItem!= null) {
            return __Hitfix0_GetCurrentAttackFriendItem(this);
        }
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            if (!cfgData.GainReward) {
                return cfgData;
            }
        }
        // When there are no tiers or all are claimed, returns a new unparsed item with Param 0 and
        // no Reward instead of null. GetCumuAttackRewardRoutine treats Param 0 as nothing to
        // claim.
        return new AttackFriendActivityConfigItem();
    }
    
    #region NetWork

    public void RequestData ()
    {
        if(__Hitfix0_RequestData!= null) {
             __Hitfix0_RequestData(this);return;
        }
        if (!GuideMgr.Instance.IsGuideing) {
            CoroutineProxy.Start(RequestActionDetailData());
        }
    }
    
    /// <summary>
    /// The enumerator lives in a separate method because an iterator cannot also contain the plain
    /// return that hands control to the delegate.
    /// </summary>
    IEnumerator RequestActionDetailData ()
    {
        if(__Hitfix0_RequestActionDetailData!= null) {
            return  __Hitfix0_RequestActionDetailData(this);
        }
        return RequestActionDetailDataRoutine();
    }

    IEnumerator RequestActionDetailDataRoutine ()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "fightFriend");
        HTTPOperation operation = HTTP.Submit("action/detail/", form, false);
        yield return operation;

        var json = operation.GetJsonData();
        // A nonzero ret ends the coroutine without changing local state or raising the event.
        if (JsonUtils.GetRequestRet(json) != 0) {
            yield break;
        }
        ParseData(JsonUtils.GetJson(json, "data"));
        // Recomputed after parsing so the tier target reflects the newly parsed claimed flags.
        _currentFinisIndex = GetCurrentFitIndex();
        EventCenter.Invoke("AttackFriendActionDetailUpdate", null);
    }

    public void GetReward()
    {
        if(__Hitfix0_GetReward!= null) {
             __Hitfix0_GetReward(this);return;
        }
        // Requests a claim only when some reached, unclaimed tier is within the count.
        if (CanReward() && !GuideMgr.Instance.IsGuideing) {
            CoroutineProxy.Start(GetCumuAttackReward());
        }
    }

    /// <summary>
    /// Marks claimed every tier whose Param equals the claimed item's Param, so tiers that share a
    /// Param are marked together. The current index is then recomputed.
    /// </summary>
    void UpdateRewardFinish(AttackFriendActivityConfigItem configItem)
    {
        if(__Hitfix0_UpdateRewardFinish!= null) {
             __Hitfix0_UpdateRewardFinish(this,configItem);return;
        }
        for (var i = 0; i < _configData.Count; i ++) {
            AttackFriendActivityConfigItem cfgData = _configData[i];
            if (configItem.Param == cfgData.Param) {
                if (!cfgData.GainReward) {
                    cfgData.SetGainReward(true);
                }
            }
        }
        _currentFinisIndex = GetCurrentFitIndex();
    }

    IEnumerator GetCumuAttackReward()
    {
        if(__Hitfix0_GetCumuAttackReward!= null) {
            return  __Hitfix0_GetCumuAttackReward(this);
        }
        return GetCumuAttackRewardRoutine();
    }

    IEnumerator GetCumuAttackRewardRoutine()
    {
        AttackFriendActivityConfigItem configItem = GetCurrentAttackFriendItem();
        // Param 0 means the placeholder item, so no request is sent and no detail fetch follows.
        if (configItem.Param != 0) {
            WWWForm form = new WWWForm();
            form.AddField("id", "fightFriend");
            // The server index is one-based: tier 0 is sent as Index 1.
            form.AddField("Index", GetCurrentFitIndex() + 1);
            HTTPOperation operation = HTTP.Submit("action/reward/", form, true);
            yield return operation;

            LitJson.JsonData json = operation.GetJsonData();
            if (JsonUtils.GetRequestRet(json) == 0) {
                LitJson.JsonData retJson = JsonUtils.GetJson(json, "data");
                if (retJson != null) {
                    MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(retJson).MultipleWithBox(string.Empty, "box3").Display();
                }
                // The claim is recorded on success even when no "data" was returned to display.
                UpdateRewardFinish(configItem);
            }
            // Runs whether or not the claim succeeded, to bring the count and flags back in line
            // with the server.
            yield return RequestActionDetailData();
        }
    }

    #endregion

    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_CumuFitCount;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseData;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseConfigData;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseCurrentData;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_SetFinish;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_SetDone;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_GetCurrentFitIndex;
    private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_GetCurrentIndexNeedTotalFitCount;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_CanAttackFriend;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_CanReward;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_CompeletAttack;
    private static XLua.__Gen_Hotfix_Delegate199 __Hitfix0_GetCurrentAttackFriendItem;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_RequestData;
    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_RequestActionDetailData;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_GetReward;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateRewardFinish;
    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_GetCumuAttackReward;
}
