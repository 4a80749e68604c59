/*
 * Defines the base class for main-menu entries and the notice payload they report. Each subclass
 * sets Type to a FunctionType key in its constructor and overrides only the hooks it needs. The
 * menu can query visibility, hand over the created item's transform, request a notice, and run the
 * click coroutine. SetupNotice delivers a MenuFunctionNoticeInfo through the caller's handler and
 * also returns whether any notice should show.
 */
using System;
using System.Collections;

using UnityEngine;


public class MenuFunctionNoticeInfo
{
	public bool isShowNumNotice = false;
	public string numNoticeString = string.Empty;
	public bool isShowSpecialNotice = false;

	public MenuFunctionNoticeInfo(bool isShowNumNotice, string numNoticeString, bool isShowSpecialNotice = false)
	{
		Setup(isShowNumNotice, numNoticeString, isShowSpecialNotice);
	}

	/// <summary>
	/// Stores the number as text; the default of 1 makes new MenuFunctionNoticeInfo(true) a badge
	/// reading "1".
	/// </summary>
	public MenuFunctionNoticeInfo(bool isShowNumNotice, int noticeNum = 1, bool isShowSpecialNotice = false)
	{
		Setup(isShowNumNotice, noticeNum.ToString(), isShowSpecialNotice);
	}

	void Setup(bool showNotice, string noticeString, bool showSpecialNotice)
	{
		isShowNumNotice = showNotice;
		numNoticeString = noticeString;
		isShowSpecialNotice = showSpecialNotice;
	}
}


public class MenuFunctionData
{
	public class FunctionType
    {
        public const string Build = "build";
        public const string GoldMine = "Gold";
        public const string Handbook = "handbook";
        public const string Invite = "friends";
        public const string Leaderboard = "leaderboards";
        public const string MessageCenter = "news";
        public const string Setting = "settings";
        public const string Community = "community";
        public const string Shop = "shop";
        public const string Badguy = "badguys";
	}

	/// <summary>
	/// Holds one of the FunctionType keys and is assigned by each subclass constructor.
	/// </summary>
	public string Type { get; protected set; }
    public bool IsUpper { get; private set; }


    public MenuFunctionData(bool isUpper)
    {
        IsUpper = isUpper;
    }

    public virtual bool IsShow()
    {
        return true;
    }

    public virtual void ProcessItemOnCreate(Transform transform)
    {
    }

    /// <summary>
    /// The base click ends at once without doing anything.
    /// </summary>
    public virtual IEnumerator OnClick()
    {
        yield break;
    }

	/// <summary>
	/// The base reports no notice but still invokes the handler; every override shown here also
	/// calls the handler exactly once before returning.
	/// </summary>
	public virtual bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        handler(new MenuFunctionNoticeInfo(false));
        return false;
    }
}
