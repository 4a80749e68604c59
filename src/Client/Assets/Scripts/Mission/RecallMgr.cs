/*
 * Manages friend-recall state: it fetches recall data from the server into a RecallData object,
 * sends recall requests for selected friends in batches, claims per-friend rebates and stage
 * rewards, and keeps the activity red point up to date. Each request coroutine posts to a
 * callBackAction endpoint. On a zero return code it updates data, and the reward paths then call
 * SetupRedPoint and raise RefreshRecallPanel. The data is replaced with a fresh RecallData on
 * awake, on clear and when the NewDays event fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 召回好友管理类
/// </summary>
public class RecallMgr : MonoSingleton<RecallMgr>
{
    /// <summary>
    /// Largest number of friends put into one batch; PlatformRecall splits the selection into
    /// comma-joined strings of at most this many ids.
    /// </summary>
    private const int FacebookDialogCount = 50;
    /// <summary>
    /// Stops a second RequestData from starting while one is running. It is cleared on every exit
    /// path after the request starts, and by ClearDataAndStatus.
    /// </summary>
    private bool _isRequesting;
    public RecallData data;

    /// <summary>
    /// Data is reset before the NewDays listener is registered, so each day change swaps in a fresh
    /// RecallData and refreshes the red point.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
        EventCenter.AddListener("NewDays", new UnityAction<object>(OnNewDay));
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        data = new RecallData();
        _isRequesting = false;
    }

    private void OnNewDay(object args)
    {
        ResetData();
    }

    /// <summary>
    /// Unlike ClearDataAndStatus, this also pushes the red-point state to the activity center and
    /// leaves the request flag alone.
    /// </summary>
    public void ResetData()
    {
        data = new RecallData();
        SetupRedPoint();
    }

    /// <summary>
    /// 获取召回数据
    /// </summary>
    public IEnumerator RequestData()
    {
        // Exits without a request when the HardCode check, given whether the player is not a
        // guest, returns false.
        if (!HardCode.Editor_RecallOnUnity(!Global.isGuest))
        {
            yield break;
        }
        if (_isRequesting)
        {
            yield break;
        }
        _isRequesting = true;
        var task = HTTP.Submit("callBackAction/getcallBackList", null, true);
        yield return task;
        // This local shadows the data field; the JSON reply reaches the field's SetupData only
        // when the return code is zero.
        var data = task.GetJsonData();
        if (JsonUtils.GetRequestRet(data) != 0)
        {
            _isRequesting = false;
            yield break;
        }
        this.data.SetupData(data);
        _isRequesting = false;
    }

    /// <summary>
    /// 应限制Facebook的单次召回请求为50个，故保证单次最多检索50个
    /// </summary>
    /// <param name="selectFriendList"></param>
    /// <param name="isSelectAll"></param>
    public void PlatformRecall(List<FriendData> selectFriendList, bool isSelectAll, Action<bool, string> resultCallback)
    {
        var uidString = string.Empty;
        var uidQueue = new Queue<string>();
        var fuidString = string.Empty;
        var fuidQueue = new Queue<string>();
        int selectItemNum = 0;
        for (int i = 0, count = selectFriendList.Count; i < count; i++)
        {
            ++selectItemNum;
            var uid = selectFriendList[i].uid.ToString();
            uidString = !string.IsNullOrEmpty(uidString) ? uidString + "," + uid : uid;
            var platformId = selectFriendList[i].platformId.ToString();
            fuidString = !string.IsNullOrEmpty(fuidString) ? fuidString + "," + platformId : platformId;
            // Flush the batch once it holds FacebookDialogCount entries and start a new one.
            if (selectItemNum >= FacebookDialogCount)
            {
                uidQueue.Enqueue(uidString);
                uidString = string.Empty;
                fuidQueue.Enqueue(fuidString);
                fuidString = string.Empty;
                selectItemNum = 0;
            }
        }
        // Enqueue the leftover partial batch; uid and platform-id strings are always enqueued
        // together, so both queues keep the same count.
        if (uidString.Length > 0)
        {
            uidQueue.Enqueue(uidString);
            fuidQueue.Enqueue(fuidString);
        }
        if (uidQueue.Count <= 0)
        {
            return;
        }
        FacebookRecall(isSelectAll, uidQueue, fuidQueue, resultCallback);
    }

    /// <summary>
    /// Sends one batch at a time: the platform ids go to QuietMgr.Recall. Only a successful result
    /// with a non-null To reports the matching uid batch to the server and sends the next batch
    /// from inside the callback, so a failed batch stops the remaining ones. In the editor the
    /// platform step is skipped.
    /// </summary>
    private void FacebookRecall(bool isSelectAll, Queue<string> uidQueue, Queue<string> fuidQueue, Action<bool, string> resultCallback)
    {
        if (UnityEngine.Application.isEditor)
        {
            EditorRecall(isSelectAll, uidQueue, resultCallback);
            return;
        }
        var uidString = uidQueue.Dequeue();
        var fuids = fuidQueue.Dequeue().Split(',');
        CSharpSingleton<QuietMgr>.Instance.Recall(
            new List<string>(fuids), 
            result =>
            {
                if (result.IsSucc && result.To != null)
                {
                    if (uidString.Split(',').Length > 0)
                    {
                        StartCoroutine(RequestRecallFriend(uidString, isSelectAll, resultCallback));
                    }
                    if (uidQueue.Count > 0)
                    {
                        FacebookRecall(isSelectAll, uidQueue, fuidQueue, resultCallback);
                    }
                }
            }, null);
    }

    /// <summary>
    /// Starts a server request for every queued uid batch at once, without waiting for any reply.
    /// </summary>
    private void EditorRecall(bool isSelectAll, Queue<string> uidQueue, Action<bool, string> resultCallback)
    {
        while (uidQueue.Count > 0)
        {
            StartCoroutine(RequestRecallFriend(uidQueue.Dequeue(), isSelectAll, resultCallback));
        }
    }

    /// <summary>
    /// 发送单个请求
    /// </summary>
    /// <param name="uidString"></param>
    /// <returns></returns>
    private IEnumerator RequestRecallFriend(string uidString, bool isSelectAll, Action<bool, string> callback)
    {
        var wwwForm = new WWWForm();
        wwwForm.AddField("fuid", uidString);
        wwwForm.AddField("isSendAll", isSelectAll ? 1 : 0);

        var task = HTTP.Submit("callBackAction/callBack", wwwForm, true);
        yield return GameStateUtils.ActiveLoadingUntil(task);
        var data = task.GetJsonData();
        if (JsonUtils.GetRequestRet(data) != 0)
        {
            yield break;
        }
        else
        {
            // A select-all reply may carry a reward block. Only when it is present is
            // hasRecallAllToday set and the reward shown, while the daily mission is counted
            // either way.
            if (isSelectAll)
            {
                var rewardDataJson = JsonUtils.GetJson(data, "data");
                if (rewardDataJson != null)
                {
                    this.data.hasRecallAllToday = true;
                    MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly(rewardDataJson);
                }
                //每日任务埋点
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friend_call", 1);
            }

            //UBI上报
            ReportHelper.ReportAction(new ReportOptionalData(isSelectAll ? ReportAction.OneKeySend : ReportAction.SendSeparately, ReportOperationType.Active
                , new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.callBack)), null);
            callback(isSelectAll, uidString);
        }
    }

    /// <summary>
    /// 领取召回返利
    /// </summary>
    /// <param name="id"></param>
    public IEnumerator GetRecallFriendReward(int id, int index)
    {
        var wwwForm = new WWWForm();
        wwwForm.AddField("id", id);
        var task = HTTP.Submit("callBackAction/backReward", wwwForm, true);
        yield return GameStateUtils.ActiveLoadingUntil(task);
        var data = task.GetJsonData();
        if (JsonUtils.GetRequestRet(data) != 0)
        {
            yield break;
        }
        var rewardJson = JsonUtils.GetJson(data, "data");
        if (rewardJson != null)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(rewardJson).SetMaskAlpha(0.8f).Display().WaitForComplete();
        }
        // Both values default to 0, so a reply without them also shows the limit tip.
        if (JsonUtils.GetInt(data, "totalCall", 0) >= JsonUtils.GetInt(data, "maxCall", 0))
        {
            TopTip.Show(Language.GetText("GameLimit.Tips.RecallRewardLimit", true), 2f, null);
        }
        this.data.hasRecallFriendList.RemoveAt(index);
        SetupRedPoint();
        EventCenter.Invoke("RefreshRecallPanel", null);
        //信箱
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount--;
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter))
        {
            for (int j = 0, count = MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count; j < count; j++)
            {
                var messageData = MonoSingleton<MessageCenterMgr>.Instance.messageDataList[j];
                if (messageData.type == MessageDataType.RecallReward)
                {
                    if ((messageData as MessageData_RecallReward).id.Equals(id))
                    {
                        MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Remove(messageData);
                        EventCenter.Invoke("OnHandleMessageData", null);
                        // Stop after the first match so the loop does not keep walking a list it
                        // just changed.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 活动里程领奖
    /// </summary>
    /// <param name="index"></param>
    public IEnumerator GetStageReward(int index)
    {
        var wwwForm = new WWWForm();
        wwwForm.AddField("num", index);
        TencentRewardHelper.Report(ref wwwForm);
        var task = HTTP.Submit("callBackAction/callReward", wwwForm, false);
        yield return GameStateUtils.ActiveLoadingUntil(task);
        var data = task.GetJsonData();
        {
            if (JsonUtils.GetRequestRet(data) != 0 || !JsonUtils.GetBool(data, "success", false))
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(data), typeof(RecallMgr).Name);
                yield break;
            }
        }

        this.data.RefreshStageInfo(data, index);
        SetupRedPoint();

        EventCenter.Invoke("RefreshRecallPanel", null);
        var rewardJson = JsonUtils.GetJson(data, "data");
        MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(rewardJson)
            .MultipleWithBox(string.Empty, "box" + (index + 1).ToString())
            .Display();
    }

    public void SetupRedPoint()
    {
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("callBack", IsShowRedPoint(), false, false);
    }

    /// <summary>
    /// Returns false with no data, and true while the data is not yet back, when any friend rebate
    /// is pending or when any stage is CanGet.
    /// </summary>
    private bool IsShowRedPoint()
    {
        if (data == null)
        {
            return false;
        }
        if (!data.IsDataBack)
        {
            return true;
        }
        if (data.hasRecallFriendList.Count > 0)
        {
            return true;
        }
        for (int i = 0, count = data.recallStageStatusList.Count; i < count; i++)
        {
            if (data.recallStageStatusList[i] == RewardStatus.CanGet)
            {
                return true;
            }
        }
        return false;
    }
}
