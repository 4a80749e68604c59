/*
 * Holds the logged-in user's session state. Parse fills it from the login JSON, calls
 * ParsePayHabbit and ParseUserProperty, and saves nick, device token and uid in PlayerPrefs. The
 * Guide, stars and MoneyHaveCost setters fire EventCenter events and record missions only when the
 * value really changes. The property shortcuts read userPropertyDict by key and fall back to empty
 * data when a key is absent.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 用户数据
/// </summary>
public class UserData
{
    /// <summary>
    /// These strings stay empty until Parse reads them from the login JSON.
    /// </summary>
    public string mtkey = string.Empty;
    public string skey = string.Empty;
    public string cryptKey = string.Empty;
    public string deviceToken = string.Empty;
    public string device = string.Empty;
    public string channel = string.Empty;
    public string socketUrl = string.Empty;
    public string headUrl = string.Empty;
    public long fbReward = 1000000;
    public bool showGiftCode = true;
    //推荐买体力等级
    public int recommendEnergyAddGrade = 1;

    public int maxIslandId;
    public int uid;
    public string subscriberId = string.Empty;
    public QQVipType qqPrivilege { get; private set; }
    public int privilegeEnter { get; private set; }
    public string feedTag;
    public string platform;
    public string languageConfig;
    public int head;
    public int flag;
    public int connectFbReward;
    public WantedGuideDate wantedGuideData;
    /// <summary>
    /// Keyed by property name. ParseUserProperty overwrites entries on every parse.
    /// </summary>
    public Dictionary<string, UserPropertyData> userPropertyDict = new Dictionary<string, UserPropertyData>();
    private int _guide;
    public int starPreIsland;
    public int energyBuyNum;
    /// <summary>
    /// 每日首次进入游戏
    /// </summary>
    public bool dailyFirstIn { get; private set; }
    public bool payer;
    public long RegisterTimestamp { get; private set; }
    public bool isSimAvailiable;
    //是否展示平台绑定奖励
    public bool NeedShowPlatformBonus { get; private set; }

    /// <summary>
    /// Never returns null. A missing key yields a fresh object built on empty JSON, which is not
    /// stored, so changes made to it are not kept between calls. "vip" gets the Vip subtype here
    /// and in ParseUserProperty, so the cast in the Vip shortcut holds either way.
    /// </summary>
    public UserPropertyData GetUserPropertyData(string propertyKey)
    {
        if (userPropertyDict.ContainsKey(propertyKey)) return userPropertyDict[propertyKey];
        if (propertyKey.Equals("vip")) return new UserPropertyData_Vip(new JsonData(), propertyKey);
        return new UserPropertyData(new JsonData(), propertyKey);
    }

    #region UserProperty Shortcut
    /// <summary>
    /// Each shortcut performs a lookup on every access. Several keys differ from the property
    /// names, for example Energy reads "tili" and Shell reads "dungeongun".
    /// </summary>
    public UserPropertyData Heart { get { return GetUserPropertyData("heart"); } }
    public UserPropertyData Speaker { get { return GetUserPropertyData("speaker"); } }
    public UserPropertyData_Vip Vip { get { return (UserPropertyData_Vip)GetUserPropertyData("vip"); } }
    public UserPropertyData Wanted { get { return GetUserPropertyData("tongjiling"); } }
    public UserPropertyData Money { get { return GetUserPropertyData("money"); } }
    public UserPropertyData Energy { get { return GetUserPropertyData("tili"); } }
    public UserPropertyData Summon { get { return GetUserPropertyData("summon"); } }
    public UserPropertyData Shell { get { return GetUserPropertyData("dungeongun"); } }
    public UserPropertyData Diamond { get { return GetUserPropertyData("diamond"); } }
    public UserPropertyData MiniShield { get { return GetUserPropertyData("miniShield"); } }
    public UserPropertyData Broken { get { return GetUserPropertyData("broken"); } }
    public UserPropertyData ShotBird { get { return GetUserPropertyData("snowBall"); } }
    public UserPropertyData MagicStick { get { return GetUserPropertyData("magicBottle"); } }
    public UserPropertyData PowPic { get { return GetUserPropertyData("powPic"); } }

    public UserPropertyData FunProp_Mercy { get { return GetUserPropertyData("mercy"); } }
    public UserPropertyData FunProp_Police { get { return GetUserPropertyData("police"); } }
    public UserPropertyData FunProp_Protect { get { return GetUserPropertyData("umbrella"); } }

    public UserPropertyData PetPatchGoldFish { get { return GetUserPropertyData("pet1"); } }
    public UserPropertyData PetPatchEel { get { return GetUserPropertyData("pet2"); } }
    public UserPropertyData PetPatchTurtle { get { return GetUserPropertyData("pet3"); } }
    public UserPropertyData PetPatchOctopus { get { return GetUserPropertyData("pet4"); } }
    public UserPropertyData PetPatchStarFish { get { return GetUserPropertyData("pet5"); } }
    public UserPropertyData PetPatchShark { get { return GetUserPropertyData("pet6"); } }
    public UserPropertyData PetPatchManta { get { return GetUserPropertyData("pet7"); } }
    #endregion

    public int Guide
    {
        get
        {
            return _guide;
        }
        set
        {
            // Setting the same value again is silent, so GuideStepChanged fires only on a real
            // step change.
            if (_guide != value)
            {
                _guide = value;
                EventCenter.Invoke("GuideStepChanged", _guide);
            }
        }
    }

    public bool IsOnNoviceGuide
    {
        // Any nonzero step, negative ones included, counts as being in the guide.
        get { return !(0 == Guide); }
    }

    /// <summary>
    /// Starts at -1 so the first assignment always counts as a change, while the check below keeps
    /// that first load from being recorded as a star gain.
    /// </summary>
    private int _stars = -1;
    /// <summary>
    /// The getter reads this public field, so writing it directly skips the pref, the event and the
    /// mission. ResumeStars pushes such a value back through the setter.
    /// </summary>
    public int __stars;
    public int stars
    {
        get
        {
            return __stars;
        }
        set
        {
            if (_stars != value)
            {
                // Only gains after the first load are recorded. For example, 40 to 43 records 3,
                // while -1 to 40 or 43 to 41 records nothing, though the pref and event still
                // update.
                if (_stars >= 0 && value > _stars)
                {
                    MissionMgr.Instance.RecordDailyMission("starUp", value - _stars);
                }

                // The prefix depends on guest mode, so guest and non-guest accounts keep separate
                // saved values.
                string key = (Global.isGuest ? "Guest" : "Facebook") + ".star";
                PlayerPrefs.SetInt(key, value);
                _stars = value;
                __stars = value;
                EventCenter.Invoke("StarChanged", value);
            }
        }
    }
    public void ResumeStars()
    {
        // When __stars already equals _stars the setter does nothing, so the explicit event below
        // makes listeners refresh anyway. When the two differ, StarChanged fires twice.
        stars = __stars;
        EventCenter.Invoke("StarChanged", stars);
    }

    public string mNick = string.Empty;
    public string nick
    {
        get
        {
            return mNick;
        }
        set
        {
            if (mNick != value)
            {
                mNick = value;
                string key = (Global.isGuest ? "Guest" : "Facebook") + ".nick";
                PlayerPrefs.SetString(key, mNick);
            }
        }
    }
    private long _logintimeStamp;
    public long loginTimeStamp
    {
        get
        {
            return _logintimeStamp;
        }
        set
        {
            // Write-once: the first nonzero value sticks, so later Parse calls do not move the
            // login time.
            if (_logintimeStamp == 0)
            {
                _logintimeStamp = value;
            }
        }
    }

    public long serverTime
    {
        // Login stamp plus local time elapsed since game start. For example, a stamp of 1,000,000
        // with 120 units elapsed gives 1,000,120. It reads the stamp through Global.userData, not
        // through this instance.
        get { return Global.userData.loginTimeStamp + (NewDays.LocalTimeStamp - NewDays.GameStartLocalTimeStamp); }
    }

    private long mMoneyHaveCost = 0;
    public long MoneyHaveCost
    {
        get
        {
            return mMoneyHaveCost;
        }
        set
        {
            // During the novice guide the value is dropped entirely: it is not stored, recorded or
            // announced.
            if (IsOnNoviceGuide)
            {
                return;
            }
            if (mMoneyHaveCost != value)
            {
                // For example, 500 to 800 gives a diff of 300. A lower value gives a negative
                // diff, which is passed on as is. The daily mission gets the diff truncated to
                // int.
                long diff = value - mMoneyHaveCost;
                MissionMgr.Instance.RecordMainMission("cost_money", diff);
                MissionMgr.Instance.RecordDailyMission("cost_money", (int)diff);

                mMoneyHaveCost = value;
                EventCenter.Invoke("MoneyCost", mMoneyHaveCost);
            }
        }
    }

    /// <summary>
    /// 初始化用户数据
    /// </summary>
    public void Initialize()
    {
        // Runs only when platform is still empty. device and channel both take the lowercased
        // platform string.
        if (string.IsNullOrEmpty(platform))
        {
            //默认标识
            platform = Utils.GetPlatform(Application.platform);
            device = platform.ToLower();
            channel = platform.ToLower();
        }
    }

    /// <summary>
    /// 更新塔神的渠道号
    /// </summary>
    public void UpdateChannelFromTencent()
    {
        if (!Application.isMobilePlatform)
        {
            return;
        }
        // Non-mobile platforms keep the current channel. Only the platform part is lowercased, so
        // the tag keeps its upper case. An unmatched login type adds an empty tag.
        channel = platform.ToLower() + GetChannelTag();
    }

    public string GetChannelTag()
    {
        switch (Global.loginType)
        {
            case BasicLoginTypes.QQ: return "QQ";
            case BasicLoginTypes.QQWallet: return "WX";
            case BasicLoginTypes.YeahiWallet: return "YK";
            default: return string.Empty;
        }
    }

    public void ParsePayHabbit(JsonData json)
    {
        JsonData jsonHabbit = JsonUtils.GetJson(json, "payHabbit");
        // Without a payHabbit block, all three values stay as they were.
        if (jsonHabbit != null)
        {
            energyBuyNum = JsonUtils.GetInt(jsonHabbit, "tili", 0);
            // A missing nextTili keeps the current recommendation rather than resetting it.
            recommendEnergyAddGrade = JsonUtils.GetInt(jsonHabbit, "nextTili", recommendEnergyAddGrade);
            payer = (JsonUtils.GetInt(jsonHabbit, "hasPay", 0) != 0);
        }
    }

    /// <summary>
    /// 解析用户json数据
    /// </summary>
    public void Parse(JsonData json)
    {
        // Defaults to 30 when the key is missing.
        starPreIsland = JsonUtils.GetInt(json, "starPreIsland", 30);
        RegisterTimestamp = JsonUtils.GetLong(json, "createtime");
        mtkey = JsonUtils.GetString(json, "mtkey");
        skey = JsonUtils.GetString(json, "skey");
        cryptKey = JsonUtils.GetString(json, "secret");
        deviceToken = JsonUtils.GetString(json, "deviceToken");
        uid = JsonUtils.GetInt(json, "uid");
        // Goes through the nick setter, so the pref is written only if the name changed.
        nick = JsonUtils.GetString(json, "name");
        // Wraps cur_pic into the range 1 to HeadCount. With HeadCount 10, cur_pic 12 gives 11%10+1
        // = 2 and 10 gives 10. cur_pic 0 gives -1%10+1 = 0, because the C# remainder keeps the
        // sign.
        head = (JsonUtils.GetInt(json, "cur_pic") - 1) % Config.HeadCount + 1;
        headUrl = JsonUtils.GetString(json, "fbpic");
        // Takes the first element of the BRODACAST_URL array. The result is empty if the key is
        // absent or the array is empty.
        socketUrl = json.Keys.Contains("BRODACAST_URL") ? (json["BRODACAST_URL"].Count <= 0 ? string.Empty : (string)json["BRODACAST_URL"][0]) : string.Empty;
        feedTag = JsonUtils.GetString(json, "feedTag");
        // The value is read as float and truncated to long. The write-once setter ignores it after
        // the first nonzero login.
        loginTimeStamp = (long)JsonUtils.GetFloat(json, "_t");
        Guide = JsonUtils.GetInt(json, "guide");
        flag = JsonUtils.GetInt(json, "cur_flag");
        maxIslandId = JsonUtils.GetInt(json, "planetCount");
        if (Application.isEditor)
        {
            // In the editor only, raises maxIslandId to at least the value
            // HardCode.SelfIslandId(0) returns.
            maxIslandId = Mathf.Max(HardCode.SelfIslandId(0), maxIslandId);
        }
        connectFbReward = JsonUtils.GetInt(json, "connectFbReward");
        // A missing isCode yields int.MinValue, which is nonzero, so the gift code shows by
        // default.
        showGiftCode = JsonUtils.GetInt(json, "isCode", int.MinValue) != 0;
        // The first parse sets stars from -1, so no starUp mission is recorded.
        stars = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star");

        //每日首次登录
        dailyFirstIn = JsonUtils.GetInt(json, "dailyFirstIn") > 0;

        //是否需要上传语言配置
        languageConfig = JsonUtils.GetString(json, "upLanguage");
        //冲榜奖励信息 parse
        wantedGuideData = new WantedGuideDate(json);
        //qq vip信息
        if (JsonUtils.GetInt(json, "qq_vip") == 1)
        {
            qqPrivilege = QQVipType.vip;
        }
        // Checked after the first flag, so when both flags are 1 this value overwrites the earlier
        // one.
        if (JsonUtils.GetInt(json, "qq_svip") == 1)
        {
            qqPrivilege = QQVipType.sVip;
        }
        //游戏黄钻特权sdk端进入入口统一
        privilegeEnter = JsonUtils.GetInt(json, "gameCenter", int.MinValue);
        ParsePayHabbit(json);

        ParseUserProperty(json);

        if (!Global.isGuest)
        {
            // Written on every parse for non-guests, even when the nick setter skipped it because
            // the name was unchanged.
            PlayerPrefs.SetString("Facebook.nick", nick);
        }
        // Only non-empty tokens are saved, so UserDeviceToken can still fall back to the last
        // known one.
        if (!string.IsNullOrEmpty(deviceToken))
        {
            PlayerPrefs.SetString("deviceToken", deviceToken);
        }
        PlayerPrefs.SetString("User.uid", uid.ToString());
        // Flushes all the prefs set above, including those written by the stars and nick setters.
        PlayerPrefs.Save();

        GameGeneralMiniLogicMgr.Instance.InitCommunityData(json);
        JsonData sytemLimit = JsonUtils.GetJson(json, "systemLimit");
        JsonData prop = JsonUtils.GetJson(sytemLimit, "prop");
        JsonData tiliLimit = JsonUtils.GetJson(prop, "limit");
        // Reads systemLimit.prop.limit.tili from the login JSON.
        Global.MaxEnergy = JsonUtils.GetInt(tiliLimit, "tili");

        // True only when bindReward is exactly 1.
        NeedShowPlatformBonus = JsonUtils.GetInt(json, "bindReward", 0) == 1;
    }

    /// <summary>
    /// Only names returned by PropertyNames get entries. "vip" and the default case read from the
    /// props block, money and diamond from the top level, and tili from the zhuanpan block.
    /// </summary>
    void ParseUserProperty(JsonData json)
    {
        JsonData propertiesJosn = JsonUtils.GetJson(json, "props");
        List<string> propertyNames = PropertyNames.GetPropertyNames();
        for (int i = 0, imax = propertyNames.Count; i < imax; i++)
        {
            switch (propertyNames[i])
            {
                case "vip":
                    {
                        userPropertyDict[propertyNames[i]] = new UserPropertyData_Vip(propertiesJosn, propertyNames[i]);
                        break;
                    }
                case "money":
                case "diamond":
                    {
                        userPropertyDict[propertyNames[i]] = new UserPropertyData(json, propertyNames[i]);
                        break;
                    }
                case "tili":
                    {
                        userPropertyDict["tili"] = new UserPropertyData(JsonUtils.GetJson(json, "zhuanpan"), "tili");
                        break;
                    }
                default:
                    {
                        userPropertyDict[propertyNames[i]] = new UserPropertyData(propertiesJosn, propertyNames[i]);
                        break;
                    }
            }
        }
    }

    public string UserDeviceToken
    {
        get
        {
            // Falls back to the token saved by Parse when the field is empty.
            if (!string.IsNullOrEmpty(deviceToken))
            {
                return deviceToken;
            }
            return PlayerPrefs.GetString("deviceToken", string.Empty);
        }
    }

    /// <summary>
    /// 新快速找岛
    /// </summary>
    /// <param name="json"></param>
    public void ParseFromNewIsland(JsonData json)
    {
        // Uses the current count as the default, so a missing star leaves stars unchanged and the
        // setter stays silent.
        stars = JsonUtils.GetInt(JsonUtils.GetJson(json, "planet"), "star", stars);

        Global.islandData.Parse(json);
        //快速找到的岛替换自己的岛的数据时，设置新岛可能有炸弹
        Global.islandData.ClearBomb();
    }

    public void ParseFromUpdateGame(JsonData json)
    {
        // If "money" has no entry yet, this assignment lands on a fallback object that is not
        // kept.
        Money.Value = JsonUtils.GetLong(json, "money");

        Global.wheelData.Parse(JsonUtils.GetJson(json, "zhuanpan"));
        Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"), false);
    }
}
