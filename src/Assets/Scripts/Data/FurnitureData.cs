/*
 * Holds the client-side state of a nine-slot puzzle activity: piece counts per slot, which slots
 * are placed on the frame, special pieces, reward progress and trade counts. Constructing it
 * starts a "pic/List/" request in a coroutine. The first successful response parses the data,
 * initializes assets, restores frame placement from PlayerPrefs and sets `_isDataBack`, and only
 * after that do `PuzzleChange` and `PuzzleUse` take effect. Public piece ids are 1-based and map
 * to list index id - 1. Red-point marks collected in `markList` drive the "pic" flag in
 * ActivityCenterMgr.
 */
using LF;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

public class PuzzleData
{
    public string fileName;
    /// <summary>
    /// Becomes true after the first successful list response. It gates `PuzzleChange` and
    /// `PuzzleUse`, drops the "pic" field from later forms and stops `RequestDelegate` from
    /// starting new requests.
    /// </summary>
    private bool _isDataBack;
    /// <summary>
    /// True while a list or take request is in flight, and `RequestDelegate` starts nothing while
    /// it is set.
    /// </summary>
    public bool requesting;

    public int rewardCount;
    public int rewardLimit;
    public MultipleInfo multipleInfo = new MultipleInfo();

    public FriendType[] sendFriendTypes;

    /// <summary>
    /// Keyed by piece id taken from the numeric keys of "changeList". Entries are overwritten on
    /// each parse and never removed.
    /// </summary>
    public Dictionary<int, int> tradeCountDict = new Dictionary<int, int>();

    public int maxOwnWholeSet;
    /// <summary>
    /// 1-based piece ids whose count rose or that came from a reward or trade, and
    /// `IsShowNewPuzzleSign` reads it.
    /// </summary>
    public Dictionary<int, bool> newPuzzleMarkDic = new Dictionary<int, bool>();

    #region 荣誉活动数据
    public int AcquireCountToday;
    #endregion

    public class MultipleInfo
    {
        public int Expire { private set; get; }
        public int Multiple { private set; get; }

        public void Parse(JsonData json)
        {
            // With no "multiple" object, `Multiple` falls back to 1 and `Expire` keeps its
            // previous value.
            if (json == null) { Multiple = 1; return; };
            Expire = JsonUtils.GetInt(json, "endTime");
            Multiple = JsonUtils.GetInt(json, "times");
        }
    }

    /// <summary>
    /// 礼包剩余时间对于客户端的时间戳
    /// </summary>
    private long _remainTime;

    public RewardData rewardData { get; private set; }

    /// <summary>
    /// For example, `rewardCount` 3 with `rewardLimit` 3 gives true, and so do both at their
    /// unparsed value 0.
    /// </summary>
    public bool IsReachRewardLimit { get { return rewardCount >= rewardLimit; } }

    /// <summary>
    /// 拼图剩余时间戳 单位：秒
    /// </summary>
    private long remainTime
    {
        set
        {
            // Storing the local timestamp with the value lets `remainTimeSpan` subtract the time
            // elapsed since it was received.
            _remainTime = value;
            recordTimeStamp = NewDays.LocalTimeStamp;
        }
    }

    public TimeSpan remainTimeSpan
    {
        get
        {
            // For example, 600 seconds received 100 local seconds ago gives 500, and a result
            // below zero is clamped to 0.
            var remainSecond = Mathf.Max(0, _remainTime - (NewDays.LocalTimeStamp - recordTimeStamp));
            return new TimeSpan(0, 0, (int)remainSecond);
        }
    }

    private long recordTimeStamp;

    private bool mComplete;

    public bool isComplete
    {
        get { return mComplete; }
        set
        {
            // Setting true marks the complete red point on `UIPuzzle.Data` and writes "False" to
            // every slot's placement and special keys, because `isComplete` is already true inside
            // the loop. Setting false changes nothing else.
            mComplete = value;
            if (mComplete)
            {
                UIPuzzle.Data.MarkRedPoint(RedPointType.complete, true);
                for (int i = 0; i < 9; i++)
                {
                    PlayerPrefs.SetString(fileName + Global.userData.uid + i, (!isComplete ? isOnFrame[i] : false).ToString());
                    PlayerPrefs.SetString(fileName + Global.userData.uid + i + "_special", false.ToString());
                }
            }
        }
    }

