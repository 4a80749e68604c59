/*
 * Holds the state of one carnival bomb on a building: four wires, an absolute expiry timestamp and
 * the latest defuse outcome. An instance is built either from a building index and a countdown, or
 * from help-request JSON that GetAskHelpText writes from another instance. Server replies and
 * pushed JSON update the wires and the booming and defusing flags, and Status derives a display
 * state from these on every read. BombLineInfo holds one wire's status and cutter, and the chat
 * checks match bombs by owner, building and id.
 */
using System.Collections.Generic;
using LitJson;
using pb;
using UnityEngine;

public class CarnivalBombData {
    public const int LineNum = 4;
    public const int NoBombTimeFlag = -1;
    /// <summary>
    /// Remaining seconds below which Status reports Danger rather than Safe; 5400 s is 90 minutes.
    /// </summary>
    private const long SecondsForLongTime = 5400;
    /// <summary>
    /// Seconds after a matching personal chat message during which IsInAskHelpCD returns true.
    /// </summary>
    private const int AskHelpCD = 300;

    public bool hasAskHelp;

    private Dictionary<int, BombLineInfo> _lineInfoDict;
    /// <summary>
    /// Absolute local time of detonation, or NoBombTimeFlag (-1) when there is no active bomb.
    /// </summary>
    private long _bombTimestamp;
    private bool _isBooming;
    private bool _isDefusing;

    public bool HasCheck { get; private set; }
    public int OwnerUid { get; private set; }
    public string AttackerName { get; private set; }
    public string AttackerHeadUrl { get; private set; }
    public int BuildingIndex { get; private set; }
    public ulong BombId { get; private set; }
    public BombDefuseStatus DefuseStatus { get; private set; }
    public ATTACK_DEFEND_TYPE DefendType { get; private set; }

    #region 初始化拆弹UI需要的数据
    /// <summary>
    /// Leaves DefuseStatus and both flags at their defaults, so Status depends only on the parsed
    /// timestamp until other data arrives.
    /// </summary>
    public CarnivalBombData(JsonData json) {
        _lineInfoDict = new Dictionary<int, BombLineInfo>();

        ParseAskHelpInfo(json);
        HasCheck = false;
    }
    #endregion

    #region 炸弹数据生成
    /// <summary>
    /// BombId stays 0 until SetupDetailData supplies it.
    /// </summary>
    public CarnivalBombData(int buildingIndex, int leftSecond) {
        _lineInfoDict = new Dictionary<int, BombLineInfo>();

        BuildingIndex = buildingIndex;
        OwnerUid = Global.userData.uid; // 炸弹持有者Uid
        InitData(leftSecond);
    }

    /// <summary>
    /// 以倒计时秒数生成炸弹
    /// </summary>
    private void InitData(int leftSecond) {
        // Creates LineNum new wire objects, so objects returned earlier by GetLineInfo no longer
        // belong to this bomb.
        for (int i = 0; i < LineNum; i++)
            _lineInfoDict[i] = new BombLineInfo(BombLineStatus.NotCut, string.Empty, -1);

        SetupBombTimestamp(leftSecond);

        DefuseStatus = BombDefuseStatus.None;
        HasCheck = false;
    }

    private void SetupBombTimestamp(int leftSecond) {
        // With leftSecond 600 at local time T the bomb goes off at T+600, while -1 is kept as-is,
        // so a countdown of -1 means no bomb.
        _bombTimestamp = leftSecond != NoBombTimeFlag ? NewDays.LocalTimeStamp + leftSecond : NoBombTimeFlag;
    }

    /// <summary>
    /// Only clears the timestamp; wires and flags stay, but Status returns None before it reads
    /// them.
    /// </summary>
    public void DeactivateBomb() {
        SetupBombTimestamp(NoBombTimeFlag);
    }

