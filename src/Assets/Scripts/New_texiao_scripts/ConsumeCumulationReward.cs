/*
 * Holds one cumulative-consumption reward tier, read from JSON: the draw count it needs
 * ("cumu_times") and its rewards ("reward").
 */
using LitJson;


public class ConsumeCumulationReward
{
    private int _cumulationTimes;
    private RewardData _rewards;

    public ConsumeCumulationReward()
    {
        CumulationTimes = 0;
        Rewards = new RewardData();
    }

    /// <summary>
    /// The parameterless constructor gives the empty tier with count 0, which callers treat as
    /// unreachable.
    /// </summary>
    public ConsumeCumulationReward(JsonData json)
    {
        CumulationTimes = JsonUtils.GetInt(json, "cumu_times");
        Rewards = new RewardData(JsonUtils.GetJson(json, "reward"));
    }

    public int CumulationTimes
    {
        get { return _cumulationTimes; }
        private set { _cumulationTimes = value; }
    }

    public RewardData Rewards
    {
        get { return _rewards; }
        private set { _rewards = value; }
    }
}
