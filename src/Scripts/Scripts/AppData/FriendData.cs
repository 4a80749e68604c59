/*
 * Holds one friend's profile: id, names, avatar path, sex, family and privilege fields, and the
 * sources the friend came through. It is built as the NPC default, as an empty record for a given
 * uid, or from a server JSON object via SetupData, which can be called again to refresh it.
 * Slingshot and dungeon access are worked out on read against the local timestamp. Version,
 * function-unlock and source queries, including whether the friend may be deleted, read only the
 * stored state.
 */
using LitJson;
using System.Collections.Generic;

public class FriendData : IFriendData
{
    private List<FriendType> _friendTypeList;
    public const int NpcUid = 0;
    public int uid;
    public string name;
    public string remarkName;
    public string headUrl;
    public string platformId;
    public SexClassify.Sex sex;
    public bool isVip;
    public string familyName;
    public int familyIcon;
    public int familyId;
    public string version;
    public long createTimestamp;
    public QQVipType privilegeType;
    public PrivilegeEnter privilegeEnter;
    private int _functionUnlockBit;

    public bool hasStarInfo;
    public int star;

    public bool isOnline;

    private int _slingshotStatus;
    /// <summary>
    /// Values 0 and 1 give false and 2 gives true. Any other value is treated as a timestamp and
    /// gives true once the local timestamp is past it, e.g. 1700 with the clock at 1800.
    /// </summary>
    public bool hasSlingshot
    {
        get
        {
            if(_slingshotStatus == 0 || _slingshotStatus == 1)
            {
                return false;
            }
            else if(_slingshotStatus == 2)
            {
                return true;
            }
            else
            {
                return _slingshotStatus < NewDays.LocalTimeStamp;
            }
        }
    }

    private int _dungeonExpire;

    public bool hasDungeon
    {
        get
        {
            // True only while the stored expiry is later than the local timestamp; the default 0
            // gives false.
            return _dungeonExpire > NewDays.LocalTimeStamp;
        }
    }

    FriendData IFriendData.FriendData
    {
        get { return this; }
    }

    /// <summary>
    /// Builds the built-in NPC with uid 0, a localized name and a fixed avatar; only this
    /// constructor marks the friend online.
    /// </summary>
    public FriendData()
    {
        _friendTypeList = new List<FriendType>();

        uid = NpcUid;
        name = Language.GetText("UI.FreeSpins.Boom", true);
        headUrl = "head/30";
        platformId = string.Empty;
        sex = SexClassify.Sex.female;
        _friendTypeList = new List<FriendType> { FriendType.NPC };
        isVip = false;
        familyName = string.Empty;
        familyIcon = 0;
        familyId = 0;
        hasStarInfo = false;
        star = 0;
        isOnline = true;
    }

    public FriendData(int friendUid)
    {
        _friendTypeList = new List<FriendType>();

        uid = friendUid;
        name = string.Empty;
        remarkName = string.Empty;
        headUrl = string.Empty;
        platformId = string.Empty;
        sex = SexClassify.Sex.female;
        _friendTypeList = new List<FriendType> { FriendType.NPC };
        isVip = false;
        familyName = string.Empty;
        familyIcon = 0;
        familyId = 0;
        hasStarInfo = false;
        star = 0;
    }

    public FriendData(JsonData json)
    {
        _friendTypeList = new List<FriendType>();
        SetupData(json);
    }

    public void SetupData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", NpcUid);
        name = JsonUtils.GetString(json, "name", string.Empty);
        remarkName = JsonUtils.GetString(json, "nickName", string.Empty);
        // A positive cur_pic picks a built-in avatar path, e.g. 7 gives head/7; otherwise fbpic is
        // used as given.
        int cur_pic = JsonUtils.GetInt(json, "cur_pic", 0);
        if (cur_pic > 0)
        {
            headUrl = string.Format("head/{0}", cur_pic);
        }
        else
        {
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        }
        platformId = JsonUtils.GetString(json, "siteuid", string.Empty);
        sex = SexClassify.Sex.female;
        if (JsonUtils.GetString(json, "sex", string.Empty).Equals("m")) sex = SexClassify.Sex.male;

