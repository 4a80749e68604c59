/*
 * Holds a player's identity (uid, nick, head image URL, VIP flag, level) together with the island
 * number being viewed, and lets the viewer step that number backward and forward within bounds.
 * The nested JumpInfo keeps two ordered lists of actions. Close actions run at once, and open
 * actions run one per step when their coroutine is driven.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CheckIslandInfo
{
	public int islandID;

	private int _uid;
	private string _nick;
	private bool _isVIP;
	private int _lv;
	private string _headURL;
	private JumpInfo _CheckJumpInfo;

	public CheckIslandInfo(int uid, string nick, string headURL, bool isVIP, int lv)
	{
		ParseBase(uid, nick, headURL, isVIP, lv);
		//默认为知道岛，需另外设置对应岛的ID
		islandID = 0;
	}

	public CheckIslandInfo(int uid, string nick, string headURL, bool isVIP, int lv, int islandID)
	{
		ParseBase(uid, nick, headURL, isVIP, lv);
		this.islandID = islandID;
	}

	#region PropertyA
	public int uid
	{
		get { return _uid; }
		private set { _uid = value; }
	}

	public string nick
	{
		get { return _nick; }
		private set { _nick = value; }
	}
	public bool isVIP
	{
		get { return _isVIP; }
		private set { _isVIP = value; }
	}
	public int lv
	{
		get { return _lv; }
		private set { _lv = value; }
	}
	public string headURL
	{
		get { return _headURL; }
		private set { _headURL = value; }
	}

	public string islandName
	{
		// Looked up through the asset manager on every read, so the name follows the current
		// islandID.
		get { return AssetBundleManager.GetIslandAsset(islandID).islandName; }
	}

	public JumpInfo CheckJumpInfo
	{
		get { return _CheckJumpInfo; }
		private set { _CheckJumpInfo = value; }
	}

	private void ParseBase(int uid, string nick, string headURL, bool isVIP, int lv)
	{
		this.uid = uid;
		this.nick = nick;
		this.headURL = headURL;
		this.isVIP = isVIP;
		this.lv = lv;
		// Each instance gets its own fresh JumpInfo, so actions registered on one info never reach
		// another.
		CheckJumpInfo = new JumpInfo();
	}

	#endregion

	#region PreviousAndNextIsland
	/// <summary>
	/// 是否可以查岛
	/// </summary>
	public bool canCheckPrevious
	{
		// Only IDs of 2 or above can step back, so the ID never drops below 1 this way: 3 goes to
		// 2, then to 1, then stops. An ID of 0 can move neither way.
		get { return islandID > 1; }
	}
	/// <summary>
	/// 查看上一个岛
	/// </summary>
	public void PreviousIsland()
	{
		if (canCheckPrevious)
		{
			islandID--;
		}
	}
	/// <summary>
	/// 是否可以查岛
	/// </summary>
	public bool canCheckNext
	{
		// The upper bound comes from Global.islandData.islandId. With islandId 5, stepping is
		// allowed while islandID is 1 to 3, so NextIsland stops at 4.
		get { return islandID > 0 && islandID < Global.islandData.islandId - 1; }
	}

	/// <summary>
	/// 查看下一个岛
	/// </summary>
	public void NextIsland()
	{
		if (canCheckNext)
		{
			islandID++;
		}
	}
	#endregion
	public class JumpInfo
	{
		// 关闭面板事件列表
		private List<Action> closePanelList = new List<Action>();
		// 打开面板事件列表
		private List<Action> openPanelList = new List<Action>();

		public void SetClosePanel(params Action[] close)
		{
			SetAction(closePanelList, close);
		}

		public void AddClosePanel(params Action[] close)
		{
			AddAction(closePanelList, close);
		}

		public void SetOpenPanel(params Action[] open)
		{
			SetAction(openPanelList, open);
		}

		public void AddOpenPanel(params Action[] open)
		{
			AddAction(openPanelList, open);
		}

		/// <summary>
		/// Replaces the whole list. A null array leaves it empty, and duplicates in the given array
		/// are kept as they are.
		/// </summary>
		private void SetAction(List<Action> list, params Action[] actions)
		{
			list.Clear();
			if (actions == null) return;
			list.AddRange(actions);
		}

		/// <summary>
		/// Appends only actions not already present, by delegate equality, and keeps first-added
		/// order. A null array changes nothing.
		/// </summary>
		private void AddAction(List<Action> list, params Action[] actions)
		{
			if (actions == null) return;
			for (int i = 0; i < actions.Length; i++)
			{
				if (!list.Contains(actions[i]))
				{
					list.Add(actions[i]);
				}
			}
		}

		/// <summary>
		/// Runs the close actions synchronously in list order and skips null entries.
		/// </summary>
		public void ClosePanels()
		{
			for (int i = 0; i < closePanelList.Count; i++)
			{
				if (closePanelList[i] != null)
				{
					closePanelList[i]();
				}
			}
		}

		/// <summary>
		/// Nothing runs until the enumerator is advanced. It yields after every entry, null ones
		/// included, so three actions span three steps of the coroutine runner.
		/// </summary>
		public IEnumerator OpenPanels()
		{
			for (int i = 0; i < openPanelList.Count; ++i)
			{
				if (openPanelList[i] != null)
				{
					openPanelList[i]();
				}
				yield return null;
			}
		}
	}
}
