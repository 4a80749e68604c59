/*
 * Shows the FBandTencent and SocialInvite friends, followed by extra prefab-4 rows unless share
 * entries are hidden. ShowContent waits for a pending spins request, then rebuilds the list or
 * reports a bad network.
 */
using System.Collections;
using System.Collections.Generic;

public class UIPlatformFriendList : FriendListPanelBase
{
	private List<FriendSendEnergyData> _list;

	public UIPlatformFriendList(UIMyFriendsSpins friendsSpins)
		: base(friendsSpins)
	{
		_list = new List<FriendSendEnergyData>();
	}

	protected override int GetFriendsItemPrefabIndex(int index)
	{
		if (index >= _list.Count)
		{
			return 4;
		}
		return 0;
	}

	protected override void OnRequestFriendItem(VirtualListItem vItem)
	{
		// Rows past the friend list are the extra prefab-4 rows; their SocialListItem, if present,
		// is set to width 510 without the gap style.
		if (vItem.Index < 0 || vItem.Index >= _list.Count)
		{
			SocialListItem componentInChildren = vItem.rectTransform.GetComponentInChildren<SocialListItem>();
			if (componentInChildren != null)
			{
				componentInChildren.SetWidth(510f);
				componentInChildren.SetItemGapStyle(false);
			}
		}
		else
		{
			vItem.rectTransform.GetComponent<UIMyFriend>().Init(_list[vItem.Index].uid, _friendsSpins);
		}
	}

	public override void RebuildForWholeList()
	{
		if (_searchData == null)
		{
			_list = FriendSendEnergyMgr.Instance.GetAllFriendList(FriendType.FBandTencent, FriendType.SocialInvite);
			if (Global.IsHideShareEntry)
			{
				_friendsSpins.RebuildVirtualList(_list.Count);
			}
			else
			{
				// Lists of four or fewer friends get three extra rows and longer lists get one: 4
				// friends give 7 rows, 5 friends give 6.
				_friendsSpins.RebuildVirtualList(_list.Count + ((_list.Count <= 4) ? 3 : 1));
			}
		}
	}

	public override IEnumerator ShowContent(System.Action callBack)
	{
		while (FriendSendEnergyMgr.Instance.isRequestingSpins && !FriendSendEnergyMgr.Instance.isSpinsBack)
		{
			yield return null;
		}
		if (!FriendSendEnergyMgr.Instance.isSpinsBack)
		{
			_friendsSpins.RebuildVirtualList(0);
			NetUtils.BadNetwork();
		}
		else
		{
			RebuildForWholeList();
			if (callBack != null)
			{
				callBack();
			}
		}
	}
}
