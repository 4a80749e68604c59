/*
 * Holds the sign-in state for the current day and runs the activity's three server calls: fetching
 * details, claiming today's reward and choosing tomorrow's reward. Assigning NewbieLoginActData
 * copies the day index, the claimed and chosen flags and today's first reward into public fields
 * that the window reads, and it sets isDataBack. A NewDays event clears isDataBack, so the window
 * requests data again on its next open. After a successful claim or choice, the local flags are
 * updated directly rather than by parsing again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 登录6+2  每天 2组数据  ，默认奖励  + 明天奖励选择
/// 
/// 活动期间内 点击领取奖励 今天
/// 
/// 结束后 点击领取明天奖励
/// </summary>
public class NewbieLoginMgr : MonoSingleton<NewbieLoginMgr>
{
    /// <summary>
    /// Number of days in the activity; the window treats this day index as the last day.
    /// </summary>
    public const int LoginDayIndexMax = 8;
    private GameTask _task;
    /// <summary>
    /// True once activity data has been applied through the NewbieLoginActData setter; reset when a
    /// new day begins.
    /// </summary>
    public bool isDataBack = false;
    public int loginDayIndex;
    private NewbieLoginDetailData _showNewbieLoginData;               //today
    public bool isGetReward = false;
    public bool isSelectedReward = false;
    public RewardDetailData todayRewardData;

    #region  属性 与 方法

    private NewbieLoginActivityData _newbieLogActData;

    public NewbieLoginActivityData NewbieLoginActData
    {
        get { return this._newbieLogActData; }
        // Every assignment, including the one at the end of each ParseData, refreshes the cached
        // fields below.
        set
        {
            this._newbieLogActData = value;
            InitData();
        }
    }

    //初始化 data
    private void InitData()
    {
        loginDayIndex = this._newbieLogActData.loginDayIndex;      //今天第几天
        _showNewbieLoginData = this._newbieLogActData.showNewbieLoginData; //显示数据
        isGetReward = _showNewbieLoginData.isGetReward;           //是否领取
        // Decides whether the window shows the choice list or the already chosen reward.
        isSelectedReward = _showNewbieLoginData.isShowSelectReward;   //goUI Area
        // Only the first entry of today's reward is shown.
        todayRewardData = _showNewbieLoginData.userRewardData.GetRewardByIndex(0);
        isDataBack = true;
    }
    #endregion

    private void OnEnable()
    {
        // Registration is paired with removal in OnDisable, so a disabled manager receives no
        // day-change events.
        EventCenter.AddListener("NewDays", OnNewDays);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("NewDays", OnNewDays);
    }

    private void OnNewDays(object obj = null)
    {
        isDataBack = false;
    }

    public IEnumerator ShowAuto()
    {
        // The popup opens only when data has arrived, the activity is visible in the activity
        // center and this is the player's first entry of the day.
        if (!isDataBack)
            yield break;

        if (!MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("newerSignIn") || !Global.userData.dailyFirstIn)
            yield break;

        // The task is created once and reused; it opens the window and then marks itself complete.
        if (_task == null)
        {
            _task = new GameTask(delegate
            {
                StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UINewbieLogin));
                _task.Complete();
            });
        }
        _task.Invoke();
    }

    /// <summary>
    /// 登录后刷新界面
    /// 
    /// 请求队列三
    /// </summary>
    public IEnumerator RequestData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "newerSignIn");
        HTTPOperation request = HTTP.Submit("action/detail/", form);
        yield return request;
        LitJson.JsonData json = request.GetJsonData();
        // Only a zero return code counts as success. ParseData writes into the existing activity
        // object, so NewbieLoginActData must have been set once before this request runs.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            this._newbieLogActData.ParseData(json);
        }
    }

    /// <summary>
    /// 请求队列四         
    /// 
    //     * 领取奖励
    //     * 
    //     * 服务器数据奖励
    //     * 默认奖励数据
    //     * 明天奖励数据
    //     * 
    /// </summary>
    public IEnumerator GetLoginReward(System.Action rewardSuccCallback)
    {
        WWWForm form = new WWWForm();
        TencentRewardHelper.Report(ref form); 
        form.AddField("id", "newerSignIn");
        HTTPOperation request = HTTP.Submit("action/reward/", form);
        // The loading overlay stays active until the request finishes.
        yield return GameStateUtils.ActiveLoadingUntil(request);
        LitJson.JsonData json = request.GetJsonData();
        bool isSucc = (0 == JsonUtils.GetRequestRet(json));
        if (isSucc)
        {
            // The reward display is awaited first, so the flag, the refresh and the callback run
            // only after the display completes.
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json).Display().WaitForComplete();

            isGetReward = true;
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("newerSignIn");
            if (rewardSuccCallback != null)
            {
                rewardSuccCallback();
            }
        }

    }

    /// <summary>
    /// 请求队列五            
    /// 
    //      * 选择明日奖励
    //      * 返回明日奖励
    /// </summary>
    public IEnumerator SelectTomrrowReward(int rewardIndex, System.Action<RewardDetailData> selectRewardSuccCallback)
    {
        WWWForm form = new WWWForm();
        form.AddField("index", rewardIndex);
        HTTPOperation request = HTTP.Submit("newerSignIn/select", form);
        yield return GameStateUtils.ActiveLoadingUntil(request);
        LitJson.JsonData json = request.GetJsonData();
        // Success here is read from the ret field directly.
        var isSucc = 0 == JsonUtils.GetInt(json, "ret");
        if (isSucc)
        {
            RewardDetailData rewardDetailData = new RewardDetailData();
            // The chosen reward is looked up by the same index sent to the server. Replacing
            // selectRewardData with only that reward makes index 0 return it from then on.
            rewardDetailData = GetSelectDetailRewardByIndex(rewardIndex);
            //记录待领取的明天奖励
            _showNewbieLoginData.selectRewardData = new RewardData(rewardDetailData);

            isSelectedReward = true;
            if (selectRewardSuccCallback != null)
            {
                selectRewardSuccCallback(rewardDetailData);
            }
        }
    }

    /// <summary>
    /// Reads the shown record's selectRewardData. It holds the choice list before a choice and only
    /// the chosen reward after one, so index 0 then returns the chosen reward.
    /// </summary>
    public RewardDetailData GetSelectDetailRewardByIndex(int rewardIndex)
    {
        RewardDetailData data = _newbieLogActData.showNewbieLoginData.selectRewardData.GetRewardByIndex(rewardIndex);
        return data;
    }
}
