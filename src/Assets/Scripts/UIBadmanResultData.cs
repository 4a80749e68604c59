/*
 * Parses and holds the data behind the wanted-order result popup. StoreData must run before the
 * getters are used. It reads the attacker fields and result type, builds one HeadData per
 * attackList entry and keeps the expiry stamp. Until then GetAttackData logs an error and returns
 * null.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIBadmanResultData
{
	public class AttackData
	{
		public string uid;

		public string name;

		public int damageCount;

		public int destroyCount;

		public int defenseCount;

		public ResultType type;

		public AttackData(string _uid, string _name, int _damageCount, int _destroyCount, int _defenseCount, ResultType _type)
		{
			uid = _uid;
			damageCount = _damageCount;
			destroyCount = _destroyCount;
			defenseCount = _defenseCount;
			name = _name;
			type = _type;
		}
	}

	/// <summary>
	/// The values match the raw state numbers read from the JSON.
	/// </summary>
	public enum ResultType
	{
		beWanted = 21,
		WantedOther = 11
	}

	public class HeadData
	{
		public int star;

		public int headId;

		public string headUrl;

		public HeadData(int _star, int _headId, string _headUrl)
		{
			headId = _headId;
			headUrl = _headUrl;
			star = _star;
		}
	}

	private AttackData attackData;

	private HeadData[] headData;

	private long overTime;

	private void StoreAttackData(LitJson.JsonData json)
	{
		// Any state other than 21, including a missing key read as 0, becomes WantedOther.
		ResultType resultType = (JsonUtils.GetInt(json, "state", 0) != 21) ? ResultType.WantedOther : ResultType.beWanted;
		attackData = new AttackData(JsonUtils.GetString(json, "uid", string.Empty), JsonUtils.GetString(json, "name", string.Empty), JsonUtils.GetInt(json, "damage", 0), JsonUtils.GetInt(json, "destroy", 0), JsonUtils.GetInt(json, "defense", 0), resultType);
	}

	public AttackData GetAttackData()
	{
		if (attackData == null)
		{
			Debug.LogError("AttackData is null");
		}
		return attackData;
	}

	public HeadData[] GetHeadData()
	{
		return headData;
	}

	private void StoreOverTime(long overTime)
	{
		this.overTime = overTime;
	}

	private void StoreHeadData(LitJson.JsonData json)
	{
		LitJson.JsonData[] list = JsonUtils.GetArray(json, "attackList");
		// A missing attackList yields an empty array rather than null, so GetHeadData never
		// returns null after StoreData.
		headData = new HeadData[(list != null) ? list.Length : 0];
		for (int i = 0; i < headData.Length; i++)
		{
			// The picture id comes from the cur_pic key, not from a key named head.
			headData[i] = new HeadData(JsonUtils.GetInt(list[i], "star", 0), JsonUtils.GetInt(list[i], "cur_pic", 0), JsonUtils.GetString(list[i], "fbpic", string.Empty));
		}
	}

	public void StoreData(LitJson.JsonData json, long overTime)
	{
		StoreAttackData(json);
		StoreHeadData(json);
		StoreOverTime(overTime);
	}

	public long GetOverTime()
	{
		return overTime;
	}
}
