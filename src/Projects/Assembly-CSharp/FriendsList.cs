/*
 * Shows a scrolling friend list on a VirtualList, with an optional trailing invite or connect row
 * and a name search. Initialize registers three prefabs and the VirtualList callbacks. SetData
 * copies the friends and rebuilds the list. Typing a search filters and sorts the friends through
 * FriendMgr into a second list, which OnRequestItem prefers over the full list when it fills rows.
 * Subclasses can react to enable and disable through virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class FriendsList : MonoBehaviour
{
    public VirtualList virtualList;
    public InputField searchInput;
    public Button clearBtn;
    public GameObject invitePrefab;
    public GameObject connectPrefab;

    /// <summary>
    /// Every friend passed to SetData; the filtered list holds search results and is empty when no
    /// search is active.
    /// </summary>
    protected List<IFriendData> _dataList = new List<IFriendData>();
    protected List<IFriendData> _siftList = new List<IFriendData>();

    private bool _showInvite = false;

    protected virtual void OnEnableActive() { }

    protected virtual void OnDisableActive() { }

    private void OnEnable()
    {
        clearBtn.gameObject.SetActive(false);
        OnEnableActive();
    }

    private void OnDisable()
    {
        OnDisableActive();
    }

    public void Initialize(GameObject itemPrefab, bool showInvite = false)
    {
        // Prefab index 0 is a friend row, 1 the invite row and 2 the connect row, matching
        // GetItemPrefabIndex.
        this.virtualList.SetItemPrefabs(new GameObject[3] { itemPrefab, invitePrefab, connectPrefab });
        _showInvite = showInvite;
        InitVirtualList();
    }

    protected void InitVirtualList()
    {
        virtualList.GetItemPrefabIndex += GetItemPrefabIndex;
        virtualList.OnRequestItem += OnRequestItem;
    }

    public void SetData<T>(List<T> dataList) where T : IFriendData
    {
        _dataList.Clear();
        if (dataList != null)
        {
            for (int i = 0, iMax = dataList.Count; i < iMax; i++)
            {
                _dataList.Add(dataList[i]);
            }
        }

        RebuildForWholeList();
    }

    public void SetSerachHorizontalPadding(int leftPadding = 0, int rightPadding = 0)
    {
        var rect = this.searchInput.transform as RectTransform;
        // A padding of zero keeps the current offset, so (20, 0) sets only the left offset to 20.
        rect.offsetMin = new Vector2(leftPadding != 0 ? leftPadding : rect.offsetMin.x, rect.offsetMin.y);
        rect.offsetMax = new Vector2(rightPadding != 0 ? rightPadding : rect.offsetMax.x, rect.offsetMax.y);
    }

    protected virtual void RebuildForWholeList(bool resetPosition = false)
    {
        // With the invite row, 5 friends give 6 rows, and row index 5 becomes the invite or
        // connect row.
        this.virtualList.Rebuild(this._dataList.Count + (this._showInvite ? 1 : 0));
        if (resetPosition)
        {
            this.virtualList.scrollRect.verticalNormalizedPosition = 1;
        }
    }

    protected virtual int GetItemPrefabIndex(int index)
    {
        if (index >= _dataList.Count)
        {
            // Rows past the friend data become the connect row for guests and the invite row for
            // everyone else.
            return Global.isGuest ? 2 : 1;
        }

        return 0;
    }

    protected virtual void OnRequestItem(VirtualListItem vItem)
    {
        if (vItem.PrefabIndex == 0)
        {
            IFriendData data = null;
            // Search results win when they reach this index; otherwise the full list is used, and
            // with neither the item gets null and shows empty values.
            if (this._siftList.Count > vItem.Index)
            {
                data = this._siftList[vItem.Index];
            }
            else if (this._dataList.Count > vItem.Index)
            {
                data = this._dataList[vItem.Index];
            }
            FriendsListItem item = vItem.gameObject.GetComponent<FriendsListItem>();
            item.SetData(data);
        }
    }

    public void OnBtnSearchCleanClick()
    {
        if (searchInput.isFocused)
        {
            searchInput.DeactivateInputField();
        }
        // With empty text the list is left as it is; otherwise it goes back to the full list
        // scrolled to the top before the text is cleared.
        if (string.IsNullOrEmpty(searchInput.text)) return;
        this.RebuildForWholeList(true);
        this.searchInput.text = string.Empty;
    }

    public void OnSearchTextChange(string str)
    {
        if (string.IsNullOrEmpty(searchInput.text))
        {
            this.clearBtn.gameObject.SetActive(false);
            this._siftList.Clear();
            this.RebuildForWholeList(true);
        }
        else
        {
            this.clearBtn.gameObject.SetActive(true);
            var text = searchInput.text.ToLower();
            var list = MonoSingleton<FriendMgr>.Instance.GetFriendListByName(this._dataList, text);
            list.Sort(new SortNick(text).Sort);
            // The same results in the same order skip the rebuild, so the scroll position is kept.
            if (this._siftList.Count > 0 && this._siftList.Count == list.Count && this._siftList.SequenceEqual(list))
            {
                return;
            }
            this._siftList = list;
            // The filtered view has no invite row.
            virtualList.Rebuild(this._siftList.Count);
            virtualList.scrollRect.verticalNormalizedPosition = 1;
        }
    }
}
