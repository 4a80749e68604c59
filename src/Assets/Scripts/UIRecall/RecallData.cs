/*
 * Holds the client state for the friend-recall activity, filled from two sources. SetupData reads
 * the server data reply: friends who can still be recalled, friends already recalled with their
 * reward ids, the success count, the round number and three stage reward statuses. SetupConfig
 * picks the config entry that matches the "callBack" activity's SubId and builds the reward data
 * and the stage list, sorted by recall count. IsDataBack and IsConfigBack record which of the two
 * has arrived. The per-round count depends on both.
 */
using System.Collections.Generic;
using LitJson;
using pb;
using UnityEngine;

public class RecallStageInfo
{
    /// <summary>
    /// The number of successful recalls this round needed to reach this stage.
    /// </summary>
    public int needRecallNum;
    public RewardData reward;


    public RecallStageInfo(int recallNum, List<CommonRewardItem> rewardList)
    {
        needRecallNum = recallNum;
        reward = new RewardData(rewardList);
    }
}

public class RecallFriendData
{
    public FriendData friendData;
    /// <summary>
    /// Reward id sent back when claiming this friend's reward.
    /// </summary>
    public int rewardID;

    public RecallFriendData(JsonData json)
    {
        // The friend comes from FriendMgr by the uid in the JSON, not from the JSON itself.
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(JsonUtils.GetInt(json, "uid"));
        rewardID = JsonUtils.GetInt(json, "id");
    }
}

public class RecallData
{
    public List<FriendData> canRecallFriendList = new List<FriendData>();
    public List<RecallFriendData> hasRecallFriendList = new List<RecallFriendData>();
    public List<RewardStatus> recallStageStatusList = new List<RewardStatus>();
    public List<RecallStageInfo> recallStageRewardList = new List<RecallStageInfo>();
    public RewardData recallSuccessReward;
    public RewardData recallAllReward;

    public int totalRecallSuccessNum;
    public int round;

    //本轮已经成功召回的次数
    public int RecallSuccessNum
    {
        // The successes within the current round. For example, with stages at 1, 3 and 5 the round
        // maximum is 5, so a total of 12 in round 2 gives 12 - 2 * 5 = 2.
        get { return totalRecallSuccessNum - round * MaxRecallNumPerRound; }
    }

    public bool hasRecallAllToday;

    //每轮可成功召回的次数
    public int MaxRecallNumPerRound
    {
        // Uses the last stage because SetupConfig sorts the stages in ascending order, making the
        // last one the largest. It is 0 until a config has been loaded.
        get { return recallStageRewardList.Count > 0 ? recallStageRewardList[recallStageRewardList.Count - 1].needRecallNum : 0; }
    }

    public bool IsDataBack { get; private set; }
    public bool IsConfigBack { get; private set; }

    public RecallData()
    {
        IsDataBack = false;
        IsConfigBack = false;
    }

    /// <summary>
    /// data协议返回
    /// </summary>
    public void SetupData(JsonData json)
    {
        // Only the value 1 counts as already having recalled everyone today.
        hasRecallAllToday = 1 == JsonUtils.GetInt(json, "isCall");

        JsonData friendJson = JsonUtils.GetJson(json, "friend");
        // The list is cleared on each reply. A missing or empty "friend" node leaves it empty.
        canRecallFriendList.Clear();
        if (friendJson != null && friendJson.Count > 0)
        {
            JsonData[] friendList = JsonUtils.ToArray(friendJson);
            for (int i = 0, len = friendList.Length; i < len; i++)
            {
                var canRecallFriend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(JsonUtils.GetInt(friendList[i], "uid"));
                canRecallFriendList.Add(canRecallFriend);
            }
        }


        // Count, round and stage statuses are all read from the nested "callReward" object.
        JsonData callRewardJson = JsonUtils.GetJson(json, "callReward");
        totalRecallSuccessNum = JsonUtils.GetInt(callRewardJson, "succCallCount");
        round = JsonUtils.GetInt(callRewardJson, "round");

        recallStageStatusList.Clear();
        // The list always holds exactly three statuses, from the keys "step1" to "step3".
        // RefreshStageInfo later writes to indices 0 to 2.
        recallStageStatusList.Add((RewardStatus) JsonUtils.GetInt(callRewardJson, "step1"));
        recallStageStatusList.Add((RewardStatus) JsonUtils.GetInt(callRewardJson, "step2"));
        recallStageStatusList.Add((RewardStatus) JsonUtils.GetInt(callRewardJson, "step3"));

        hasRecallFriendList.Clear();
        // The already-recalled friends sit in a second "callReward" node inside the first one.
        JsonData callFriendReward = JsonUtils.GetJson(callRewardJson, "callReward");
        if (callFriendReward != null && callFriendReward.Count > 0)
        {
            JsonData[] callFriendJsons = JsonUtils.ToArray(callFriendReward);
            for (int i = 0, len = callFriendJsons.Length; i < len; i++)
            {
                hasRecallFriendList.Add(new RecallFriendData(callFriendJsons[i]));
            }
        }

        IsDataBack = true;
    }

    /// <summary>
    /// 刷新段位奖励状态
    /// </summary>
    public void RefreshStageInfo(JsonData json, int index)
    {
        // Marks the claimed stage as taken first. If the reply has a "step" object, all three
        // statuses are then overwritten from it, including the one just set.
        recallStageStatusList[index] = RewardStatus.HasGot;
        round = JsonUtils.GetInt(json, "round",round);
        var step = JsonUtils.GetJson(json, "step");
        if (step != null)
        {
            recallStageStatusList[0] = (RewardStatus) JsonUtils.GetInt(step, "step1");
            recallStageStatusList[1] = (RewardStatus) JsonUtils.GetInt(step, "step2");
            recallStageStatusList[2] = (RewardStatus) JsonUtils.GetInt(step, "step3");
        }
    }

    public void SetupConfig(object configObject)
    {
        CallBackShowConfigAry configAry = configObject as CallBackShowConfigAry;
        if (configAry == null || configAry.ary == null || configAry.ary.Count <= 0)
        {
            return;
        }

        // Only the config entry whose id equals this activity's SubId is used. If several match,
        // the loop keeps the last one.
        int subId = (int) MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("callBack").SubId;
        CallBackShowConfig recallConfig = null;
        for (int i = 0, len = configAry.ary.Count; i < len; i++)
        {
            if (configAry.ary[i].id == subId)
            {
                recallConfig = configAry.ary[i];
            }
        }

        // With no matching entry, nothing changes and IsConfigBack stays false.
        if (recallConfig == null)
        {
            return;
        }

        recallSuccessReward = new RewardData(recallConfig.callReward);
        recallAllReward = new RewardData(recallConfig.speedReward);
        recallStageRewardList.Clear();
        for (int i = 0, len = recallConfig.stageReward.Count; i < len; i++)
        {
            recallStageRewardList.Add(new RecallStageInfo((int) recallConfig.stageReward[i].rewardNum, recallConfig.stageReward[i].reward));
        }

        //排序,小-->大
        recallStageRewardList.Sort((a, b) =>
        {
            // Sorts stages by needRecallNum in ascending order. MaxRecallNumPerRound depends on
            // this order.
            if (a.needRecallNum == b.needRecallNum) return 0;
            return a.needRecallNum > b.needRecallNum ? 1 : -1;
        });

        IsConfigBack = true;
    }
}
