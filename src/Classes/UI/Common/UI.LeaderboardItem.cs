/*
 * Holds one leaderboard row built from server JSON. For players in the local friend list, Parse
 * takes the profile fields from the friend record instead of the JSON. On friend rankings, it also
 * writes the row's star count back to that friend. For other players, every profile field comes
 * from the JSON with defaults for missing keys. GetClone returns a shallow copy of the row.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class LeaderboardItemData
{
    public int uid;
    public int star;
    public int rank;
    public string name;
    public string remarkName;
    public int head;
    public string headUrl;

    public bool isVIP;
    public SexClassify.Sex sex;
    public int familyIcon;
    public string familyName;
    public QQVipType privilegeType;
    public PrivilegeEnter privilegeEnter;

    public int curseLevel;


    public void Parse(JsonData json, bool isFriendRank)
    {
        // uid, star, rank and curse level always come from the JSON, default 0, whatever the
        // friend status.
        uid = JsonUtils.GetInt(json, "uid", 0);
        star = JsonUtils.GetInt(json, "star", 0);
        rank = JsonUtils.GetInt(json, "rank", 0);
        curseLevel = JsonUtils.GetInt(json, "curseLv", 0);
        
        //if query friend rank , need modify friend star
        if (MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(uid))
        {
            // Friends take name, remark name, head URL and privilege data from the local record,
            // and head is forced to 0.
            FriendData friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
            name = friendData.name;
            remarkName = friendData.remarkName;
            head = 0;
            headUrl = friendData.headUrl;
            isVIP = friendData.isVip;
            sex = friendData.sex;
            familyName = friendData.familyName;
            familyIcon = friendData.familyIcon;
            privilegeType = friendData.privilegeType;
            privilegeEnter = friendData.privilegeEnter;
            if (isFriendRank)
            {
                // Only friend rankings update the friend's stored star count.
                friendData.SetStar(star);
            }
        }
        else
        {
            name = JsonUtils.GetString(json, "name", string.Empty);
            head = JsonUtils.GetInt(json, "cur_pic", 0);
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
            isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;            
            // Any sex value other than "m", including a missing one, becomes Woman.
            sex = JsonUtils.GetString(json, "sex", string.Empty) == "m" ? SexClassify.Sex.Man : SexClassify.Sex.Woman;
            familyIcon = JsonUtils.GetInt(json, "icon", 0);
            familyName = JsonUtils.GetString(json, "familyName", string.Empty);

            if (JsonUtils.GetInt(json, "qq_vip", 0) == 1)
            {
                privilegeType = QQVipType.vip;
            }
            // The svip check runs after vip, so when both flags are 1 the result is sVip; when
            // neither is 1, privilegeType keeps its previous value.
            if (JsonUtils.GetInt(json, "qq_svip", 0) == 1)
            {
                privilegeType = QQVipType.sVip;
            }
            // privilegeEnter is set only when gameCenter is 1 and otherwise keeps its previous
            // value.
            if (JsonUtils.GetInt(json, "gameCenter", 0) == 1)
            {
                privilegeEnter = Global.assets.nickAssets.MapLoginTypeToPrivilegeType(JsonUtils.GetInt(json, "loginType", 0));
            }
        }         
    }


    public LeaderboardItemData GetClone()
    {
        // MemberwiseClone makes a shallow copy, with the fields copied as they are.
        return MemberwiseClone() as LeaderboardItemData;
    }
}
