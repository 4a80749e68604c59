/*
 * Builds the message-center entries for reward, dungeon, prop, bomb and similar notices, and a
 * drop-down row that lists sub-messages. Each MessageData subclass takes a
 * MessageCenterMessageItem, usually decodes its specData with ProtocolHelper.Deserialize into a
 * type-specific payload, and fills the inherited msg, headPic, iconKey or name fields. The
 * subclasses then override display hooks (star number, handle button and its text, ShowName) and
 * OnClickHandleButton, which opens another window or requests a reward. Many constructors add one
 * to MessageCenterMgr.systemRewardCount, which makes that counter shared state across all entries.
 * MessageDropDownItem is a MonoBehaviour that fills a pool of reusable SubMsgItem rows from a list
 * of SubMessageData.
 */
using System;
using System.Collections.Generic;
using pb;
using XLua;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Hotfix]
public class MessageData_RecallReward : MessageData
{
	public MessageData_RecallReward(MessageCenterMessageItem message) : base(message, true)
	{
		msg = string.Format(Language.GetText("UI.msg.recallSuc", true));
		// Each constructed instance adds one to the shared counter, and nothing in this class
		// takes it back.
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}

	public override string GetHandleButtonText()
	{
		return Language.GetText("UI.msg.GoToGetReward", true);
	}

	public override void OnClickHandleButton(Action<bool> getRewardCallback)
	{
		// When the "callBack" activity is shown, the entry sends the player to the Recall tab of
		// the task center and closes the message center. Otherwise it asks MessageCenterMgr for
		// this message's reward by id and passes getRewardCallback through.
		if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("callBack"))
		{
			CoroutineProxy.Start(UITaskCenter.Show(new TaskCenterOpenParam(UITaskCenter.TabType.Recall), null));
			MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
		}
		else
		{
			CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(id, getRewardCallback));
		}
	}
}

[Hotfix]
public class MessageData_CanEditReward : MessageData
{
	private string _title;

	public MessageData_CanEditReward(MessageCenterMessageItem message) : base(message, true)
	{
		// If decoding gives null, msg and headPic keep their base values and _title stays null, so
		// ShowName returns null.
		MessageCenterMessageItemCanEditReward rewardItem = ProtocolHelper.Deserialize<MessageCenterMessageItemCanEditReward>(message.specData);
		if (rewardItem != null)
		{
			string rewardDescription = PropertyUtils.GetRewardDescription(new RewardData(rewardItem.reward));
			if (!string.IsNullOrEmpty(rewardDescription))
			{
				// msg is replaced only when the reward description is non-empty; otherwise the
				// base text stays.
				msg = string.Format(Language.GetText("UI.actionBonus.sent", true), rewardDescription);
			}
			// No separator is inserted after CdnUrl. For example, an img of "a.png" yields CdnUrl
			// followed directly by "img/notice/a.png".
			headPic = string.Format("{0}img/notice/{1}", Global.CdnUrl, rewardItem.img);
			_title = rewardItem.title;
		}
		// The counter is incremented even when the payload failed to decode.
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}

	public override string ShowName
	{
		get
		{
			return _title;
		}
	}
}

[Hotfix]
public class MessageData_InviteActionReward : MessageData
{
	public MessageData_InviteActionReward(MessageCenterMessageItem message) : base(message, true)
	{
		// The inherited ShowName is the only format argument of the localized text.
		msg = string.Format(Language.GetText("UI.msg.inviteActionSuc", true), ShowName);
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}

	public override string GetHandleButtonText()
	{
		return Language.GetText("UI.msg.GoToGetReward", true);
	}

	/// <summary>
	/// getRewardCallback is never invoked here. When the "invite" activity is not shown, only a
	/// 2-second top tip appears.
	/// </summary>
	public override void OnClickHandleButton(Action<bool> getRewardCallback)
	{
		if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("invite"))
		{
			CoroutineProxy.Start(UITaskCenter.Show(new TaskCenterOpenParam(UITaskCenter.TabType.Invite), null));
			MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
		}
		else
		{
			TopTip.Show(Language.GetText("E.E_ACTION_GET_DOWN", true), 2f, null);
		}
	}
}

