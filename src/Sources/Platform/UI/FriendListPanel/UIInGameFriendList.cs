/*
 * Builds an in-game friend list in three sections: in-game friends, then a header and union
 * friends, then a header and recommended players, with empty sections and their headers left out.
 * RebuildForWholeList snapshots the lists and their counts. The prefab lookup and the row filler
 * both work out each row's section from those counts, so all three must agree. ShowContent waits
 * for pending spin and recommend requests, then rebuilds or reports a bad network.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIInGameFriendList : FriendListPanelBase
{
	private List<FriendSendEnergyData> _inGame;

	private List<FriendSendEnergyData> _union;

	private List<RelationData> _recommend;

	private int _inGameCount;

	private int _unionCount;

	private int _recommendCount;

	public UIInGameFriendList(UIMyFriendsSpins friendsSpins)
		: base(friendsSpins)
	{
		_inGame = new List<FriendSendEnergyData>();
		_union = new List<FriendSendEnergyData>();
		_recommend = new List<RelationData>();
	}

	/// <summary>
	/// Maps a row to a prefab: 0 for a friend, 1 for a header, 2 for a recommend. With 2 in-game, 3
	/// union and 2 recommend: rows 0–1 give 0, row 2 gives 1, rows 3–5 give 0, row 6 gives 1 and
	/// rows 7–8 give 2.
	/// </summary>
	protected override int GetFriendsItemPrefabIndex(int index)
	{
		if (index < _inGameCount)
		{
			return 0;
		}
		index -= _inGameCount;
		if (_unionCount > 0)
		{
			if (index == 0)
			{
				return 1;
			}
			index--;
			if (index < _unionCount)
			{
				return 0;
			}
			index -= _unionCount;
		}
		if (_recommendCount > 0)
		{
			if (index == 0)
			{
				return 1;
			}
			index--;
			if (index < _recommendCount)
			{
				return 2;
			}
			index -= _recommendCount;
		}
		return 2;
	}

	protected override void OnRequestFriendItem(VirtualListItem vItem)
	{
		int num = vItem.Index;
		UIMyFriend component = vItem.rectTransform.GetComponent<UIMyFriend>();
		if (component != null)
		{
			// Skips the in-game rows and, when union rows exist, their header, so num indexes into
			// _union.
			num -= _inGameCount + ((_unionCount <= 0) ? 0 : 1);
			if (_inGameCount > 0 && vItem.Index < _inGameCount)
			{
				component.Init(_inGame[vItem.Index].uid, _friendsSpins);
			}
			else if (_unionCount > 0 && num < _unionCount)
			{
				component.Init(_union[num].uid, _friendsSpins);
			}
			return;
		}
		UIMyRecommend component2 = vItem.rectTransform.GetComponent<UIMyRecommend>();
		if (component2 != null)
		{
			// Skips the in-game rows, the union block with its header, and the recommend header.
			num -= _inGameCount + ((_unionCount <= 0) ? 0 : (_unionCount + 1)) + 1;
			if (_recommendCount > 0 && num < _recommendCount)
			{
				component2.Init(_recommend[num]);
			}
			return;
		}
		// Any other row is a header: the one straight after the in-game rows is the union header
		// when union rows exist; otherwise it is the recommend header.
		Text componentInChildren = vItem.rectTransform.GetComponentInChildren<Text>();
		num -= _inGameCount;
		if (num == 0 && _unionCount > 0)
		{
			componentInChildren.text = Language.GetText("UI.MyFriends.unionMark", true);
		}
		else
		{
			componentInChildren.text = Language.GetText("UI.MyFriends.newFriends.recommend", true);
		}
	}

	public override void RebuildForWholeList()
	{
		if (_searchData == null)
		{
			_inGame = FriendSendEnergyMgr.Instance.GetAllFriendList(FriendType.FBandTencent);
			_inGame.AddRange(FriendSendEnergyMgr.Instance.GetAllFriendList(FriendType.Nearby, FriendType.Search));
			_inGameCount = _inGame.Count;
			_union = FriendSendEnergyMgr.Instance.GetAllFriendList(FriendType.union);
			_unionCount = _union.Count;
			_recommend = MonoSingleton<FriendMgr>.Instance.GetRecommendsIn1stPage();
			_recommendCount = _recommend.Count;
			// Counts one header per non-empty section: 2 in-game, 3 union and 2 recommend give 2 +
			// 4 + 3 = 9 rows.
			int num = _inGameCount;
			if (_unionCount > 0)
			{
				num += _unionCount + 1;
			}
			if (_recommendCount > 0)
			{
				num += _recommendCount + 1;
			}
			_friendsSpins.RebuildVirtualList(num);
		}
	}

	public override IEnumerator ShowContent(System.Action callBack)
	{
		while ((FriendSendEnergyMgr.Instance.isRequestingSpins && !FriendSendEnergyMgr.Instance.isSpinsBack) || (MonoSingleton<FriendMgr>.Instance.IsRequestingRecommendList && !MonoSingleton<FriendMgr>.Instance.IsRequestRecommendListBack))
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
