/*
 * Holds the client-side state of three server-switched props and runs the requests made about them
 * here. Once the loading event fires, RequestData fetches the detail with up to five tries and
 * builds one data object per type in the dictionary. If the protect prop is open, it then fetches
 * that prop's friend list without opening a window. Most responses first pass through
 * SetupOpenStatus, so open flags are refreshed before the result code is judged, and a closed prop
 * ends the flow with a tip. The protect prop adds a cached friend list, a refresh gap that status
 * changes reset, and a local precheck run before both the confirm and the use request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class FunPropMgr : MonoSingleton<FunPropMgr>
{
    /// <summary>
    /// These keys name each prop's subsection in the detail response and are also sent as the
    /// "type" field when mercy or police is used.
    /// </summary>
    private readonly string PropKey_Mercy = "mercy";
    private readonly string PropKey_Police = "police";
    private readonly string PropKey_Protect = "umbrella";

    #region Data

    /// <summary>
    /// Filled only by a successful RequestData and emptied by ClearDataAndStatus. Until the detail
    /// arrives, any direct index on this dictionary throws KeyNotFoundException.
    /// </summary>
    private Dictionary<FunPropType, FunPropData> _funPropDict = new Dictionary<FunPropType, FunPropData>(new FunPropTypeComparer());

    /// <summary>
    /// Assigned only inside the success callback of UseProtectProp, and never cleared by
    /// ClearDataAndStatus.
    /// </summary>
    public ProtectPropUseParam ProtectedFriendParam;    //当前正在被护航的好友信息

    #endregion

    #region Protect Prop Data

    /// <summary>
    /// Replaced as a whole on each successful list fetch; RefreshFriendProtectStatus edits its
    /// entries in place.
    /// </summary>
    public List<ProtectPropFriendData> protectFriendList = new List<ProtectPropFriendData>();

    /// <summary>
    /// True only when the last umbrellaMsg or sendSos response reported a sosLimit of 0.
    /// </summary>
    public bool canAskForProtectToday = false;

    /// <summary>
    /// Compared with differences of NewDays.LocalTimeStamp, and only when the list is opened from
    /// the UI. A stored timestamp of 0 makes the next open fetch again.
    /// </summary>
    private readonly int RequestProtectFriendListTimeGap = 300;
    private long _lastRequestProtectFriendListTimestamp = 0;

    /// <summary>
    /// Shared cap for the retry loops in RequestData and RequestProtectPropFriendList.
    /// </summary>
    private readonly int MaxRetryRequestDataTimes = 5;

    #endregion

    /// <summary>
    /// Returns false while the dictionary is empty, which is the case before the detail response
    /// has arrived.
    /// </summary>
    public bool IsAnyFunPropOpen
    {
        get
        {
            foreach (FunPropData funPropData in _funPropDict.Values)
            {
                if (funPropData.isOpen)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Indexes directly, so it throws for a type that has not been loaded yet, unlike
    /// IsFunPropOpen.
    /// </summary>
    public FunPropData GetFunPropData(FunPropType type)
    {
        return _funPropDict[type];
    }

    /// <summary>
    /// State is cleared before subscribing. The loading event starts the detail fetch, and a
    /// friend-list refresh forces the next protect-list open to fetch again.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
        EventCenter.AddListener("PreGameStartLoadingPhase3", OnPreGameStartLoading);
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _funPropDict.Clear();
        protectFriendList.Clear();
        canAskForProtectToday = false;
        ResetRequestProtectFriendListTimestamp();
    }

    private void OnPreGameStartLoading(object args)
    {
        StartCoroutine(RequestData());
    }

    private void OnRefreshFriendList(object args)
    {
        ResetRequestProtectFriendListTimestamp();
    }

    private void ResetRequestProtectFriendListTimestamp()
    {
        _lastRequestProtectFriendListTimestamp = 0;
    }

    #region Private Method

    /// <summary>
    /// fwActive is a '|'-separated string, read by each stored type's integer value as an index,
    /// where "1" means open. With "1|0|1", the type whose value is 1 reads "0" and becomes closed.
    /// Only types already in the dictionary are updated, so nothing changes before the detail
    /// arrives. The string must hold an integer entry at every such index. FunPropOpenChange fires
    /// once if at least one flag flipped.
    /// </summary>
    private void SetupOpenStatus(JsonData json)
    {
        if (json == null)
        {
            return;
        }
        if (!json.Keys.Contains("fwActive"))
        {
            return;
        }
        bool hasChange = false;
        string[] fwActiveArr = JsonUtils.GetString(json, "fwActive", String.Empty).Split('|');
        foreach (var funPropKvp in _funPropDict)
        {
            bool newStatus = 1 == int.Parse(fwActiveArr[(int) funPropKvp.Key]);
            if (newStatus != funPropKvp.Value.isOpen)
            {
                funPropKvp.Value.isOpen = newStatus;
                hasChange = true;
            }
        }
        if (hasChange)
        {
            EventCenter.Invoke("FunPropOpenChange", null);
        }
    }

    #endregion

    #region Public Method

    /// <summary>
    /// A type missing from the dictionary counts as closed, so this is the safe check to use before
    /// the detail has loaded.
    /// </summary>
    public bool IsFunPropOpen(FunPropType type, bool showTips = false)
    {
        bool isOpen = _funPropDict.ContainsKey(type) && _funPropDict[type].isOpen;
        if (!isOpen)
        {
            if (showTips)
            {
                ShowFunPropNotOpenTips(type);
            }
        }
        return isOpen;
    }

    public void ShowFunPropNotOpenTips(FunPropType type)
    {
        TopTip.Show(String.Format(Language.GetText("FunProp.Tips.ActivityClosed", true), GetFunPropName(type)));
    }

    /// <summary>
    /// Types outside the three cases get an empty name, which leaves that slot empty in the
    /// not-open tip.
    /// </summary>
    public string GetFunPropName(FunPropType type)
    {
        switch (type)
        {
            case FunPropType.Mercy:
                return Language.GetText("FunProp.Name.Mercy", true);
            case FunPropType.Police:
                return Language.GetText("FunProp.Name.Police", true);
            case FunPropType.Protect:
                return Language.GetText("FunProp.Name.Protect", true);
            default:
                return String.Empty;
        }
    }

    #endregion

    #region Request Funprop Info

    /// <summary>
    /// After each failed try it waits i + 1 seconds, so 1, 2, 3, 4 and 5 seconds, which is 15
    /// seconds over five failures. It then ends silently with the dictionary still empty.
    /// </summary>
    private IEnumerator RequestData()
    {
        for (int i = 0; i < MaxRetryRequestDataTimes; i++)
        {
            HTTPOperation req = HTTP.Submit("funWay/detail/", new WWWForm(),false);
            yield return req;
            JsonData json = req.GetJsonData();
            if (json != null && JsonUtils.GetRequestRet(json) == 0)
            {
                // The data objects must exist before SetupOpenStatus runs, because that method
                // only updates entries already in the dictionary.
                _funPropDict[FunPropType.Mercy] = new FunPropData_Mercy(JsonUtils.GetJson(json, PropKey_Mercy));
                _funPropDict[FunPropType.Police] = new FunPropData_Police(JsonUtils.GetJson(json, PropKey_Police));
                _funPropDict[FunPropType.Protect] = new FunPropData_Protect(JsonUtils.GetJson(json, PropKey_Protect));
                SetupOpenStatus(json);
                if (IsFunPropOpen(FunPropType.Protect))
                {
                    // Passing false fetches the list quietly, with no loading overlay and no
                    // window.
                    StartCoroutine(RequestProtectPropFriendList(false));
                }
                break;
            }
            yield return new WaitForSeconds(i + 1);
        }
    }

    #endregion

    #region Common Funprop

    /// <summary>
    /// For Protect, useParam must be a ProtectPropUseParam or null. Null makes UseProtectProp
    /// return at once, while another subtype fails at the cast.
    /// </summary>
    public void UseProp(FunPropType type, FunPropUseParam useParam = null)
    {
        if (type == FunPropType.Protect)
        {
            StartCoroutine(UseProtectProp((ProtectPropUseParam) useParam));
        }
        else
        {
            StartCoroutine(UsePropToSelf(type));
        }
    }

    /// <summary>
    /// Only Mercy and Police reach here. For any other type, requestType would stay empty.
    /// </summary>
    IEnumerator UsePropToSelf(FunPropType type)
    {
        string requestType = string.Empty;
        switch (type)
        {
            case FunPropType.Mercy:
                requestType = PropKey_Mercy;
                break;
            case FunPropType.Police:
                requestType = PropKey_Police;
                break;
        }
        WWWForm form = new WWWForm();
        form.AddField("type", requestType);
        HTTPOperation req = HTTP.Submit("funWay/use/", form, false);
        yield return GameStateUtils.ActiveLoadingUntil(req);
        JsonData json = req.GetJsonData();
        // The callback runs only when the response code is 0 and the prop is still open; it closes
        // the use window and records the daily mission.
        OnUsePropResult(type, json, () =>
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIFunPropUse, true);
            switch (type)
            {
                case FunPropType.Mercy:
                    MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useMercy");
                    break;
                case FunPropType.Police:
                    MonoSingleton<MissionMgr>.Instance.RecordDailyMission("usePolice");
                    break;
            }
        });
    }

    /// <summary>
    /// Runs the same local check as OpenConfirmUseProtectProp again right before submitting, so a
    /// blocked target shows its tip and sends no request.
    /// </summary>
    IEnumerator UseProtectProp(ProtectPropUseParam useParam)
    {
        if (useParam == null)
        {
            yield break;
        }
        if (!CheckCanProtectTarget(useParam.friendUid, useParam.friendStatus, useParam.isTargetIslandEmpty, useParam.reachTimesLimit))
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("fuid", useParam.friendUid);
        HTTPOperation req = HTTP.Submit("funWay/useUmbrella/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(req);
        JsonData json = req.GetJsonData();
        OnUsePropResult(FunPropType.Protect, json, () =>
        {
            // Reads time from the data subsection, defaulting to 0. With 0,
            // RefreshFriendProtectStatus leaves the friend's timeout unchanged, since it only
            // applies values above 0.
            int leftSecond = JsonUtils.GetInt(JsonUtils.GetJson(json, "data"), "time", 0);
            (_funPropDict[FunPropType.Protect] as FunPropData_Protect).RefreshTypeForStatus(FunPropData_Protect.StatusType.ProtectingFriend, leftSecond);
            RefreshFriendProtectStatus(useParam.friendUid, FriendProtectPropStatus.ProtectedByMe, leftSecond);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIFunPropUse, true);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIProtectFriendList);
            TopTip.Show(Language.GetText("FunProp.Protect.Tips.UseSuccess", true));
            EventCenter.Invoke("ProtectPropUseSuccess", null);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useUmbrella");
            // Stored last, after the cache, windows and events are updated, and only on success.
            ProtectedFriendParam = useParam;
        });
    }

    /// <summary>
    /// 道具使用结果返回处理
    /// </summary>
    private void OnUsePropResult(FunPropType type, JsonData json, Action callback = null)
    {
        // The order is null response, then the open-status refresh, then the closed check, then
        // the result code. A prop closed by this very response shows the closed tip, even when the
        // code is an error.
        if (json == null)
        {
            NetUtils.BadNetwork();
            return;
        }
        //更新道具状态
        SetupOpenStatus(json);
        //道具不可用
        if (!IsFunPropOpen(type))
        {
            ShowFunPropNotOpenTips(type);
            return;
        }
        //提示失败原因
        int resultCode = JsonUtils.GetRequestRet(json);
        if (resultCode != 0)
        {
            if (type == FunPropType.Protect)
            {
                // Protect errors get per-code messages with the "cannot use" suffix; any
                // unrecognised code falls through to the bad-network handling.
                CheckProtectPropHandleResult(json, Language.GetText("FunProp.Protect.Tips.CannotUseProtect"));
            }
            else
            {
                // For code 121002 the whole response, not its data subsection, is passed to
                // SetupData, and the use window is closed.
                if (resultCode == 121002)
                {
                    TopTip.Show(Language.GetText("FunPro.Error.hasUse"));
                    _funPropDict[type].SetupData(json);
                    MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIFunPropUse);
                }
                else
                {
                    ErrorCodeHelper.ProcessErrorCodeGenerally(resultCode);
                }
            }
            return;
        }
        // On success only the data subsection updates the prop's data, and the callback runs
        // afterwards.
        _funPropDict[type].SetupData(JsonUtils.GetJson(json, "data"));
        if (callback != null)
        {
            callback();
        }
    }

    #endregion

    #region Protect Funprop

    /// <summary>
    /// Returns true only for code 0. For 121009 it shows the error text alone. For 121006, 121010
    /// and 121011 it shows the localized key followed by handleTips. Any other non-zero code, such
    /// as 121002, is reported as a bad network.
    /// </summary>
    private bool CheckProtectPropHandleResult(JsonData json, string handleTips)
    {
        int resultCode = JsonUtils.GetRequestRet(json);
        if (resultCode == 0)
        {
            return true;
        }
        string errorMsgKey = string.Empty;
        if (resultCode == 121006)
        {
            errorMsgKey = ErrorCodeHelper.GetErrorMessageKey(resultCode);
        }
        else if (resultCode == 121009)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(resultCode));
            return false;
        }
        else if (resultCode == 121010)
        {
            errorMsgKey = ErrorCodeHelper.GetErrorMessageKey(resultCode);
        }
        else if (resultCode == 121011)
        {
            errorMsgKey = ErrorCodeHelper.GetErrorMessageKey(resultCode);
        }

        if (!String.IsNullOrEmpty(errorMsgKey))
        {
            TopTip.Show(String.Format("{0}{1}", Language.GetText(errorMsgKey), handleTips));
            return false;
        }
        NetUtils.BadNetwork();
        return false;
    }

    /// <summary>
    /// 请求可用于使用安全伞道具的好友列表
    /// </summary>
    /// <returns>The protect prop friend list.</returns>
    public IEnumerator RequestProtectPropFriendList(bool openFriendList = true)
    {
        // The throttle applies only to UI opens. With a gap of 300, a request 120 units after the
        // last success reuses the cached list; after a reset to 0, any current timestamp of at
        // least 300 fetches again.
        if (openFriendList && NewDays.LocalTimeStamp - _lastRequestProtectFriendListTimestamp < RequestProtectFriendListTimeGap)
        {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIProtectFriendList));
            yield break;
        }
        bool hasRequestListSuccess = false;
        for (int i = 0; i < MaxRetryRequestDataTimes; i++)
        {
            HTTPOperation req = HTTP.Submit("funWay/umbrellaMsg/", new WWWForm(), false);
            // The loading overlay is shown only for UI-triggered fetches; the quiet prefetch just
            // waits on the request.
            if (openFriendList)
            {
                yield return GameStateUtils.ActiveLoadingUntil(req);
            }
            else
            {
                yield return req;
            }
            JsonData json = req.GetJsonData();
            hasRequestListSuccess = json != null && 0 == JsonUtils.GetRequestRet(json);
            if (hasRequestListSuccess)
            {
                SetupOpenStatus(json);
                // A closed prop ends the coroutine before the list, sosLimit or timestamp are
                // stored, and no window opens.
                if (!IsFunPropOpen(FunPropType.Protect))
                {
                    if (openFriendList)
                    {
                        ShowFunPropNotOpenTips(FunPropType.Protect);
                    }
                    yield break;
                }
                canAskForProtectToday = 0 == JsonUtils.GetInt(json, "sosLimit");
                protectFriendList = ProtectPropFriendData.ParseFriendList(JsonUtils.GetJson(json, "list"));
                _lastRequestProtectFriendListTimestamp = NewDays.LocalTimeStamp;
                break;
            }
            // The wait grows but is capped at 3 seconds: 1, 2, 3, 3 and 3 across the five tries.
            yield return new WaitForSeconds(Mathf.Min(3, i + 1));
        }
        // A failed quiet prefetch reports nothing; a failed UI fetch shows the bad-network message
        // instead of the window.
        if (!hasRequestListSuccess && openFriendList)
        {
            NetUtils.BadNetwork();
        }
        else
        {
            if (openFriendList)
            {
                StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIProtectFriendList));
            }
        }
    }

    /// <summary>
    /// 展示安全伞详情
    /// </summary>
    /// <returns>The protect detail.</returns>
    /// <param name="friendUid">Friend uid.</param>
    public IEnumerator ShowProtectDetail(int friendUid)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", friendUid);
        // Sends 0 when the player's own protect status is BeUsed, and 1 otherwise.
        form.AddField("type", _funPropDict[FunPropType.Protect].Status == FunPropStatus.BeUsed ? 0 : 1);
        HTTPOperation req = HTTP.Submit("funWay/getUserDetail/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(req);
        JsonData json = req.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips((FunPropType.Protect));
            yield break;
        }
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            yield break;
        }
        // An empty JsonData makes fstate read as 0, so the detail view gets the status cast from 0
        // with both flags false.
        UIFunPropDetail.Show(new FunPropData_Protect(json), GetProtectPropUseParam(friendUid, new JsonData()));
    }

    /// <summary>
    /// Runs the local precheck, then the server's useUmCheck. Only if both pass does it refresh the
    /// cached status and show the confirm view built from the server's fstate.
    /// </summary>
    public IEnumerator OpenConfirmUseProtectProp(int friendUid, FriendProtectPropStatus friendStatus, bool isTargetIslandEmpty = false, bool reachTimesLimit = false)
    {
        if (!CheckCanProtectTarget(friendUid, friendStatus, isTargetIslandEmpty, reachTimesLimit))
        {
            yield break;
        }
        WWWForm form = new WWWForm();
        form.AddField("fuid", friendUid);
        HTTPOperation req = HTTP.Submit("funWay/useUmCheck/", form, false);
        yield return GameStateUtils.ActiveLoadingUntil(req);
        JsonData json = req.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips((FunPropType.Protect));
            yield break;
        }
        int resultCode = JsonUtils.GetRequestRet(json);
        if (resultCode != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
            yield break;
        }
        ProtectPropUseParam useParam = GetProtectPropUseParam(friendUid, json);
        RefreshFriendProtectStatus(friendUid, useParam.friendStatus);
        UIFunPropDetail.Show(new FunPropData_Protect(), useParam);
    }

    /// <summary>
    /// fstate values from 0 to 4 are cast straight to the status. A value of 5 gives status 0 with
    /// isTargetIslandEmpty, and 6 gives status 0 with reachTimesLimit. Any value above 6 gives
    /// status 0 with both flags false.
    /// </summary>
    private ProtectPropUseParam GetProtectPropUseParam(int friendUid, JsonData json)
    {
        int fstate = JsonUtils.GetInt(json, "fstate", 0);
        FriendProtectPropStatus friendStatus = (FriendProtectPropStatus) (fstate > 4 ? 0 : fstate);
        bool isTargetIslandEmpty = 5 == fstate;
        bool reachTimesLimit = 6 == fstate;
        return new ProtectPropUseParam(friendUid, friendStatus, isTargetIslandEmpty, reachTimesLimit);
    }

    /// <summary>
    /// Only the first entry with a matching uid is updated, and a leftSecond of 0 or less keeps the
    /// old timeout. The throttle reset and the event happen even when the friend is not in the
    /// list.
    /// </summary>
    public void RefreshFriendProtectStatus(int friendUid, FriendProtectPropStatus newStatus, int leftSecond = -1)
    {
        for (int i = 0; i < protectFriendList.Count; i ++)
        {
            if (friendUid == protectFriendList[i].uid)
            {
                protectFriendList[i].Status = newStatus;
                if (leftSecond > 0)
                {
                    protectFriendList[i].timeoutTimestamp = NewDays.LocalTimeStamp + leftSecond;
                }
                break;
            }
        }
        //回收请求安全伞好友列表的时间
        ResetRequestProtectFriendListTimestamp();
        EventCenter.Invoke("FunPropRefreshProtectStatus", friendUid);
    }

    /// <summary>
    /// Returns false when the prop is closed or the friend is not in the cached list, so an
    /// outdated list can give a wrong answer.
    /// </summary>
    public bool IsFriendProtectByMe(int friendUid)
    {
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            return false;
        }
        for (int i = 0; i < protectFriendList.Count; i ++)
        {
            if (protectFriendList[i].uid == friendUid)
            {
                return protectFriendList[i].IsUnderMyProtect;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks run in a fixed order and the first match sets the message. A non-friend with
    /// reachTimesLimit set gets the not-friend tip, and the own BeUsed status is checked only when
    /// the friend's status is Normal. Every message ends with the "cannot use" suffix.
    /// </summary>
    public bool CheckCanProtectTarget(int friendUid, FriendProtectPropStatus friendStatus, bool isTargetIslandEmpty = false, bool reachTimesLimit = false)
    {
        string errorKey = string.Empty;
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(friendUid))
        {
            errorKey = "FunProp.Protect.Tips.NotFriend";
        }
        else if (reachTimesLimit)
        {
            errorKey = "FunProp.Protect.Tips.ReachUseTimesLimit";
        }
        else if (friendStatus != FriendProtectPropStatus.Normal)
        {
            switch (friendStatus)
            {
                case FriendProtectPropStatus.ProtectingMe:
                    errorKey = "FunProp.Protect.Tips.FriendProtectingMe";
                    break;
                case FriendProtectPropStatus.ProtectingOther:
                    errorKey = "FunProp.Protect.Tips.FriendProtectingOther";
                    break;
                case FriendProtectPropStatus.ProtectedByMe:
                    errorKey = "FunProp.Protect.Tips.FriendBeProtectedByMe";
                    break;
                case FriendProtectPropStatus.ProtectedByOther:
                    errorKey = ErrorCodeHelper.GetErrorMessageKey(121006);
                    break;
            }
        }
        else if (_funPropDict[FunPropType.Protect].Status == FunPropStatus.BeUsed)
        {
            errorKey = "FunProp.Protect.Tips.SelfBeProtected";
        }
        else if (isTargetIslandEmpty)
        {
            errorKey = ErrorCodeHelper.GetErrorMessageKey(121011);
        }
        else if (Global.islandData.IsEmpty)
        {
            errorKey = ErrorCodeHelper.GetErrorMessageKey(121010);
        }
        if (!String.IsNullOrEmpty(errorKey))
        {
            TopTip.Show(String.Format("{0}{1}", Language.GetText(errorKey), Language.GetText("FunProp.Protect.Tips.CannotUseProtect")));
            return false;
        }
        return true;
    }

    /// <summary>
    /// sosLimit is stored before the result code is checked, so even a rejected request updates
    /// canAskForProtectToday.
    /// </summary>
    public IEnumerator AskForProtect(int targetUid)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", targetUid);
        HTTPOperation req = HTTP.Submit("funWay/sendSos/", form, false);
        yield return GameStateUtils.ActiveLoadingUntil(req);
        JsonData json = req.GetJsonData();
        if (json == null)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        SetupOpenStatus(json);
        if (!IsFunPropOpen(FunPropType.Protect))
        {
            ShowFunPropNotOpenTips((FunPropType.Protect));
            yield break;
        }
        canAskForProtectToday = 0 == JsonUtils.GetInt(json, "sosLimit");
        if (!CheckProtectPropHandleResult(json, Language.GetText("FunProp.Protect.Tips.CannotAskProtect")))
        {
            yield break;
        }
        // The tip, the status-change event carrying the target uid, and the daily-mission record
        // happen only when CheckProtectPropHandleResult returns true.
        TopTip.Show(Language.GetText("FunProp.Protect.Tips.AskProtectSuccess"));
        EventCenter.Invoke("FunPropProtectSosStatusChange", targetUid);
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("sendUmbrella");
    }

    #endregion

    /// <summary>
    /// Compares and hashes prop types by their integer value; the dictionary above is built with
    /// it.
    /// </summary>
    public struct FunPropTypeComparer : IEqualityComparer<FunPropType>
    {
        public bool Equals(FunPropType x, FunPropType y)
        {
            return x == y;
        }

        public int GetHashCode(FunPropType obj)
        {
            return (int) obj;
        }
    }
}
