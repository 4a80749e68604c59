/*
 * Holds one attack target's profile and attack stats, filled from server JSON. Parse passes the
 * current value as fallback for uid, nick, head, headUrl and starNum, but fixed zero, false or
 * empty fallbacks for the rest. ParseForFriend and ParseSecondDegreeFriend both call Parse first,
 * then either overlay the local friend record or read the attacked flag and parent friend uids.
 */
using System.Collections.Generic;
using LitJson;

public class AttackTargetData
{
    public int uid;
    public int type;
    public string nick;
    public int head;
    public string headUrl;
    public SexClassify.Sex sex;
    public bool isVIP;
    public int starNum;
    public int attackCount;
    public long stealMoney;
    public string srcname;
    public int srcuid;
    public bool isShowEmpty;
    public int helpMeType;
    public bool canRepair;
    public bool limit;
    public string unionName;
    public int unionFlag;
    public bool hasBeenAttacked;
    public List<int> parentFriendUidList = new List<int>();

    public void Parse(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", uid);
        nick = JsonUtils.GetString(json, "name", nick);
        head = JsonUtils.GetInt(json, "cur_pic", head);
        headUrl = JsonUtils.GetString(json, "fbpic", headUrl);
        // Only the exact string "m" maps to male; any other value, or the empty fallback, gives
        // female.
        sex = JsonUtils.GetString(json, "sex", string.Empty).Equals("m") ? SexClassify.Sex.male : SexClassify.Sex.female;
        // Integer flags count as true only when equal to 1.
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        starNum = JsonUtils.GetInt(json, "star", starNum);
        attackCount = JsonUtils.GetInt(json, "attackCount", 0);
        stealMoney = JsonUtils.GetLong(json, "stealMoney", 0L);
        srcname = JsonUtils.GetString(json, "srcname", string.Empty);
        srcuid = JsonUtils.GetInt(json, "srcuid", 0);
        isShowEmpty = JsonUtils.GetInt(json, "empty", 0) == 1;
        helpMeType = JsonUtils.GetInt(json, "helpType", 0);
        canRepair = JsonUtils.GetInt(json, "canRepair", 0) == 1;
        limit = JsonUtils.GetInt(json, "limit", 0) == 1;
        unionName = JsonUtils.GetString(json, "familyName", string.Empty);
        unionFlag = JsonUtils.GetInt(json, "icon", 0);
    }

    public void ParseForFriend(JsonData json)
    {
        Parse(json);
        SetupFriendData();
    }

    public void ParseSecondDegreeFriend(JsonData json)
    {
        Parse(json);
        hasBeenAttacked = JsonUtils.GetInt(json, "attacked", 0) == 1;
        // Cleared before filling so repeated parses do not append to old uids.
        parentFriendUidList.Clear();
        JsonData[] parents = JsonUtils.GetArray(json, "fuids");
        for (int i = 0; i < parents.Length; i++)
        {
            parentFriendUidList.Add(JsonUtils.ToInt(parents[i]));
        }
    }

    public void SetType(int targetType)
    {
        type = targetType;
    }

    public void SetupFriendData()
    {
        // A local friend record overrides the parsed nick, head URL, sex and VIP flag; an unknown
        // uid keeps the parsed values.
        FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        if (friend != null)
        {
            nick = friend.name;
            headUrl = friend.headUrl;
            sex = friend.sex;
            isVIP = friend.isVip;
        }
    }

    public string GetParentFriendName(int index)
    {
        // index must be in range of parentFriendUidList; a parent with no local record yields an
        // empty name.
        FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(parentFriendUidList[index]);
        return friend != null ? friend.name : string.Empty;
    }
}
