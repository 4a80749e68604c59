/*
 * Holds the client-side state of a slingshot event: the event's time window, shot and magic-stick
 * counts, the six prop counts, the red-point flags, the exchange-gift counters and timers, and two
 * windbell states, one for the player's own scene and one for a friend's. Parse fills everything
 * from one server JSON object by calling ParseUIData, ParseRewardData, ParseSendAndTradeData and
 * ParseExchangeGiftData in that order. OnShot, OnUseMagicStick, OnExchange and OnEnterFriend apply
 * later server replies as partial updates. Every member first checks its own static delegate
 * field; when that field is non-null, the call is forwarded to it and the C# body is skipped.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using LuaDLL = XLua.LuaDLL.Lua;


public class AngryBirdData
{
    /// <summary>
    /// Number of message-status bits in use: bits 0 to 3 of the status mask map to red-point keys 1
    /// to 4.
    /// </summary>
    private const int MsgStutasCount = 4;
    /// <summary>
    /// Number of prop types; selfProps and friendSendProps hold one slot per prop, and prop id N
    /// sits at index N - 1.
    /// </summary>
    private const int PropCount = 6;

    private string _startTime;
    private string _finishTime;
    private long _finishSeconds;
    private int _hasExchangeGiftCount;
    private int _maxExchangeGiftCount;
    private int _windbellRefreshTimeGap;
    /// <summary>
    /// Bit mask of message flags. ParseUIData ORs new bits into it, so a bit set once stays set for
    /// the life of this object.
    /// </summary>
    private int _msgStatusMark;

    /// <summary>
    /// Red-point flags keyed 1 to MsgStutasCount, each 1 or 0. The constructor fills the keys
    /// through InitRedPoint, and IsRedPointEntry reads them with the indexer, which throws
    /// KeyNotFoundException for a missing key.
    /// </summary>
    public Dictionary<int, int> redPointMarkDic = new Dictionary<int, int>();

    /// <summary>
    /// Same pattern as every member below: a non-null static delegate receives this instance (and
    /// the value or arguments) and takes over the whole getter, setter or method.
    /// </summary>
    public string startTime
    {
        get
        {
            if (__Hitfix0_get_startTime != null)
            {
                return __Hitfix0_get_startTime(this);
            }
            return _startTime;
        }
        private set
        {
            if (__Hitfix0_set_startTime != null)
            {
                __Hitfix0_set_startTime(this, value);
                return;
            }
            _startTime = value;
        }
    }

    public string finishTime
    {
        get
        {
            if (__Hitfix0_get_finishTime != null)
            {
                return __Hitfix0_get_finishTime(this);
            }
            return _finishTime;
        }
        private set
        {
            if (__Hitfix0_set_finishTime != null)
            {
                __Hitfix0_set_finishTime(this, value);
                return;
            }
            _finishTime = value;
        }
    }

    public long finishSeconds
    {
        get
        {
            if (__Hitfix0_get_finishSeconds != null)
            {
                return __Hitfix0_get_finishSeconds(this);
            }
            return _finishSeconds;
        }
        private set
        {
            if (__Hitfix0_set_finishSeconds != null)
            {
                __Hitfix0_set_finishSeconds(this, value);
                return;
            }
            _finishSeconds = value;
        }
    }

    /// <summary>
    /// Not stored here: reads and writes go straight to Global.userData.ShotBird, so any other
    /// holder of that user data sees the same count.
    /// </summary>
    public int ShotBirdCount
    {
        get
        {
            if (__Hitfix0_get_ShotBirdCount != null)
            {
                return __Hitfix0_get_ShotBirdCount(this);
            }
            return Global.userData.ShotBird.ValueInt;
        }
        set
        {
            if (__Hitfix0_set_ShotBirdCount != null)
            {
                __Hitfix0_set_ShotBirdCount(this, value);
                return;
            }
            Global.userData.ShotBird.Value = value;
        }
    }

    public int MagicStickCount
    {
        get
        {
            if (__Hitfix0_get_MagicStickCount != null)
            {
                return __Hitfix0_get_MagicStickCount(this);
            }
            return Global.userData.MagicStick.ValueInt;
        }
        set
        {
            if (__Hitfix0_set_MagicStickCount != null)
            {
                __Hitfix0_set_MagicStickCount(this, value);
                return;
            }
            Global.userData.MagicStick.Value = value;
        }
    }

    /// <summary>
    /// Read from the "newbie" key on each Parse.
    /// </summary>
    public int guideLeftTimes;

    public int[] selfProps = new int[PropCount]; // 自己的道具
    public int[] friendSendProps = new int[PropCount];   // 好友赠送的道具，为0才能赠送

    /// <summary>
    /// Built from the "platFriend_send" string by FriendMgr.ParseFriendType on each Parse.
    /// </summary>
    public FriendType[] sendFriendTypes;

    /// <summary>
    /// Friend uid to trade count, from "changeList". Parse adds or overwrites entries but never
    /// removes any, so uids missing from a newer reply keep their old count.
    /// </summary>
    public Dictionary<int, int> tradeCountDict = new Dictionary<int, int>();

    public List<RewardData> rewardList = new List<RewardData>();

    public int HasExchangeGiftCount
    {
        get
        {
            if (__Hitfix0_get_HasExchangeGiftCount != null)
            {
                return __Hitfix0_get_HasExchangeGiftCount(this);
            }
            return _hasExchangeGiftCount;
        }
        private set
        {
            if (__Hitfix0_set_HasExchangeGiftCount != null)
            {
                __Hitfix0_set_HasExchangeGiftCount(this, value);
                return;
            }
            _hasExchangeGiftCount = value;
        }
    }

    public int MaxExchangeGiftCount
    {
        get
        {
            if (__Hitfix0_get_MaxExchangeGiftCount != null)
            {
                return __Hitfix0_get_MaxExchangeGiftCount(this);
            }
            return _maxExchangeGiftCount;
        }
        private set
        {
            if (__Hitfix0_set_MaxExchangeGiftCount != null)
            {
                __Hitfix0_set_MaxExchangeGiftCount(this, value);
                return;
            }
            _maxExchangeGiftCount = value;
        }
    }

    /// <summary>
    /// True when the used count has reached the cap. Before any Parse both counts are 0, so this
    /// starts out true (0 &gt;= 0).
    /// </summary>
    public bool IsReachExchangeGiftLimit
    {
        get
        {
            if (__Hitfix0_get_IsReachExchangeGiftLimit != null)
            {
                return __Hitfix0_get_IsReachExchangeGiftLimit(this);
            }
            return HasExchangeGiftCount >= MaxExchangeGiftCount;
        }
    }

    public bool isSelfSecne;

    // 风铃数据
    public long windbellNextRefreshTimestamp;
    /// <summary>
    /// Set from the refresh time in ParseUIData (true only when it is above 0); OnShot can set it
    /// to true but never clears it.
    /// </summary>
    public bool showWindbellRefreshTime;
    /// <summary>
    /// Taken from "recoverTime" on each Parse.
    /// </summary>
    public int windbellRefreshTimeGap
    {
        get
        {
            if (__Hitfix0_get_windbellRefreshTimeGap != null)
            {
                return __Hitfix0_get_windbellRefreshTimeGap(this);
            }
            return _windbellRefreshTimeGap;
        }
        private set
        {
            if (__Hitfix0_set_windbellRefreshTimeGap != null)
            {
                __Hitfix0_set_windbellRefreshTimeGap(this, value);
                return;
            }
            _windbellRefreshTimeGap = value;
        }
    }

    public readonly bool[] emptyGifts = new bool[12];
    private WindbellData _selfWindbellData = new WindbellData();
    private WindbellData _friendWindbellData = new WindbellData();

    /// <summary>
    /// Chooses the state by isSelfSecne, so set that flag before reading this or calling OnShot,
    /// which writes to the same choice.
    /// </summary>
    public WindbellData windbellData
    {
        get
        {
            if (__Hitfix0_get_windbellData != null)
            {
                return __Hitfix0_get_windbellData(this);
            }
            return isSelfSecne ? _selfWindbellData : _friendWindbellData;
        }
    }

    // 奖励包
    public readonly string[] rewardKeys = new string[] { "1_2_3", "1_2_3_4", "1_2_3_5", "1_2_3_4_5", "1_2_3_4_5_6" };
    /// <summary>
    /// Five exchange options. Each row lists 1-based prop ids and lines up with the rewardKeys
    /// entry at the same index, which joins the same ids with underscores (row 2 is {1,2,3,5} and
    /// "1_2_3_5").
    /// </summary>
    public readonly int[][] exchangeConfig = new int[][] { new int[] { 1, 2, 3 }, new int[] { 1, 2, 3, 4 }, new int[] { 1, 2, 3, 5 }, new int[] { 1, 2, 3, 4, 5 }, new int[] { 1, 2, 3, 4, 5, 6 } };

    /// <summary>
    /// k道具可交换
    /// </summary>
    public bool IsCanExchange(int index)
    {
        if (__Hitfix0_IsCanExchange != null)
        {
            return __Hitfix0_IsCanExchange(this, index);
        }

        // Returns true as soon as one listed prop count is 0 or below, and false only when every
        // listed prop is held. Example: index 2 with selfProps {2,1,1,0,0,3} checks props 1, 2, 3
        // and 5; prop 5 reads selfProps[4] = 0, so the result is true. An index outside 0..4
        // throws.
        foreach (var propIndex in exchangeConfig[index])
        {
            if (selfProps[propIndex - 1] <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Set by ParseExchangeGiftData when both time fields were missing (both -1).
    /// </summary>
    private bool _isExchangeOnline;

    public bool IsExchangeOnline
    {
        get
        {
            if (__Hitfix0_get_IsExchangeOnline != null)
            {
                return __Hitfix0_get_IsExchangeOnline(this);
            }
            // When neither time was sent, the getter returns false without looking at the clock.
            if (_isExchangeOnline) return false;
            // The end time wins over the remaining time when both were sent.
            int realEndTime = _exchangeGiftEndTime != -1 ? _exchangeGiftEndTime : _exchangeGiftRemainTime;
            // Compares whole seconds elapsed since the last ParseExchangeGiftData. Example: end
            // time -1, remaining 600, fetched 120 s ago gives 120 < 600, so true.
            return (int)(DateTime.Now - _getDataTime).TotalSeconds < realEndTime;
        }
    }

    public bool needShowRemainTime;

    private int _exchangeGiftRemainTime = -1;
    private int _exchangeGiftEndTime = -1;
    private DateTime _getDataTime;

    public int ExchangeGiftRemainTime
    {
        get
        {
            if (__Hitfix0_get_ExchangeGiftRemainTime != null)
            {
                return __Hitfix0_get_ExchangeGiftRemainTime(this);
            }
            // Counts down from the value taken at parse time and is not clamped: with 600 stored
            // and 700 s elapsed it returns -100, and with -1 stored it is already negative.
            return _exchangeGiftRemainTime - (int)(DateTime.Now - _getDataTime).TotalSeconds;
        }
    }
    public int ExchangeGiftEndTime {
        get {
            if (__Hitfix0_get_ExchangeGiftEndTime != null)
            {
                return __Hitfix0_get_ExchangeGiftEndTime(this);
            }
            // With no end time but a remaining time sent, this falls back to the remaining-time
            // countdown; otherwise the end time counts down the same way (3000 stored, 100 s
            // elapsed gives 2900).
            if (_exchangeGiftEndTime == -1 && needShowRemainTime)
            {
                return ExchangeGiftRemainTime;
            }
            return _exchangeGiftEndTime - (int)(DateTime.Now - _getDataTime).TotalSeconds;
        }
    }



    public AngryBirdData()
    {
        // Runs before the constructor delegate, so keys 1 to 4 exist when that delegate is called.
        // With the mask still 0 every key is set to 0.
        InitRedPoint();
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    private bool CheckRedPointByBit(int msgCount, int index)
    {
        if (__Hitfix0_CheckRedPointByBit != null)
        {
            return __Hitfix0_CheckRedPointByBit(this, msgCount, index);
        }

        // Tests one bit. Example: msgCount 5 (binary 101) gives true for index 0, false for index
        // 1 and true for index 2.
        return (1 == ((msgCount >> index) & 1));
    }

    private void InitRedPoint()
    {
        if (__Hitfix0_InitRedPoint != null)
        {
            __Hitfix0_InitRedPoint(this);
            return;
        }

        // With mask 5 this writes keys 1 to 4 as 1, 0, 1, 0.
        for (int i = 0; i < MsgStutasCount; i++)
        {
            redPointMarkDic[i + 1] = CheckRedPointByBit(_msgStatusMark, i) ? 1 : 0;
        }

        // Key 3 is forced off once the exchange cap is reached, whatever bit 2 of the mask says.
        if (IsReachExchangeGiftLimit)
            redPointMarkDic[3] = 0;
    }

    public bool IsRedPointEntry()
    {
        if (__Hitfix0_IsRedPointEntry != null)
        {
            return __Hitfix0_IsRedPointEntry(this);
        }

        for (int i = 0; i < MsgStutasCount; i++)
        {
            if (redPointMarkDic[i + 1] > 0)
            {
                return true;
            }
        }
        return false;
    }

    public ActivityMultipleInfo MultipleInfo {
        get {
            if (__Hitfix0_get_MultipleInfo != null)
            {
                return __Hitfix0_get_MultipleInfo(this);
            }
            // When no multiple data has been parsed, each call returns a new empty
            // ActivityMultipleInfo built from null, and that object is not cached.
            if (_multipleInfo == null) return new ActivityMultipleInfo(null);
            return _multipleInfo;
        }
    }
    private ActivityMultipleInfo _multipleInfo;

    #region DataParse
    public void Parse(JsonData json)
    {
        if (__Hitfix0_Parse != null)
        {
            __Hitfix0_Parse(this, json);
            return;
        }

        // A null reply leaves every field as it was.
        if (json == null)
        {
            return;
        }

        // These arrays are replaced, not updated in place, so any earlier references to the old
        // arrays stop tracking changes.
        selfProps = ParseProps(json);
        friendSendProps = ParseFriendSendProp(json);
        _selfWindbellData.ParseWindbellData(json);
        _selfWindbellData.userId = Global.userData.uid;

        _multipleInfo = new ActivityMultipleInfo(JsonUtils.GetJson(json, "multiple"));

        // Order matters: ParseUIData can rerun InitRedPoint before ParseRewardData updates the
        // exchange counts, so that red-point pass sees the counts from the previous Parse (both 0
        // on the first one, which clears key 3).
        ParseUIData(json);
        ParseRewardData(json);
        ParseSendAndTradeData(json);
        ParseExchangeGiftData(json);
    }

    /// <summary>
    /// 解析活动界面信息
    /// </summary>
    void ParseUIData(JsonData json)
    {
        if (__Hitfix0_ParseUIData != null)
        {
            __Hitfix0_ParseUIData(this, json);
            return;
        }

        // Read once so that finishSeconds and the windbell timestamp share the same base.
        long localTimeStamp = NewDays.LocalTimeStamp;
        ShotBirdCount = JsonUtils.GetInt(json, "snowBall", 0);
        MagicStickCount = JsonUtils.GetInt(json, "magicBottle", 0);

        // The mask is only ever widened. Example: mark 1 and hasMsg 4 gives 5. When hasMsg is 0
        // and the mark is 1, the values differ, so the mark stays 1 but the red points are
        // rebuilt.
        if (_msgStatusMark != JsonUtils.GetInt(json, "hasMsg", 0))
        {
            _msgStatusMark = _msgStatusMark | JsonUtils.GetInt(json, "hasMsg", 0);
            InitRedPoint();
        }

        startTime = JsonUtils.GetString(json, "activeStart");
        finishTime = JsonUtils.GetString(json, "activeEnd");
        // The server's "endTime" is taken as an offset from the local timestamp: 3600 added to
        // 1,000,000 gives 1,003,600.
        finishSeconds = JsonUtils.GetInt(json, "endTime") + localTimeStamp;

        int nextRefreshTime = 0;
        // A positive "nextMagicTime" wins; otherwise "magicTime" is used, and it defaults to 0
        // when that key is missing.
        if (json.Keys.Contains("nextMagicTime") && JsonUtils.GetInt(json, "nextMagicTime", 0) > 0)
        {
            nextRefreshTime = JsonUtils.GetInt(json, "nextMagicTime", 0);
        }
        else
        {
            nextRefreshTime = JsonUtils.GetInt(json, "magicTime", 0);
        }
        showWindbellRefreshTime = nextRefreshTime > 0;

        // Written even when the refresh time is 0, in which case it equals the local timestamp.
        windbellNextRefreshTimestamp = nextRefreshTime + localTimeStamp;

        windbellRefreshTimeGap = JsonUtils.GetInt(json, "recoverTime");

        guideLeftTimes = JsonUtils.GetInt(json, "newbie");
    }

    /// <summary>
    /// 解析可奖励活动数据
    /// </summary>
    void ParseRewardData(JsonData json)
    {
        if (__Hitfix0_ParseRewardData != null)
        {
            __Hitfix0_ParseRewardData(this, json);
            return;
        }

        JsonData allJsons = JsonUtils.GetJson(json, "rewardInfo");

        // Rebuilt on each Parse with one RewardData per key of "rewardInfo", in key order.
        rewardList.Clear();
        foreach (var groupID in allJsons.Keys)
        {
            rewardList.Add(new RewardData(allJsons[groupID]));
        }

        // 活动兑换奖励
        HasExchangeGiftCount = JsonUtils.GetInt(json, "rewardCount", 0);
        MaxExchangeGiftCount = JsonUtils.GetInt(json, "rewardLimit", 0);
    }

    void ParseSendAndTradeData(JsonData json)
    {
        if (__Hitfix0_ParseSendAndTradeData != null)
        {
            __Hitfix0_ParseSendAndTradeData(this, json);
            return;
        }

        // 解析可以赠送的好友类型
        sendFriendTypes = MonoSingleton<FriendMgr>.Instance.ParseFriendType(JsonUtils.GetString(json, "platFriend_send"));

        // 解析好友交换次数
        JsonData changeJson = JsonUtils.GetJson(json, "changeList");
        // A missing or empty "changeList" leaves the dictionary untouched.
        if (changeJson != null && changeJson.Count > 0)
        {
            foreach (var uid in changeJson.Keys)
            {
                int iUid;
                // Keys that are not integers are skipped silently.
                if (int.TryParse(uid, out iUid))
                    tradeCountDict[iUid] = JsonUtils.GetInt(changeJson, uid, 0);
            }
        }
    }

    public void OnShot(JsonData json)
    {
        if (__Hitfix0_OnShot != null)
        {
            __Hitfix0_OnShot(this, json);
            return;
        }

        // Replies that are null or not a JSON object are ignored.
        if (json == null || !json.IsObject) return;

        // Passing the current value as the default keeps a count unchanged when its key is missing
        // from the reply.
        ShotBirdCount = JsonUtils.GetInt(json, "snowBall", ShotBirdCount);
        MagicStickCount = JsonUtils.GetInt(json, "magicBottle", MagicStickCount);

        // The refresh timestamp moves only when a positive "nextMagicTime" arrives, and the show
        // flag is never turned off here.
        if (JsonUtils.GetInt(json, "nextMagicTime") > 0)
        {
            int nextRefreshTime = JsonUtils.GetInt(json, "nextMagicTime");
            showWindbellRefreshTime = true;
            windbellNextRefreshTimestamp = nextRefreshTime + NewDays.LocalTimeStamp;
        }
        // Only replaced when "pic" is present, because ParseProps returns all zeros when that key
        // is missing.
        if (json.Keys.Contains("pic"))
        {
            selfProps = ParseProps(json);
        }

        // Stays null without "targetBox", so the gift flags written by ParseWindbellData are kept
        // in that case.
        bool[] windbellAllGifts = null;
        if (json.Keys.Contains("targetBox"))
            windbellAllGifts = ParseGifts(json, "targetBox");

        // The gift override is applied after ParseWindbellData so that "targetBox" takes
        // precedence for the current scene.
        if (isSelfSecne)
        {
            _selfWindbellData.ParseWindbellData(json);
            if (windbellAllGifts != null)
                _selfWindbellData.windbellGifts = windbellAllGifts;
        }
        else
        {
            _friendWindbellData.ParseWindbellData(json);
            if (windbellAllGifts != null)
                _friendWindbellData.windbellGifts = windbellAllGifts;
        }
    }

    public void OnUseMagicStick(JsonData json)
    {
        if (__Hitfix0_OnUseMagicStick != null)
        {
            __Hitfix0_OnUseMagicStick(this, json);
            return;
        }

        // Always applied to the player's own windbell, whatever isSelfSecne says. The json is
        // passed on without a null check.
        MagicStickCount = JsonUtils.GetInt(json, "magicBottle", MagicStickCount);
        _selfWindbellData.ParseWindbellData(json);
    }

    public void OnExchange(JsonData json)
    {
        if (__Hitfix0_OnExchange != null)
        {
            __Hitfix0_OnExchange(this, json);
            return;
        }

        selfProps = ParseProps(json);
        friendSendProps = ParseFriendSendProp(json);
        // Counted locally without rerunning InitRedPoint, so red point 3 stays as it was until the
        // next Parse.
        HasExchangeGiftCount += 1;
    }
    public void OnEnterFriend(JsonData json, int fuid)
    {
        if (__Hitfix0_OnEnterFriend != null)
        {
            __Hitfix0_OnEnterFriend(this, json, fuid);
            return;
        }

        // The shot count here is the shared value in Global.userData, not one held for the friend.
        ShotBirdCount = JsonUtils.GetInt(json, "snowBall", ShotBirdCount);
        _friendWindbellData.ParseWindbellData(json);
        _friendWindbellData.userId = fuid;
        // Sets the friend's identity on the friend windbell state; the value for "cur_pic"
        // defaults as JsonUtils.GetInt decides.
        _friendWindbellData.SetUserData(JsonUtils.GetInt(json, "cur_pic"), JsonUtils.GetString(json, "fbpic"), JsonUtils.GetString(json, "name"));
    }

    public bool[] ParseGifts(JsonData json, string key = "box")
    {
        if (__Hitfix0_ParseGifts != null)
        {
            return __Hitfix0_ParseGifts(this, json, key);
        }

        JsonData[] list = JsonUtils.GetArray(json, key);
        bool[] giftBoxs = new bool[12];
        // Reads at most 12 entries, and any entry that is non-zero becomes true. Example: [1,0,2]
        // gives true, false, true, with the other nine left false, and entries past 12 are
        // ignored.
        for (int i = 0; i < 12 && i < list.Length; i++)
        {
            giftBoxs[i] = JsonUtils.ToInt(list[i]) != 0;
        }
        return giftBoxs;
    }

    public int[] ParseFriendSendProp(JsonData jsonData)
    {
        if (__Hitfix0_ParseFriendSendProp != null)
        {
            return __Hitfix0_ParseFriendSendProp(this, jsonData);
        }

        int[] props = new int[PropCount];
        JsonData lockJson = JsonUtils.GetJson(jsonData, "lock");
        if (lockJson != null)
        {
            int i = 0;
            // The pre-increment runs i from 1 to 6, so JSON keys "1" to "6" fill slots 0 to 5. A
            // missing key gives 0, and a missing "lock" object leaves all six at 0.
            while (++i <= props.Length)
            {
                props[i - 1] = JsonUtils.GetInt(lockJson, i.ToString(), 0);
            }
        }
        return props;
    }
    public int[] ParseProps(JsonData json)
    {
        if (__Hitfix0_ParseProps != null)
        {
            return __Hitfix0_ParseProps(this, json);
        }

        // Six slots, the same as PropCount, filled from keys "1" to "6" of "pic" in the same way
        // as ParseFriendSendProp.
        int[] props = new int[6];
        JsonData picJson = JsonUtils.GetJson(json, "pic");
        if (picJson != null)
        {
            int i = 0;
            while (++i <= props.Length)
            {
                props[i - 1] = JsonUtils.GetInt(picJson, i.ToString(), 0);
            }
        }
        return props;
    }
    #endregion

    void ParseExchangeGiftData(JsonData json)
    {
        if (__Hitfix0_ParseExchangeGiftData != null)
        {
            __Hitfix0_ParseExchangeGiftData(this, json);
            return;
        }

        // -1 marks a field the server did not send.
        _exchangeGiftEndTime = JsonUtils.GetInt(json, "rewardEndTime", -1);
        _exchangeGiftRemainTime = JsonUtils.GetInt(json, "rewardRemainTime", -1);
        // Both fields missing sets _isExchangeOnline, which makes IsExchangeOnline return false.
        _isExchangeOnline = _exchangeGiftEndTime == -1 && _exchangeGiftRemainTime == -1;
        needShowRemainTime = _exchangeGiftRemainTime != -1;
        // The moment the countdowns start from; the IsExchangeOnline, ExchangeGiftRemainTime and
        // ExchangeGiftEndTime getters measure elapsed time from here.
        _getDataTime = DateTime.Now;
    }

    public void SendFriendProp(int fuid, int sendPropId)
    {
        if (__Hitfix0_SendFriendProp != null)
        {
            __Hitfix0_SendFriendProp(this, fuid, sendPropId);
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("target", fuid);
        form.AddField("picId", sendPropId);

        // Takes the prop out and notifies listeners before the request goes out, so the UI updates
        // at once. sendPropId is 1-based (1 to 6).
        selfProps[sendPropId - 1] -= 1;
        EventCenter.Invoke("AngryBirdUpdateProp");
        HTTP.Submit("slingshot/send/", form, (JsonData json, object protoData) =>
        {
            int retCode = JsonUtils.GetRequestRet(json);
            if (retCode == 0)
            {
                TopTip.Show(Language.GetText("Common.sendSucess"));
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITradePanel);
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("sendSlingShot", 1);
                // The friend is looked up by uid only after success, and its platformId is passed
                // on to QuietMgr.
                FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fuid);
                CSharpSingleton<QuietMgr>.Instance.SendQuiet("AngryBirdExchange", new List<string> { friend.platformId });
            }
            else
            {
                // Any non-zero return code puts the prop back and fires the update event again,
                // undoing the early decrement.
                selfProps[sendPropId - 1] += 1;
                EventCenter.Invoke("AngryBirdUpdateProp");
            }
        });
    }

    #region XLua Generation
	/// <summary>
	/// Static, so setting one of these fields affects every AngryBirdData instance. Each field
	/// serves the member with the matching name, and a null field means that member runs its own C#
	/// body.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;

	private static XLua.__Gen_Hotfix_Delegate21 __Hitfix0_get_startTime;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_startTime;

	private static XLua.__Gen_Hotfix_Delegate21 __Hitfix0_get_finishTime;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_finishTime;

	private static XLua.__Gen_Hotfix_Delegate43 __Hitfix0_get_finishSeconds;

	private static XLua.__Gen_Hotfix_Delegate97 __Hitfix0_set_finishSeconds;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_ShotBirdCount;

	private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_ShotBirdCount;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_MagicStickCount;

	private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_MagicStickCount;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_HasExchangeGiftCount;

	private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_HasExchangeGiftCount;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_MaxExchangeGiftCount;

	private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_MaxExchangeGiftCount;

	private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_IsReachExchangeGiftLimit;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_windbellRefreshTimeGap;

	private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_set_windbellRefreshTimeGap;

	private static XLua.__Gen_Hotfix_Delegate138 __Hitfix0_get_windbellData;
    
	private static XLua.__Gen_Hotfix_Delegate139 __Hitfix0_CheckRedPointByBit;

	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_InitRedPoint;

	private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_IsRedPointEntry;

	private static XLua.__Gen_Hotfix_Delegate88 __Hitfix0_IsCanExchange;

	private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_IsExchangeOnline;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_ExchangeGiftRemainTime;

	private static XLua.__Gen_Hotfix_Delegate6 __Hitfix0_get_ExchangeGiftEndTime;

	private static XLua.__Gen_Hotfix_Delegate140 __Hitfix0_get_MultipleInfo;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Parse;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseUIData;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseRewardData;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseSendAndTradeData;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnShot;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnUseMagicStick;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnExchange;

	private static XLua.__Gen_Hotfix_Delegate77 __Hitfix0_OnEnterFriend;

	private static XLua.__Gen_Hotfix_Delegate141 __Hitfix0_ParseGifts;

	private static XLua.__Gen_Hotfix_Delegate142 __Hitfix0_ParseFriendSendProp;

	private static XLua.__Gen_Hotfix_Delegate142 __Hitfix0_ParseProps;

	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_ParseExchangeGiftData;

	private static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_SendFriendProp;

#endregion
}
