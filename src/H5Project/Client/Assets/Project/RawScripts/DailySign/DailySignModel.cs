/*
 * A lazily created singleton that holds the daily sign-in state: the claimed-day count, whether
 * today is rewarded, the extra money values and the reward list. ReqeustData posts to
 * action/detail/ and, on a zero result, fills these fields, sets IsDataBack and refreshes the
 * activity entry through UpdateNotice. GetReward posts to action/reward/ and marks today rewarded
 * on success. NewDays clears IsDataBack so the next view requests again, and Logout drops the
 * instance and its listeners so Instance builds a fresh one.
 */
using UnityEngine;
using System;
using LitJson;

public class DailySignModel
{
    /// <summary>
    /// Cleared in OnLogout. The next Instance access builds a new model, which registers its
    /// listeners again.
    /// </summary>
    static DailySignModel s_model;

    public RewardData rewards;  // 奖励列表

    private int _day; //已领取天数
    private bool _isGetRewrd;//今天是否已领取
    /// <summary>
    /// Stops ReqeustData from overlapping itself. UIDailySign polls this flag to wait for the
    /// reply.
    /// </summary>
    private bool _isRequesting;
    private bool _isDataBack;     // 是否已获取到数据

    /// <summary>
    /// 登录额外奖励
    /// </summary>
    int _loginExtraMoney;

    /// <summary>
    /// Q+ 额外奖励
    /// </summary>
    int _qqVipExtraMoney;

    #region Properties Read Only

    public static DailySignModel Instance
    {
        get
        {
            if (s_model == null)
                s_model = new DailySignModel();

            return s_model;
        }
    }

    public int DayIndex { get { return _day; } private set { _day = value; } }
    public bool Rewarded { get { return _isGetRewrd; } private set { _isGetRewrd = value; } }
    public bool Requesting { get { return _isRequesting; } private set { _isRequesting = value; } }
    public bool IsDataBack { get { return _isDataBack; } private set { _isDataBack = value; } }
    /// <summary>
    /// DayIndex is used as a zero-based index, so after 2 claimed days CurData is the third reward.
    /// </summary>
    public RewardDetailData CurData { get { return rewards.GetRewardByIndex(DayIndex); } }
    public RewardDetailData lastData { get { return rewards.GetRewardByIndex(rewards.RewardCount - 1); } }
    public int LoginExtraMoney { get { return _loginExtraMoney; } private set { _loginExtraMoney = value; } }
    public int QQVipExtraMoney { get { return _qqVipExtraMoney; } private set { _qqVipExtraMoney = value; } }
    #endregion

    private DailySignModel()
    {
        // Starting with an empty RewardData keeps rewards non-null before the first reply, and
        // canReward stays false while the list is empty.
        rewards = new RewardData();
        IsDataBack = false;
        Requesting = false;

        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("NewDays", OnNewDay);
    }

    private void OnLogout(object obj)
    {
        rewards = new RewardData();
        s_model = null;

        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("NewDays", OnNewDay);
    }

    private void OnNewDay(object args)
    {
        IsDataBack = false;
    }

    // 请求详情数据
    public void ReqeustData(Action<int> callBack = null)
    {
        // A call made while a request is in flight returns at once, and its callback is not
        // invoked.
        if (Requesting) return;

        Requesting = true;
        var query = new WWWForm();
        query.AddField("id", "CumuReward");
        HTTP.Submit("action/detail/", query, (JsonData json, object protoData) =>
        {
            // The flag is cleared before the result is checked, so a failed request can be
            // retried.
            this.Requesting = false;
            int ret = JsonUtils.GetRequestRet(json);
            if (ret != 0)
            {
                // The callback only ever receives nonzero result codes, because a successful reply
                // does not call it.
                if (callBack != null)
                    callBack(ret);
                return;
            }
            json = JsonUtils.GetJson(json, "data");
            // Missing fields default to 0: a reply without count gives DayIndex 0, and a missing
            // or zero isReward means not rewarded.
            this.DayIndex = JsonUtils.GetInt(json, "count", 0);
            this.Rewarded = JsonUtils.GetInt(json, "isReward", 0) > 0;
            JsonData extraJson = JsonUtils.GetJson(json, "addMoney");
            // Without addMoney, the previous extra-money values are kept.
            if (extraJson != null)
            {
                this.LoginExtraMoney = JsonUtils.GetInt(extraJson, "gameCenter", 0);
                this.QQVipExtraMoney = JsonUtils.GetInt(extraJson, "privilege", 0);
            }
            this.rewards = new RewardData(JsonUtils.GetJson(json, "rewardList"));

            // Set only after every field is filled, because UIDailySign reads them as soon as this
            // is true.
            this.IsDataBack = true;

            UpdateNotice();
        });
    }
    // 更新通告状态
    public void UpdateNotice()
    {
        ActivityCenterMgr instance = MonoSingleton<ActivityCenterMgr>.Instance;
        // Example: with 7 rewards, DayIndex 6 and Rewarded true, canReward is false and 6 equals 7
        // - 1, so redPoint is true.
        bool redPoint = !this.canReward && this.DayIndex == this.rewards.RewardCount - 1;      //奖励领取完，并且、已签到天数与配置数目相等
        instance.RefreshActData("CumuReward", this.canReward, false, redPoint);
    }

    public bool canReward { get { return rewards.RewardCount > 0 && !Rewarded; } }

    // 请求领取奖励
    public void GetReward(Action<JsonData> callBack)
    {
        var query = new WWWForm();
        query.AddField("id", "CumuReward");
        var req = HTTP.Submit("action/reward/", query, (JsonData json, object protoData) =>
        {
            // Rewarded changes only on a zero result, but UpdateNotice and callBack run in every
            // case. callBack is invoked without a null check, so callers must pass one and check
            // the result code themselves.
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("daiyBouns");
                this.Rewarded = true;
            }
            UpdateNotice();
            callBack(json);
        });
        // Shows the loading state until the request returned by HTTP.Submit finishes.
        GameStateUtils.ActiveLoadingUntil(req);
    }
}