    public void SetupDetailData(pb.CarinvalBoomQueryRsp detailInfo) {
        AttackerName = detailInfo.name;
        // Falls back to the relative path "head/<curPic>" when fbPic is empty.
        AttackerHeadUrl = !string.IsNullOrEmpty(detailInfo.fbPic) ? detailInfo.fbPic : string.Format("head/{0}", detailInfo.curPic);
        BombId = detailInfo.boomId;

        RefreshLineInfo(detailInfo.line);
        // expire is taken as seconds remaining and turned into an absolute time.
        SetupBombTimestamp((int)detailInfo.expire);
        HasCheck = true;
    }

    // 为了明确刷新时间，所以有此方法
    public void SetupDefuseResult(pb.CarinvalBoomDownRsp result) {
        // The expired, empty-line and not-in-room codes only deactivate the bomb. Every other
        // code, including success, applies the returned wires and status.
        switch ((CALVOTEC_ERR)result.ret) {
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_QUERY_EXPIRE:
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_DOWN_LINE_EMPTY:
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_DOWN_NOT_IN_ROOM:
                DeactivateBomb();
                break;

            case CALVOTEC_ERR.E_CARNIVAL_BOOM_QUERY_GET_ADD_USER_INFO_ERROR:
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_BUILDING_VALUE_ERROR:
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_BUILDING_DESTROY:
            default:
                RefreshLineInfo(result.line);
                DefendType = result.defendType;
                DefuseStatus = (BombDefuseStatus)result.boom;

                // Both flags are recomputed, so any status other than CutBoom or CutRight clears
                // them.
                _isBooming = BombDefuseStatus.CutBoom == DefuseStatus;
                _isDefusing = BombDefuseStatus.CutRight == DefuseStatus;
                break;
        }
    }

    // 刷新部分炸弹数据
    public void RefreshBombStatus(JsonData json) {
        DefendType = (ATTACK_DEFEND_TYPE)JsonUtils.GetInt(json, "defendType", 0);
        DefuseStatus = (BombDefuseStatus)JsonUtils.GetInt(json, "boom", 0);

        // Returns before the flags are recomputed, so they keep their previous values.
        if (DefuseStatus == BombDefuseStatus.None) {
            DeactivateBomb();
            return;
        }

        _isBooming = BombDefuseStatus.CutBoom == DefuseStatus;
        _isDefusing = BombDefuseStatus.CutRight == DefuseStatus;

        // 有人在拆弹的话，fuid为拆弹者uid，没人拆弹则没有这个字段，拆弹的话需要的点击的uid和fuid相等
        if (!json.Keys.Contains("fuid")) {
            // When fuid is missing the bomb counts as exploding even with status CutRight, but
            // Status still reports Defusing because it checks _isDefusing first.
            _isBooming = true;
            return;
        }

        BombLineStatus lineStatus = _isDefusing ? BombLineStatus.Cut : BombLineStatus.Boom;
        int lineNum = JsonUtils.GetInt(json, "line", 0);
        // The line value must already be a key (0 to 3 for a locally built bomb), otherwise the
        // dictionary indexer throws.
        _lineInfoDict[lineNum].SetupInfo(lineStatus, JsonUtils.GetString(json, "cutName", string.Empty), JsonUtils.GetInt(json, "fuid", 0));
    }
    #endregion

    #region 主入口刷新数值
    private void RefreshLineInfo(List<CarinvalBoomLineRsp> lineList) {
        for (int i = 0, imax = lineList.Count; i < imax; i++) {
            int lineNum = (int)lineList[i].lineNum;
            // Wire numbers that are not already keys are ignored, and wires missing from the list
            // keep their previous state.
            if (_lineInfoDict.ContainsKey(lineNum))
                _lineInfoDict[lineNum].SetupInfo(lineList[i]);
        }
    }
    #endregion

    #region 获取钩子
    /// <summary>
    /// Resets the wires, timestamp, DefuseStatus and HasCheck. Owner, building, id, attacker data,
    /// DefendType and the two flags are kept.
    /// </summary>
    public void Clear() {
        InitData(NoBombTimeFlag);
    }