    public bool IsCanSendPiece(FriendType type)
    {
        // Needs `sendFriendTypes` to have been filled by `Parse`.
        for (int i = 0, j = sendFriendTypes.Length; i < j; i++)
        {
            if (sendFriendTypes[i] == type)
                return true;
        }
        return false;
    }


    private List<int> mTotalPuzzleList = new List<int>();

    public List<int> totalPuzzleList
    {
        get { return mTotalPuzzleList; }
        // Assigning a new list reruns `IsComplete` to refresh the canFillWith mark, but Clear/Add
        // through the getter do not.
        set { mTotalPuzzleList = value; IsComplete(); }
    }

    /// <summary>
    /// One bool per slot. `ReadUseData` fills it with nine entries, and callers index it with id -
    /// 1.
    /// </summary>
    public List<bool> isOnFrame = new List<bool>();
    public List<int> friendSentPuzzleList = new List<int>();

    /// <summary>
    /// Zero-based slot indices that currently hold a special piece. They are persisted by `SetData`
    /// and posted by `RequestComplete`.
    /// </summary>
    public List<int> specialPuzzleOnFrame = new List<int>();

    private List<RedPointType> markList = new List<RedPointType>();
    /// <summary>
    /// Only tradePiece also lights `UIPuzzle.MsgRedPointShow` when it is marked.
    /// </summary>
    private Dictionary<RedPointType, bool> _showMsgRedPointMap = new Dictionary<RedPointType, bool>()
    {
        {RedPointType.complete,false},
        {RedPointType.getPiece,false},
        {RedPointType.tradePiece,true},
        {RedPointType.canFillWith,false},
    };

    public PuzzleData()
    {
        OnInit();
    }

    private void Parse(JsonData json)
    {
        JsonData pic = JsonUtils.GetJson(json, "pic");
        JsonData friendSend = JsonUtils.GetJson(json, "friendSend");

        multipleInfo.Parse(JsonUtils.GetJson(json, "multiple"));
        fileName = JsonUtils.GetString(json, "picSource");

        PuzzleGuideData.Instance.ParseLoginData(json);
        // The countdown is taken only from the first response. Once `recordTimeStamp` is non-zero,
        // later responses keep the original countdown.
        if (recordTimeStamp == 0)
        {
            remainTime = JsonUtils.GetLong(json, "picDownTime");
        }
        rewardData = new RewardData(JsonUtils.GetJson(json, "reward"));

        // Assigned through the setter, so a complete puzzle clears the stored placement before the
        // counts are reloaded.
        isComplete = JsonUtils.GetInt(json, "isComplete") == 1;
        rewardCount = JsonUtils.GetInt(json, "rewardCount");
        rewardLimit = JsonUtils.GetInt(json, "rewardLimit");
        // Counts are rebuilt in server order, so element i belongs to piece id i + 1.
        totalPuzzleList.Clear();
        friendSentPuzzleList.Clear();
        for (int i = 0; i < pic.Count; i++)
        {
            totalPuzzleList.Add(JsonUtils.ToInt(pic != null ? pic[i] : 0));
        }
        for (int i = 0; i < friendSend.Count; i++)
        {
            friendSentPuzzleList.Add(JsonUtils.ToInt(friendSend != null ? friendSend[i] : 0));
        }

        sendFriendTypes = MonoSingleton<FriendMgr>.Instance.ParseFriendType(JsonUtils.GetString(json, "platFriend"));

        //{"changeList":{"1":9999,"2":9985,"3":9987,"4":9959,"5":9950,"6":9994,"7":9991,"8":9990,"9":9999}}
        JsonData changeList = JsonUtils.GetJson(json, "changeList");
        // Each key is a piece id and each value its count. Keys that are not integers are skipped.
        if (changeList != null && changeList.Count > 0)
        {
            foreach (string key in changeList.Keys)
            {
                int id;
                if (int.TryParse(key, out id))
                {
                    tradeCountDict[id] = JsonUtils.GetInt(changeList, key);
                }
            }
        }
        maxOwnWholeSet = JsonUtils.GetInt(json, "maxPicSet");
    }

    private void OnInit()
    {
        _isDataBack = false;
        RequestDelegate();
    }

    /// <summary>
    /// Also registered as the "RequestSuccess" handler, so a failed first load is retried on the
    /// next such event. `Request` removes the listener after its first successful parse.
    /// </summary>
    private void RequestDelegate(object parms = null)
    {
        if (requesting || _isDataBack) return;
        CoroutineProxy.Start(Request());
        EventCenter.AddListener("RequestSuccess", RequestDelegate);
    }