[Hotfix]
public class MessageData_InviteFollowUpReward : MessageData
{
	/// <summary>
	/// Only counts toward systemRewardCount; all text and icons come from the base class.
	/// </summary>
	public MessageData_InviteFollowUpReward(MessageCenterMessageItem message) : base(message, true)
	{
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}
}

[Hotfix]
public class MessageData_Pet : MessageData
{
	public MessageData_Pet(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "pet";
	}
}

[Hotfix]
public class MessageData_DungeonInvite : MessageData
{
	/// <summary>
	/// Unlock state is captured once in the constructor. Later unlocks do not change the button
	/// text, visibility or click result of this instance.
	/// </summary>
	private bool _isOpen;

	public MessageData_DungeonInvite(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "selfWanted";
		name = Language.GetText("UI.msg.DungeonFriends", true);
		headPic = "HeadOctopus";
		_isOpen = MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("dungeon", false);
		if (_isOpen)
		{
			// When unlocked, the boss name is the format argument.
			msg = string.Format(Language.GetText("UI.msg.DungeonNotice", true), Language.GetText("UI.Dungeon.BossName", true));
		}
		else
		{
			// When locked, the required star value from the dungeon unlock data is the format
			// argument.
			msg = string.Format(Language.GetText("UI.msg.DungeonNoticeLackOfLevel", true), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("dungeon").star);
		}
		// Refreshes the dungeon activity data each time such a message is built.
		MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dungeon", true, false, false);
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override string GetHandleButtonText()
	{
		return _isOpen ? Language.GetText("UI.msg.DungeonBtnDsc", true) : Language.GetText("UI.msg.DungeonBtnDsc.LackOfLevel", true);
	}

	public override bool IsShowHandleButton()
	{
		// The handle button is hidden while the dungeon is locked, so the click path below only
		// runs when _isOpen is true.
		return _isOpen;
	}

	public override string ShowName
	{
		get
		{
			return name;
		}
	}

	public override void OnClickHandleButton(Action<bool> getRewardCallback)
	{
		if (_isOpen)
		{
			// The message's own type, cast to int, is the argument passed to EnterDungeon.
			CoroutineProxy.Start(MonoSingleton<DungeonMgr>.Instance.EnterDungeon((int)type));
			// Undoes the constructor's increment. Each click while open subtracts one.
			MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount--;
			MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
		}
	}
}

[Hotfix]
public class MessageData_DungeonReward : MessageData
{
	public MessageData_DungeonReward(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "selfWanted";
		name = Language.GetText("UI.msg.DungeonDefeatBossReward", true);
		headPic = "HeadOctopus";
		msg = Language.GetText("UI.msg.DungeonReward", true);
		// Refreshes "dailyTask" activity data rather than dungeon data.
		MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dailyTask", true, false, false);
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override string GetHandleButtonText()
	{
		return Language.GetText("UI.msg.DungeonBtnDsc.Reward", true);
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}

	public override string ShowName
	{
		get
		{
			return name;
		}
	}

	public override void OnClickHandleButton(Action<bool> getRewardCallback)
	{
		CoroutineProxy.Start(MonoSingleton<DungeonMgr>.Instance.EnterDungeon((int)type));
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
	}
}

[Hotfix]
public class MessageData_Ask : MessageData
{
	/// <summary>
	/// Holds the decoded URL, or string.Empty when the payload is missing.
	/// </summary>
	public string askUrl;

