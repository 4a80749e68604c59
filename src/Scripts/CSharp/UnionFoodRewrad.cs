/*
 * Keeps the raw JSON payload and reads three integer counts from its nested "reward" object, each
 * set to zero when its key is missing.
 */
using LitJson;

public class UnionFoodRewrad
{
    public JsonData reward;
    public int AftEnergy { get; private set; }
    public int GoodMood { get; private set; }
    public int Seasoning { get; private set; }
    public void SetData(JsonData json) {
        reward = json;
        var rewardJson = JsonUtils.GetJson(json, "reward");
        AftEnergy = JsonUtils.GetInt(rewardJson, "aftEnergy", 0);
        GoodMood = JsonUtils.GetInt(rewardJson, "goodMood", 0);
        Seasoning = JsonUtils.GetInt(rewardJson, "seasoning", 0);
    }
}
