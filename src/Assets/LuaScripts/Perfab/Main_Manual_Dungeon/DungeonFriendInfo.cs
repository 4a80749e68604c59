/*
 * Parses the JSON records of a friends' dungeon feature into plain data objects: per-player damage
 * entries, each friend's dungeon status with its damage list, reward entries, the reply to an
 * invite, and the reward rules. Friend profiles are fetched from FriendMgr by uid while each
 * record is built, so the FriendData fields reflect whatever that manager holds at parse time.
 * Missing keys fall back to empty strings or zero through the JsonUtils defaults.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using XLua;
using LitJson;

[Hotfix]
public class DungeonDamageInfo
{
    public string uid = string.Empty;
    public string name = string.Empty;
    public int damage = 0;
    public bool hasChange = false;
    public DungeonDamageInfo()
    {

    }

    public DungeonDamageInfo(JsonData json)
    {
        uid = JsonUtils.GetString(json, "uid", string.Empty);
        // Uid "0" is resolved locally: the name comes from FriendMgr's entry for uid 0 instead of
        // the JSON "name" field.
        if (uid == 0.ToString())
        {
            name = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(0).name;
        }
        else
        {
            name = JsonUtils.GetString(json, "name", string.Empty);
        }
        damage = JsonUtils.GetInt(json, "damage", 0);
    }
}

[Hotfix]
public class DungeonFriendsInfo : IComparable<DungeonFriendsInfo>
{
    public string id = string.Empty;
    public int uid = 0;
    public int totalHp = 0;
    public int remainHp = 0;
    public int percent = 0;
    public int status = 0;
    public int remainTime = 0;
    public int hasInvite = 0;//后端判断是否是能邀请的玩家

    public FriendData friendData;
    public List<DungeonDamageInfo> damageList = new List<DungeonDamageInfo>();//伤害排行
    public int index;

    /// <summary>
    /// index stores the entry's position in the source list and is read only by CompareTo.
    /// </summary>
    public DungeonFriendsInfo(JsonData item, int index)
    {
        this.index = index;
        uid = JsonUtils.GetInt(item, "uid", 0);
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        id = JsonUtils.GetString(item, "dungeon_id", string.Empty);
        totalHp = JsonUtils.GetInt(item, "hp", 0);
        remainHp = JsonUtils.GetInt(item, "remain_hp", 0);
        percent = JsonUtils.GetInt(item, "percent", 0);
        status = JsonUtils.GetInt(item, "status", 0);
        remainTime = JsonUtils.GetInt(item, "remain_time", 0);
        hasInvite = JsonUtils.GetInt(item, "has_invate", 0);
        damageList.Clear();
        JsonData[] damages = JsonUtils.GetArray(item, "dmgList");
        foreach (JsonData e in damages)
        {
            // Null array slots are skipped rather than turned into empty damage entries.
            if (e == null) { continue; }
            damageList.Add(new DungeonDamageInfo(e));
        } 
    }
    
    /// <summary>
    /// Starts at -1 when this index is lower and +1 otherwise, then adds 10 if this friend is a
    /// union type and subtracts 10 if the other is. The union flag therefore outweighs index order
    /// and moves union friends after the rest. Example: this friend has index 1 and is union, the
    /// other has index 3 and is not; the result is -1 + 10 = 9, so this one sorts later.
    /// </summary>
    int IComparable<DungeonFriendsInfo>.CompareTo(DungeonFriendsInfo other)
    {
        int value = 0;
        if( index < other.index ) {
            value--;
        } else {
            value++;
        }
        if( friendData.IsType(FriendType.union) ) {
            value += 10;
        }
        if( other.friendData.IsType(FriendType.union) ) {
            value -= 10;
        }
        return value;
    }
}

[Hotfix]
public class DungeonRewardInfoItem
{
    public string id = string.Empty;//副本Id
    public string uid = string.Empty;//玩家UId
    public string name = string.Empty;
    public int damage = 0;//造成的伤害
    public string fbpic = string.Empty;
    public int multiple;
    public string type = string.Empty;
    public JsonData rewardJson;
    public DungeonRewardInfoItem(JsonData json)
    {
        uid = JsonUtils.GetString(json, "uid", string.Empty);//玩家UId
        name = JsonUtils.GetString(json, "name", string.Empty);
        damage = JsonUtils.GetInt(json, "damage", 0);//造成的伤害
        fbpic = JsonUtils.GetString(json, "fbpic", string.Empty);
        id = JsonUtils.GetString(json, "dungeon_id", string.Empty);//副本Id
        rewardJson = JsonUtils.GetJson(json, "result");
        type = JsonUtils.GetString(json, "type", string.Empty);
        multiple = JsonUtils.GetInt(json, "multiple", 0);
    }

    /// <summary>
    /// Reward state is the "type" string: "reward" means claimable, "rewardDone" already taken,
    /// "rewardOut" expired; any other value makes all three checks false.
    /// </summary>
    public bool CanReward() { return type == "reward"; }
    public bool HasRewarded() { return type == "rewardDone"; }
    public bool HasOutOfTime() { return type == "rewardOut"; }
}

/// <summary>
/// 邀请某个好友后返回的数据结构
/// </summary>
[Hotfix]
public class DungeonFriendInviteInfoItem
{
    public int uid;
    public FriendData friendData;
    public bool isMeetIsland;

    public DungeonFriendInviteInfoItem()
    {
        
    }

    /// <summary>
    /// Call this after the parameterless constructor. isMeetIsland is true only when "planet"
    /// equals 1.
    /// </summary>
    public void InitData(JsonData item)
    {
        uid = JsonUtils.GetInt(item, "uid", 0);//玩家UId
        friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        isMeetIsland = (JsonUtils.GetInt(item, "planet", 0) == 1);
    }
}

[Hotfix]
public class DungeonRewardRules
{
    public int baseRate = 0;
    public int minDamageCanGetReward = 0;
    public List<RewardData> rewardData = new List<RewardData>();

    /// <summary>
    /// The rules are read from the "reward_tips" object nested inside the given JSON.
    /// </summary>
    public DungeonRewardRules(JsonData json)
    {
        ParseRuleData(JsonUtils.GetJson(json,"reward_tips"));
    }

    private void ParseRuleData(JsonData json)
    {
        JsonData[] array = JsonUtils.GetArray(json, "reward");
        minDamageCanGetReward = JsonUtils.GetInt(json, "minDamage", 0);
        baseRate = JsonUtils.GetInt(json, "baseRate", 0);
        rewardData.Clear();
        // Adds one RewardData for each element of the "reward" array, in array order.
        for(int i=0, max = array.Length; i < max; ++i)
        {
            rewardData.Add(new RewardData(array[i]));
        }
    }
}
