/*
 * Holds the online treasure box state parsed from server JSON: the step counters and two
 * countdowns. The countdowns are stored as absolute local timestamps, so BoxDownTime and
 * MidSecondsTime give the remaining seconds at any later moment. ShowCondition and NoticeCondition
 * use these values. GetReward claims the current step; on success it reparses the response, shows
 * the rewards, refreshes the "box" activity and records a daily mission.
 */
using System.Collections;
using LitJson;
using UnityEngine;

/// <summary>
/// 在线宝箱数据
/// </summary>
class ActDataOnlineBox : ActivityData
{
    private int _step;
    private int _maxStep;
    private bool _showBoxRemainTime;
    private long _boxRemainTime;
    private long _midSecondsTimeStamp;

    public ActDataOnlineBox(JsonData json) : base(json)
    {
        ParseData(json);
    }

    /// <summary>
    /// 宝箱开启剩余时间
    /// </summary>
    public int BoxDownTime
    {
        get
        {
            // Example: if the server sent boxDownTime 60 when LocalTimeStamp was 1000, the stored
            // value is 1060. At 1030 this returns 30, and it turns negative once that time has
            // passed.
            return (int)(_boxRemainTime - NewDays.LocalTimeStamp);
        }
    }

    /// <summary>
    /// 宝箱中间秒数的剩余时间
    /// </summary>
    public int MidSecondsTime
    {
        get
        {
            return (int)(_midSecondsTimeStamp - NewDays.LocalTimeStamp);
        }
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    public void ParseData(JsonData json, bool isFirst = false)
    {
        //已领取的次数
        _step = JsonUtils.GetInt(json, "step", 0);
        //总更新次数
        _maxStep = JsonUtils.GetInt(json, "maxStep", 0);
        //时间倒数
        _boxRemainTime = JsonUtils.GetInt(json, "boxDownTime", 0);
        //显示时间倒数面板
        _showBoxRemainTime = _boxRemainTime >= 0;
        // A negative boxDownTime stays raw and clears the panel flag. Otherwise the value is read
        // again as a long and turned into an absolute time.
        if (_boxRemainTime >= 0)
        {
            _boxRemainTime = JsonUtils.GetLong(json, "boxDownTime", 0) + NewDays.LocalTimeStamp;
        }

        //中间秒数
        _midSecondsTimeStamp = JsonUtils.GetLong(json, "midSeconds", 0) + NewDays.LocalTimeStamp;
    }


    protected override bool ShowCondition()
    {

        // Tracing it through, the method returns true only when the countdown flag is set and
        // either steps remain or the box timer is still running.
        bool show = (_step <= _maxStep || BoxDownTime > 0) ? !_showBoxRemainTime : true;

        return !show;
    }

    public override void NoticeCondition()
    {
        // A notice is raised when a step is unclaimed, the box timer has run out, and the activity
        // still has time left.
        IsNotice = _step <= _maxStep && BoxDownTime <= 0 && ActivityRemainSecond > 0;
    }

    public override void OnRefreshActData()
    {
        base.OnRefreshActData();
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public IEnumerator GetReward()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "box");
        // The current step tells the server which box is being claimed.
        form.AddField("step", _step);

        HTTPOperation operation = HTTP.Submit("action/reward/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);

        // Any non-zero result leaves the state unchanged.
        if (ret == 0)
        {
            // The response is parsed again so the step and the timers are current before the
            // activity refresh.
            ParseData(json);

            JsonData rewardData = JsonUtils.GetJson(json, "data");
            // A response without "data" shows a text tip for 2 seconds instead of the reward
            // display.
            if (rewardData != null)
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(rewardData).MultipleWithBox(string.Empty, "box3").Display();
            else
                TopTip.Show(Language.GetText("UI.OnlineBox.tips1", true), 2f, null);

            // 刷新活动
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("box", false, false, false);

            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("boxReward", 1);
        }
    }
}