	public MessageData_Ask(MessageCenterMessageItem message) : base(message, true)
	{
		name = Language.GetText("UI.msg.askTitle", true);
		// Uses a fixed avatar path, the same one used by the VIP claim entry.
		headPic = "head/27";
		msg = Language.GetText("UI.msg.askContent", true);
		MessageCenterMessageItemAsk askItem = ProtocolHelper.Deserialize<MessageCenterMessageItemAsk>(message.specData);
		askUrl = askItem != null ? askItem.askUrl : string.Empty;
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override string ShowName
	{
		get
		{
			return name;
		}
	}
}

[Hotfix]
public class MessageData_PoliceProp : MessageData
{
	public MessageData_PoliceProp(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "steal";
		MessageCenterMessageItemPoliceProp propItem = ProtocolHelper.Deserialize<MessageCenterMessageItemPoliceProp>(message.specData);
		// Money is formatted through Utils.FormatMoneyString. The literal "0" is used when the
		// payload is missing.
		msg = string.Format(Language.GetText("UI.msg.UsingPoliceProp", true), propItem != null ? Utils.FormatMoneyString(propItem.money.ToString()) : "0");
	}
}

[Hotfix]
public class MessageData_MercyProp : MessageData
{
	public MessageData_MercyProp(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "MercyProp";
		MessageCenterMessageItemMercyProp propItem = ProtocolHelper.Deserialize<MessageCenterMessageItemMercyProp>(message.specData);
		// Takes two format arguments: the inherited ShowName and the formatted money.
		msg = string.Format(Language.GetText("UI.msg.UsingMercyProp", true), ShowName, propItem != null ? Utils.FormatMoneyString(propItem.money.ToString()) : "0");
	}
}

[Hotfix]
public class MessageData_ProtectProp : MessageData
{
	public MessageData_ProtectProp(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "ProtectProp";
		MessageCenterMessageItemProtectProp propItem = ProtocolHelper.Deserialize<MessageCenterMessageItemProtectProp>(message.specData);
		if (propItem != null)
		{
			// The subType value selects the text template. Values outside 1–6 leave msg as set by
			// the base class.
			switch (propItem.subType)
			{
			case 6:
				msg = string.Format(Language.GetText("UI.msg.UsingProtectProp", true), ShowName);
				break;
			case 1:
				msg = string.Format(Language.GetText("UI.msg.BeUsedProtectProp", true), ShowName);
				break;
			case 2:
				// The attacker's nickname is shortened with Utils.ShortenNick using a limit of 5.
				msg = string.Format(Language.GetText("UI.msg.ProtectTakeEffect", true), Utils.ShortenNick(propItem.attackerName, 5));
				break;
			case 3:
				msg = string.Format(Language.GetText("UI.msg.BeProtectedTakeEffect", true), ShowName);
				break;
			case 4:
				int count = (int)propItem.count;
				// For example, count 3 with names ["A","B","C"] formats as A, B and 3. Only the
				// first two names appear, and the total carries the rest.
				if (count > 1)
				{
					msg = string.Format(Language.GetText("UI.msg.MyProtectUsingOutMultiFriend", true), GetProtectFriendName(propItem.names, 0), GetProtectFriendName(propItem.names, 1), count);
				}
				else
				{
					msg = string.Format(Language.GetText("UI.msg.MyProtectUsingOut", true), GetProtectFriendName(propItem.names, 0));
				}
				break;
			case 5:
				msg = Language.GetText("UI.msg.FriendProtectUsedOut", true);
				break;
			}
		}
	}

	/// <summary>
	/// Handles only index 0 or 1 and returns a shortened empty string when the list is too short.
	/// For example, a one-name list asked for index 1 yields ShortenNick("", 5). Any other index
	/// also yields an empty name.
	/// </summary>
	private string GetProtectFriendName(List<string> names, int index)
	{
		string friendName = string.Empty;
		if (index == 0)
		{
			friendName = names.Count > 0 ? names[0] : string.Empty;
		}
		else if (index == 1)
		{
			friendName = names.Count > 1 ? names[1] : string.Empty;
		}
		return Utils.ShortenNick(friendName, 5);
	}
}

[Hotfix]
public class MessageData_Manta : MessageData
{
	public MessageData_Manta(MessageCenterMessageItem message) : base(message, true)
	{
		MessageCenterMessageItemManta mantaItem = ProtocolHelper.Deserialize<MessageCenterMessageItemManta>(message.specData);
		// The localization key is built from decShield. For example, decShield 2 gives
		// "UI.msg.manta2", and a missing payload gives "UI.msg.manta0".
		msg = Language.GetText(string.Format("UI.msg.manta{0}", mantaItem != null ? (uint)mantaItem.decShield : 0u), true);
		iconKey = "defensed";
	}
}

[Hotfix]
public class MessageData_VIPClaim : MessageData
{
	private string _title;

	public MessageData_VIPClaim(MessageCenterMessageItem message) : base(message, true)
	{
		iconKey = "Vip";
		headPic = "head/27";
		_title = Language.GetText("UI.msg.vipClaim", true);
		MessageCenterMessageItemVIPClaim claimItem = ProtocolHelper.Deserialize<MessageCenterMessageItemVIPClaim>(message.specData);
		// The key suffix comes from cType, such as "UI.msg.vipClaim1", with money passed through
		// Utils.FormatNum. Both the suffix and the money fall back to 0 when the payload is
		// missing.
		msg = string.Format(Language.GetText(string.Format("UI.msg.vipClaim{0}", claimItem != null ? (uint)claimItem.cType : 0u), true), Utils.FormatNum(claimItem != null ? claimItem.money : 0L));
	}

