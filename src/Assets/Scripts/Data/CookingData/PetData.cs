/*
 * Holds one pet's state as built from server JSON: ownership, level, skill kind, MP cap and costs,
 * and a fragment count read through the user's property data. MP recovers on the client without a
 * timer. RecordBackTime stores the local time, the seconds until the next point and the seconds
 * per point, and the mp getter derives current MP from these on every read. Unlock, UseSkill,
 * Feed, LevelUp and UpdateMpAndTime overwrite fields from a server reply and mostly restart that
 * clock. Per-user "new" flags live in PlayerPrefs keys built from the user id and the pet id.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;


public class PetData
{
	private int _mp = 0;

	private DateTime back;

	private int _last4Next = 0;

	private int recoverTime;

	/// <summary>
	/// Maps an initiative skill's JSON "type" to a scene code, where 0 gives attack and 1 gives
	/// steal; a type not listed here leaves useScene at its default.
	/// </summary>
	private static Dictionary<string, int> typeToUseScene = new Dictionary<string, int>(5)
	{
		{ "fire", 0 },

		{ "shield", 0 },

		{ "decShield", 0 },

		{ "cashKing", 1 },

		{ "steal", 1 }
	};

	public int id
	{
		get;
		private set;
	}

	public string name
	{
		get;
		private set;
	}

	public string shortName
	{
		get;
		private set;
	}

	public string PatchName
	{
		get; //碎片名
		private set;
	}

	public UserPropertyData PatchData
	{
		get
		{
			return Global.userData.GetUserPropertyData(PatchName);
		}
	}

	public bool IsOwn
	{
		get;
		private set;
	}

	public string skill
	{
		get;
		private set;
	}

	public PetSkillType skillType
	{
		get;
		private set;
	}

	public PetUseScene useScene
	{
		get;
		private set;
	}

	public int level
	{
		get;
		set;
	}

	public int levelUpConsume
	{
		get;
		private set;
	}

	public int mpMax
	{
		get;
		private set;
	}

	public int mpConsume
	{
		get;
		private set;
	}

	public int mpNextMax
	{
		get;
		private set;
	}

	public int nextMpConsume
	{
		get;
		private set;
	}

	public int rate
	{
		get;
		private set;
	}

	public int nextRate
	{
		get;
		private set;
	}

	public int lvMax
	{
		get;
		private set;
	}

	public bool IsOperateNew
	{
		get;
		private set;
	}

	public bool HasNewTag
	{
		get
		{
			// Only the key's presence matters here; its stored value is never read.
			string key = string.Format("PetNew{0}{1}", Global.userData.uid, id);
			return PlayerPrefs.HasKey(key);
		}
	}

	public int mp
	{
		get
		{
			// At or above the cap, the stored value is returned as is and no recovery is added.
			if (_mp >= mpMax)
			{
				return _mp;
			}
			int value = 0;
			// Worked example: _mp 2, mpMax 5, _last4Next 600, recoverTime 3600, 4300 s since back.
			// Then num is 3700 and value is 3700/3600 + 1 = 2, so mp is 4. Until the first 600 s
			// have passed, num is negative and nothing is added.
			int num = (int)(DateTime.Now - back).TotalSeconds - _last4Next;
			if (num >= 0)
			{
				value = num / recoverTime;
				value++;
			}
			return Mathf.Min(_mp + value, mpMax);
		}
	}

	public bool isMpFull
	{
		get
		{
			// An unowned pet never counts as full, whatever its MP.
			return IsOwn ? (mp >= mpMax) : false;
		}
	}

	private string OperateNewKey
	{
		get
		{
			return string.Format("Pet{1}OperateNew{0}", Global.userData.uid, id);
		}
	}

	public PetData(JsonData json)
	{
		id = JsonUtils.GetInt(json, "id", 0);
		// Any nonzero isType means initiative; useScene is set only for initiative skills.
		skillType = ((JsonUtils.GetInt(json, "isType", 0) != 0) ? PetSkillType.initiative : PetSkillType.passive);
		if (skillType == PetSkillType.initiative)
		{
			string type = JsonUtils.GetString(json, "type", string.Empty);
			int scene;
			if (type != null && typeToUseScene.TryGetValue(type, out scene))
			{
				if (scene == 0)
				{
					useScene = PetUseScene.attack;
				}
				else if (scene == 1)
				{
					useScene = PetUseScene.steal;
				}
			}
		}
		name = Language.GetText(string.Format("Pet.name{0}", id), true);
		shortName = Language.GetText(string.Format("Pet.shortName{0}", id), true);
		PatchName = string.Format("pet{0}", id);
		skill = Language.GetText(string.Format("Pet.skill{0}", id), true);
		// Ownership requires isPet to be exactly 1.
		IsOwn = ((JsonUtils.GetInt(json, "isPet", 0) != 1) ? false : true);
		rate = JsonUtils.GetInt(json, "rate", 0);
		nextRate = JsonUtils.GetInt(json, "nextRate", 0);
		level = JsonUtils.GetInt(json, "lv", 0);
		levelUpConsume = JsonUtils.GetInt(json, "upLv", 0);
		_mp = JsonUtils.GetInt(json, "mp", 0);
		mpMax = JsonUtils.GetInt(json, "maxMP", 0);
		mpNextMax = JsonUtils.GetInt(json, "nextMaxMP", 0);
		mpConsume = JsonUtils.GetInt(json, "sp", 0);
		nextMpConsume = JsonUtils.GetInt(json, "nextSp", 0);
		lvMax = JsonUtils.GetInt(json, "petMaxLv", 30);
		// True only if the server flags the pet as new and MarkOperateNewChecked has not yet
		// written the local key for this user.
		IsOperateNew = JsonUtils.GetInt(json, "isNew", 0) == 1 && !PlayerPrefs.HasKey(OperateNewKey);
		RecordBackTime(json);
	}

	/// <summary>
	/// Builds a pet with id 0 and level cap, MP cap and next MP cap all set to 1; the other fields
	/// keep their defaults.
	/// </summary>
	public PetData()
	{
		id = 0;
		PatchName = string.Format("pet{0}", id);
		lvMax = 1;
		mpMax = 1;
		mpNextMax = 1;
	}

	public void Unlock(JsonData json)
	{
		level = 1;
		_mp = JsonUtils.GetInt(json, "mp", 0);
		levelUpConsume = JsonUtils.GetInt(json, "upLv", 0);
		IsOwn = true;
		RecordBackTime(json);
		// The fragment count comes from the JSON key equal to PatchName, for example "pet3" for id
		// 3.
		PatchData.Value = JsonUtils.GetLong(json, PatchName, 0L);
	}

	public bool CanUnlock
	{
		get
		{
			if (IsOwn)
			{
				return false;
			}
			// Unlocking compares the cost against realValue, while CanLevelUp compares it against
			// ValueInt.
			return levelUpConsume <= PatchData.realValue;
		}
	}

	public bool CanUseSkill
	{
		get
		{
			if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", false))
			{
				return false;
			}
			if (!IsOwn)
			{
				return false;
			}
			if (mp < mpConsume)
			{
				return false;
			}
			return true;
		}
	}

	public bool CanLevelUp
	{
		get
		{
			if (IsOwn)
			{
				if (level >= PetMgr.Instance.MaxLevel)
				{
					return false;
				}
				if (levelUpConsume > PatchData.ValueInt)
				{
					return false;
				}
				return true;
			}
			return false;
		}
	}

	public bool CanFeed
	{
		get
		{
			return mp < mpMax;
		}
	}

	public void UseSkill(JsonData json)
	{
		if (json != null)
		{
			// If "mp" is missing, the value derived from the current clock is kept; the clock
			// restarts only for initiative skills.
			_mp = JsonUtils.GetInt(json, "mp", mp);
			if (skillType == PetSkillType.initiative)
			{
				RecordBackTime(json);
			}
		}
	}

	public void LevelUp(JsonData json)
	{
		// Feed runs first and sets level, MP and the clock; the next-level stats then keep their
		// current values when their keys are absent.
		Feed(json);
		Global.userData.GetUserPropertyData(PatchName).Value = JsonUtils.GetLong(json, PatchName, 0L);
		levelUpConsume = JsonUtils.GetInt(json, "upLv", levelUpConsume);
		mpMax = JsonUtils.GetInt(json, "maxMP", mpMax);
		mpNextMax = JsonUtils.GetInt(json, "nextMaxMP", mpNextMax);
		mpConsume = JsonUtils.GetInt(json, "sp", mpConsume);
		nextMpConsume = JsonUtils.GetInt(json, "nextSp", nextMpConsume);
		rate = JsonUtils.GetInt(json, "rate", rate);
		nextRate = JsonUtils.GetInt(json, "nextRate", nextRate);
	}

	public void Feed(JsonData json)
	{
		level = JsonUtils.GetInt(json, "lv", level);
		// mp is read before RecordBackTime, so the fallback uses the old clock, and that value
		// becomes the base for the new one.
		_mp = JsonUtils.GetInt(json, "mp", mp);
		RecordBackTime(json);
	}

	public void UpdateMpAndTime(JsonData json)
	{
		_mp = JsonUtils.GetInt(json, "mp", mp);
		RecordBackTime(json);
	}

	private void RecordBackTime(JsonData json)
	{
		back = DateTime.Now;
		// "time" is the seconds until the next point; recoverTime defaults to 3600 s per point.
		_last4Next = JsonUtils.GetInt(json, "time", 0);
		recoverTime = JsonUtils.GetInt(json, "recoverTime", 3600);
	}

	public void MarkOperateNewChecked()
	{
		IsOperateNew = false;
		// Writing the key makes later constructions of this pet start with IsOperateNew false.
		PlayerPrefs.SetInt(OperateNewKey, 0);
	}
}
