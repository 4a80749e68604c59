/*
 * Holds one box reward read from JSON: the target count from "num", a status flag that is true
 * only when "status" is 1, and the reward data. SetFinishStatus sets the flag locally without
 * touching the other fields.
 */
using LitJson;

public class CronyBoxReward
{
    private RewardData _reward;

    public int TargetNumber { get; private set; }

    public bool Status { get; private set; }

    public void ParseData(JsonData json)
    {
        TargetNumber = JsonUtils.GetInt(json, "num", 0);
        Status = JsonUtils.GetInt(json, "status", 0) == 1;
        _reward = new RewardData(JsonUtils.GetJson(json, "reward"));
    }

    public RewardData GetBoxReward()
    {
        return _reward;
    }

    public void SetFinishStatus()
    {
        Status = true;
    }
}