	public override bool IsShowStarNum()
	{
		return false;
	}

	public override string ShowName
	{
		get
		{
			return _title;
		}
	}
}

[Hotfix]
public class MessageData_FriendHelp : MessageData
{
	public MessageData_FriendHelp(MessageCenterMessageItem messageBase) : base(messageBase, true)
	{
		// subType is appended directly to the key. For example, subType 3 gives
		// "WheelHelp.message.3".
		msg = Language.GetText("WheelHelp.message." + messageBase.subType, true);
	}

	public override string GetHandleButtonText()
	{
		return Language.GetText("UI.DailyTask.btnGo", true);
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}

	public override void OnClickHandleButton(Action<bool> getRewardCallback)
	{
		// Jumps to the island view, then closes the message center.
		CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.Island, JumpFormType.None, null));
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter, null);
	}
}

[Hotfix]
public class MessageData_CarnivalBomb : MessageData
{
	/// <summary>
	/// Keeps the enum default when the payload is missing, because the constructor returns before
	/// assigning it.
	/// </summary>
	private BombMsgType _subType;

	public MessageData_CarnivalBomb(MessageCenterMessageItem message) : base(message, true)
	{
		MessageCenterMessageItemCarnivalBoom boomItem = ProtocolHelper.Deserialize<MessageCenterMessageItemCarnivalBoom>(message.specData);
		if (boomItem == null)
		{
			return;
		}
		_subType = (BombMsgType)boomItem.subType;
		switch (_subType)
		{
		case BombMsgType.BombDefuse_Attacker:
			iconKey = "BombDefuse";
			// The friend label is inserted only when IsFriend is true; otherwise the argument is
			// an empty string.
			msg = string.Format(Language.GetText("UI.msg.Bomb.BeDefused", true), IsFriend ? Language.GetText("Common.YourFriend", true) : string.Empty);
			break;
		case BombMsgType.BombBoom_Attacker:
			iconKey = "BombBoom";
			// A non-zero defendType selects the variant in which the explosion was defended.
			msg = boomItem.defendType != 0 ? Language.GetText("UI.msg.Bomb.BoomBeDefend", true) : Language.GetText("UI.msg.Bomb.BoomSuccess", true);
			break;
		case BombMsgType.BombUp_Victim:
			iconKey = "BombUp";
			msg = string.Format(Language.GetText("UI.msg.Bomb.BeBombUp", true), IsFriend ? Language.GetText("Common.YourFriend", true) : string.Empty);
			break;
		case BombMsgType.BombBoom_Victim:
			iconKey = "BombBoom";
			msg = boomItem.defendType != 0 ? Language.GetText("UI.msg.Bomb.BeBoomButDefend", true) : Language.GetText("UI.msg.Bomb.BeBoomSuccess", true);
			break;
		case BombMsgType.BombDefuse_Victim:
			iconKey = "BombDefuse";
			msg = Language.GetText("UI.msg.Bomb.HelpDefused", true);
			break;
		}
	}

	/// <summary>
	/// Lets callers pick out messages where the player was the victim of an explosion.
	/// </summary>
	public bool IsVictimBoomMsg()
	{
		return _subType == BombMsgType.BombBoom_Victim;
	}
}

[Hotfix]
public class MessageData_CarnivalBombReward : MessageData
{
	public MessageData_CarnivalBombReward(MessageCenterMessageItem message) : base(message, true)
	{
		MessageCenterMessageItemCarnivalBoom boomItem = ProtocolHelper.Deserialize<MessageCenterMessageItemCarnivalBoom>(message.specData);
		if (boomItem == null)
		{
			return;
		}
		BombMsgType subType = (BombMsgType)boomItem.subType;
		// Only the attacker reward subtype counts toward systemRewardCount and sets msg. Other
		// subtypes keep the base text but still show the handle button.
		if (subType == BombMsgType.BoomReward_Attacker)
		{
			MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
			string rewardDescription = PropertyUtils.GetRewardDescription(new RewardData(boomItem.reward));
			msg = string.Format(Language.GetText("UI.msg.Bomb.BoomReward", true), rewardDescription);
		}
	}

