/*
 * Client-side model of the saving pot: it holds level data from server JSON and estimates the
 * coins gathered since the last server reply. RequestData builds an instance only when the request
 * succeeds. ParseConfig must fill the per-grade config before cost, cap or output mean anything,
 * because each lookup returns a default for a missing grade. RequestLevelup and ClaimRequest post
 * to the server and, on success, update global user data, reset local state and record missions.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using pb;
using UnityEngine;
using UnityEngine.Events;

public class SavingPotData
{
    public int MaxLevel;
    public int Level;

    /// <summary>
    /// Stops RequestLevelup from overlapping itself. It is cleared as soon as a reply arrives,
    /// whatever the result.
    /// </summary>
    private bool onRequesting = false;
    private long requestTime;//请求时间，用于Money计算

    private float _money = 0;

    private Dictionary<uint, ShellConfig> _configDict = new Dictionary<uint, ShellConfig>();
    public SavingPotData(JsonData json)
    {
        RecordRequestTime();
        Parse(json);
    }

    /// <summary>
    /// 存钱罐是否能升级
    /// </summary>
    public bool isCanUpgrade
    {
        get
        {
            if (Global.userData.Money.Value >= GetLevelUpCost() && Level != MaxLevel)
                return true;

            return false;
        }
    }

    public bool MoneyIsFull
    {
        get
        {
            // Level 0 is never reported as full, even though its cap lookup may return 0.
            return Level > 0 && Money >= GetMaxStorageGold((uint)Level);
        }
    }

    private void Parse(JsonData json)
    {
        // Level and MaxLevel fall back to 0 when absent, while the other fields keep their current
        // values.
        Level = JsonUtils.GetInt(json, "nowGrade", 0);
        MaxLevel = JsonUtils.GetInt(json, "maxGrade", 0);
        _money = JsonUtils.GetFloat(json, "getMoney", _money);
        Global.userData.__stars = JsonUtils.GetInt(json, "star", Global.userData.stars);
        Global.userData.Money.Value = JsonUtils.GetLong(json, "totalMoney", Global.userData.Money.Value);
        
        EventCenter.Invoke("UpdateNoticeNum");
    }

    /// <summary>
    /// 请求存钱罐数据
    /// </summary>
    public static IEnumerator RequestData(UnityAction<bool, SavingPotData> callback)
    {
        var op = HTTP.Submit("mineShell/list/", true);
        yield return op;
        var json = op.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        var data = ret == 0 ? new SavingPotData(json) : null;
        callback(ret == 0, data);
    }

    /// <summary>
    /// 存钱罐升级
    /// </summary>
    public IEnumerator RequestLevelup()
    {
        if (onRequesting)
        {
            yield break;
        }
        else
        {
            onRequesting = true;
        }

        var op = HTTP.Submit("mineShell/buy/", false);
        yield return op;
        onRequesting = false;
        var json = op.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
            // Besides the general error handling, this reply carries a money figure, which is
            // copied into the player's balance.
            if(ret == 100018)
            {
                Global.userData.Money.Value = JsonUtils.GetLong(json, "money", Global.userData.Money.Value);
            }
        }
        else
        {
            // The cost is added before Parse, so it is read at the level before the upgrade.
            Global.userData.MoneyHaveCost += GetLevelUpCost();
            Parse(json);
            EventCenter.Invoke("StarChanged");

            MissionMgr.Instance.RecordDailyMission("buyShell", 1);
            BeyondFriendController.Instance.ShowBeyondFriendRank();

            MissionMgr.Instance.RecordMainMission("buyMiner", 1);
        }
    }
    //领取金币
    public IEnumerator ClaimRequest(UnityAction callback)
    {
        var postData = new WWWForm();
        // Sends the local estimate rounded up. The player's balance is then replaced by the
        // totalMoney in the reply.
        postData.AddField("money", Mathf.CeilToInt(Money));
        var op = HTTP.Submit("mineShell/money/", postData, true);
        yield return op;
        var json = op.GetJsonData();

        if (JsonUtils.GetRequestRet(json) == 0)
        {
            //更新玩家数据
            var oldMoney = Global.userData.Money.realValue;
            Global.userData.Money.realValue = JsonUtils.GetLong(json, "totalMoney", Global.userData.Money.Value);
            // The gain in balance, not the amount sent, is what the collectMine daily mission
            // counts.
            var dailyMissionAddNum = Global.userData.Money.realValue - oldMoney;
            //更新本地数据
            _money = 0;
            //更新提示
            EventCenter.Invoke("UpdateNoticeNum");
            //重置时间戳
            RecordRequestTime();
            //增加任务
            MissionMgr.Instance.RecordDailyMission("collectMine", (int)dailyMissionAddNum);
            if (null != callback)
                callback();
        }
    }

    private void RecordRequestTime()
    {
        requestTime = NewDays.LocalTimeStamp;
    }

    public float Money
    {
        get
        {
            uint level = (uint)Level;
            // Example: a daily output of 8640, 3600 s since the last request and _money of 100
            // give 100 + 3600 × 0.1 = 460, clamped to the grade's maxProduct. If the grade has no
            // config, the cap is 0.
            return Mathf.Min(
                _money + (NewDays.LocalTimeStamp - requestTime) * (GetOutputPerDay(level) / 86400f)
                , GetMaxStorageGold(level));
        }
        private set { _money = value; }
    }

    public void ParseConfig(ShellConfigAry configAry)
    {
        if (null == configAry)
            return;

        // Only the first non-empty config is kept. Later calls do nothing once the dictionary has
        // entries.
        if (_configDict.Count > 0) return;

        for (int i = 0, l = configAry.ary.Count; i < l; ++i)
            _configDict[configAry.ary[i].grade] = configAry.ary[i];

        EventCenter.Invoke("UpdateNoticeNum");


    }

    public long GetLevelUpCost()
    {
        // The cost is looked up under the current level's key. A missing entry yields
        // int.MaxValue, so the upgrade stays unaffordable unless the balance reaches that value.
        uint nextLevel = (uint)Level;
        if (!_configDict.ContainsKey(nextLevel)) return int.MaxValue;
        var configData = _configDict[nextLevel];
        // Rate times product, rounded to a whole coin. For example, rate 2.5 and product 300 give
        // 750.
        return (long)Mathf.Round(configData.rate * configData.product);
    }

    public long GetMaxStorageGold(uint level)
    {
        if (!_configDict.ContainsKey(level)) return 0;
        return _configDict[level].maxProduct;
    }

    public long GetOutputPerDay(uint level)
    {
        if (!_configDict.ContainsKey(level)) return 0;

        long outputPerDay = 0;

        // Output is cumulative: each grade from 0 up to level adds its product, skipping grades
        // that have no entry. For example, products of 10, 20 and 30 give 60 per day at level 2.
        for (uint i = 0; i <= level; ++i)
        {
            if (_configDict.ContainsKey(i))
                outputPerDay += _configDict[i].product;
        }
        return outputPerDay;
    }
}
