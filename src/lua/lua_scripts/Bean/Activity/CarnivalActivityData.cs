/*
 * Carnival activity data built on ActivityData. The constructor reads the "conf" object and
 * registers the instance as CarnivalMgr's data. ParseDetail later fills the exchange list from a
 * detail response. The exchange counters are then kept locally through exchanges and day changes,
 * and Period places the current local timestamp against the start and end times.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CarnivalActivityData : ActivityData
{
    /// <summary>
    /// 兑换列表
    /// </summary>
    public List<CarnivalExchangeData> exchangeDataList;
    /// <summary>
    /// 转盘类型
    /// </summary>
    public string Type { get; private set; }
    /// <summary>
    /// 转盘id
    /// </summary>
    public string WheelId { get; private set; }
    /// <summary>
    /// 兑换领取体力所需的图鉴ID
    /// </summary>
    public int EnergyCostToGainPic { get; private set; }
    /// <summary>
    /// 解锁星球id
    /// </summary>
    public int UnlockIslandId { get; private set; }
    /// <summary>
    ///     该活动是否已解锁（是否已经点亮了指定数量图集）
    /// </summary>
    public bool HasUnlocked { get { return HandbookMgr.Instance.LightenNum >= UnlockIslandId; } }
    public CarnivalActivityData ( JsonData json) : base ( json)
    {
        exchangeDataList = new List<CarnivalExchangeData> ();
        var jd = JsonUtils.GetJson(json, "conf");
        Type = JsonUtils.GetString(jd, "type", string.Empty);
        WheelId = JsonUtils.GetString(jd, "id", string.Empty);
        UnlockIslandId = JsonUtils.GetInt(jd, "planet", 0);
        var ticks = NewDays.LocalTimeStamp;
        // Start and end are read as offsets added to the local timestamp at the moment of parsing,
        // not as absolute times.
        _startTime = JsonUtils.GetLong(jd, "startTime")+ ticks;
        _endTime = JsonUtils.GetLong(jd, "endTime") + ticks;
        // 狂欢节活动类型，可以直接赋值给CarnivalMgr
        MonoSingleton<CarnivalMgr>.Instance.data = this;
    }

    public override void NoticeCondition ()
    {
        base.NoticeCondition ();
        //今天第一次查看活动详情时，算有新的活动的
        IsNotice = IsNotice ||!MonoSingleton<ActivityCenterMgr> .Instance.HasCheckDetailToday ("carnival");
    }

    public override void OnInitData ()
    {
        base.OnInitData ();
        //这之前是获取详细数据（园丁/活动详情后），这里也获取一次
        MonoSingleton<CarnivalMgr> .Instance.PreProcess ();
    }

    /// <summary>
    /// 解析详情
    /// </summary>
    /// <param name="json"></param>
    public void ParseDetail(JsonData json)
    {
        EnergyCostToGainPic = JsonUtils.GetInt(json, "tiliSend", 0);//玩家可以通过每天消耗一定图鉴值免费领取体力包
        var exchangeJson = JsonUtils.GetJson (json ,"exchange");
        // A missing, non-array or empty "exchange" keeps the previous list rather than clearing
        // it.
        if (null != exchangeJson && exchangeJson.IsArray && exchangeJson.Count > 0)
        {
            exchangeDataList.Clear ();
            for (int i = 0; i < exchangeJson.Count; i++)
            {
                exchangeDataList.Add(new CarnivalExchangeData(exchangeJson[i]));
            }
        }
    }

    /// <summary>
    /// 强制设定活动为结束
    /// </summary>
    public void SetActivityOver()
    {
        // With end at 0, Period reports Offline for any positive current time, unless that time is
        // still before the start.
        _endTime = 0;
    }

    public void RefreshOwnNumOnExchange(string usePropertyKey, int useNum)
    {
        for (int i = 0, n = exchangeDataList.Count; i < n; i++)
        {
            // Every entry that spends the same property key has its owned amount reduced, since
            // one currency can back several entries.
            if (exchangeDataList[i].PropertyKey.Equals(usePropertyKey))
            {
                exchangeDataList[i].ownNum -= useNum;
            }
        }
    }

    /// <summary>
    /// 跨天处理
    /// </summary>
    public void ClearOnNewDay()
    {
        // Only the per-day exchange counts reset; owned amounts are left as they are.
        for (int i = 0, n = exchangeDataList.Count; i < n; i++)
        {
            exchangeDataList[i].hasExchangeCount = 0;
        }
    }

    public CarnivalPeriod Period
    {
        get
        {
            long time = NewDays.LocalTimeStamp;
            // Both boundaries count as Online: a time equal to the start or the end falls through
            // to the last branch.
            if(time < _startTime)
            {
                return CarnivalPeriod.OnlineBefore;
            }
            else if(time > _endTime)
            {
                return CarnivalPeriod.Offline;
            }
            else
            {
                return CarnivalPeriod.Online;
            }
        }
    }
}
