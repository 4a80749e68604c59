/*
 * Caches a union level in memory and saves it through UserPrefs under one fixed key.
 */
using UnityEngine;

public class UnionLevelUp
{
	private int _localUnionLevel;

	private string _unionLocalSaveLevelKey;

	public UnionLevelUp()
	{
		this._localUnionLevel = 1;
		this._unionLocalSaveLevelKey = "UnionLocalSaveLevelKey";
	}

	private int GetLocalLevel()
	{
		// 1 doubles as the not-loaded marker, so a stored level of 1 is re-read from UserPrefs on
		// every call.
		if (this._localUnionLevel != 1)
		{
			return this._localUnionLevel;
		}
		this._localUnionLevel = UserPrefs.GetInt(this._unionLocalSaveLevelKey, 0);
		return this._localUnionLevel;
	}

	private void SaveLocalLevel(int level)
	{
		this._localUnionLevel = level;
		UserPrefs.SetInt(this._unionLocalSaveLevelKey, this._localUnionLevel);
	}

	public void CheckLevelUp(int level)
	{
	}
}