    private WWWForm MakeForm()
    {
        WWWForm form = new WWWForm();
        if (!_isDataBack)
        {
            // Only the first, not-yet-loaded request carries pic=1.
            form.AddField("pic", 1);
        }
        return form;
    }

    public IEnumerator Request()
    {
        requesting = true;

        HTTPOperation op = HTTP.Submit("pic/List/", MakeForm());
        yield return op;

        requesting = false;

        LitJson.JsonData json = op.GetJsonData();

        int ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            // Errors are shown only while the puzzle UI is visible, and the data stays unloaded.
            if (UIPuzzle.visible)
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
        }
        else
        {
            Parse(json["data"]);
            IsComplete();

            if (!_isDataBack)
            {
                // This one-time step must follow `Parse`, because both the asset init and the
                // PlayerPrefs keys in `ReadUseData` need `fileName`.
                PuzzleAssets.Init(fileName);
                ReadUseData();
                _isDataBack = true;
                EventCenter.RemoveListener("RequestSuccess", RequestDelegate);
            }
        }
    }

    /// <summary>
    /// Sets a piece's total count and refreshes its UI item. With the default `totalNum`, the
    /// current count is reapplied to refresh the UI only. For example, id 3 going from 2 to 4 sets
    /// `newPuzzleMarkDic[3]` and writes index 2.
    /// </summary>
    public void PuzzleChange(int id, int totalNum = int.MinValue)
    {
        if (!_isDataBack)
            return;
        if (totalNum == int.MinValue)
            totalNum = totalPuzzleList[id - 1];

        if (totalNum > totalPuzzleList[id - 1])
        {
            newPuzzleMarkDic[id] = true;
        }

        totalPuzzleList[id - 1] = totalNum;

        if (UIPuzzle.Instance != null && UIPuzzle.Instance.PuzzleList.Count != 0)
        {
            // A completed puzzle clears the slot's frame flag. Otherwise the flag is cleared only
            // when the count falls to 0 and the slot does not hold a special piece.
            if (isComplete) { isOnFrame[id - 1] = false; }
            else if (totalPuzzleList[id - 1] == 0 && !specialPuzzleOnFrame.Contains(id - 1)) { isOnFrame[id - 1] = false; }
            CountOnFrame();

            var script = UIPuzzle.Instance.PuzzleList[id - 1].GetComponent<UIPuzzleItem>();
            script.codeNum = id;
            // Shows the count minus the piece sitting on the frame. A negative result means the
            // count and the frame flag disagree, and it is logged.
            script.puzzleNum = GetPuzzleNum(totalNum, id);
            script.ShowFriendSign(showFriendSigh(id));
            script.ShowNewPuzzleSign(IsShowNewPuzzleSign(id));

            if (GetPuzzleNum(totalNum, id) < 0)
            {
                Debug.LogError("puzzleNum < 0  codeNUm:" + id + "    isOnFrame::" + isOnFrame[id - 1] + "    isComplete:" + isComplete);
            }

            UIPuzzle.Instance.ChangePuzzleStatus(id, isOnFrame[id - 1]);
        }
    }

    public bool showFriendSigh(int index)
    {
        // True when every held piece of the slot came from friends and at least one is still free.
        // For example, 2 sent, 2 held and 1 on the frame gives 2 - 1 = 1 > 0, so true. When
        // complete, one is always subtracted.
        var result = friendSentPuzzleList[index - 1] > 0
            && totalPuzzleList[index - 1] == friendSentPuzzleList[index - 1]
            && totalPuzzleList[index - 1] - (!isComplete ? (!isOnFrame[index - 1] ? 0 : 1) : 1) > 0;
        return result;
    }

    private bool IsShowNewPuzzleSign(int index)
    {
        // Ids never marked return false. A marked id also needs a free piece, using the same
        // subtraction as `showFriendSigh`.
        if (!newPuzzleMarkDic.ContainsKey(index)) return false;
        return newPuzzleMarkDic[index]
            && totalPuzzleList[index - 1] - (!isComplete ? (!isOnFrame[index - 1] ? 0 : 1) : 1) > 0;
    }

    public void SetNewPuzzleMarkOfReward(List<RewardDetailData> rewardList)
    {
        var rewardCount = rewardList.Count;
        if (rewardCount <= 0)
        {
            return;
        }
        
        for (int i = 0; i < rewardCount; i++)
        {
            // Each reward's subKey is treated as a 1-based piece id.
            newPuzzleMarkDic[rewardList[i].subKey] = true;
        }
    }

    private int GetPuzzleNum(int totalNum, int id)
    {
        var num = 0;
        // For example, total 3 placed on a normal, incomplete slot gives 2, while a special slot
        // or a complete puzzle gives 3. Unlike the inline formula elsewhere, completion subtracts
        // nothing here.
        if (isComplete || specialPuzzleOnFrame.Contains(id - 1))
        {
            num = 0;
        }
        else if (isOnFrame[id - 1])
        {
            num = -1;
        }
        else
        {
            num = 0;
        }
        return totalNum + num;
    }

    public void friendPuzzleChange(int index, int diff)
    {
        // No clamp, so a negative diff can push the count below zero.
        friendSentPuzzleList[index - 1] += diff;
    }

    /// <summary>
    /// Places or removes a piece, tracks special pieces apart from normal ones, persists the slot
    /// and refreshes the UI. It does nothing until the first load has finished.
    /// </summary>
    public void PuzzleUse(int id, bool useOrUnload, bool isSpecialPuzzle = false)
    {
        if (!_isDataBack) return;
        isOnFrame[id - 1] = useOrUnload;

        if (isSpecialPuzzle)
        {
            if (useOrUnload)
            {
                if (!specialPuzzleOnFrame.Contains(id - 1))
                {
                    specialPuzzleOnFrame.Add(id - 1);
                }
            }
            else
            {
                specialPuzzleOnFrame.Remove(id - 1);
            }
        }

        SetData(id - 1);

        if (UIPuzzle.Instance != null)
        {
            // Placing can fill the frame, which `CountOnFrame` turns into a take request.
            // Unloading only updates the slot's display.
            if (useOrUnload)
                CountOnFrame();
            else
                UIPuzzle.Instance.ChangePuzzleStatus(id, false);

            if (isSpecialPuzzle)
            {
                // Special pieces share one pool, so the remaining count is the PowPic total minus
                // the specials placed.
                UIPuzzle.Instance.specialItem.puzzleNum = Global.userData.PowPic.ValueInt - specialPuzzleOnFrame.Count;
            }
            else
            {
                var script = UIPuzzle.Instance.PuzzleList[id - 1].GetComponent<UIPuzzleItem>();
                script.codeNum = id;
                script.puzzleNum = totalPuzzleList[id - 1] - (!isComplete ? (!isOnFrame[id - 1] ? 0 : 1) : 1);
                script.ShowFriendSign(showFriendSigh(id));
                script.ShowNewPuzzleSign(false);
            }
        }

    }

    public int GetPuzzleNum(int id)
    {
        // Returns 0 for ids beyond either list, for example before `ReadUseData` has filled
        // `isOnFrame`.
        if (totalPuzzleList.Count >= id && isOnFrame.Count >= id)
            return totalPuzzleList[id - 1] - (!isComplete ? (!isOnFrame[id - 1] ? 0 : 1) : 1);
        return 0;
    }

    private void CountOnFrame()
    {
        var num = 0;
        for (int i = 0; i < isOnFrame.Count; i++)
        {
            num += !isOnFrame[i] ? 0 : 1;
        }
        // Exactly nine placed slots start `RequestComplete` with `isUsePuzzle` true.
        if (num == 9)
        {
            CoroutineProxy.Start(RequestComplete(true));
        }
    }

    public IEnumerator RequestReward(UnityAction callback)
    {
        // On success it resets completion, loads the next reward, counts the claim, takes one
        // friend-sent piece off every slot and shows the reward. The callback runs only on
        // success.
        var op = HTTP.Submit("pic/reward/");
        yield return GameStateUtils.ActiveLoadingUntil(op);

        var json = op.GetJsonData();

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
        else
        {
            // Setting false runs no setter side effects, so the complete red point is cleared
            // explicitly below.
            if (UIPuzzle.Data != null) UIPuzzle.Data.isComplete = false;
            json = JsonUtils.GetJson(json, "data");
            ParseNextReward(json);
            rewardCount++;
            IsComplete();
            ReduceFriendSendProp();
            UIPuzzle.Data.MarkRedPoint(RedPointType.complete, false);
            MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json).MultipleWithBox(string.Empty, "box3").Display();
            
            callback();
        }
    }

    private void ReduceFriendSendProp()
    {
        for (int i = 0; i < friendSentPuzzleList.Count; i++)
        {
            // For example, 2 becomes 1 and 0 stays 0.
            friendSentPuzzleList[i] = Mathf.Max(friendSentPuzzleList[i] - 1, 0);
        }
    }

    private void ParseNextReward(JsonData json)
    {
        if (UIPuzzle.Data == null) return;
        rewardData = new RewardData(JsonUtils.GetJson(json, "randReward"));
    }

    public void ParsePiece(RewardDetailData reward)
    {
        //新添的活动统计代码，其余未修改，在项目框架更改前暂时这样处理
        int countGet = (int)reward.Num;
        // `Num` is truncated to int for the guide stats and the count, but today's acquisition
        // counter rises by one per call, not by `Num`.
        PuzzleGuideData.Instance.AddAcquirePieces(countGet);
        PuzzleChange(reward.subKey, totalPuzzleList[reward.subKey - 1] + countGet);
        SetAcquireCountToday();
    }

    public IEnumerator RequestComplete(bool isUsePuzzle = false)
    {
        var form = new WWWForm();
        var post = FormatSpecialPuzzleData;
        // Posts the special slots as a 1-based, underscore-joined list, empty when none are
        // placed.
        form.AddField("picMulti", post);
        var op = HTTP.Submit("pic/take", form);
        requesting = true;
        yield return op;
        requesting = false;

        var json = op.GetJsonData();

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
        else
        {
            // The daily mission counts only takes that used special pieces.
            if (!string.IsNullOrEmpty(post))
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("usePowPic", 1);
            }

            json = JsonUtils.GetJson(json, "data");
            isComplete = JsonUtils.GetBool(json, "isComplete");
            // The completion animation plays only for takes started by placing pieces while the
            // puzzle UI exists.
            if (isUsePuzzle && isComplete)
            {
                if (UIPuzzle.Instance != null)
                {
                    MonoSingleton<MissionMgr>.Instance.RecordMainMission("picFinish", 1);
                    yield return UIPuzzle.Instance.CompletePuzzle();
                }
            }
        }
    }

    private string FormatSpecialPuzzleData
    {
        get
        {
            var result = string.Empty;
            for (int i = 0; i < specialPuzzleOnFrame.Count; i++)
            {
                // For example, [0, 4] builds "1_5_", and the trailing underscore is then cut to
                // give "1_5". An empty list gives an empty string.
                result = result + (specialPuzzleOnFrame[i] + 1) + "_";
            }
            if (result.Contains("_")) result = result.Substring(0, result.Length - 1);
            return result;
        }
    }

    /// <summary>
    /// Takes a zero-based slot index, unlike the other public methods. bool.ToString writes
    /// "True"/"False", which `ReadUseData` compares against.
    /// </summary>
    private void SetData(int id)
    {
        PlayerPrefs.SetString(fileName + Global.userData.uid + id, (!isComplete ? isOnFrame[id] : false).ToString());
        PlayerPrefs.SetString(fileName + Global.userData.uid + id + "_special", specialPuzzleOnFrame.Contains(id).ToString());
    }

    #region 荣誉活动数据

    public int GetAcquireCountToday()
    {
        // The key embeds the culture-dependent short date from DateTime.Now, so the counter starts
        // over each local day.
        return UserPrefs.GetInt("acquireToday" + DateTime.Now.ToString("d"));
    }

    private void SetAcquireCountToday()
    {
        UserPrefs.SetInt("acquireToday" + DateTime.Now.ToString("d"), GetAcquireCountToday() + 1);
    }
    #endregion

    public IEnumerator SendPuzzle(int fuid, int sendPuzzleId)
    {
        var form = new WWWForm();
        form.AddField("puid", fuid);
        form.AddField("id", sendPuzzleId);
        form.AddField("num", 1);

        var op = HTTP.Submit("pic/send/", form);
        yield return GameStateUtils.ActiveLoadingUntil(op);

        var json = op.GetJsonData();

        var ret = JsonUtils.GetRequestRet(json);
        if (ret != 0)
        {
            // `maxOwnWholeSet` is passed along to the generic error handler.
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, null, maxOwnWholeSet);
        }
        else
        {
            OnRequestSendSuc(json, fuid);
        }
    }

    private void OnRequestSendSuc(JsonData json, int fuid)
    {
        int key = 0;
        json = JsonUtils.GetJson(json, "data");
        // If the response has several keys, the last one parsed wins. Its value is the number to
        // subtract, so {"4":1} lowers piece 4 by one, and key 0 or empty data does nothing.
        foreach (string item in json.Keys)
        {
            key = int.Parse(item);
        }
        if (key == 0)
        {
            return;
        }
        PuzzleChange(key, totalPuzzleList[key - 1] - (int)json[key.ToString()]);
        UIPuzzleTopTip.SendPuzzleSussecc();

        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITradePanel);
        {
            var friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fuid);

            // The platform notification is sent only on Tencent and only when the friend has a
            // platform id.
            if (Global.platform == Platform.Tencent && friend.platformId != string.Empty)
                CSharpSingleton<QuietMgr>.Instance.SendQuiet("PuzzleGive", friend.platformId);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("sendPic", 1);
        }
    }

    private void ReadUseData()
    {
        // The nine false entries are appended, not replaced, so this runs only during the one-time
        // first-load step. Stored values then override the defaults.
        specialPuzzleOnFrame.Clear();
        for (int i = 0; i < 9; i++)
        {
            isOnFrame.Add(false);
        }

        for (int i = 0; i < 9; i++)
        {
            var key = fileName + Global.userData.uid + i;
            if (PlayerPrefs.HasKey(key))
                isOnFrame[i] = PlayerPrefs.GetString(key) == "True" ? true : false;
            if (PlayerPrefs.HasKey(key + "_special"))
            {
                var isSpecial = PlayerPrefs.GetString(key + "_special") == "True" ? true : false;
                if (isSpecial)
                {
                    specialPuzzleOnFrame.Add(i);
                }
            }
        }
    }

    private void IsComplete()
    {
        // Adds the canFillWith mark only when every slot count is non-zero, and an empty list
        // counts as every slot filled. Any zero slot removes the mark.
        for (int i = 0; i < totalPuzzleList.Count; i++)
        {
            if (totalPuzzleList[i] == 0)
            {
                MarkRedPoint(RedPointType.canFillWith, false);
                return;
            }
        }
        MarkRedPoint(RedPointType.canFillWith, true);
    }

    public enum RedPointType { complete, getPiece, tradePiece, canFillWith, }

    public void MarkRedPoint(RedPointType type, bool add)
    {
        if (add)
        {
            if (!markList.Contains(type))
                markList.Add(type);
            if (_showMsgRedPointMap.ContainsKey(type) && _showMsgRedPointMap[type])
            {
                UIPuzzle.MsgRedPointShow = true;
            }
        }
        else
        {
            if (markList.Contains(type))
                markList.Remove(type);
        }

        // canFillWith is dropped whenever the reward limit is reached, even right after being
        // added. The activity flag is then refreshed on every call from whether any mark remains.
        if (markList.Contains(RedPointType.canFillWith) && IsReachRewardLimit)
        {
            markList.Remove(RedPointType.canFillWith);
        }

        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("pic",markList.Count > 0);
    }

    public void PuzzleTradeSucc(int selfPuzzleId, string platformId)
    {
        TopTip.Show(Language.GetText("UI.Puzzle.trade.requestSuc"), 2f, null);
        // The outgoing trade takes one of the player's pieces right away.
        PuzzleChange(selfPuzzleId, totalPuzzleList[selfPuzzleId - 1] - 1);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPuzzleMsgPanel));
        CSharpSingleton<QuietMgr>.Instance.SendQuiet("PuzzleExchange", platformId);
    }

    public void PuzzleTradeChangeSucc(TradeInfo tradeinfo, bool accept)
    {
        if (accept)
        {
            Trade(tradeinfo.selfPropId, tradeinfo.friendPropId);
            TopTip.Show(Language.GetText("UI.Puzzle.trade.acceptSuc"), 2f, null);
        }
        else
        {
            if (tradeinfo.tradeType == TradeType.TradeSend)
                PuzzleChange(tradeinfo.selfPropId, totalPuzzleList[tradeinfo.selfPropId - 1] + 1);
            TopTip.Show(Language.GetText("UI.Puzzle.trade.refuse"), 2f, null);
        }
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPuzzleMsgPanel));
    }

    public void Trade(int myPuzzleId, int tradePuzzleId)
    {
        // The friend-sent count rises before `PuzzleChange`, so the refreshed item's friend sign
        // already sees it. The player's piece drops by one and the received piece rises by one.
        friendPuzzleChange(tradePuzzleId, 1);
        PuzzleChange(myPuzzleId, totalPuzzleList[myPuzzleId - 1] - 1);
        newPuzzleMarkDic[tradePuzzleId] = true;
        PuzzleChange(tradePuzzleId, totalPuzzleList[tradePuzzleId - 1] + 1);
    }
}
