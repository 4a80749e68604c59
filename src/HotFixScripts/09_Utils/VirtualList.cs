/*
 * Builds list items under this transform, reusing hidden items that share a prefab slot, and
 * passes each item to OnRequestItem so the caller can fill it. New items wait in a pending queue.
 * The queue is drained at once, or one item per RequestInterval through a coroutine, and
 * LateUpdate retries while items remain, for example after the list was hidden. ClearList hides
 * and recycles every item and stops any draining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VirtualList : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _itemPrefabs;

    /// <summary>
    /// Called once for each item as it leaves the pending queue; it may be null.
    /// </summary>
    public Action<VirtualListItem> OnRequestItem;
    /// <summary>
    /// Maps a list index to a prefab slot; when null, every item uses slot 0.
    /// </summary>
    public Func<int, int> GetItemPrefabIndex;
    /// <summary>
    /// Seconds between requests; a value of zero or less drains the whole queue in one call.
    /// </summary>
    public float RequestInterval;
    public bool AllowReverseRequest;

    private ScrollRect _scrollRect;
    private List<VirtualListItem> _items = new List<VirtualListItem>();
    /// <summary>
    /// Hidden items kept for reuse, matched by prefab slot.
    /// </summary>
    private List<VirtualListItem> _recycled = new List<VirtualListItem>();
    private List<VirtualListItem> _pending = new List<VirtualListItem>();
    /// <summary>
    /// Non-null while RequestPending runs; this keeps a second coroutine from starting.
    /// </summary>
    private Coroutine _requestCoroutine;
    private int _count;

    public ScrollRect scrollRect
    {
        get
        {
            if (_scrollRect == null)
            {
                _scrollRect = GetComponentInParent<ScrollRect>();
            }
            return _scrollRect;
        }
    }

    public int ItemCount
    {
        get { return _count; }
    }

    public void SetItemPrefabs(GameObject[] prefabs)
    {
        _itemPrefabs = prefabs;
    }

    public void Rebuild(int count)
    {
        ClearList();
        AddItems(count);
    }

    public void AddItems(int count)
    {
        int start = _items.Count;
        // Counting starts after the existing items, so adding 5 to a list of 10 gives indexes 10
        // to 14 and a total of 15.
        _count = start + count;
        for (int i = 0; i < count; i++)
        {
            VirtualListItem item = CreateItem(start + i);
            _items.Add(item);
            if (AllowReverseRequest)
            {
                // Inserting at the front reverses the batch: adding items 0, 1 and 2 queues 2, 1,
                // 0, ahead of any older pending items.
                _pending.Insert(0, item);
            }
            else
            {
                _pending.Add(item);
            }
        }
        RequestItems();
    }

    private void LateUpdate()
    {
        if (_pending.Count > 0)
        {
            RequestItems();
        }
    }

    private void OnDisable()
    {
        // Deactivating the GameObject stops its coroutines, so the handle is dropped to let
        // RequestItems start a fresh one later.
        _requestCoroutine = null;
    }

    // Items are asked for while the list shows; a hidden list asks for them once it shows again.
    private void RequestItems()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (RequestInterval > 0)
        {
            if (_requestCoroutine == null)
            {
                _requestCoroutine = StartCoroutine(RequestPending());
            }
        }
        else
        {
            // With no interval, every pending item is requested within this call.
            while (_pending.Count > 0)
            {
                RequestNext();
            }
        }
    }

    private IEnumerator RequestPending()
    {
        while (_pending.Count > 0)
        {
            RequestNext();
            // The wait comes after each request, so the first item goes out immediately.
            yield return Yielders.GetWaitForSeconds(RequestInterval);
        }
        // Cleared at the end so a later AddItems can start a new coroutine.
        _requestCoroutine = null;
    }

    private void RequestNext()
    {
        // Items are taken from the front, so the queue order set by AddItems is the request order.
        VirtualListItem item = _pending[0];
        _pending.RemoveAt(0);
        if (OnRequestItem != null)
        {
            OnRequestItem(item);
        }
    }

    private VirtualListItem CreateItem(int index)
    {
        int prefabIndex = GetItemPrefabIndex != null ? GetItemPrefabIndex(index) : 0;
        // The first hidden item with the same prefab slot is reused; otherwise a new one is
        // instantiated.
        VirtualListItem item = _recycled.Find(recycled => recycled.PrefabIndex == prefabIndex);
        if (item != null)
        {
            _recycled.Remove(item);
        }
        else
        {
            GameObject go = Instantiate(_itemPrefabs[prefabIndex], transform, false);
            item = go.GetComponent<VirtualListItem>();
            // A prefab without a VirtualListItem component gets one added.
            if (item == null)
            {
                item = go.AddComponent<VirtualListItem>();
            }
            item.PrefabIndex = prefabIndex;
        }
        item.Index = index;
        // Moved to the last sibling, so child order follows creation order even for a reused item.
        item.transform.SetAsLastSibling();
        item.gameObject.SetActive(true);
        return item;
    }

    public void ClearList()
    {
        if (_requestCoroutine != null)
        {
            StopCoroutine(_requestCoroutine);
            _requestCoroutine = null;
        }
        // Pending items are dropped, so no cleared item is requested later.
        _pending.Clear();
        foreach (VirtualListItem item in _items)
        {
            // Items are hidden, not destroyed, and go back into the recycle list.
            item.gameObject.SetActive(false);
            _recycled.Add(item);
        }
        _items.Clear();
        _count = 0;
    }

    public void ForceRebuildLayout()
    {
        // Recomputes this list's layout now instead of waiting for Unity's next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void NotifyItemSizeChanged(GameObject item)
    {
        ForceRebuildLayout();
    }
}
