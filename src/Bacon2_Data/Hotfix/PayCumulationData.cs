/*
 * Holds one cumulative-recharge tier: its id, the diamond total needed to reach it and its reward,
 * filled from a JSON config entry by the second constructor.
 */
using LitJson;

public class PayCumulationData
{
	/// <summary>
	/// 档位id
	/// </summary>
	private int _id;

	/// <summary>
	/// 钻石达到
	/// </summary>
	private int _diamondLimit;

	/// <summary>
	/// 奖励
	/// </summary>
	private RewardData _reward;

	/// <summary>
	/// Keeps Reward non-null for the placeholder tier that GetData returns on a bad index.
	/// </summary>
	public PayCumulationData()
	{
		Reward = new RewardData();
	}

	public PayCumulationData(JsonData json)
	{
		Id = JsonUtils.GetInt( json, "id" );
		DiamondLimit = JsonUtils.GetInt( json, "diamond" );
		Reward = new RewardData( JsonUtils.GetJson( json, "reward" ) );
	}

	public int Id
	{
		get { return _id; }
		private set { _id = value; }
	}

	public int DiamondLimit
	{
		get { return _diamondLimit; }
		private set { _diamondLimit = value; }
	}

	public RewardData Reward
	{
		get { return _reward; }
		private set { _reward = value; }
	}
}
