/*
 * Keeps three slots of users for a friends entrance in the game UI. On the "GameStart" event it
 * fills the slots with online friends first and then recommended strangers, and it routes incoming
 * chat messages and spine effects to the slot of their sender. _users is keyed 0 to 2, and each
 * slot starts as an empty UserInfo with uid 0 and type Empty. InitUI loads a config, fills the
 * slots, and opens the UIFriendsEnter window once the guide is over and the play UI is visible.
 * Handlers that touch the UI return early until SetUIReference has supplied it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsEnterMgr : MonoSingleton<FriendsEnterMgr>
{
    /// <summary>
    /// Slot count; also the dictionary capacity and the bound of every slot loop.
    /// </summary>
    private const int RecommendCount = 3;
    private Dictionary<int, UserInfo> _users;
    private UIFriendsEnter _ui;
    /// <summary>
    /// Default keys, replaced as a whole by the first spine config entry in OnRequestConfigSucc.
    /// </summary>
    private List<string> _reportKeys = new List<string>()
        { "maxMoney", "fire", "steal", "shield", "beAttack" };

    /// <summary>
    /// True when some lowercased key contains type as a substring, so "fire" and "ire" both match
    /// "fire". Type itself is not lowercased, so "maxMoney" does not match the stored key, which
    /// becomes "maxmoney". An empty type matches any key.
    /// </summary>
    public bool NeedReport(string type)
    {
        for (int i = 0, count = _reportKeys.Count; i < count; i++)
        {
            if (_reportKeys[i].ToLower().Contains(type))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Content of one slot; a uid of 0 marks it as empty.
    /// </summary>
    public class UserInfo
    {
        public int uid;
        public string nick;
        public SexClassify.Sex sex;
        public bool isVip;
        public string headUrl = "head/27";
        public UserType type;
        public RelationData.inviteStatus status;
        /// <summary>
        /// Set when a message or effect plays on the slot; GetSilenceUser treats the smallest value
        /// as the least recently active.
        /// </summary>
        public long timestamp;

        public bool IsEmpty { get { return uid == 0; } }

        public UserInfo() { }

        public UserInfo(FriendData data)
        {
            uid = data.uid;
            // A remark name, when set, takes precedence over the friend's own name.
            nick = string.IsNullOrEmpty(data.remarkName) ? data.name : data.remarkName;
            sex = data.sex;
            headUrl = data.headUrl;
            // Friends flagged FBandTencent count as Platform and all others as InGame; status
            // keeps its default here.
            type = data.IsType(FriendType.FBandTencent) ?
                UserType.Platform : UserType.InGame;
            isVip = data.isVip;
        }

        public UserInfo(RelationData data)
        {
            uid = data.uid;
            nick = data.nick;
            sex = data.sex;
            isVip = data.isVIP;
            headUrl = data.headUrl;
            // Recommendations are always Stranger, which lets GetSilenceUser and a logging-in
            // friend take their slot first.
            type = UserType.Stranger;
            status = data.status;
        }
    }

    /// <summary>
    /// Empty is the default value, so a parameterless UserInfo is an empty slot.
    /// </summary>
    public enum UserType
    {
        Empty,
        Stranger,
        InGame,
        Platform,
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("MyFriendNewMsg", OnChatNewMsg);

        // Pre-filling slots 0 to 2 keeps every _users[i] lookup valid before any data arrives.
        _users = new Dictionary<int, UserInfo>(RecommendCount);
        for (var i = 0; i < RecommendCount; i++)
            _users[i] = new UserInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("MyFriendNewMsg", OnChatNewMsg);
    }

    void OnGameStart(object obj)
    {
        StartCoroutine(InitUI());
    }

    void OnChatNewMsg(object obj)
    {
        if (_ui == null || !(obj is NewPrivateMsgInfo))
            return;

        NewPrivateMsgInfo info = (NewPrivateMsgInfo)obj;
        // The player's own outgoing messages are not shown.
        if (info.msg.senderID == Global.userData.uid)
            return;

        // An unseen sender takes a free or silent slot; if GetSilenceUser finds none, the message
        // is dropped.
        var index = GetShowingIndex(info.uid);
        if (index == -1)
        {
            index = GetSilenceUser();
            if (index == -1)
                return;

            _users[index] = new UserInfo(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(info.uid));
            _ui.OnHeadChange(index, _users[index]);
        }

        // Extra info text takes precedence over the plain message when present.
        _ui.PlayMsg(index, info.msg.extralInfo != null ? info.msg.extralInfo.Msg : info.msg.msg);
        _users[index].timestamp = NewDays.LocalTimeStamp;
    }

    /// <summary>
    /// Returns the first Empty or Stranger slot. Otherwise it returns the slot with the smallest
    /// timestamp, with ties keeping the lower index, but only once that slot is old enough. With
    /// stamps 100, 95 and 98: at time 104 the gap for index 1 is 9, giving -1; at 106 it gives 1.
    /// </summary>
    int GetSilenceUser()
    {
        int oldIndex = 0;
        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].type == UserType.Empty || _users[i].type == UserType.Stranger)
                return i;

            if (_users[oldIndex].timestamp > _users[i].timestamp)
                oldIndex = i;
        }

        //oldUser存在10s以上 替换
        if (NewDays.LocalTimeStamp - _users[oldIndex].timestamp > 10L)
            return oldIndex;

        return -1;
    }

    IEnumerator InitUI()
    {
        // The failure callback does nothing, so the default report keys stay in use.
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("Spine.bytes", OnRequestConfigSucc, () => { }, false);
        // Friends go in before strangers, so strangers only fill the slots left over.
        yield return AddFriend();
        yield return AddStranger();
        // Polls once per frame until the guide ends and the play UI is visible.
        while (GuideMgr.Instance.IsGuideing || !GameStateMgr.Instance.UIPlayVisible)
            yield return null;

        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFriendsEnter, null, null);
    }

    void OnRequestConfigSucc(object obj)
    {
        // Only the first config entry is used; an empty list leaves keys and refresh untouched.
        pb.SpineConfigAry data = (pb.SpineConfigAry)obj;
        if (data.ary == null || data.ary.Count <= 0)
            return;

        pb.SpineConfig config = data.ary[0];
        _reportKeys = config.spine;
        MonoSingleton<FriendMgr>.Instance.SetRefresh(config);
    }

    /// <summary>
    /// Waits for friend data, then places sorted friends into Empty slots. Because online friends
    /// sort first, the loop ends at the first offline one and no offline friend is ever placed.
    /// </summary>
    IEnumerator AddFriend()
    {
        while (!MonoSingleton<FriendMgr>.Instance.IsFriendDataBack)
            yield return null;

        List<FriendData> friends = MonoSingleton<FriendMgr>.Instance.GetAllFriendList();
        friends.Sort(SortFriend);
        var showingNum = ShowingNum;
        for (var i = 0; i < friends.Count; i++)
        {
            if (showingNum >= RecommendCount || !friends[i].isOnline)
                break;

            if (TryReplaceUser(new UserInfo(friends[i]), UserType.Empty))
                showingNum++;
        }
    }

    IEnumerator AddStranger()
    {
        // Requests only when no reply has arrived and none is in flight, avoiding a duplicate
        // request.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestRecommendListBack &&
            !MonoSingleton<FriendMgr>.Instance.IsRequestingRecommendList)
            MonoSingleton<FriendMgr>.Instance.RequestFriendRecommendData();

        while (!MonoSingleton<FriendMgr>.Instance.IsRequestRecommendListBack)
            yield return null;

        List<RelationData> recommends = MonoSingleton<FriendMgr>.Instance.GetRecommendsIn1stPage();
        recommends.Sort(SortFriend);
        var showingNum = ShowingNum;
        for (var i = 0; i < recommends.Count; i++)
        {
            // Strangers have no online check, only the free-slot limit.
            if (showingNum >= RecommendCount)
                break;

            if (TryReplaceUser(new UserInfo(recommends[i]), UserType.Empty))
                showingNum++;
        }
    }

    /// <summary>
    /// Online before offline, then VIP before non-VIP, then higher star first. Clamp turns the star
    /// difference into -1, 0 or 1; stars 3 and 7 give Clamp(4) = 1, so friend1 sorts first.
    /// </summary>
    int SortFriend(FriendData friend0, FriendData friend1)
    {
        if (friend0.isOnline ^ friend1.isOnline)
        {
            if (friend0.isOnline)
                return -1;
            else
                return 1;
        }
        else if (friend0.isVip ^ friend1.isVip)
        {
            if (friend0.isVip)
                return -1;
            else
                return 1;
        }
        else
            return Mathf.Clamp(friend1.star - friend0.star, -1, 1);
    }

    int SortFriend(RelationData friend0, RelationData friend1)
    {
        if (friend0.isVIP ^ friend1.isVIP)
        {
            if (friend0.isVIP)
                return -1;
            else
                return 1;
        }
        return Mathf.Clamp(friend1.star - friend0.star, -1, 1);
    }

    /// <summary>
    /// Counts slots whose type is not Empty.
    /// </summary>
    int ShowingNum
    {
        get
        {
            var result = 0;
            for (int i = 0; i < RecommendCount; i++)
            {
                if (_users[i].type != UserType.Empty)
                    result++;
            }
            return result;
        }
    }

    /// <summary>
    /// Puts info into the first slot whose type equals type and pushes it to the UI. It returns
    /// false if the uid is already shown or no such slot exists.
    /// </summary>
    bool TryReplaceUser(UserInfo info, UserType type)
    {
        if (IsShowing(info.uid))
            return false;

        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].type == type)
            {
                _users[i] = info;
                SetHead(i, info);
                return true;
            }
        }
        return false;
    }

    bool IsShowing(int uid)
    {
        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].uid == uid)
                return true;
        }
        return false;
    }

    /// <summary>
    /// An unknown uid yields a fresh empty UserInfo, so the status handlers below still forward it
    /// to the UI.
    /// </summary>
    UserInfo GetUserInfo(int uid)
    {
        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].uid == uid)
                return _users[i];
        }
        return new UserInfo();
    }

    public void FriendStatusChange(int uid, bool isLogin)
    {
        if (_ui == null)
            return;

        FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        // Returns when IsType matches the default FriendType value.
        if (friend.IsType(default(FriendType)))
            return;

        // A shown friend who logs out is cleared and the slots are refilled. A friend who logs in
        // only replaces a Stranger slot, never an Empty one.
        if (IsShowing(uid) && !isLogin)
        {
            StartCoroutine(ReplaceNewUser(uid));
        }
        else if (isLogin)
        {
            TryReplaceUser(new UserInfo(friend), UserType.Stranger);
        }
    }

    public void FriendStatusChange(int uid, UserType type)
    {
        if (_ui == null)
            return;

        var userInfo = GetUserInfo(uid);
        userInfo.type = type;
        _ui.OnUserStatusChanged(userInfo);
    }

    public void FriendStatusChange(int uid, RelationData.inviteStatus status)
    {
        if (_ui == null)
            return;

        var userInfo = GetUserInfo(uid);
        userInfo.status = status;
        _ui.OnUserStatusChanged(userInfo);
    }

    /// <summary>
    /// Empties every slot holding oldUid, then reruns the friend and stranger fill.
    /// </summary>
    IEnumerator ReplaceNewUser(int oldUid)
    {
        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].uid == oldUid)
                _users[i] = new UserInfo();
        }
        yield return AddFriend();
        yield return AddStranger();
    }

    /// <summary>
    /// Pushes all three slots, including empty ones, to the newly set UI.
    /// </summary>
    public void SetUIReference(UIFriendsEnter ui)
    {
        _ui = ui;
        for (var i = 0; i < RecommendCount; i++)
        {
            SetHead(i, _users[i]);
        }
    }

    void SetHead(int index, UserInfo info)
    {
        if (_ui == null)
            return;

        _ui.OnHeadChange(index, info);
    }

    public void OnSpineMsg(LitJson.JsonData json)
    {
        if (_ui == null)
            return;

        // A missing "uid" field reads as 0, which matches an empty slot's uid.
        var uid = JsonUtils.GetInt(json, "uid", 0);
        var index = GetShowingIndex(uid);
        if (index == -1)
        {
            index = GetSilenceUser();
            if (index == -1)
                return;

            _users[index] = new UserInfo(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid));
            _ui.OnHeadChange(index, _users[index]);
        }
        // Same slot lookup as OnChatNewMsg; plays an effect named by the "type" field and stamps
        // the slot as active.
        _ui.PlayEffect(index, JsonUtils.GetString(json, "type", string.Empty));
        _users[index].timestamp = NewDays.LocalTimeStamp;
    }

    int GetShowingIndex(int uid)
    {
        for (var i = 0; i < RecommendCount; i++)
        {
            if (_users[i].uid == uid)
                return i;
        }
        return -1;
    }

    public void UpdateEntranceNotice()
    {
        if (_ui == null)
            return;

        // The notice shows if any one of the four conditions holds.
        var order = FriendSendEnergyMgr.Instance.spinCanClaim;
        order |= MyChatMgr.Instance.hasNewChat;
        order |= MonoSingleton<FriendMgr>.Instance.NewApply > 0;
        order |= MonoSingleton<FriendMgr>.Instance.NeedShowRecommendNotice;
        _ui.NoticeVisible = order;
    }
}