        // The source list is rebuilt on every call, so a refresh without frdSrc leaves it empty.
        _friendTypeList = new List<FriendType>();
        if (json.Keys.Contains("frdSrc"))
        {
            // frdSrc is a pipe-separated list of integer enum values; "1|3|1" gives two entries
            // because duplicates are skipped. Every piece must parse as an integer, or int.Parse
            // throws.
            string[] strArr = JsonUtils.GetString(json, "frdSrc", string.Empty).Split('|');
            for (int i = 0, count = strArr.Length; i < count; i++)
            {
                FriendType type = (FriendType)int.Parse(strArr[i]);
                if (!_friendTypeList.Contains(type))
                {
                    _friendTypeList.Add(type);
                }
            }
        }

        isVip = JsonUtils.GetInt(json, "vip", 0) == 1;
        familyName = JsonUtils.GetString(json, "familyName", string.Empty);
        familyIcon = JsonUtils.GetInt(json, "icon", 0);
        familyId = JsonUtils.GetInt(json, "familyId", 0);
        version = JsonUtils.GetString(json, "version", string.Empty);
        // star, online and bit2 fall back to the current values, so a partial refresh keeps them,
        // while hasStarInfo follows only whether star is present.
        hasStarInfo = json.Keys.Contains("star");
        star = JsonUtils.GetInt(json, "star", star);
        isOnline = JsonUtils.GetInt(json, "online", isOnline ? 1 : 0) == 1;

        _slingshotStatus = JsonUtils.GetInt(json, "ssShot", 0);//订单状态:0未锁, 1锁但未加入, 2永久解锁, 其他:解锁时间戳
        _dungeonExpire = JsonUtils.GetInt(json, "dungeonExpire", 0);
        createTimestamp = JsonUtils.GetLong(json, "createtime", 0);

        // When both flags are set, svip wins over vip; privilegeType is reset on every call.
        if (JsonUtils.GetInt(json, "qq_svip", 0) == 1)
        {
            privilegeType = QQVipType.sVip;
        }
        else if (JsonUtils.GetInt(json, "qq_vip", 0) == 1)
        {
            privilegeType = QQVipType.vip;
        }
        else
        {
            privilegeType = QQVipType.none;
        }

        // privilegeEnter is written only when this flag is 1; otherwise it keeps its earlier
        // value.
        if (JsonUtils.GetInt(json, "gameCenter", 0) == 1)
        {
            //玩家在App Store登陆过该账号
            privilegeEnter = Global.assets.nickAssets.MapLoginTypeToPrivilegeType(Global.loginType);
        }

        _functionUnlockBit = JsonUtils.GetInt(json, "bit2", _functionUnlockBit);
    }

    public void SetStar(int starNum)
    {
        if (starNum > 0)
        {
            star = starNum;
            hasStarInfo = true;
        }
    }

    public bool IsMeetVersion(string minVersion)
    {
        // A missing version on either side counts as meeting it; otherwise both strings are turned
        // into codes by Utils.GetVersionCode and those codes are compared.
        if (string.IsNullOrEmpty(minVersion) || string.IsNullOrEmpty(version))
        {
            return true;
        }

        return Utils.GetVersionCode(version) >= Utils.GetVersionCode(minVersion);
    }

    public void SetFunctionUnlockBit(int newBit)
    {
        _functionUnlockBit = newBit;
    }

    public bool IsFunctionUnlock(string functionName)
    {
        //npc全部开通
        if (uid == NpcUid)
        {
            return true;
        }

        // Other friends defer to FucUnlockMgr, using the bit field from bit2 or
        // SetFunctionUnlockBit.
        return MonoSingleton<FucUnlockMgr>.Instance.IsFunctionUnlock(functionName, _functionUnlockBit);
    }

    public bool IsType(params FriendType[] type)
    {
        // True if any given type is in the list; an empty argument list gives false.
        for (int i = 0, count = type.Length; i < count; i++)
        {
            if (_friendTypeList.Contains(type[i]))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSingleType(FriendType type)
    {
        return _friendTypeList.Count == 1 && _friendTypeList[0] == type;
    }

    public bool IsCanDelete()
    {
        // Deletable unless union is the only source, and a friend with FBandTencent also needs
        // SocialInvite. For example, {FBandTencent} gives false, while {FBandTencent,
        // SocialInvite} gives true.
        return !IsSingleType(FriendType.union) && (!IsType(FriendType.FBandTencent) || IsType(FriendType.SocialInvite));
    }
}
