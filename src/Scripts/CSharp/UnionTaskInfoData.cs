/*
 * Describes one union task read from JSON: its text, required and completed counts, scene, type
 * and condition, plus a material reward and a prop reward built by their own classes. The claimed
 * flag is true only when "reward" equals 1. SetRewardFinish sets that flag afterwards.
 */
using LitJson;

public class UnionTaskInfoData
{
    public string Content { get; private set; }
    public int MaxTimes { get; private set; }
    public int CompleteTimes { get; private set; }
    public int Scene { get; private set; }
    public string Type { get; private set; }
    public string condition { get; private set; }

    public UnionMaterailData MaterailData { get; private set; }

    public RewardData Reward { get; private set; }

    public bool RewardStatus { get; private set; }

    public int Index;

    public void InitData(JsonData json)
    {
        Content = JsonUtils.GetString(json, "content", string.Empty);
        MaxTimes = JsonUtils.GetInt(json, "times", 0);
        CompleteTimes = JsonUtils.GetInt(json, "realTimes", 0);
        Scene = JsonUtils.GetInt(json, "scenes", 0);
        Type = JsonUtils.GetString(json, "type", string.Empty);
        condition = JsonUtils.GetString(json, "condition", string.Empty);
        // When GetJson yields null, the constructor skips loading, so the material list stays
        // empty instead of holding three zero counts.
        MaterailData = new UnionMaterailData(JsonUtils.GetJson(json,"foodReward"));
        Reward = new RewardData(JsonUtils.GetJson(json, "propReward"));

        //0表示未领取
        RewardStatus = JsonUtils.GetInt(json, "reward", 0) == 1 ? true : false;
    }

    /// <summary>
    /// Only flips the local flag; counts and rewards stay as loaded.
    /// </summary>
    public void SetRewardFinish()
    {
        RewardStatus = true;
    }
}
