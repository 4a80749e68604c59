/*
 * Parses the newbie sign-in activity reply into one record per day, then builds a single record
 * for the current day to show. ParseData reads the current day index and the sign list.
 * ConstructShowLoginData then merges today's entry with tomorrow's entry into that record: today's
 * reward, tomorrow's choices or chosen reward, and today's claimed flag. Each parse hands the
 * activity object to the manager singleton, whose setter copies these values out, so the shown
 * record must be built before that assignment.
 */
using LitJson;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// 单个天数数据
/// </summary>
public class NewbieLoginDetailData
{
    //哪一天
    public int dayIndex;
    //明天可选择奖励
    public RewardData selectRewardData;
    //默认奖励
    public RewardData defaultRewardDta;
    //当前奖励数据
    public RewardData userRewardData;
    //是否已经领取
    public bool isGetReward;
    //是否显示玩家明日可选择奖励
    public bool isShowSelectReward;

    public NewbieLoginDetailData()
    {
        selectRewardData = new RewardData();
        selectRewardData = new RewardData();
        defaultRewardDta = null;
        userRewardData = null;
        isGetReward = false;
        isShowSelectReward = false;
    }

    /// <summary>
    /// Merges two days into one record. For today, the player's chosen reward is used when it
    /// exists with at least one entry, otherwise the default is used. For tomorrow, a chosen reward
    /// with at least one entry wins and sets isShowSelectReward, otherwise the list of selectable
    /// rewards is kept.
    /// </summary>
    public NewbieLoginDetailData(int dayIndex, RewardData defaultRewardData
        , RewardData userRewardData, RewardData tSelectRewardData, RewardData tUserRewardData, bool isGetReward)
    {
        selectRewardData = new RewardData();
        this.dayIndex = dayIndex;
        
        // A null or empty choice counts as no choice, so an empty select object falls back to the
        // default reward.
        bool isPlaySelect = userRewardData != null && userRewardData.RewardCount > 0;
        this.userRewardData = isPlaySelect ? userRewardData : defaultRewardData;

        isShowSelectReward = tUserRewardData != null && tUserRewardData.RewardCount > 0;
        selectRewardData = isShowSelectReward ? tUserRewardData : tSelectRewardData;
        this.isGetReward = isGetReward;
    }

    //解析结构
    public NewbieLoginDetailData(JsonData json)
    {
        selectRewardData = new RewardData();

        dayIndex = JsonUtils.GetInt(json, "index");

        // The reward key is optional. Without it the day keeps the empty RewardData created above,
        // so selectRewardData is never null after parsing.
        if (json.Keys.Contains("reward"))
        {
            selectRewardData = new RewardData(JsonUtils.GetJson(json, "reward"));
        }

        defaultRewardDta = new RewardData(JsonUtils.GetJson(json, "default"));
        userRewardData = new RewardData(JsonUtils.GetJson(json, "select"));
        // Any positive isReward value means today's reward has been claimed.
        isGetReward = JsonUtils.GetInt(json, "isReward") > 0;
    }
}

/// <summary>
/// 活动数据结构
/// </summary>
public class NewbieLoginActivityData : ActivityData
{
    //将队列2一组数据 存在这
    private List<NewbieLoginDetailData> _newbieLoginDataList;
    /// <summary>
    /// Record for the current day built by ConstructShowLoginData; NoticeCondition and the manager
    /// read it directly.
    /// </summary>
    public NewbieLoginDetailData showNewbieLoginData;
    public int loginDayIndex;

    //解析
    public NewbieLoginActivityData(JsonData json) : base(json)
    {
        _newbieLoginDataList = new List<NewbieLoginDetailData>();
        ParseData(json);
    }

    public void ParseData(JsonData json)
    {
        // A reply without a data object leaves the list, day index and shown record from the
        // previous parse untouched, and the manager is not updated.
        JsonData data = JsonUtils.GetJson(json, "data");
        if (data == null)
            return;
        //一天2组数据
        loginDayIndex = JsonUtils.GetInt(data, "signInIndex");
        JsonData[] jsonArr = JsonUtils.GetArray(data, "signList");
        // Clearing first lets RequestData parse again into the same object without duplicating
        // days.
        this._newbieLoginDataList.Clear();
        for (int i = 0, count = jsonArr.Length; i < count; i++)
        {
            this._newbieLoginDataList.Add(new NewbieLoginDetailData(jsonArr[i]));
        }
        ConstructShowLoginData();
        // The manager's setter copies from showNewbieLoginData, so this line must stay after
        // ConstructShowLoginData.
        MonoSingleton<NewbieLoginMgr>.Instance.NewbieLoginActData = this;
    }

    //构造真正用的数据
    private void ConstructShowLoginData()
    {
        int listCount = this._newbieLoginDataList.Count;
        // Day indexes start at 1. With 8 days in the list, valid values are 1 to 8; 0, a negative
        // value or 9 yields an empty record.
        if (this.loginDayIndex <= 0 || this.loginDayIndex >listCount)
        {
            showNewbieLoginData = new NewbieLoginDetailData();
        }

        else
        {
            //正常领取
            NewbieLoginDetailData showData = this._newbieLoginDataList[loginDayIndex - 1];

            // On day 3, today is list index 2 and tomorrow is list index 3. Day 8 has no following
            // entry, so an empty record is used as tomorrow.
            NewbieLoginDetailData tomorrowData = loginDayIndex == 8
                ? new NewbieLoginDetailData()
                : _newbieLoginDataList[loginDayIndex];

            showNewbieLoginData = new NewbieLoginDetailData(loginDayIndex, showData.defaultRewardDta
                , showData.userRewardData,tomorrowData.selectRewardData, tomorrowData.userRewardData, showData.isGetReward);
        }
    }

    public override void NoticeCondition()
    {
        base.NoticeCondition();

        // The activity stays flagged for notice until today's reward is claimed.
        IsNotice = !showNewbieLoginData.isGetReward;
    }
}
