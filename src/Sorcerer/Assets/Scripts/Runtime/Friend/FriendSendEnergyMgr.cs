/*
 * Keeps a table of friend energy ("spin") gift entries keyed by uid, filled from
 * "userfriend/list/" and rebuilt whenever "OnRefreshFriendList" fires. Single-friend send and
 * claim post to "userfriend/send/" and "userfriend/get/", update the matching entry and the local
 * daily claim counter, then raise events for UI and missions. A nested handler does the same for
 * all friends at once: it sends first (platform friends through QuietMgr, then one server request)
 * and claims only after the send phase ends, reporting whether anything changed. Send1Spin stores
 * its uid and callback in fields that the later request steps read, and most queries reflect the
 * last successful load plus these local updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Instance is set in Awake, so the nested handlers and any static caller need the component to
/// have woken; a second component would replace the first as Instance.
/// </summary>
public class FriendSendEnergyMgr : MonoBehaviour
{
    /* fields */
    private ActivityMultipleInfo _multipleSpinInfo;
    /// <summary>
    /// Cached text, recomputed on every read of MultiSpinsTipText.
    /// </summary>
    private string _mutliSpinsTip = string.Empty;
    private MyChatMgr _chatMgr;
    /// <summary>
    /// Key 0 is the system entry added by ParseFriendsData when the response has "free"; the other
    /// keys are uids from "list". The table is cleared on refresh and again before each successful
    /// parse.
    /// </summary>
    private Dictionary<int, FriendSendEnergyData> _friendsDict = new Dictionary<int, FriendSendEnergyData>();
    /// <summary>
    /// One shared handler; HandleAll resets its state on each call, so overlapping HandleAll calls
    /// share its lists and callback.
    /// </summary>
    private AllSpinsHandler allSpinsHandler = new AllSpinsHandler();

    /* events */
    private Action<bool> send1SpinCallBack;
    private int _send1SpinUID;

    /* propertys */
    private static FriendSendEnergyMgr _instance;
    public static FriendSendEnergyMgr Instance
    {
        get { return FriendSendEnergyMgr._instance; }
        private set { FriendSendEnergyMgr._instance = value; }
    }

    /// <summary>
    /// Requesting blocks a second load while one is in flight; spins-back becomes true after a
    /// successful load and false again on refresh.
    /// </summary>
    private bool _isRequestingSpins, _isSpinsBack;
    public bool isRequestingSpins // 是否正在请求Spins数据
    {
        get { return _isRequestingSpins; }
        private set { _isRequestingSpins = value; }
    }
    public bool isSpinsBack // 是否已经回传过Spins数据
    {
        get { return _isSpinsBack; }
        private set { _isSpinsBack = value; }
    }
    /// <summary>
    /// With max 50 and cur 50 this is true; before any load both values are 0, so it is also true
    /// (0 &gt;= 0).
    /// </summary>
    public bool SpinsDailyLimited { get { return spinsHaveClaimed >= spinsClaimLimit; } }

    private int _spinsClaimLimit, _spinsHaveClaimed;
    public int spinsClaimLimit
    {
        get { return _spinsClaimLimit; }
        private set { _spinsClaimLimit = value; }
    }
    public int spinsHaveClaimed
    {
        get { return _spinsHaveClaimed; }
        private set { _spinsHaveClaimed = value; }
    }
    private bool _spinStatusChange = false;
    public bool spinStatusChange
    {
        get { return _spinStatusChange; }
        private set { _spinStatusChange = value; }
    }

    /// <summary>
    /// Before the first load, each read builds a new ActivityMultipleInfo(null) that is not stored.
    /// </summary>
    public ActivityMultipleInfo MultipleSpinInfo
    {
        get
        {
            if (_multipleSpinInfo == null)
                return new ActivityMultipleInfo(null);
            return _multipleSpinInfo;
        }
    }
    public string MultiSpinsTipText
    {
        get
        {
            // A multiple of 2 uses the double-spins text; any other value, for example 3, is
            // formatted into the multi-spins template.
            if (MultipleSpinInfo.multipleNum == 2)
                _mutliSpinsTip = Language.GetText("UI.MyFriends.doubleSpins");
            else
                _mutliSpinsTip = string.Format(Language.GetText("UI.MyFriends.mutliSpins"), MultipleSpinInfo.multipleNum);
            return _mutliSpinsTip;
        }
    }

    public bool spinCanClaim
    {
        get
        {
            // The daily limit wins over any claimable entry.
            if (SpinsDailyLimited)
                return false;
            foreach (var item in _friendsDict)
            {
                if (item.Value.canClaim)
                    return true;
            }
            return false;
        }
    }
    public int spinCanClaimNum
    {
        get
        {
            // Counts the system entry at key 0 too when it is claimable.
            if (SpinsDailyLimited)
                return 0;
            int num = 0;
            foreach (var item in _friendsDict)
            {
                if (item.Value.canClaim)
                    num++;
            }
            return num;
        }
    }
    public bool spinCanSend
    {
        get
        {
            // Sending is not limited by the daily claim cap, so this ignores SpinsDailyLimited.
            foreach (var item in _friendsDict)
            {
                if (item.Value.canSend)
                    return true;
            }
            return false;
        }
    }
    public int friendsCount { get { return _friendsDict.Count; } }
    public bool canClaimFromSystem
    {
        get
        {
            // Checks only the system entry that ParseFriendsData puts at key 0.
            if (_friendsDict.ContainsKey(0) && _friendsDict[0].canClaim)
                return true;
            return false;
        }
    }

    /* mono events */
    void Awake()
    {
        Instance = this;

        // The matching RemoveListener is in OnDestroy.
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    void Start()
    {
        _chatMgr = MyChatMgr.Instance;
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    /* event handle */
    private void OnRefreshFriendList(object obj)
    {
        // Queries see an empty table until the reload answers; resetting spins-back makes
        // WantedSendQuietMessage reload before sending.
        _friendsDict.Clear();
        isSpinsBack = false;
        LoadSpinsData();
    }

    /* methods */
    public void LoadSpinsData(Action<bool> callBack = null)
    {
        // A call made while a load is in flight returns without ever invoking its callBack.
        if (isRequestingSpins)
        {
            return;
        }
        isRequestingSpins = true;

        HTTP.Submit("userfriend/list/", null, delegate (JsonData json, object protoData)
        {
            // The flag is cleared before the result check, so a failed load can be retried.
            isRequestingSpins = false;
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                if (callBack != null)
                    callBack(false);
                return;
            }
            isSpinsBack = true;

            _friendsDict.Clear();
            // Falls back to a limit of 50 and 0 claimed when the fields are absent.
            spinsClaimLimit = JsonUtils.GetInt(json, "max", 50);
            spinsHaveClaimed = JsonUtils.GetInt(json, "cur", 0);
            //第一次回传的多倍活动信息
            _multipleSpinInfo = new ActivityMultipleInfo(JsonUtils.GetJson(json, "multiple"));
            // The presence of "free" decides whether the system entry exists, and a value of 1
            // makes it claimable.
            ParseFriendsData(JsonUtils.GetArray(json, "list"), json.Keys.Contains("free"), JsonUtils.GetInt(json, "free", 0) == 1);

            // Chat cleanup and the entrance notice run only after the table has been rebuilt.
            _chatMgr.CleanSomeMsgRecord();
            //好友入口标识更新
            MonoSingleton<FriendsEnterMgr>.Instance.UpdateEntranceNotice();

            if (callBack != null)
                callBack(true);
        });
    }

    private void ParseFriendsData(JsonData[] datas, bool hasBoom, bool canClaimBoom = false)
    {
        if (hasBoom)
        {
            // The system entry is given a fixed star value on its FriendData.
            _friendsDict[0] = new FriendSendEnergyData(canClaimBoom);
            _friendsDict[0].FriendData.star = 96;
        }

        JsonData jd;
        for (int i = 0, len = datas.Length; i < len; i++)
        {
            jd = datas[i];
            // A repeated uid overwrites the earlier entry, and a uid of 0 in the list would
            // replace the system entry.
            _friendsDict[JsonUtils.GetInt(jd, "uid")] = new FriendSendEnergyData(jd);
        }
    }

    public bool HasFriend(int uid)
    {
        return _friendsDict.ContainsKey(uid);
    }

    public bool HasEnergyCanClaim(FriendType friendType)
    {
        foreach (var item in _friendsDict.Values)
        {
            if (!item.canClaim) continue;
            // For the union type, membership is checked through UnionData; for the others, and for
            // union entries that fail that check, the FriendData type test decides.
            if (friendType == FriendType.union && CSharpSingleton<UnionData>.Instance.IsUnionMemberByUId(item.uid))
                return true;
            else if (item.FriendData.IsType(friendType))
                return true;
        }
        return false;
    }

    public List<FriendSendEnergyData> GetAllFriendList()
    {
        // Returns a new list in dictionary order, so changing the list does not change the table,
        // though the entries are the same objects.
        return new List<FriendSendEnergyData>(_friendsDict.Values);
    }
    public List<FriendSendEnergyData> GetAllFriendList(params FriendType[] type)
    {
        List<FriendSendEnergyData> list = new List<FriendSendEnergyData>();
        foreach (var item in _friendsDict.Values)
        {
            if (item.FriendData.IsType(type))
                list.Add(item);
        }

        // Only this typed overload is sorted, using SendEnergyDataComparer.
        list.Sort(new SendEnergyDataComparer());
        return list;
    }

    public FriendSendEnergyData GetFriendByUid(int uid)
    {
        // Returns null for an unknown uid; the claim and send success paths call methods on the
        // result directly.
        if (_friendsDict.ContainsKey(uid))
            return _friendsDict[uid];
        return null;
    }

    public void OnDeleteFriend(int uid)
    {
        if (_friendsDict.ContainsKey(uid))
            _friendsDict.Remove(uid);
    }

    public void Claim1Spin(int uid, Action<bool> callBack)
    {
        // The cap is checked locally before any request; the tip shows the current limit.
        if (Instance.SpinsDailyLimited)
        {
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), Instance.spinsClaimLimit), 2f);
            callBack(false);
            return;
        }


        WWWForm form = new WWWForm();
        form.AddField("puid", uid);
        HTTP.Submit("userfriend/get/", form, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                callBack(false);
                return;
            }
            // The counter is bumped locally rather than reloaded. The new energy comes from
            // "tili", with the current energy as the fallback.
            spinsHaveClaimed++;
            GetFriendByUid(uid).Claim();
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", Global.userData.Energy.ValueInt)));
            EventCenter.Invoke("MyFriendDataChange", Utils.Hash("uid", uid, "claim", true));
            EventCenter.Invoke("MyFriendClaimSpinUpdate", null);

            // The main mission is recorded before callBack and the daily mission after it.
            MonoSingleton<MissionMgr>.Instance.RecordMainMission("recvTili", 1, uid.ToString());
            callBack(true);

            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("freeEnergy", 1);
        });
    }

    /// <summary>
    /// 发送与接受
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="callBack"></param>
    public void Send1Spin(int uid, Action<bool> callBack)
    {
        // Membership is checked against FriendMgr, which includes union members, not against this
        // table.
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(uid))
        {
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendFail")), 2f);
            callBack(false);
            return;
        }

        // These fields carry the target through Send2PlatformBeforeRequest, RequestSend1Spin and
        // Send2PlatformAfterRequest.
        _send1SpinUID = uid;
        send1SpinCallBack = callBack;
        Send2PlatformBeforeRequest(delegate (bool succ)
        {
            if (!succ)
            {
                TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendFail")), 2f);
                callBack(false);
                return;
            }
            RequestSend1Spin();
        });
    }

    /// <summary>
    /// Both branches report success synchronously, so RequestSend1Spin runs straight away.
    /// </summary>
    private void Send2PlatformBeforeRequest(Action<bool> callBack)
    {
        if (!_friendsDict[_send1SpinUID].FriendData.IsType(FriendType.FBandTencent))
        {
            callBack(true);
            return;
        }

        callBack(true);
    }
    private void RequestSend1Spin()
    {
        WWWForm form = new WWWForm();
        form.AddField("puid", _send1SpinUID);
        HTTP.Submit("userfriend/send/", form, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendFail")), 2f);
                send1SpinCallBack(false);
                return;
            }
            // On success the entry is marked as sent before the tip, the change event and the
            // daily mission, and the platform step runs after them.
            GetFriendByUid(_send1SpinUID).Send();
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.SendSucc")), 2f);
            EventCenter.Invoke("MyFriendDataChange", Utils.Hash("uid", _send1SpinUID, "send", true));

            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friend_gift", 1);
            Send2PlatformAfterRequest(delegate (bool succ)
            {
                send1SpinCallBack(succ);
            });

            GameManager.Instance.TrackSendHeart();
        });
    }

    /// <summary>
    /// Every branch passes true to callBack before doing any platform work, so the stored send
    /// callback always gets success once the server has accepted the send.
    /// </summary>
    private void Send2PlatformAfterRequest(Action<bool> callBack)
    {
        if (!_friendsDict[_send1SpinUID].FriendData.IsType(FriendType.FBandTencent))
        {
            callBack(true);
            return;
        }

        if (Global.platform == Platform.Tencent)
        {
            callBack(true);
            // On Tencent the friend is notified through a quiet-list message with the "sendHeart"
            // scene.
            CSharpSingleton<QuietMgr>.Instance.SendQuietList("sendHeart", new List<FriendData> { _friendsDict[_send1SpinUID].FriendData });
        }
        else
        {
            callBack(true);
            var platformID = _friendsDict[_send1SpinUID].FriendData.platformId;
            // With no platform id, the server send stands and no platform heart is sent.
            if (string.IsNullOrEmpty(platformID))
            {
                return;
            }
            CSharpSingleton<QuietMgr>.Instance.SendHeart(platformID, delegate (FriendShareResult result)
            {
                // The platform result is only logged; it does not change the success already
                // reported.
                Debug.LogError("Send2PlatformBeforeRequest:" + result.IsSucc);
            });
        }
    }

    public void HandleAll(Action<bool> statusChanged)
    {
        allSpinsHandler.HandleAll(statusChanged);
    }
    private class AllSpinsHandler
    {
        /// <summary>
        /// Collects changes from both the send and claim phases; it is reported through
        /// onSpinsChanged on every exit path.
        /// </summary>
        private bool _hasChanged = false;
        /// <summary>
        /// Maps platformId to uid string, so friends sharing a platform id keep only the last uid.
        /// </summary>
        private Dictionary<string, string> _platform = new Dictionary<string, string>();
        private List<string> _uidList = new List<string>();
        private Action<bool> onSpinsChanged;

        public AllSpinsHandler()
        {
        }

        public void HandleAll(Action<bool> callBack)
        {
            _hasChanged = false;
            onSpinsChanged = callBack;
            _platform.Clear();
            _uidList.Clear();
            // With nothing sendable, claiming starts at once; otherwise claiming waits until the
            // send phase calls back, and is skipped with a tip if the cap is already reached.
            if (Instance.spinCanSend)
                SendAll(delegate ()
                {
                    if (Instance.SpinsDailyLimited)
                    {
                        TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), Instance.spinsClaimLimit), 2f);
                        onSpinsChanged(_hasChanged);
                        return;
                    }
                    ClaimAll();
                });
            else
                ClaimAll();
        }

        private void SendAll(Action callBack)
        {
            List<FriendSendEnergyData> sendList = Instance.GetAllFriendList();
            for (int i = 0, len = sendList.Count; i < len; i++)
            {
                if (!sendList[i].canSend) continue;
                // Platform friends are queued by platform id, the others go straight into the
                // server uid list.
                if (sendList[i].FriendData.IsType(FriendType.FBandTencent))
                    _platform[sendList[i].FriendData.platformId] = sendList[i].uid.ToString();
                else
                    _uidList.Add(sendList[i].uid.ToString());
            }

            // With nothing to send, a tip is shown and the chain still moves on to claiming.
            if (_platform.Count <= 0 && _uidList.Count <= 0)
            {
                TopTip.Show(Language.GetText("UI.FreeSpins.CanNotSend"), 2f);
                callBack();
                return;
            }

            // 需要与FB平台发送
            if (_platform.Count > 0)
            {
                // The coroutine runs on the MonoBehaviour Instance, because this nested class is
                // not a component.
                Instance.StartCoroutine(SendPlatformBeforeRequest(new List<string>(_platform.Keys), delegate ()
                {
                    RequestSendSpins(delegate ()
                    {
                        callBack();
                    });
                }));
            }
            // 全部与服务器交互
            else
            {
                RequestSendSpins(delegate ()
                {
                    callBack();
                });
            }
        }

        /// <summary>
        /// Sends platform ids in chunks of at most 50, waiting for each SendFB callback: 120 ids go
        /// out as 50, 50 and 20. On Tencent the loop stops at once. The list is a copy of the keys,
        /// so removing items leaves _platform intact.
        /// </summary>
        private IEnumerator SendPlatformBeforeRequest(List<string> platformIDsList, Action callBack)
        {
            bool wait = false;
            int count;

            while (platformIDsList.Count > 0)
            {
                if (Global.platform == Platform.Tencent) break;

                count = Mathf.Min(50, platformIDsList.Count);
                wait = true;
                SendFB(platformIDsList.GetRange(0, count), delegate () { wait = false; });
                yield return new WaitWhile(() => wait);
                platformIDsList.RemoveRange(0, count);
            }

            // Rebuilds _uidList with every sendable uid, platform friends included, so the single
            // server request afterwards covers both groups.
            ResetUidList();
            callBack();
        }

        private void ResetUidList()
        {
            _uidList.Clear();
            List<FriendSendEnergyData> sendList = Instance.GetAllFriendList();
            for (int i = 0, len = sendList.Count; i < len; i++)
            {
                if (sendList[i].canSend)
                    _uidList.Add(sendList[i].uid.ToString());
            }
        }

        private void SendFB(List<string> ids, Action callBack)
        {
            CSharpSingleton<QuietMgr>.Instance.SendHeart(ids, delegate (FriendShareResult result)
            {
                callBack();
            });
        }

        private void RequestSendSpins(Action callBack)
        {
            // An empty list skips the request and continues the chain.
            if (_uidList.Count <= 0)
            {
                callBack();
                return;
            }
            WWWForm form = new WWWForm();
            // The uids are sent as one comma-joined field, for example "12,34".
            form.AddField("puid", string.Join(",", _uidList.ToArray()));
            HTTP.Submit("userfriend/send/", form, (json, protoData) =>
            {
                // 发送体力出错
                if (JsonUtils.GetRequestRet(json) != 0)
                {
                    TopTip.Show(Language.GetText("UI.FreeSpins.SendFail"), 2f);
                    callBack();
                    return;
                }

                FriendSendEnergyData data;
                List<FriendData> _sendEnergyFriendList = new List<FriendData>();
                // On success every listed uid is marked as sent; uids no longer in the table are
                // skipped.
                for (int i = 0, len = _uidList.Count; i < len; i++)
                {
                    data = Instance.GetFriendByUid(int.Parse(_uidList[i]));
                    if (data != null)
                    {
                        data.Send();
                        _hasChanged = true;
                        _sendEnergyFriendList.Add(data.FriendData);
                    }
                }

                TopTip.Show(Language.GetText("UI.FreeSpins.SendSucc"), 2f);
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friend_gift", 1);

                // On Tencent the friends that were just sent to are notified through one
                // quiet-list message.
                if (Global.platform == Platform.Tencent)
                {
                    SendTencent(_sendEnergyFriendList);
                }

                callBack();
                GameManager.Instance.TrackSendHeart();
            });
        }
        #region SendEnergy2Tencent
        private void SendTencent(List<FriendData> _sendEnergyFriendList)
        {
            CSharpSingleton<QuietMgr>.Instance.SendQuietList("sendHeart", _sendEnergyFriendList);
            _hasChanged = true;
        }
        #endregion

        private void ClaimAll()
        {
            // Re-checks the cap because HandleAll can reach here directly without the send phase.
            if (Instance.SpinsDailyLimited)
            {
                TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), Instance.spinsClaimLimit), 2f);
                onSpinsChanged(_hasChanged);
                return;
            }
            List<FriendSendEnergyData> claimList = Instance.GetAllFriendList();
            _uidList.Clear();

            int i, len;
            for (i = 0, len = claimList.Count; i < len; i++)
            {
                // The system entry is included and goes out as uid "0". The main mission is
                // recorded for each friend before the request is sent.
                if (claimList[i].canClaim)
                {
                    _uidList.Add(claimList[i].uid.ToString());
                    //main-mission
                    MonoSingleton<MissionMgr>.Instance.RecordMainMission("recvTili", 1, claimList[i].uid.ToString());
                }
            }

            // With nothing claimable, the current change state is reported and a tip is shown.
            if (_uidList.Count <= 0)
            {
                onSpinsChanged(_hasChanged);
                TopTip.Show(Language.GetText("UI.FreeSpins.NoClaim"), 2f);
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("puid", string.Join(",", _uidList.ToArray()));

            HTTP.Submit("userfriend/get/", form, (json, protoData) =>
            {
                // 领取失败
                if (JsonUtils.GetRequestRet(json) != 0)
                {
                    // On failure the generic error-code handler runs and any changes from the send
                    // phase are still reported.
                    ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
                    onSpinsChanged(_hasChanged);
                    return;
                }
                //成功
                OnClaimAllRequestSucc(json);
                EventCenter.Invoke("MyFriendClaimSpinUpdate", null);
            });
        }
        private void OnClaimAllRequestSucc(JsonData json)
        {
            // The server lists the uids it actually claimed as a comma-separated "succ" string; if
            // that is empty, nothing is claimed locally.
            var succ = JsonUtils.GetString(json, "succ", string.Empty);
            if (string.IsNullOrEmpty(succ))
            {
                onSpinsChanged(_hasChanged);
                return;
            }

            var arr = succ.Split(',');
            int total = arr.Length;
            int success = 0;

            int uid;
            bool isClaimEvt = false; // 是否记录领取体力的活动

            for (int i = 0; i < total; i++)
            {
                // A bad id, or a uid missing from the table (null entry), throws inside the try,
                // is logged and is not counted. The daily mission is recorded once per batch.
                try
                {
                    uid = int.Parse(arr[i]);
                    Instance.GetFriendByUid(uid).Claim();
                    if (!isClaimEvt)
                    {
                        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("freeEnergy", 1);
                        isClaimEvt = true;
                    }
                    success++;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            // The counter grows by the parsed successes, while the tip multiplies the full count
            // by the multiplier: "5,9,x" with multiple 2 adds 2 to the counter but shows 6.
            Instance.spinsHaveClaimed += success;
            _hasChanged = _hasChanged || success > 0;
            TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.ClaimSucc"), total * Instance.MultipleSpinInfo.multipleNum), 2f);
            // Energy comes from "tili", defaulting to 0.
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", JsonUtils.GetInt(json, "tili", 0)));
            onSpinsChanged(_hasChanged);
        }
    }

    public void WantedSendQuietMessage()
    {
        // When the data is already loaded the message is sent now; otherwise it is sent after a
        // successful load. If a load is already in flight, LoadSpinsData returns and nothing is
        // sent.
        if (isSpinsBack)
        {
            new TencentQuite("WantedSend", "wanted").SendAllQuiteMsg();
        }
        else
        {
            LoadSpinsData(delegate (bool succ)
            {
                if (succ)
                {
                    new TencentQuite("WantedSend", "wanted").SendAllQuiteMsg();
                }
            });
        }
    }

    /// <summary>
    /// Gathers the platform ids of platform friends and sends one quiet message for the stored
    /// scene.
    /// </summary>
    private class TencentQuite
    {
        private string _msgScene;
        private List<string> opendIdList;
        private Dictionary<string, int> _platform = new Dictionary<string, int>();

        public TencentQuite(string msgScene, string msgType)
        {
            _msgScene = msgScene;
        }

        public void SendAllQuiteMsg()
        {
            // Does nothing off the Tencent platform.
            if (Global.platform != Platform.Tencent)
                return;

            List<FriendSendEnergyData> sendList = Instance.GetAllFriendList();
            // friendsCount equals the length of the list copied from the same table just above.
            for (int i = 0, len = Instance.friendsCount; i < len; i++)
            {
                if (sendList[i].FriendData.IsType(FriendType.FBandTencent))
                {
                    // Keying by platformId collapses duplicate platform ids into one recipient.
                    _platform[sendList[i].FriendData.platformId] = sendList[i].uid;
                }
            }

            SendQuiteMsg(new List<string>(_platform.Keys));
        }

        private void SendQuiteMsg(List<string> ids)
        {
            // With no recipients, no message is sent.
            if (ids == null || ids.Count <= 0) return;
            opendIdList = ids;
            CSharpSingleton<QuietMgr>.Instance.SendQuiet(_msgScene, opendIdList);
        }
    }
}
