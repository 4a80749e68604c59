/*
 * Activity data holding a minVersion string, read from the JSON key of that name or left empty
 * when absent or when built without JSON.
 */
using LitJson;
using Random = UnityEngine.Random;

class ActDataDungeon : ActivityData
{
    public string minVersion;

    public ActDataDungeon(JsonData json)
        : base(json)
    {
        this.minVersion = JsonUtils.GetString(json, "minVersion", string.Empty);
    }

    public ActDataDungeon(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {
        this.minVersion = string.Empty;
    }
}
