/*
 * Reads the player's result for one dungeon from the "dungeon_info" object of a response: damage,
 * rank, extra reward multiplier, status and the reward JSON. HasReward tests for a non-empty
 * "dungeon_info". When that object is absent or empty, either constructor leaves Id empty and the
 * other fields at their defaults.
 */
using UnityEngine;
using XLua;
using LitJson;

[Hotfix]
public class DungeonRewardInfo
{
    public string Id;//副本Id
    public int myDamage;//我造成的伤害
    public int myRank;//我的排名
    public int extraRewardRate = 0;//额外奖励倍数，1表示1倍
    public int status = 0;//爆破状态,1全员爆破
    public JsonData rewardJson;

    /// <summary>
    /// Here the dungeon id comes from the caller, while the other constructor reads it from
    /// "dungeon_id".
    /// </summary>
    public DungeonRewardInfo(string dungeonId, JsonData json)
    {
        Id = string.Empty;
        json = JsonUtils.GetJson(json, "dungeon_info");
        if (json == null || json.Count == 0) { return; }
        Id = dungeonId;
        myDamage = JsonUtils.GetInt(json, "damage", 0);
        extraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
        myRank = JsonUtils.GetInt(json, "rank", 0);
        status = JsonUtils.GetInt(json, "status", 0);
        rewardJson = JsonUtils.GetJson(json, "reward");
    }

    public DungeonRewardInfo(JsonData json)
    {
        Id = string.Empty;
        json = JsonUtils.GetJson(json, "dungeon_info");
        if (json == null || json.Count == 0) { return; }
        Id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
        myDamage = JsonUtils.GetInt(json, "damage", 0);
        extraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
        myRank = JsonUtils.GetInt(json, "rank", 0);
        status = JsonUtils.GetInt(json, "status", 0);
        rewardJson = JsonUtils.GetJson(json, "reward");
    }

    public static bool HasReward(JsonData json)
    {
        json = JsonUtils.GetJson(json, "dungeon_info");
        if (json != null && json.Count != 0) { return true; }
        return false;
    }

    /// <summary>
    /// Status 1 counts as defeated; any other value, including the default 0, returns false.
    /// </summary>
    public bool IsBossDeafeat()
    {
        return status == 1;
    }

}
