/*
 * Holds one dinner reward tier; ParseData is the only way to fill max, num and the must reward.
 */
using LitJson;

public class UnionTaskRewardData
{
    public RewardData MustReward { get; private set; }
    public int max { get; private set; }
    public int num { get; private set; }

    public void ParseData(JsonData json)
    {
        max = JsonUtils.GetInt(json, "max");
        num = JsonUtils.GetInt(json, "num");
        MustReward = new RewardData(JsonUtils.GetJson(json, "must"));
    }
}
