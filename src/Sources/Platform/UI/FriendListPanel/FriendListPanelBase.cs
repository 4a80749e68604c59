/*
 * Shared base for friend-list panels that feed a virtual list. While a search result is held,
 * every row uses prefab 3 and shows that result; otherwise prefab choice and row filling go to the
 * subclass. A search stores the result and rebuilds the list to one row; clearing it reruns the
 * subclass's ShowContent coroutine on the owning component.
 */
using System.Collections;

public abstract class FriendListPanelBase
{
	protected UIMyFriendsSpins _friendsSpins;

	protected RelationData _searchData;

	public abstract IEnumerator ShowContent(System.Action callBack);

	public abstract void RebuildForWholeList();

	protected abstract int GetFriendsItemPrefabIndex(int index);

	protected abstract void OnRequestFriendItem(VirtualListItem vItem);

	public FriendListPanelBase(UIMyFriendsSpins friendsSpins)
	{
		_friendsSpins = friendsSpins;
		_searchData = null;
	}

	public int GetItemPrefabIndex(int index)
	{
		if (_searchData != null)
		{
			return 3;
		}
		return GetFriendsItemPrefabIndex(index);
	}

	public void OnRequestItem(VirtualListItem vItem)
	{
		if (_searchData != null)
		{
			vItem.rectTransform.GetComponentInChildren<UIMyNewFriend>().Init(_searchData);
		}
		else
		{
			OnRequestFriendItem(vItem);
		}
	}

	public void OnSearchClick(int uid)
	{
		bool isRequesting = true;
		// The loading display stays up until the GetUserInfo callback clears the captured flag; a
		// null result is stored but leaves the list as it was.
		GameStateUtils.ActiveLoadingUntil(() => !isRequesting);
		MonoSingleton<FriendMgr>.Instance.GetUserInfo(uid, delegate(RelationData data)
		{
			isRequesting = false;
			_searchData = data;
			if (data != null)
			{
				_friendsSpins.RebuildVirtualList(1);
			}
		});
	}

	public void OnCleanSearchClick()
	{
		if (_searchData != null)
		{
			_searchData = null;
			_friendsSpins.StartCoroutine(ShowContent(null));
		}
	}
}