    /// <summary>
    /// Checks in order: no bomb, defusing, booming or expired, then the time left. For example, 600
    /// s left gives Danger, 6000 s gives Safe, and a past timestamp gives Booming.
    /// </summary>
    public BombStatus Status {
        get {
            if (_bombTimestamp == NoBombTimeFlag)
                return BombStatus.None;

            // 只有自己拆炸弹时才会有这个状态，因为需要两个人同时摁住才生效，判断优先于其它状态，这样提示保持始终一致
            if (_isDefusing)
                return BombStatus.Defusing;

            long secondsToBoom = _bombTimestamp - NewDays.LocalTimeStamp;

            if (_isBooming || secondsToBoom <= 0)
                return BombStatus.Booming;

            return secondsToBoom < SecondsForLongTime ? BombStatus.Danger : BombStatus.Safe;
        }
    }

    public int LeftSecond {
        get {
            // Negative values clamp to 0, so a deactivated bomb (-1) also reports 0.
            return Mathf.Max(0, (int)(_bombTimestamp - NewDays.LocalTimeStamp));
        }
    }
    #endregion

    #region 功能性方法
    public bool IsOnBombEffectStatus() {
        BombStatus status = Status;
        return BombStatus.Booming == status || BombStatus.Defusing == status;
    }

    public BombLineInfo GetLineInfo(int index) {
        if (!_lineInfoDict.ContainsKey(index))
            return new BombLineInfo(BombLineStatus.NotCut, string.Empty, -1);

        return _lineInfoDict[index];
    }

    // 玩家是否拆过炸弹线路，当前炸弹有a){自己拆的线被别人拆了，b)另一条没拆的线引爆，c）未拆完有两条线引爆，d）拆炸弹成功} 需获取指引
    public bool HasSelfCut() {
        foreach (BombLineInfo info in _lineInfoDict.Values) {
            // Counts any wire that is cut or exploded and whose cutter is the current user.
            if (BombLineStatus.NotCut != info.Status && info.CutterUid == Global.userData.uid)
                return true;
        }

        return false;
    }

    // 当前拆弹CD的key使用类管理
    public bool IsInAskHelpCD(int uid) {
        List<ChatMsg> msgList = MyChatMgr.Instance.GetPersonalChatList(uid);

        // Decides from the first message in list order that the current user sent about this bomb.
        // If that message was recorded at T, the result is true until T+300.
        for (int i = 0, imax = msgList.Count; i < imax; i++) {
            if (!IsThisBombMessage(msgList[i]))
                continue;
            else
                return NewDays.LocalTimeStamp <= msgList[i].recordTime + AskHelpCD;
        }

        return false;
    }

    public bool HasAskHelpToUnion() {
        List<RoomChatMsg> msgList = MyChatMgr.Instance.GetRoomMsgs(MyChatMgr.RoomType.Union);
        // True for any union message from the current user about this bomb, with no time limit.
        for (int i = 0, imax = msgList.Count; i < imax; i++) {
            if (!IsThisBombMessage(msgList[i]))
                continue;
            else
                return true;
        }

        return false;
    }

    private bool IsThisBombMessage(ChatMsg msg) {
        // A message matches only if the current user sent it and its extra info is a BombHelpExtra
        // holding the same bomb.
        if (msg.senderID != Global.userData.uid)
            return false;

        BombHelpExtra extra = msg.extralInfo as BombHelpExtra;
        if (extra == null)
            return false;

        return IsSameBomb(extra.Data);
    }

    public bool IsSameBomb(CarnivalBombData bomb) {
        // Ignores the timestamp and wires, so copies of the same bomb in different states still
        // match.
        return bomb.OwnerUid == OwnerUid
            && bomb.BuildingIndex == BuildingIndex
            && bomb.BombId == BombId;
    }

    public bool IsOverdue() {
        // Also true for a deactivated bomb, since -1 is below any non-negative timestamp.
        return _bombTimestamp <= NewDays.LocalTimeStamp;
    }
    #endregion

