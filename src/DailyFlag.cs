/*
 * Tracks once-per-day flags in UserPrefs by storing today's date (yyyyMMdd, read once at
 * construction) under a key. Init stamps the keys on the day's first entry, IsFresh and TryFresh
 * check and consume a stamp, and the instance resets on logout.
 */
using System;
using UnityEngine;

public class DailyFlag : CSharpSingleton<DailyFlag>
{
	public const string SuperGiftBag = "dailyBigItem";

	public const string RecommendFriendTab = "dailyRecommendFriendTab";

	public const string Invite = "dailyInvite";

	public const string UnionAssistFormDungeon = "UnionAssistFormDungeonHelp";

	public const string UIActivityPanel = "UIActivityPanel";

	public const string PayCumulation = "PayCumulation";

	private readonly string date;

	public DailyFlag()
	{
		EventCenter.AddListener("Logout", OnLogout);
		date = Utils.GetDate("yyyyMMdd");
	}

	private void OnLogout(object obj)
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		Reset();
	}

	public void Init()
	{
		if (!Global.userData.dailyFirstIn)
		{
			return;
		}
		Init("dailyBigItem");
		Init("dailyRecommendFriendTab");
		Init("dailyInvite");
		Init("UnionAssistFormDungeonHelp");
		Init("PayCumulation");
	}

	private void Init(string key)
	{
		UserPrefs.SetString(key, date);
	}

	/// <summary>
	/// Returns true at most once per stamp, because a fresh flag is deleted and later calls return
	/// false until Init writes it again.
	/// </summary>
	public bool TryFresh(string key)
	{
		if (IsFresh(key))
		{
			DeleteFlag(key);
			return true;
		}
		return false;
	}

	public bool IsFresh(string key)
	{
		if (!UserPrefs.HasKey(key))
		{
			return false;
		}
		return UserPrefs.GetString(key, string.Empty).Equals(date);
	}

	public void DeleteFlag(string key)
	{
		if (UserPrefs.HasKey(key))
		{
			UserPrefs.DeleteKey(key);
		}
	}

	/// <summary>
	/// Reports only whether the key exists, not its date; a missing key is stamped with today and
	/// false is returned, so the next call returns true.
	/// </summary>
	public bool IsDailyFlag(string key)
	{
		if (!UserPrefs.HasKey(key))
		{
			Init(key);
			return false;
		}
		return true;
	}
}
