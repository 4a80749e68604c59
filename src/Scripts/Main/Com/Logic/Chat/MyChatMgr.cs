/*
 * Manages the player's chat: it opens a chat socket, joins the Global room after login, routes
 * incoming messages to per-room stores or per-peer private records, sends room and private
 * messages with a JSON block describing the sender, and saves private records to a per-user binary
 * file. Init must run first; it creates the Global room entry and the socket, and wires the socket
 * callbacks that drive the rest. Private messages that arrive before friend data is loaded are
 * queued and handled one per frame in Update. chatRoomDic and _personalMsgList are the shared
 * state, the latter ordered with the most recently active conversation first.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;
using System.IO;


public class MyChatMgr : MonoBehaviour {
    /// <summary>
    /// Per-conversation cap used by CleanSomeMsgRecord; messages beyond it are removed from the
    /// front of each list, oldest first.
    /// </summary>
    private const int PERSONAL_CHAT_LIMIT = 100;    // 单次聊天记录的上线
    /// <summary>
    /// Target total of private messages across all conversations after CleanSomeMsgRecord trims.
    /// </summary>
    private const int TOTAL_CHAT_LIMIT = 5000;      // 总共对话聊天记录
    /// <summary>
    /// Slack before trimming starts: the total must reach TOTAL_CHAT_LIMIT + CLEAN_NUM (5100)
    /// before it is cut back down to 5000.
    /// </summary>
    private const int CLEAN_NUM = 100;              // 单次聊天记录下线低于清理数量后清理上线数量
    /// <summary>
    /// Count passed to CleanByLimit when the global chat is opened.
    /// </summary>
    private const int GLOBAL_CHAT_LIMIT = 200;      // 世界聊天记录保存数量
    /// <summary>
    /// Multiplied by 60 in AddChatTimeItem, so a recordTime gap greater than 300 inserts a time
    /// marker into union chat.
    /// </summary>
    private const int UNION_CHAT_TIME_MAX = 5;      // 时间间隔

    public enum RoomType
    {
        Private,     // 私聊
        Global,      // 世界
        Union,       // 工会
        Dragon,      // 中央龙
    }

    public SexClassify.Sex Sex
    {
        get
        {
            // Only "m" maps to Male; anything else, including the empty default set by Init, maps
            // to Female. _sex must already be set by Init.
            return _sex.Equals("m") ? SexClassify.Sex.Male : SexClassify.Sex.Female;
        }
    }
    private string _sex;
    private bool _canShow = true;

    private List<PersonalChatRecord> _personalMsgList = new List<PersonalChatRecord>();

    /// <summary>
    /// One entry per RoomType, so at most one room of each kind; Global is added by Init, others by
    /// JoinRoom, and OnLeaveRoom removes them.
    /// </summary>
    private Dictionary<RoomType, ChatRoomInfo> chatRoomDic = new Dictionary<RoomType, ChatRoomInfo>();

    private MyChatSocket _socket;

    /// <summary>
    /// Set in Awake; null before any instance has woken.
    /// </summary>
    static private MyChatMgr _instance = null;
	static public MyChatMgr Instance {
		get { return _instance; }
        private set { _instance = value; }
	}

    /// <summary>
    /// Static flag set by OnChatLogin and cleared by OnDisconnect; WriteChatRecords does nothing
    /// while it is false.
    /// </summary>
    static private bool _isChatLoginSucc = false;
    static public bool isChatLoginSucc
    {
        get { return _isChatLoginSucc; }
        private set { _isChatLoginSucc = value; }
    }

    private bool _isUnionChating = false;
    public bool isUnionChating
    {
        get { return _isUnionChating; }
        set { _isUnionChating = value; }
    }

    /// <summary>
    /// Keyed by uid so each account keeps its own tip setting.
    /// </summary>
    private string showTipKey { get { return string.Format("ChatTipActive{0}", Global.userData.uid); } }
    public bool canShowChatTip
    {
        get { return _canShow; }
        set
        {
            _canShow = value;
            // Stored as 1 for true and 0 for false; Init reads it back and treats a missing key as
            // true.
            PlayerPrefs.SetInt(showTipKey, !value ? 0 : 1);
        }
    }

    public List<PersonalChatRecord> personalChatList
    {
        get { return _personalMsgList; }
    }

    public int personalChatCount
    {
        get { return _personalMsgList.Count; }
    }

    public int GetRoomChatCount( RoomType roomType )
    {
        // A room type with no entry counts as zero messages.
        return !chatRoomDic.ContainsKey(roomType) ? 0 : chatRoomDic[roomType].chatCount;
    }

    public string GetRoomId(RoomType roomType)
    {
        return !chatRoomDic.ContainsKey(roomType) ? string.Empty : chatRoomDic[roomType].RoomId;
    }

    public RoomType GetRoomType(string roomId)
    {
        // Returns the first type whose room matches; an unmatched id falls back to Private, so
        // OnLeaveRoom with an unknown id removes a Private entry if one exists.
        Dictionary<RoomType, ChatRoomInfo>.KeyCollection.Enumerator iEmt = chatRoomDic.Keys.GetEnumerator();
        while (iEmt.MoveNext())
        {
            if (chatRoomDic[iEmt.Current].MatchRoomId(roomId))
                return iEmt.Current;
        }
        return RoomType.Private;
    }
    public bool MatchRoomId(string roomId, RoomType type = RoomType.Private)
    {
        ChatRoomInfo roomInfo;
        // Private acts as a wildcard: the id is tested against every room. Any other type tests
        // only that room, and an absent type gives false.
        if (type == RoomType.Private)
        {
            Dictionary<RoomType, ChatRoomInfo>.ValueCollection.Enumerator iEmt = chatRoomDic.Values.GetEnumerator();
            while (iEmt.MoveNext())
            {
                if (iEmt.Current.MatchRoomId(roomId))
                    return true;
            }
        }
        else if (chatRoomDic.TryGetValue(type, out roomInfo))
        {
            return roomInfo.MatchRoomId(roomId);
        }
        return false;
    }

    /// <summary>私聊是否有新消息</summary>
    public bool hasNewChat
    {
        get
        {
            // True as soon as any private conversation is flagged hasNew.
            List<PersonalChatRecord>.Enumerator iemt = _personalMsgList.GetEnumerator();
            while (iemt.MoveNext())
            {
                if (iemt.Current.hasNew)
                    return true;
            }
            return false;
        }
    }

    private string speakerTipKey
    {
        get { return string.Format("{0}SpeakerTip", Global.userData.uid); }
    }

    /// <summary>今天已经提示喇叭次数</summary>
    public int speakerTipCount
    {
        get
        {
            // A missing key reads as zero tips shown.
            if (!PlayerPrefs.HasKey(speakerTipKey))
                return 0;
            return PlayerPrefs.GetInt(speakerTipKey);
        }
        set
        {
            if (!PlayerPrefs.HasKey(speakerTipKey))
                PlayerPrefs.SetInt(speakerTipKey, 0);
            PlayerPrefs.SetInt(speakerTipKey, value);
        }
    }

    public bool canShowSpeakerTip
    {
        get
        {
            // Tips are allowed while fewer than three have been counted.
            return speakerTipCount < 3;
        }
    }

    private string _bannerReason;
    public string bannerReason
    {
        get { return _bannerReason; }
        private set
        {
            _bannerReason = value;
        }
    }

    /// <summary>
    /// remain is the ban length in seconds from SetBanner; backTime is when it was received.
    /// </summary>
    private int remain;
    private DateTime backTime;

    public int remainSecond
    {
        // Subtracts the seconds elapsed since SetBanner: an expire of 600 received 100 seconds ago
        // gives 500, and the value turns non-positive once the ban has run out.
        get { return remain - (int)(DateTime.Now - backTime).TotalSeconds; }
    }

    public bool isBan
    {
        get { return remainSecond > 0; }
    }

    void Awake()
    {
        // Registers the singleton and subscribes to Logout so records are saved and the socket
        // closed on logout.
        Instance = this;
        EventCenter.AddListener("Logout", OnLogout);
    }

    void OnLogout( object obj )
    {
        // Unsubscribes first so this handler runs once per subscription. Records are written
        // before Disconnect is called.
        EventCenter.RemoveListener("Logout", OnLogout);
        WriteChatRecords();
        if (_socket != null)
        {
            _socket.Disconnect();
        }
    }

    void OnApplicationQuit()
    {
        // In the editor, quitting neither saves records nor disconnects.
        if (Application.isEditor)
            return;
        WriteChatRecords();
        if (_socket != null)
        {
            _socket.Disconnect();
        }
    }


    public void Init(JsonData json)
    {
        // The Global room id comes from the "id" field, defaulting to "0"; any earlier Global
        // entry is replaced.
        chatRoomDic[RoomType.Global] = new ChatRoomInfo(JsonUtils.GetString(json, "id", "0"));
        _sex = JsonUtils.GetString(json, "sex", string.Empty);
        _canShow = !PlayerPrefs.HasKey(showTipKey) ? true : (PlayerPrefs.GetInt(showTipKey) == 1);
        // Server address and signature come from the init JSON, with fallbacks when the fields are
        // missing.
        _socket = new MyChatSocket(JsonUtils.GetString(json, "addr", "ws://203.0.113.10:10011/imws"),
            JsonUtils.GetString(json, "sign", string.Empty));
        _socket.Connect();
        // The heartbeat coroutine runs on this MonoBehaviour, so it stops if the object is
        // destroyed.
        StartCoroutine(_socket.Heartbeat());
        _socket.onDisconnect = OnDisconnect;
        _socket.onChatLogin = OnChatLogin;
        _socket.onJoinRoom = OnJoinRoom;
        _socket.onLeaveRoom = OnLeaveRoom;
        _socket.onRecvMsg = OnRecvMessage;
    }

    public void SetBanner(JsonData json)
    {
        json = JsonUtils.GetJson(json, "banner");
        // An array under "banner" means no ban: remain becomes 0, so remainSecond is not positive
        // and isBan is false.
        if (json.IsArray)
        {
            remain = 0;
            return;
        }
        // The receive time is recorded so remainSecond can count down from it.
        backTime = DateTime.Now;
        remain = JsonUtils.GetInt(json, "expire", 0);
        bannerReason = JsonUtils.GetString(json, "BanSpeakReason", string.Empty);
    }

    void OnDisconnect()
    {
        WriteChatRecords();
        isChatLoginSucc = false;
        // Only the Global room's join flag is cleared; other rooms keep theirs. Assumes Init has
        // created the Global entry.
        chatRoomDic[RoomType.Global].isJoinSucc = false;
    }

    void OnChatLogin( bool succ )
    {
        isChatLoginSucc = succ;
        if (!succ)
        {
            // A failed login retries through the socket's Login coroutine, passing 5.0, and skips
            // loading records and joining rooms.
            StartCoroutine(_socket.Login(5.0f));
            return;
        }
        // Saved private records are loaded before any room is joined; ReadChatRecords replaces the
        // whole list.
        ReadChatRecords();
        _socket.JoinRoom(chatRoomDic[RoomType.Global].RoomId, pb.ROOM_TYPE.ROOM_TYPE_PERMANENT);
        // Joining the union room is delegated to UnionManager.
        CSharpSingleton<UnionManager>.Instance.JoinUnionChatRoom();
    }

    public void OnRecvMessage(pb.ChatMsg message )
    {
        if (message.FType == pb.FORWARD_TYPE.FORWARD_TYPE_ROOM)
        {
            // Room messages take the first matching branch: a Global id or the string of
            // int.MaxValue goes to global chat, then union, then an exact id match with the Dragon
            // room. GetRoomId returns an empty string when there is no Dragon room. Messages
            // matching none of these are dropped.
            if (MatchRoomId(message.Target, RoomType.Global) || message.Target.Equals(int.MaxValue.ToString()))
                OnNewGlobalMsg(message);
            else if (MatchRoomId(message.Target, RoomType.Union))
                OnNewUnionMsg(message);
            else if (GetRoomId(RoomType.Dragon).Equals(message.Target))
                OnNewUnionCompetitionMsg(message);
        }
        else if (message.FType == pb.FORWARD_TYPE.FORWARD_TYPE_USER)
        {
            
            // User-forwarded messages go to private chat; any other forward type is ignored.
            OnNewPersonalMsg(message);
        }
    }

    void OnJoinRoom( string strChatRoomID )
    {
        // Marks the first room whose id equals the joined id as joined; an id matching no room
        // changes nothing.
        Dictionary<RoomType, ChatRoomInfo>.KeyCollection.Enumerator iEmt = chatRoomDic.Keys.GetEnumerator();
        while (iEmt.MoveNext())
        {
            Debug.Log("OnJoinRoom itor.Current:" + iEmt.Current);
            Debug.Log("OnJoinRoom itor.roomid:" + chatRoomDic[iEmt.Current].RoomId);
            Debug.Log("OnJoinRoom itor.strChatRoomID:" + strChatRoomID);
            if (chatRoomDic[iEmt.Current].RoomId.Equals(strChatRoomID))
            {
                chatRoomDic[iEmt.Current].isJoinSucc = true;
                break;
            }
        }
    }

    void OnLeaveRoom( string strChatRoomID )
    {
        // Unknown ids resolve to Private, so only a Private entry could be removed for them.
        RoomType type = GetRoomType(strChatRoomID);
        if (chatRoomDic.ContainsKey(type))
            chatRoomDic.Remove(type);
    }

    /// <summary>
    /// Holds private messages that arrived before friend data was loaded.
    /// </summary>
    List<pb.ChatMsg> _personalMsgCache = new List<pb.ChatMsg>();
    void Update()
    {
        // Drains the queue one message per frame, oldest first: three queued messages take three
        // frames.
        if (!MonoSingleton<FriendMgr>.Instance.IsFriendDataBack || _personalMsgCache.Count <= 0)
            return;

        var msg = _personalMsgCache[0];
        _personalMsgCache.Remove(msg);
        OnNewPersonalMsg(msg);
    }

    // 单人消息
    void OnNewPersonalMsg( pb.ChatMsg msg )
    {
        // Until friend data is loaded, the message is queued for Update instead of being handled.
        if (!MonoSingleton<FriendMgr>.Instance.IsFriendDataBack)
        {
            _personalMsgCache.Add(msg);
            return; 
        }
            

        // SrcUID must be numeric; int.Parse throws otherwise.
        int sender = int.Parse(msg.SrcUID);
        // Messages from anyone who is not a friend outside the union are dropped, except echoes of
        // the player's own messages.
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(msg.SrcUID) && sender != Global.userData.uid)
            return;

        // The peer is the other party: when uid 7 sends to 42, SrcUID is 7 and Target is 42, so
        // the record for 42 is used.
        int peer = sender != Global.userData.uid ? sender : int.Parse(msg.Target);

        PersonalChatRecord personalChatRecord = GetPersonalChatByUID(peer);
        bool isNewChat = false;
        if (personalChatRecord == null)
        {
            personalChatRecord = new PersonalChatRecord(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(peer));
            isNewChat = true;
        }
        else
        {
            // Removed here and reinserted at index 0 so the list stays ordered by latest activity.
            _personalMsgList.Remove(personalChatRecord);
        }

        ChatMsg chatMsg = new ChatMsg(msg);
        // hasNew is refreshed from the incoming message before it is appended.
        personalChatRecord.RefreshHasNew(chatMsg);
        personalChatRecord.msgs.Add(chatMsg);
        _personalMsgList.Insert(0, personalChatRecord);

        // isNewChat tells listeners whether this message created the conversation.
        EventCenter.Invoke("MyFriendNewMsg", new NewPrivateMsgInfo(peer, chatMsg, isNewChat));
        if (personalChatRecord.hasNew)
            MonoSingleton<FriendsEnterMgr>.Instance.UpdateEntranceNotice();
    }

    // 主线世界消息
    void OnNewGlobalMsg( pb.ChatMsg msg )
    {
        // Global messages are dropped when no Global entry exists.
        if (!chatRoomDic.ContainsKey(RoomType.Global))
            return;

        RoomChatMsg chatMsg = new RoomChatMsg(msg);
        chatRoomDic[RoomType.Global].AddMsg(chatMsg);
        EventCenter.Invoke("MyFriendNewMsg", new NewMsgInfo(RoomType.Global, chatMsg));
    }


    // 工会消息
    void OnNewUnionMsg(pb.ChatMsg msg )
    {
        if (!chatRoomDic.ContainsKey(RoomType.Union))
            return;

        UnionChatMsg chatMsg = new UnionChatMsg(msg);
        // The time marker is added before the message so it appears above it in the room.
        AddChatTimeItem(chatMsg);
        
        chatRoomDic[RoomType.Union].AddMsg(chatMsg);

        // Logs the union manager's record time and this message's time, separated by a slash.
        CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionChat, string.Format("{0}/{1}",
            CSharpSingleton<UnionManager>.Instance.RecordTime,chatMsg.recordTime));

        EventCenter.Invoke("MyFriendNewMsg", new NewMsgInfo(RoomType.Union, chatMsg));
    }

    // 工会竞速龙消息
    void OnNewUnionCompetitionMsg(pb.ChatMsg msg)
    {
        RoomChatMsg chatMsg = new RoomChatMsg(msg);
        InsertLocalMessage(RoomType.Dragon, chatMsg);
    }

    // 插入本地消息
    public void InsertLocalMessage( RoomType type, RoomChatMsg msg )
    {
        // Requires a confirmed join, unlike the global and union handlers, which only need the
        // room entry.
        if (!IsJoinRoomSucc(type))
            return;

        chatRoomDic[type].AddMsg(msg);
        EventCenter.Invoke("MyFriendNewMsg", new NewMsgInfo(type, msg));
    }

    public void ExternalAddUnionSystemMsg(RoomType roomType, string msg)
    {
        if (!chatRoomDic.ContainsKey(roomType))
            return;

        // Builds a local system message with no server data behind it, used here for union time
        // markers.
        UnionChatMsg chatMsg = new UnionChatMsg();
        chatMsg.isSystem = true;
        chatMsg.msg = msg;

        chatRoomDic[roomType].AddMsg(chatMsg);
        EventCenter.Invoke("MyFriendNewMsg", new NewMsgInfo(roomType, chatMsg));
    }

    //返回发送方ID
    private int GetSenderID(RoomType roomType)
    {
        // Union rooms use the union id; every other type gives 0.
        int senderID = 0;
        switch (roomType)
        {
            case RoomType.Union:
                senderID = CSharpSingleton<UnionData>.Instance.UnionId;
                break;
            default:
                break;
        }
        return senderID;
    }

    // 获取房间内最后一条信息
    public RoomChatMsg GetlastRoomMsg(RoomType roomType,bool onlyNormalMsg = false )
    {
        // An empty or missing room yields a fresh RoomChatMsg rather than null.
        if (GetRoomChatCount(roomType) <= 0)
            return new RoomChatMsg();

        return chatRoomDic[roomType].GetLastMsg(onlyNormalMsg);
    }

    // 获取房间内某条信息
    public RoomChatMsg GetRoomMsg( RoomType roomType, int index )
    {
        // A missing room yields a fresh RoomChatMsg; otherwise index handling is left to the room.
        return !chatRoomDic.ContainsKey(roomType) ? new RoomChatMsg() : chatRoomDic[roomType].GetMsg(index);
    }

    // 获取房间信息内容
    public List<RoomChatMsg> GetRoomMsgs( RoomType roomType )
    {
        // A missing room yields a new empty list.
        return !chatRoomDic.ContainsKey(roomType) ? new List<RoomChatMsg>() : 
            chatRoomDic[roomType].GetMsgs();
    }

    // 通过uid获取私聊对象记录
    public PersonalChatRecord GetPersonalChatByUID(string uid)
    {
        // The string overloads parse the uid and throw on non-numeric input.
        return GetPersonalChatByUID(int.Parse(uid));
    }

    // 通过uid获取私聊对象记录
    public PersonalChatRecord GetPersonalChatByUID( int uid )
    {
        List<PersonalChatRecord>.Enumerator iMsg = _personalMsgList.GetEnumerator();
        while ( iMsg.MoveNext() )
        {
            // Linear search; at most one record per uid is expected, since OnNewPersonalMsg reuses
            // an existing record.
            if (iMsg.Current.uid == uid)
                return iMsg.Current;
        }
        return null;
    }

    // 通过uid获取私聊对象聊天记录
    public List<ChatMsg> GetPersonalChatList(string uid)
    {
        return GetPersonalChatList(int.Parse(uid));
    }

    // 通过uid获取私聊对象聊天记录
    public List<ChatMsg> GetPersonalChatList( int uid )
    {
        var chat = GetPersonalChatByUID(uid);
        if (chat == null)
            return new List<ChatMsg>();

        // Returns the stored list itself, so changes by the caller alter the saved record.
        return chat.msgs;
    }

    // 通过uid获取私聊对象最后一条信息
    public ChatMsg GetLastPersonalMsg(string uid)
    {
        return GetLastPersonalMsg(int.Parse(uid));
    }

    // 通过uid获取私聊对象最后一条信息
    public ChatMsg GetLastPersonalMsg( int uid )
    {
        PersonalChatRecord personalChat = GetPersonalChatByUID(uid);
        // Falls back to an empty ChatMsg when there is no conversation with this uid.
        return personalChat == null ? new ChatMsg() : personalChat.msgs[personalChat.msgs.Count - 1];
    }

    public void ClearRoomChatMessage( RoomType roomType )
    {
        if (chatRoomDic.ContainsKey(roomType))
            chatRoomDic[roomType].CleanUpMsg();
    }

    public void ClearPersonalChatNewTag( int uid )
    {
        PersonalChatRecord personalChat = GetPersonalChatByUID(uid);
        if (personalChat != null)
            personalChat.hasNew = false;
    }

    public bool PersonalChatHasNewMsg( int uid )
    {
        PersonalChatRecord personalChat = GetPersonalChatByUID(uid);
        if (personalChat == null)
            return false;

        return personalChat.hasNew;
    }

    // 世界聊天记录打开时清理
    public void CleanGlobalMsgOnOpen( )
    {
        if (chatRoomDic.ContainsKey(RoomType.Global))
            chatRoomDic[RoomType.Global].CleanByLimit(GLOBAL_CHAT_LIMIT);
    }

    public void JoinRoom( RoomType type, string roomId )
    {
        // Does nothing if this type already has this room id; for Private the id is checked
        // against every room. Otherwise the entry is replaced and a join is requested: Dragon
        // rooms are temporary and all others permanent.
        if (MatchRoomId(roomId, type))
            return;
        chatRoomDic[type] = new ChatRoomInfo(roomId);
        _socket.JoinRoom(chatRoomDic[type].RoomId, type == RoomType.Dragon ?
            pb.ROOM_TYPE.ROOM_TYPE_TEMPORARY : pb.ROOM_TYPE.ROOM_TYPE_PERMANENT);
    }

    public bool IsJoinRoomSucc(RoomType roomType)
    {
        return chatRoomDic.ContainsKey(roomType) && chatRoomDic[roomType].isJoinSucc;
    }

    public void SendMessageGlobal(string msg, JsonData extraInfo = null)
    {
        // The ban is checked before the speaker item is spent. The message is sent, and the daily
        // mission counted, only when the speaker request succeeds.
        if (isBan)
        {
            TopTip.Show(bannerReason);
            return;
        }
        UseSpeaker((bool succ) =>
        {
            if (succ)
            {
                SendMessageRoom(RoomType.Global, msg, extraInfo);
                // 统计发送世界聊天的每日任务
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("worldChat", 1);
            }
        });
    }

    void UseSpeaker( Action<bool> callBack )
    {
        WWWForm data = new WWWForm();
        data.AddField("type", "speaker");
        HTTP.Submit("props/use/", data, (json, protoData) =>
        {
            // Code 0 updates the speaker count from the response, keeping the current value if the
            // field is missing. 126050 shows the ban reason from the response, and other codes go
            // to the general error handler. The callback is invoked in every case.
            int code = JsonUtils.GetRequestRet(json);
            if (code == 0)
            {
                Global.userData.Speaker.Value = JsonUtils.GetInt(json, "speaker", Global.userData.Speaker.ValueInt);
            }
            else if( code == 126050)
            {
                TopTip.Show(JsonUtils.GetString(json, "BanSpeakReason", string.Empty));
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(code);
            }
            callBack.Invoke(code == 0);
        }, false);
    }

    // 发送房间消息
    public void SendMessageRoom(RoomType roomType, string chatMsg, JsonData append = null)
    {
        // Messages to rooms not yet joined are dropped. The report carries the room id for every
        // room except Global.
        if (!IsJoinRoomSucc(roomType))
            return;
        TlogReport(chatMsg, roomType, roomType != RoomType.Global ? chatRoomDic[roomType].RoomId : string.Empty);
        pb.ChatMsg msg = new pb.ChatMsg();
        msg.Type = pb.MSG_TYPE.MSG_TYPE_TXT;
        msg.FType = pb.FORWARD_TYPE.FORWARD_TYPE_ROOM;
        msg.SrcUID = Global.userData.uid.ToString();
        msg.Target = GetRoomId(roomType);
        // Content is UTF-8; the extension JSON is encoded with Encoding.Default.
        msg.Content = System.Text.Encoding.UTF8.GetBytes(chatMsg);
        msg.Ext = System.Text.Encoding.Default.GetBytes(ProcessMsg(append));
        _socket.SendMsg(msg);
    }

    private void AddChatTimeItem(UnionChatMsg chatMsg)
    {
        // If the last union message is not a UnionChatMsg, as with the fresh RoomChatMsg from an
        // empty room, the base time is 0, so the gap always exceeds the limit and a marker is
        // added.
        RoomChatMsg lastTime = GetlastRoomMsg(RoomType.Union);
        long recordTime = 0;
        if (lastTime is UnionChatMsg)
        {
            UnionChatMsg msg = (UnionChatMsg)lastTime;
            recordTime = msg.recordTime;
        }

        long time = chatMsg.recordTime - recordTime;
        if (time > 60*UNION_CHAT_TIME_MAX)
        {
            // Messages from an earlier day get a month, day and time marker; today's messages get
            // only the hour and minute.
            if(!NewDays.IsTodayForTimestamp(chatMsg.recordTime))
            {
                ExternalAddUnionSystemMsg(RoomType.Union, Utils.FormatMMDDHHMMDate(chatMsg.recordTime));
            }else
            {
                ExternalAddUnionSystemMsg(RoomType.Union, Utils.FormatHHMMData(chatMsg.recordTime));
            }
        }
    }

    // 发送单人消息
    public void SendMessagePersonal(string chatMsg, int uid, JsonData append = null)
    {
        // Non-friends are rejected before the ban check, so no ban tip is shown for them.
        if (!MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(uid))
            return;
        if (isBan)
        {
            TopTip.Show(bannerReason);
            return;
        }
        TlogReport(chatMsg, RoomType.Private, uid.ToString());
        pb.ChatMsg msg = new pb.ChatMsg();
        msg.Type = pb.MSG_TYPE.MSG_TYPE_TXT;
        msg.FType = pb.FORWARD_TYPE.FORWARD_TYPE_USER;
        msg.SrcUID = Global.userData.uid.ToString();
        msg.Target = uid.ToString();
        msg.Content = System.Text.Encoding.UTF8.GetBytes(chatMsg);
        msg.Ext = System.Text.Encoding.Default.GetBytes(ProcessMsg(append));
        _socket.SendMsg(msg);
    }

    string ProcessMsg( JsonData append )
    {
        JsonData data = new JsonData();
        data["nick"] = Global.userData.nick;
        // A positive head index becomes a "head/N" path; otherwise the custom head URL is sent.
        data["headUrl"] = Global.userData.head <= 0 ? Global.userData.headUrl :
            string.Format("head/{0}", Global.userData.head);
        data["vip"] = Global.userData.Vip.Status == VIPStatus.vip;
        data["star"] = Global.userData.stars;
        // Position is the member type for union members and 0 otherwise.
        data["position"] = CSharpSingleton<UnionManager>.Instance.IsHaveUnion ? (int)CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() : 0;
        data["sex"] = _sex;
        JsonData request = new JsonData();
        // The sender profile is encoded into "ext"; the caller's extra data is attached raw under
        // "append" when given.
        request["ext"] = Utils.EncodeChatData(data.ToJson());
        if (append != null)
            request["append"] = append;

        return request.ToJson();
    }

    void TlogReport(string chatStr, RoomType roomType, string puid = "")
    {
        // Empty messages are not reported.
        if (string.IsNullOrEmpty(chatStr))
            return;

        WWWForm data = new WWWForm();
        data.AddField("type", "chat");
        switch (roomType)
        {
            // Only union chat adds a subType; other room types send only the base fields.
            case RoomType.Union:
                {
                    data.AddField("subType", "family");
                }
                break;
        }
        data.AddField("context", chatStr);

        if (!string.IsNullOrEmpty(puid))
        {
            data.AddField("puid", puid);
        }

        Utils.Report(data, Callback_TlogReport);
    }

    static void Callback_TlogReport(JsonData json, object protoData)
    {
        if (JsonUtils.GetRequestRet(json) != 0)
            return;
    }

    /// <summary>
    /// One file per uid under persistentDataPath.
    /// </summary>
    private string path { get { return string.Format("{0}/{1}.data", Application.persistentDataPath, Global.userData.uid); } }

    void OnDestroy()
    {
        WriteChatRecords();
    }

    private void OnApplicationPause(bool pause)
    {
        // Records are saved when the app is paused.
        if (pause)
        {
            WriteChatRecords();
        }
    }

    // 持久性本地数据
    public void WriteChatRecords()
    {
        // Skipped in the editor, when not logged in to chat, or when there are no conversations,
        // so an empty list never overwrites an existing file.
        if (Application.isEditor || !isChatLoginSucc || personalChatCount <= 0)
            return;

        try
        {
            // FileMode.Create truncates any earlier file before the list is serialized.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Write);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Serialize(fs, _personalMsgList);
            fs.Close();
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }

    // 读取本地数据
    void ReadChatRecords()
    {
        // Cleared first, so a missing file or a failed read leaves no conversations.
        _personalMsgList.Clear();
        if (!File.Exists(path))
            return;
        try
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            _personalMsgList = (List<PersonalChatRecord>)bf.Deserialize(fs);
            fs.Close();
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }

    // 清理私聊记录
    public void CleanSomeMsgRecord()
    {
        // Walks backwards so RemoveAt does not skip entries. Conversations with non-friends are
        // dropped, and longer ones are cut to the last 100: a list of 130 loses its first 30.
        for (int i = personalChatCount - 1; i >= 0; --i)
        {
            if (!MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(_personalMsgList[i].uid))
                _personalMsgList.RemoveAt(i);
            else if (_personalMsgList[i].msgs.Count > PERSONAL_CHAT_LIMIT)
                _personalMsgList[i].msgs.RemoveRange(0, _personalMsgList[i].msgs.Count - PERSONAL_CHAT_LIMIT);
        }

        int chatItemNum = 0;
        foreach (PersonalChatRecord chatRecord in _personalMsgList)
        {
            chatItemNum += chatRecord.msgs.Count;  
        }

        // Trimming starts at 5100 messages: a total of 5150 gives 150 removals. Each pass removes
        // the first message of the conversation whose first message has the smallest recordTime.
        if (chatItemNum < TOTAL_CHAT_LIMIT + CLEAN_NUM)
            return;
        chatItemNum -= TOTAL_CHAT_LIMIT;
        PersonalChatRecord hanleChatRecord = null;
        for (int i = 0; i < chatItemNum; ++i )
        {
            var iItor = _personalMsgList.GetEnumerator();
            hanleChatRecord = null;
            while (iItor.MoveNext())
            {
                if (hanleChatRecord == null)
                    hanleChatRecord = iItor.Current;
                else
                {
                    if (hanleChatRecord.msgs[0].recordTime > iItor.Current.msgs[0].recordTime)
                        hanleChatRecord = iItor.Current;
                }
            }
            if(hanleChatRecord == null)
                return;

            hanleChatRecord.msgs.RemoveAt(0);
            // Conversations emptied by trimming are removed, so later passes never read msgs[0] of
            // an empty list.
            if (hanleChatRecord.msgs.Count <= 0)
            {
                _personalMsgList.Remove(hanleChatRecord);
            }
        }
    }
}
