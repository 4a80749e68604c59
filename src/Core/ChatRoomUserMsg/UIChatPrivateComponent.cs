/*
 * Virtual-list content for the private chat, reading messages from MyChatMgr's record for
 * UIChatPrivate.ChatingUid. For each index, the base class asks GetItemPrefabIndex which row
 * prefab to use, then calls OnRequestItem to fill it. Rows can be system text, normal bubbles, or
 * dungeon-help or bomb-help cards. NeedAddItem accepts only new private messages from the partner
 * currently open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIChatPrivateComponent : UIChatComponentBase
{
	private RectTransform _rect;

	private void Awake()
	{
		base.Awake();
		_rect = (transform as RectTransform);
	}

	public void RebuildContent()
	{
		SetChatTypeAndRebuildContent(MyChatMgr.RoomType.Private);
	}

	/// <summary>
	/// Prefab slots: 0 is your own plain message, 1 is someone else's plain message, 2 is a system
	/// message. Help extras use (Type − 1) × 2 + 1 for your own and + 2 for others. An out-of-range
	/// index logs an error and falls back to 0.
	/// </summary>
	protected override int GetItemPrefabIndex(int index)
	{
		PersonalChatRecord personalChatByUID = MyChatMgr.Instance.GetPersonalChatByUID(UIChatPrivate.ChatingUid);
		if (personalChatByUID == null || index >= personalChatByUID.msgs.Count)
		{
			Debug.LogError(string.Format("读取{0}的第{1}条数据越界", UIChatPrivate.ChatingUid, index));
			return 0;
		}
		ChatMsg chatMsg = personalChatByUID.msgs[index];
		if (chatMsg.isSystem)
		{
			return 2;
		}
		if (chatMsg.extralInfo == null)
		{
			int senderID = chatMsg.senderID;
			return (int)((senderID != Global.userData.uid) ? 1 : 0);
		}
		switch (chatMsg.extralInfo.Type)
		{
		case ExtraChatType.DungeonHelp:
			return ((int)(chatMsg.extralInfo.Type - 1) * 2) + ((chatMsg.senderID != Global.userData.uid) ? 2 : 1);
		case ExtraChatType.BombHelp:
			return ((int)(chatMsg.extralInfo.Type - 1) * 2) + ((chatMsg.senderID != Global.userData.uid) ? 2 : 1);
		default:
			return 0;
		}
	}

	protected override bool NeedAddItem(NewMsgInfo info)
	{
		if (!(info is NewPrivateMsgInfo))
		{
			return false;
		}
		return ((NewPrivateMsgInfo)info).uid == UIChatPrivate.ChatingUid;
	}

	/// <summary>
	/// Negative or out-of-range indices, or a missing record, only log an error and leave the row
	/// unfilled. The component type fetched must match the prefab chosen in GetItemPrefabIndex.
	/// </summary>
	protected override void OnRequestItem(VirtualListItem vItem)
	{
		PersonalChatRecord personalChatByUID = MyChatMgr.Instance.GetPersonalChatByUID(UIChatPrivate.ChatingUid);
		if (vItem.Index < 0 || personalChatByUID == null || vItem.Index >= personalChatByUID.msgs.Count)
		{
			Debug.LogError(string.Format("读取{0}的第{1}条数据越界", UIChatPrivate.ChatingUid, vItem.Index));
			return;
		}
		ChatMsg chatMsg = personalChatByUID.msgs[vItem.Index];
		if (chatMsg.isSystem)
		{
			vItem.gameObject.GetComponentInChildren<UIChatSysMsg>().SetMsg(chatMsg.msg);
		}
		else if (chatMsg.extralInfo == null)
		{
			SetNormalMsg(vItem, chatMsg);
		}
		else if (chatMsg.extralInfo is DungeonHelpExtra)
		{
			SetDungeonMsg(vItem, chatMsg);
		}
		else if (chatMsg.extralInfo is BombHelpExtra)
		{
			SetBombMsg(vItem, chatMsg);
		}
	}

	private void SetNormalMsg(VirtualListItem vItem, ChatMsg msg)
	{
		UIChatNormalMsg componentInChildren = vItem.gameObject.GetComponentInChildren<UIChatNormalMsg>();
		SetUserBase(componentInChildren, msg);
		componentInChildren.SetMsg(msg.msg);
	}

	private void SetDungeonMsg(VirtualListItem vItem, ChatMsg msg)
	{
		UIChatDungeonMsg componentInChildren = vItem.gameObject.GetComponentInChildren<UIChatDungeonMsg>();
		SetUserBase(componentInChildren, msg);
		if (msg.extralInfo is DungeonHelpExtra)
		{
			// Acting on a dungeon-help card closes the private chat and hides the friends window.
			componentInChildren.SetExtraInfo((DungeonHelpExtra)msg.extralInfo, delegate
			{
				MonoSingleton<UIManager>.Instance.CloseWin(WinID.PrivateChat, null);
				UIMyFriends.Hide(true);
			});
		}
	}

	private void SetBombMsg(VirtualListItem vItem, ChatMsg msg)
	{
		UIChatBombMsg componentInChildren = vItem.gameObject.GetComponentInChildren<UIChatBombMsg>();
		SetUserBase(componentInChildren, msg);
		if (msg.extralInfo is BombHelpExtra)
		{
			componentInChildren.SetItem(((BombHelpExtra)msg.extralInfo).Data);
		}
	}

	/// <summary>
	/// Any sender other than the current partner is drawn as the local user.
	/// </summary>
	private void SetUserBase(UIChatMsgBase item, ChatMsg msg)
	{
		if (msg.senderID == UIChatPrivate.ChatingUid)
		{
			item.SetUserInfo(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(UIChatPrivate.ChatingUid));
		}
		else
		{
			item.SetSelfInfo();
		}
		item.HideTag();
	}

	/// <summary>
	/// The offset is half of the spare popup height, plus 126, plus any unfilled scroll height. For
	/// example, a popup of 1080 and a panel of 800 give 140 + 126 = 266, plus max(0, view −
	/// content).
	/// </summary>
	protected override float SetOffset()
	{
		float height = ((RectTransform)Global.canvas.Popup.transform).rect.height;
		float num = (height - _rect.rect.height) / 2f;
		num += 126f;
		return num + Mathf.Max(0f, _scrollViewRect.rect.height - _scrollContentRect.rect.height);
	}

	protected override bool NeedWait4Rebuild
	{
		get
		{
			return !MyChatMgr.isChatLoginSucc;
		}
	}

	/// <summary>
	/// A missing record rebuilds an empty list.
	/// </summary>
	protected override void RebuildList()
	{
		PersonalChatRecord personalChatByUID = MyChatMgr.Instance.GetPersonalChatByUID(UIChatPrivate.ChatingUid);
		_vlist.Rebuild((personalChatByUID == null) ? 0 : personalChatByUID.msgs.Count);
	}
}
