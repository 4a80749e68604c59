/*
 * For each island handed to AddIslandFollow that has friend data and a text object, creates a
 * friend-head item from a template, fills it with that data and makes it follow the island's
 * label. Items are tracked in _itemList, which the other methods walk to apply visibility or popup
 * hiding to every head. When the component is destroyed, each head is destroyed and the list is
 * emptied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMapAerialViewFriendHeadManager : MonoBehaviour
{
	[SerializeField]
	private GameObject _objFriendHeadTemplate;

	private List<UIMapAerialViewFriendHead> _itemList;

	public UIMapAerialViewFriendHeadManager()
	{
		this._itemList = new List<UIMapAerialViewFriendHead>();
	}

	public void AddIslandFollow(UIMapAerialViewIsland island, bool transparent, Action<int, int> onHeadItemClick)
	{
		MapIslandItemFriend[] friendArray;
		UIMapAerialViewFriendHead uIMapAerialViewFriendHead;
		// A null island or an id of zero or below yields no head.
		if (island == null || island.IslandId <= 0)
		{
			return;
		}
		friendArray = CSharpSingleton<MapDataManager>.Instance.GetFriendData(island.IslandId);
		if (friendArray == null || friendArray.Length <= 0 || island.GetTextObject() == null)
		{
			return;
		}
		// The current list count is passed as the new item's index.
		uIMapAerialViewFriendHead = MapUtil.DuplicateItem<UIMapAerialViewFriendHead>(ref this._itemList, this._objFriendHeadTemplate, this._itemList.Count, null);
		uIMapAerialViewFriendHead.RefreshFriendData(island.IslandId, friendArray);
		uIMapAerialViewFriendHead.SetTransparent(transparent);
		uIMapAerialViewFriendHead.FollowTarget(island.GetTextObject().transform);
		// The handler is added to the event's existing subscribers, not swapped in for them.
		uIMapAerialViewFriendHead.OnHeadIconItemClickEvent += onHeadItemClick;
	}

	private void OnDestroy()
	{
		int num;
		num = 0;
		while (num < this._itemList.Count)
		{
			this._itemList[num].Destroy();
			num = num + 1;
		}
		this._itemList.Clear();
	}

	public void HideTempPopupUis()
	{
		int num;
		num = 0;
		while (num < this._itemList.Count)
		{
			this._itemList[num].HideTempPopupUis();
			num = num + 1;
		}
	}

	public void HideTempPopupUisExcept(int islandId)
	{
		int num;
		num = 0;
		while (num < this._itemList.Count)
		{
			// With islandId 3, only heads showing other islands hide their popups.
			if (this._itemList[num].CurrentShowingIslandId != islandId)
			{
				this._itemList[num].HideTempPopupUis();
			}
			num = num + 1;
		}
	}

	public void ShowOrHide(bool visible)
	{
		int num;
		num = 0;
		while (num < this._itemList.Count)
		{
			this._itemList[num].ShowOrHide(visible);
			num = num + 1;
		}
	}
}