    #region 拆弹消息使用方法
    public JsonData GetAskHelpText() {
        JsonData json = new JsonData();
        json["ownerUid"] = OwnerUid;
        json["buildingIndex"] = BuildingIndex;
        // Written as a string and read back with ulong.Parse in ParseAskHelpInfo.
        json["bombId"] = BombId.ToString();
        // Equals _bombTimestamp while time remains. A deactivated or expired bomb writes the
        // current time, so the receiver sees it as overdue.
        json["timeStamp"] = LeftSecond + NewDays.LocalTimeStamp;

        JsonData lineInfo = new JsonData();
        lineInfo.SetJsonType(JsonType.Array);

        for (int k = 0; k < LineNum; k++) {
            JsonData perInfo = new JsonData();
            // Always writes LineNum entries; a missing wire becomes an empty object, which parses
            // to the BombLineInfo defaults.
            if (_lineInfoDict.ContainsKey(k)) {
                perInfo["status"] = (int)_lineInfoDict[k].Status;
                perInfo["cutterUid"] = _lineInfoDict[k].CutterUid;
                perInfo["nick"] = _lineInfoDict[k].CutterName;
            }
            lineInfo.Add(perInfo);
        }
        json["lineInfo"] = lineInfo;

        return json;
    }

    private void ParseAskHelpInfo(JsonData json) {
        OwnerUid = JsonUtils.GetInt(json, "ownerUid", 0);
        BuildingIndex = JsonUtils.GetInt(json, "buildingIndex", 0);
        string bombId = JsonUtils.GetString(json, "bombId", string.Empty);
        BombId = !string.IsNullOrEmpty(bombId) ? ulong.Parse(bombId) : 0;

        // Stored unchanged as an absolute time, the same form GetAskHelpText writes.
        _bombTimestamp = JsonUtils.GetInt(json, "timeStamp", 0);

        JsonData[] lineInfo = JsonUtils.GetArray(json, "lineInfo");
        // Wires are keyed by array position, so a shorter array leaves the higher keys absent.
        for (int k = 0, kmax = lineInfo.Length; k < kmax; k++) {
            _lineInfoDict[k] = new BombLineInfo(lineInfo[k]);
        }
    }
    #endregion
}

public class BombLineInfo {
    public BombLineInfo(BombLineStatus status = BombLineStatus.NotCut, string cutterName = "", int cutterUid = -1) {
        SetupInfo(status, cutterName, cutterUid);
    }

    public BombLineInfo(JsonData json) {
        ParseTextInfo(json);
    }

    public BombLineStatus Status { get; private set; }
    public string CutterName { get; private set; }
    public int CutterUid { get; private set; }   // gm里用uid=0表示玩家自己，-2表示炸弹没倒计时返回的uid

    public bool HasCut {
        get {
            return BombLineStatus.NotCut != Status;
        }
    }

    public void SetupInfo(CarinvalBoomLineRsp info) {
        Status = (BombLineStatus)info.state;
        CutterName = info.name;
        CutterUid = (int)info.fUid;
    }

    public void SetupInfo(BombLineStatus status, string cutterName, int cutterUid) {
        Status = status;
        CutterName = cutterName;
        CutterUid = cutterUid;
    }

    public string GetShowCutterName() {
        // The current user's own cut shows the localized "self" text; other names are shortened
        // with a limit of 4.
        return CutterUid != Global.userData.uid
            ? Utils.ShortenNick(CutterName, 4)
            : Language.GetText("Common.Self", true);
    }

    private void ParseTextInfo(JsonData json) {
        // A default instance supplies the fallbacks for missing fields: NotCut, an empty name and
        // uid -1.
        BombLineInfo info = new BombLineInfo();
        Status = (BombLineStatus)JsonUtils.GetInt(json, "status", (int)info.Status);
        CutterUid = JsonUtils.GetInt(json, "cutterUid", info.CutterUid);
        CutterName = JsonUtils.GetString(json, "nick", info.CutterName);
    }
}
