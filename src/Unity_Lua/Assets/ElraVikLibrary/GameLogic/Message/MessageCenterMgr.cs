/*
 * Keeps the message center's state: the message list, the mail list, two counters for rewards and
 * mails still to handle, and the ids of mails marked read. Data comes from the server through
 * RequestData. ShowAuto waits for that data and then queues a GameTask that opens the window once
 * AutoShowPredicate holds. ShowByClick opens the window at once while loading and refreshing run
 * alongside it. Closing the window reports the read mail ids and completes the queued task. The
 * reward and delete methods post to the server, remove the handled entries, adjust the counters
 * and either refresh the window through EventCenter or close it when nothing is left.
 */
using com.mini.protobuf;
using LitJson;
using pb;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageCenterMgr : MonoSingleton<MessageCenterMgr>
{
    /// <summary>
    /// Built at most once by ShowAuto because of the null-coalescing assignment. It is completed in
    /// OnWinClose and dropped in ClearDataAndStatus.
    /// </summary>
    private GameTask _autoShowTask;
    /// <summary>
    /// While false, automatic requests parse the response lists and ShowAuto may open the window.
    /// </summary>
    public bool hasEverShow;
    public List<MessageData> messageDataList = new List<MessageData>();
    public int systemRewardCount;
    public int canHandleMailCount;
    public List<MailData> mailDataList = new List<MailData>();
    /// <summary>
    /// Sent by ReportMailStatus and cleared only when that report succeeds. Deleting or claiming a
    /// mail removes its id so it is not reported afterwards.
    /// </summary>
    public HashSet<int> readMailIdSet = new HashSet<int>();

    /// <summary>
    /// Acts as a guard so only one RequestData call submits at a time; other callers wait until it
    /// drops.
    /// </summary>
    public bool IsRequestingData { get; private set; }

    /// <summary>
    /// Set to true only by a successful response and reset to false at the start of each new
    /// request. ClearDataAndStatus leaves it as it is.
    /// </summary>
    public bool IsDataBack { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        this.ClearDataAndStatus();
    }

    /// <summary>
    /// readMailIdSet is left untouched here, so unreported read ids survive a reset.
    /// </summary>
    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        this.messageDataList.Clear();
        this.mailDataList.Clear();
        this._autoShowTask = null;
        this.hasEverShow = false;
        this.IsRequestingData = false;
        this.systemRewardCount = 0;
        this.canHandleMailCount = 0;
    }

    public IEnumerator ShowAuto()
    {
        // Finishes only after the request completes, or after a request already in flight
        // completes.
        yield return this.RequestData(true);
        // Only messages trigger the automatic window. Mail alone does not, and a failed request
        // (IsDataBack false) does not either.
        if (!this.hasEverShow && this.IsDataBack && (this.messageDataList.Count != 0))
        {
            yield return MonoSingleton<UIManager>.Instance.LoadWinResources(WinID.UIMessageCenter);
            // The lambda starts OpenWin as a coroutine on this object. AutoShowPredicate is handed
            // to the task so it can decide when opening is allowed.
            this._autoShowTask = this._autoShowTask ?? new GameTask(() => this.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMessageCenter, null, null)), 100, this.AutoShowPredicate);
            this._autoShowTask.Invoke();
        }
    }

    private bool AutoShowPredicate()
    {
        // Automatic opening waits until content is enabled and the player is in the state checked
        // by IsAlmostPlayOrIsland.
        return GameStateMgr.Instance.ContentEnabled && TaskPredicate.IsAlmostPlayOrIsland();
    }

    public IEnumerator ShowByClick(bool needRequestData)
    {
        // Neither the resource load nor the refresh is awaited, so the window may open before
        // fresh data arrives.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.LoadWinResources(WinID.UIMessageCenter));
        if (needRequestData)
        {
            CoroutineProxy.Start(this.RequestData(false));
        }
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMessageCenter, null, null);
    }

    public void OnWinClose()
    {
        // The report runs in the background on every close. If it fails, the ids stay in the set
        // and are sent again on the next close.
        base.StartCoroutine(this.ReportMailStatus());
        if (this._autoShowTask != null)
        {
            this._autoShowTask.Complete();
        }
    }

    private IEnumerator RequestData(bool auto)
    {
        if (this.IsRequestingData)
        {
            // A second caller submits nothing; it waits for the running request and then sees that
            // request's result.
            while (this.IsRequestingData)
            {
                yield return null;
            }
            yield break;
        }
        this.IsRequestingData = true;
        this.IsDataBack = false;
        WWWForm form = new WWWForm();
        if (auto)
        {
            // Only automatic requests send type=auto; manual ones send an empty form.
            form.AddField("type", "auto");
        }
        HTTPOperation operation = HTTP.Submit("msgcenter/get/", form, false);
        yield return operation;
        // The flag is cleared only after the result is applied, so waiting callers see the updated
        // lists.
        this.OnRequestDataResult(auto, operation.GetProtoData());
        this.IsRequestingData = false;
    }

    private void OnRequestDataResult(bool auto, object protoData)
    {
        MessageCenterRsp rsp = protoData as MessageCenterRsp;
        // On a null or non-zero response nothing changes, and IsDataBack stays false from the
        // start of the request.
        if ((rsp != null) && (rsp.ret == 0))
        {
            this.IsDataBack = true;
            // The list is cleared before parsing, so an automatic request made after hasEverShow
            // is set leaves it empty.
            this.messageDataList.Clear();
            if (rsp.messageList.Count > 0)
            {
                if (auto)
                {
                    if (!this.hasEverShow)
                    {
                        MessageData.ParseData(rsp.messageList, rsp.serverTime);
                    }
                }
                else
                {
                    MessageData.ParseData(rsp.messageList, rsp.serverTime);
                }
                if (CSharpSingleton<CarnivalGuideMgr>.Instance.NeedShowBombDefuseGuide())
                {
                    int BombBoomVictimMsgIndex = this.GetBombBoomVictimMsgIndex();
                    // The check is greater than zero, so a match already at index 0 or no match
                    // (-1) is left alone. For example, a victim message at index 3 is removed and
                    // inserted at 0, and entries 0–2 shift to 1–3.
                    if (BombBoomVictimMsgIndex > 0)
                    {
                        MessageData item = this.messageDataList[BombBoomVictimMsgIndex];
                        this.messageDataList.RemoveAt(BombBoomVictimMsgIndex);
                        this.messageDataList.Insert(0, item);
                    }
                }
            }
            this.mailDataList.Clear();
            if (rsp.mailList.Count > 0)
            {
                if (auto)
                {
                    if (!this.hasEverShow)
                    {
                        MailData.ParseData(rsp.mailList, rsp.serverTime);
                    }
                }
                else
                {
                    MailData.ParseData(rsp.mailList, rsp.serverTime);
                }
            }
        }
    }

    private IEnumerator ReportMailStatus()
    {
        // With no read ids, no request is made.
        if (this.readMailIdSet.Count <= 0)
        {
            yield break;
        }
        // Ids are stringified and comma-joined, so {5, 12} becomes "5,12".
        string[] mailIds = new string[this.readMailIdSet.Count];
        int index = 0;
        foreach (int mailId in this.readMailIdSet)
        {
            mailIds[index] = mailId.ToString();
            index++;
        }
        string joinedIds = string.Join(",", mailIds);
        WWWForm form = new WWWForm();
        form.AddField("msgid", joinedIds);
        form.AddField("type", "change");
        HTTPOperation operation = HTTP.Submit("msgcenter/changeStatus", form, false);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if (json == null)
        {
            Debug.LogError("Operation json is null");
        }
        else if (JsonUtils.GetRequestRet(json) != 0)
        {
            Debug.LogError("Set mail status errer:" + JsonUtils.GetRequestRet(json));
        }
        else
        {
            this.readMailIdSet.Clear();
        }
    }

    public IEnumerator DeleteMail(MailData mail)
    {
        WWWForm form = new WWWForm();
        // Deletes one mail per request while the loading indicator is active.
        form.AddField("msgid", mail.id);
        form.AddField("type", "delMail");
        HTTPOperation operation = HTTP.Submit("msgcenter/changeStatus", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if ((json != null) && (ret == 0))
        {
            // On success the id leaves the read set so it is not reported later, and listeners
            // refresh through OnHandleMailData.
            if (this.readMailIdSet.Contains(mail.id))
            {
                this.readMailIdSet.Remove(mail.id);
            }
            this.mailDataList.Remove(mail);
            EventCenter.Invoke("OnHandleMailData", null);
        }
    }

    public IEnumerator Ask(int id, Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        HTTPOperation operation = HTTP.Submit("msgcenter/report", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        // The callback runs only on success, and only then is systemRewardCount decremented.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            this.systemRewardCount--;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void ReportClickWanted(string wantedType)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "tongji");
        // The subtype carries the given type with a "tongji_" prefix, so "x" is sent as
        // "tongji_x".
        form.AddField("subType", "tongji_" + wantedType);
        Utils.Report(form, null);
    }

    public IEnumerator GetInviteReward(string uid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", uid);
        TencentRewardHelper.Report(ref form);
        HTTPOperation operation = HTTP.Submit("userinvite/eachReward/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        // The callback receives the outcome before any reward is displayed, whether the call
        // succeeded or failed.
        bool success = 0 == JsonUtils.GetRequestRet(json);
        if (callback != null)
        {
            callback(success);
        }
        if (success)
        {
            // Both fields default to 0 when missing, which makes reachedLimit true. With
            // rewardTimes 3 and rewardLimit 3 the limit tip appears after the reward display
            // completes.
            bool reachedLimit = JsonUtils.GetInt(json, "rewardTimes", 0) >= JsonUtils.GetInt(json, "rewardLimit", 0);
            var disInfo = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
            disInfo.SetCompleteCallback(() => {
                if (reachedLimit)
                {
                    TopTip.Show(Language.GetText("GameLimit.Tips.InviteRewardLimit", true), 2f, null);
                }
            });
            disInfo.Display();
            EventCenter.Invoke("UpdateNoticeNum", null);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friendComing", 1);
        }
    }

    public IEnumerator GetReward(int id, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        TencentRewardHelper.Report(ref form);
        HTTPOperation operation = HTTP.Submit("msgcenter/reward", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        bool success = 0 == JsonUtils.GetRequestRet(json);
        if (callback != null)
        {
            callback(success);
        }
        if (success)
        {
            // Shows the rewards with the "box3" box; neither list is changed here.
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).MultipleWithBox(string.Empty, "box3").Display();
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    public void OnGetMessageReward(MessageData message)
    {
        this.messageDataList.Remove(message);
        // Reaching zero or below closes the window; otherwise listeners refresh through
        // OnHandleMessageData.
        this.systemRewardCount--;
        if (this.systemRewardCount <= 0)
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
        }
        else
        {
            EventCenter.Invoke("OnHandleMessageData", null);
        }
    }

    public void OnGetMailReward(List<MailData> mailList)
    {
        // Each mail is removed from the list and from the read set, then the counter drops by the
        // whole batch size.
        int num = 0;
        int count = mailList.Count;
        while (num < count)
        {
            MailData item = mailList[num];
            this.mailDataList.Remove(item);
            if (this.readMailIdSet.Contains(item.id))
            {
                this.readMailIdSet.Remove(item.id);
            }
            num++;
        }
        this.canHandleMailCount -= mailList.Count;
        // Closing needs both counters to be exactly zero. With canHandleMailCount 5, a batch of 5
        // and systemRewardCount 0, the window closes; with systemRewardCount 1 it refreshes
        // instead.
        if ((this.canHandleMailCount == 0) && (this.systemRewardCount == 0))
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
        }
        else
        {
            EventCenter.Invoke("OnHandleMailData", null);
        }
    }

    public void GetAllMailReward()
    {
        List<MailData> rewardMailList = new List<MailData>();
        List<string> mailIdList = new List<string>();
        int num = 0;
        // Collects only mails with at least one reward, keeping each mail and its id at matching
        // positions in the two lists.
        int count = this.mailDataList.Count;
        while (num < count)
        {
            MailData item = this.mailDataList[num];
            if (item.rewardData.RewardCount > 0)
            {
                rewardMailList.Add(item);
                mailIdList.Add(item.id.ToString());
            }
            num++;
        }
        // When no mail has a reward, a tip is shown and no request is sent.
        if (rewardMailList.Count <= 0)
        {
            TopTip.Show(Language.GetText("UI.msg.Tips.NoMailCanGet", true), 2f, null);
        }
        else
        {
            base.StartCoroutine(this.RequestAllMailReward(rewardMailList, mailIdList));
        }
    }

    private IEnumerator RequestAllMailReward(List<MailData> rewardMailList, List<string> mailIdList)
    {
        WWWForm form = new WWWForm();
        // Sends all ids comma-joined with isAll=1 to the same endpoint that GetReward uses for one
        // id.
        form.AddField("id", string.Join(",", mailIdList.ToArray()));
        form.AddField("isAll", 1);
        TencentRewardHelper.Report(ref form);
        HTTPOperation operation = HTTP.Submit("msgcenter/reward", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            // Every returned reward entry is shown directly. The local removal then runs for the
            // whole batch that was sent, and that removal may close the window.
            JsonData[] rewards = JsonUtils.GetArray(json, "data");
            int num = 0;
            int count = rewards.Length;
            while (num < count)
            {
                MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly(rewards[num]);
                num++;
            }
            this.OnGetMailReward(rewardMailList);
            EventCenter.Invoke("UpdateNoticeNum", null);
        }
    }

    public int GetBombBoomVictimMsgIndex()
    {
        // Returns -1 before any successful response or when no message matches; otherwise it
        // returns the index of the first match.
        if (!this.IsDataBack)
        {
            return -1;
        }
        int num = 0;
        int count = this.messageDataList.Count;
        while (num < count)
        {
            if (this.messageDataList[num].IsBombBoomVictimMsg())
            {
                return num;
            }
            num++;
        }
        return -1;
    }
}
