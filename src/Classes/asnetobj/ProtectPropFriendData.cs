/*
 * Keeps one friend's protect-prop state as reported by the server, plus a local expiry time.
 * ParseFriendList walks a JSON object keyed by friend uid and builds one entry per key through the
 * JSON constructor. It skips uids for which FriendMgr.HasFriendExceptUnion returns false. The
 * server status is cached, and Status reports it only until timeoutTimestamp passes, after which
 * it reads Normal. The ask flags come straight from the server and are not tied to that expiry.
 */
using System.Collections.Generic;
using LitJson;

public class ProtectPropFriendData : IFriendData {
    public int uid;
    public FriendAskProtectStatus askProtectStatus;

    public long timeoutTimestamp;

    private FriendData _friendData;
    private FriendProtectPropStatus _cacheServerStatus;

    public ProtectPropFriendData (int friendUid, JsonData json) {
        uid = friendUid;
        _friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        _cacheServerStatus = (FriendProtectPropStatus)JsonUtils.GetInt(json, "state", 0);
        askProtectStatus = (FriendAskProtectStatus)JsonUtils.GetInt(json, "askProtect", 0);
        // "time" is an offset added to the current local timestamp. A missing field gives 0, so
        // the timestamp equals now and Status already reads Normal, because the check is strictly
        // greater.
        timeoutTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "time", 0);
    }

    /// <summary>
    /// Entry for a friend with no server record: Normal, None and a zero timeout, so Status reads
    /// Normal.
    /// </summary>
    public ProtectPropFriendData (FriendData data) {
        uid = data.uid;
        _friendData = data;
        _cacheServerStatus = FriendProtectPropStatus.Normal;
        askProtectStatus = FriendAskProtectStatus.None;
        timeoutTimestamp = 0;
    }

    public static List<ProtectPropFriendData> ParseFriendList (JsonData json) {
        var list = new List<ProtectPropFriendData>();
        if (json != null && json.Count > 0) {
            foreach (var key in json.Keys) {
                // int.Parse throws if any key is not a decimal integer.
                var uid = int.Parse(key);
                if (MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(uid) == false) {
                    continue;
                }
                list.Add(new ProtectPropFriendData(uid, JsonUtils.GetJson(json, key)));
            }
        }
        return list;
    }

    public FriendData FriendData {
        get { return _friendData; }
    }

    public FriendProtectPropStatus Status {
        set {
            _cacheServerStatus = value;
        }

        // Example: with timeoutTimestamp 1000, a current time of 999 returns the cached status and
        // 1000 returns Normal. The setter does not move the timeout, so a stored value shows only
        // while the timestamp is still in the future.
        get {
            if (timeoutTimestamp > NewDays.LocalTimeStamp) {
                return _cacheServerStatus;
            }
            return FriendProtectPropStatus.Normal;
        }
    }

    public bool IsAskingHisProtect {
        get {
            // AskEachOther counts as asking in both directions, so it makes this and
            // IsAskingMyProtect true.
            return askProtectStatus == FriendAskProtectStatus.AskHisProtect || FriendAskProtectStatus.AskEachOther == askProtectStatus;
        }
    }

    public bool IsAskingMyProtect {
        get {
            return askProtectStatus == FriendAskProtectStatus.AskMyProtect || FriendAskProtectStatus.AskEachOther == askProtectStatus;
        }
    }

    public bool IsUnderMyProtect {
        get {
            return FriendProtectPropStatus.ProtectedByMe == Status;
        }
    }
}