	public override bool IsShowHandleButton()
	{
		return true;
	}
}

[Hotfix]
public class MessageDropDownItem : MonoBehaviour
{
	[SerializeField]
	private GameObject _subItemPrefab;

	private UnityAction _onClickArrow;

	private Transform _subItemRootTrans;

	/// <summary>
	/// A pool of row wrappers that grows as needed and never shrinks. Surplus rows are hidden
	/// rather than destroyed.
	/// </summary>
	private List<SubMsgItem> _subMsgItemList = new List<SubMsgItem>();

	/// <summary>
	/// Holds the height of the last row that SetItem configured. An empty list leaves the previous
	/// value unchanged.
	/// </summary>
	private float _subItemHeight;

	public float SubItemHeight
	{
		get
		{
			return _subItemHeight;
		}
		private set
		{
			_subItemHeight = value;
		}
	}

	private void Awake()
	{
		InitUI(transform);
	}

	/// <summary>
	/// Matches direct children by exact name. "SubItems" becomes the parent for new rows, "Arrow"
	/// is wired to OnClickArrow once in Awake, and "BeWanted" is always hidden.
	/// </summary>
	private void InitUI(Transform parentTrans)
	{
		for (int i = 0; i < parentTrans.childCount; i++)
		{
			Transform child = parentTrans.GetChild(i);
			switch (child.name)
			{
			case "SubItems":
				_subItemRootTrans = child;
				break;
			case "Arrow":
				child.GetComponent<Button>().onClick.AddListener(OnClickArrow);
				break;
			case "BeWanted":
				child.gameObject.SetActive(false);
				break;
			}
		}
	}

	private void OnClickArrow()
	{
		// Does nothing until SetupHideAction has supplied a callback. A later call to
		// SetupHideAction replaces the earlier one.
		if (_onClickArrow != null)
		{
			_onClickArrow();
		}
	}

	public void SetupHideAction(UnityAction callback)
	{
		_onClickArrow = callback;
	}

	public void SetItem(List<SubMessageData> subMsgList)
	{
		// For example, with 2 pooled rows and 3 messages, one new row is instantiated. A later
		// call with 1 message fills row 0 and hides rows 1 and 2.
		for (int i = 0; i < subMsgList.Count; i++)
		{
			if (i >= _subMsgItemList.Count)
			{
				GameObject itemGo = Instantiate<GameObject>(_subItemPrefab);
				Transform itemTrans = itemGo.transform;
				// Passing false keeps the prefab's local position, rotation and scale under the
				// new parent.
				itemTrans.SetParent(_subItemRootTrans, false);
				_subMsgItemList.Add(new SubMsgItem(itemTrans));
			}
			SubItemHeight = _subMsgItemList[i].height;
			// The separator line is shown on every row except the last.
			_subMsgItemList[i].SetItem(subMsgList[i], i != subMsgList.Count - 1);
		}
		for (int i = subMsgList.Count, count = _subMsgItemList.Count; i < count; i++)
		{
			_subMsgItemList[i].gameObject.SetActive(false);
		}
	}

	private class SubMsgItem
	{
		public Transform transform;

		public GameObject gameObject;

		private Image _headImage;

		private Text _msgText;

		private GameObject _lineGo;

		public float height { get; private set; }

		public SubMsgItem(Transform trans)
		{
			this.transform = trans;
			this.gameObject = this.transform.gameObject;
			// Height is read once from the LayoutElement's preferredHeight when the row is
			// wrapped.
			this.height = this.transform.GetComponent<LayoutElement>().preferredHeight;
			this._headImage = trans.Find("Head").GetComponent<Image>();
			this._msgText = trans.Find("SubMsg").GetComponent<Text>();
			this._lineGo = trans.Find("Line").gameObject;
		}

		public void SetItem(SubMessageData data, bool showLine)
		{
			// Reactivates rows that an earlier, shorter list had hidden.
			this.gameObject.SetActive(true);
			this._headImage.sprite = data.IconSprite;
			this._msgText.text = data.MsgContent;
			this._lineGo.SetActive(showLine);
		}
	}
}
