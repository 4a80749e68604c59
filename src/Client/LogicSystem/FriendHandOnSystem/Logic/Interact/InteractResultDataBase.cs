/*
 * Shared result of an interaction against an island: the target island, the interaction type and
 * the goal building index, plus reward, friend and share fields. Every constructor chains into the
 * three-argument one. Only the JSON overload fills the reward and friend fields. The protobuf
 * overloads ignore protoData, so a subclass has to set those fields itself.
 */
using LitJson;

public abstract class InteractResultDataBase
{
    public JsonData originalJson;
    public IslandData targetIslandData;
    public InteractType type;

    public bool isFriend;
    public long rewardMoney;
    public string platformUid;
    public long totalMoney;
    public bool isShareOn;

    public bool hasExtraInfo;
    public JsonData[] extraInfoJsons;

    public int goalBuildingIndex;

    /// <summary>
    /// With no building index, the goal index is -1.
    /// </summary>
    public InteractResultDataBase(JsonData json, IslandData islandData, InteractType type) : this(json, islandData, type, -1)
    {
    }

    public InteractResultDataBase(object protoData, IslandData islandData, InteractType type) : this(islandData, type, -1)
    {
    }

    public InteractResultDataBase(object protoData, IslandData islandData, InteractType type, int buildingIndex) : this(islandData, type, buildingIndex)
    {
    }

    /// <summary>
    /// friSrc counts as friend only when it equals 1. share is on for any non-zero value. Missing
    /// keys give an empty uid and zero reward.
    /// </summary>
    public InteractResultDataBase(JsonData json, IslandData islandData, InteractType type, int buildingIndex) : this(islandData, type, buildingIndex)
    {
        originalJson = json;
        platformUid = JsonUtils.GetString(json, "siteuid", string.Empty);
        isFriend = 1 == JsonUtils.GetInt(json, "friSrc", 0);
        rewardMoney = JsonUtils.GetInt(json, "reward", 0);
        isShareOn = 0 != JsonUtils.GetInt(json, "share", 0);
        // hasExtraInfo reports only that the "via" key exists. It can be true even when
        // extraInfoJsons is empty.
        hasExtraInfo = json.Keys.Contains("via");
        extraInfoJsons = JsonUtils.GetArray(json, "via");
    }

    public InteractResultDataBase(IslandData islandData, InteractType type, int buildingIndex)
    {
        goalBuildingIndex = buildingIndex;
        this.type = type;
        targetIslandData = islandData;
    }
}
