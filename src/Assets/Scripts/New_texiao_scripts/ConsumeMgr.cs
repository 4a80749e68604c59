/*
 * Holds client state for a consumption lottery activity: diamond prices per draw count, rare
 * rewards, cumulative reward tiers, the player's accumulated draw count and two bitmasks.
 * RequestData fills this state from the server and sets IsDataBack, so the query members return
 * empty defaults until that response arrives. RequestLottery and RequestCumulationRewards post
 * actions and, on success, update the count and bits locally. They also apply rewards through
 * RewardMgr and raise "ClaimConsumeCumulationReward" so listeners can refresh. Both keep a loading
 * state active until their request completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class ConsumeMgr : CSharpSingleton<ConsumeMgr>
{
    private Dictionary<int, int> _consumePrice;
    private RewardData _rareRewards;
    private List<ConsumeCumulationReward> _cumulationRewards;

    /// <summary>
    /// Bit 0x1 means at least one draw, 0x2 means ten or more accumulated draws, and 0x4 is read by
    /// HasGotPowPic.
    /// </summary>
    private int _weeklyAchievementBit;
    /// <summary>
    /// Bit n is tested by IsClaimed(n) for cumulative tier n.
    /// </summary>
    private int _claimedBit;

    public ConsumeMgr()
    {
        _consumePrice = new Dictionary<int, int>();
        _rareRewards = new RewardData();
        _cumulationRewards = new List<ConsumeCumulationReward>();
        EventCenter.AddListener<object>("Logout", OnLogout);
        IsDataBack = false;
    }

    private bool _isDataBack;
    public bool IsDataBack
    {
        get { return _isDataBack; }
        private set { _isDataBack = value; }
    }

    private string _activityDate;
    public string ActivityDate
    {
        get { return _activityDate; }
        private set { _activityDate = value; }
    }

    /// <summary>
    /// A draw count with no configured price returns 0.
    /// </summary>
    public int GetConsumePrice(int times)
    {
        if (!_consumePrice.ContainsKey(times))
            return 0;
        return _consumePrice[times];
    }

    public int RareRewardsCount
    {
        get { return _rareRewards.RewardCount; }
    }

    public RewardDetailData GetRareReward(int index)
    {
        return _rareRewards.GetRewardByIndex(index);
    }

    public int CumulationRewardsCount
    {
        get { return _cumulationRewards.Count; }
    }

    public ConsumeCumulationReward GetCumulationReward(int index)
    {
        // Out-of-range indexes get a fresh empty tier instead of throwing, so callers need not
        // bounds-check.
        if (index < 0 || index >= _cumulationRewards.Count)
            return new ConsumeCumulationReward();
        return _cumulationRewards[index];
    }

    private int _cumulationTimes;
    public int CumulationTimes
    {
        get { return _cumulationTimes; }
        private set { _cumulationTimes = value; }
    }

    public bool HasLottery1
    {
        get { return (_weeklyAchievementBit & 0x1) > 0; }
    }

    public bool HasLottery10
    {
        get { return (_weeklyAchievementBit & 0x2) > 0; }
    }

    public bool HasGotPowPic
    {
        get { return (_weeklyAchievementBit & 0x4) > 0; }
    }

    public bool IsAchieve(int index)
    {
        var reward = GetCumulationReward(index);
        // An empty or out-of-range tier has count 0 and is never reported as achieved.
        if (reward.CumulationTimes <= 0) return false;
        return CumulationTimes >= reward.CumulationTimes;
    }

    public bool IsClaimed(int index)
    {
        if (index < 0) return false;
        // For example, index 2 tests mask 0x4; C# masks the shift amount to 5 bits, so index 33
        // tests the same bit as index 1.
        return (_claimedBit & (0x1 << index)) > 0;
    }

    public bool CanClaimCumulation
    {
        get
        {
            int count = CumulationRewardsCount;
            for (int index = 0; index < count; ++index)
            {
                if (IsAchieve(index) && !IsClaimed(index))
                    return true;
            }
            return false;
        }
    }

    private void OnLogout(object obj)
    {
        // After the first Logout this instance stops receiving later Logout events.
        EventCenter.RemoveListener<object>("Logout", OnLogout);
    }

    public void RequestData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "happy");
        HTTP.Submit("action/detail/", form, (json, obj) =>
        {
            json = JsonUtils.GetJson(json, "data");
            // A response without "data" leaves all state unchanged and IsDataBack false.
            if (json == null) return;

            IsDataBack = true;
            JsonData action = JsonUtils.GetJson(json, "action");
            // Both dates must be exact yyyyMMdd strings; a missing or differently formatted value
            // makes ParseExact throw.
            DateTime startDate = DateTime.ParseExact(JsonUtils.GetString(action, "startDate", string.Empty), "yyyyMMdd", null);
            DateTime endDate = DateTime.ParseExact(JsonUtils.GetString(action, "endDate", string.Empty), "yyyyMMdd", null);
            ActivityDate = string.Format("{0}~{1}", startDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"));

            _rareRewards = new RewardData(JsonUtils.GetJson(json, "rare"));

            // Tiers are replaced in server order, so list indexes match the server's tier order.
            _cumulationRewards.Clear();
            foreach (JsonData rewardJson in JsonUtils.GetArray(json, "cumu"))
                _cumulationRewards.Add(new ConsumeCumulationReward(rewardJson));

            action = JsonUtils.GetJson(json, "price");
            // Each key is a draw count as a string and maps to its "diamond" cost; entries are
            // overwritten but never removed.
            foreach (string key in action.Keys)
                _consumePrice[int.Parse(key)] = JsonUtils.GetInt(action[key], "diamond");

            action = JsonUtils.GetJson(json, "db");
            // With no "db" record the player's progress is reset to zero.
            if (action != null)
            {
                CumulationTimes = JsonUtils.GetInt(action, "CumuTimes");
                _weeklyAchievementBit = JsonUtils.GetInt(action, "bit");
                _claimedBit = JsonUtils.GetInt(action, "bitecv");
            }
            else
            {
                CumulationTimes = 0;
                _weeklyAchievementBit = 0;
                _claimedBit = 0;
            }
        }, false);
    }

    public bool CheckDiamond(int times)
    {
        // False when that draw count has no configured price.
        return _consumePrice.ContainsKey(times) && Global.userData.Diamond.Value >= _consumePrice[times];
    }

    public void RequestLottery(int times, Action<RewardData, List<bool>> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", times);
        YieldInstruction yieldInstruction = HTTP.Submit("happy/lottery", form, (json, obj) =>
        {
            // Any nonzero result code yields (null, null) and skips all local updates.
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                callBack(null, null);
                return;
            }

            // For example, count 7 plus a 3-draw lottery gives 10, so both 0x1 and 0x2 become set.
            CumulationTimes += times;
            _weeklyAchievementBit |= 0x1;
            if (CumulationTimes >= 10)
                _weeklyAchievementBit |= 0x2;

            json = JsonUtils.GetJson(json, "data");
            List<bool> list = new List<bool>();
            // One flag per reward entry, in array order, true where "rare" equals 1.
            foreach (JsonData jd in JsonUtils.GetArray(json, "reward"))
                list.Add(JsonUtils.GetInt(jd, "rare") == 1);
            callBack(new RewardData(JsonUtils.GetJson(json, "reward")), list);
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json).ModifyPropertyDirectly();
            EventCenter.Invoke<object>("ClaimConsumeCumulationReward");
        }, true);
        GameStateUtils.ActiveLoadingUntil(yieldInstruction);
    }

    public void RequestCumulationRewards(int index, Action<bool> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "happy");
        form.AddField("Index", index);
        YieldInstruction yieldInstruction = HTTP.Submit("action/reward/", form, (json, obj) =>
        {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                callBack(false);
                return;
            }

            // The bit set is (index - 1) wrapped to 0..31, so index 1 sets 0x1 and index 3 sets
            // 0x4.
            _claimedBit |= 0x1 << ((index - 1) & 31);
            json = JsonUtils.GetJson(json, "data");
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json).Display();
            callBack(true);
            EventCenter.Invoke<object>("ClaimConsumeCumulationReward");
        }, true);
        // Shows loading until the request's yield instruction finishes.
        GameStateUtils.ActiveLoadingUntil(yieldInstruction);
    }
}
