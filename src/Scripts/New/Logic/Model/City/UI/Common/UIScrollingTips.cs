/*
 * Shows a stack of timed tip messages with the newest at the bottom. ShowTips pushes each shown
 * item up one line height, takes a pooled copy of the template, puts it at the front of the list
 * and starts a timer that hides it after the live time. Subclasses supply all visuals through the
 * virtual hooks and must call the RecycleItem callback when an item's disappear animation ends.
 * That callback stops the item's timer, kills its tweens, removes it from the list and returns its
 * instance to the pool. Initialize must run before ShowTips, since the pool and settings come from
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIScrollingTips : MonoBehaviour {

    private int _itemMaxCount;
    private float _itemLiveTime;
    private float _itemLineHeiht;
    private GameObject _itemTemplete;
    private ObjectPool _itemObjPool; // 用于进行GameObject实例的实体管理
    /// <summary>
    /// Index 0 is always the newest item, because ShowTips inserts at the front.
    /// </summary>
    private List<UIScrollingTipsItem> _showingItemList; // 用于进行metaData的数据管理

    public UIScrollingTips() {
        _showingItemList = new List<UIScrollingTipsItem>();
    }

    public void Initialize(int itemMaxCount, GameObject itemTemplete, float itemLiveTime, float itemLineHeiht)  {
        _itemMaxCount = itemMaxCount;
        _itemLiveTime = itemLiveTime;
        _itemLineHeiht = itemLineHeiht;
        
        _itemTemplete = itemTemplete;
        // The template itself stays hidden; only pooled copies are shown.
        MapUtil.SetGameObjectActiveStateSafe(false, itemTemplete);
        _itemObjPool = new ObjectPool(itemTemplete, itemMaxCount * 2, false);
    }

    public void ShowTips(object tipsParam) {
        // 1 所有已显示出来的itemMetaData都进入上移
        for (int i = 0; i < _showingItemList.Count; i++) {
            // Item i moves to (i+1) lines up and is told to disappear when i >= max-1. With max 3
            // and height 40, items 0, 1 and 2 move to 40, 80 and 120, and item 2 disappears, so
            // three stay visible counting the new one.
            MoveUp(_showingItemList[i], i >= _itemMaxCount - 1, (i + 1) * _itemLineHeiht);
        }
        // 2 对于新添加的ItemInstance以及对应的itemMetaData
        GameObject itemInstance = _itemObjPool.Retrive();
        // The copy is parented under the template's parent so it appears in the same container.
        MapUtil.ResetParentAndTransformToRaw(itemInstance, _itemTemplete.transform.parent.gameObject); 
        InitializeItem(itemInstance, tipsParam);

        UIScrollingTipsItem item = new UIScrollingTipsItem();
        item.ItemInstance = itemInstance;
        // The new item is inserted after the move loop, so it is not moved itself.
        _showingItemList.Insert(0, item);

        itemInstance.gameObject.SetActive(true);
        DisplayNewItem(item);

        // The handle is kept so MoveUp or RecycleItem can cancel the timer before it fires.
        item.DelayHideCoroutine = StartCoroutine(DelayHideNewItem(item, _itemLiveTime));
    }

    // ==========================显示与隐藏===============================
    private IEnumerator DelayHideNewItem(UIScrollingTipsItem itemObj, float itemLiveTime) {
        yield return new WaitForSeconds(itemLiveTime);
        // The item is recycled only if the subclass hook invokes the callback it is given.
        HideItemOnTimeOut(itemObj, RecycleItem);
        itemObj.DelayHideCoroutine = null;
    }

    protected virtual void DisplayNewItem(UIScrollingTipsItem item) {
    }

    protected virtual void HideItemOnTimeOut(UIScrollingTipsItem itemObj, System.Action<UIScrollingTipsItem> onDisappearComplete = null) {

    }

    protected virtual void DisplayItemMoveUp(UIScrollingTipsItem item, bool shouldDisappear, float destanation, System.Action<UIScrollingTipsItem> onDisappearComplete = null) {

    }

    protected virtual void InitializeItem(GameObject itemObj, object tipsParam) {

    }

    protected virtual void MoveUp(UIScrollingTipsItem item, bool shouldDisappear, float destanation) {
        if (shouldDisappear) {
            // An item forced out by the stack has its timer stopped, so it is not hidden a second
            // time on timeout.
            StopItemDelayHideCoroutine(item);
        }
        DisplayItemMoveUp(item, shouldDisappear, destanation, RecycleItem);
    }

    // 由tween来回调
    protected void RecycleItem(UIScrollingTipsItem item) {
        // The timer is stopped and the tweens killed before pooling, so nothing keeps acting on an
        // instance that may be reused for the next tip.
        StopItemDelayHideCoroutine(item);
        item.KillAllTween();
        _showingItemList.Remove(item);
        _itemObjPool.Recycle(item.ItemInstance);
        item.ItemInstance = null;
    }

	private void StopItemDelayHideCoroutine(UIScrollingTipsItem item) {
		if (item.DelayHideCoroutine != null) {
			StopCoroutine(item.DelayHideCoroutine);
			item.DelayHideCoroutine = null;
		}
	}

    protected virtual void OnDestroy() {
        _showingItemList.Clear();

        if (_itemObjPool != null) {
            _itemObjPool.Destroy();
            _itemObjPool = null;
        }
    }
}

public class UIScrollingTipsItem {

    private GameObject _itemInstance;
    private Coroutine _delayHideCoroutine;
    private List<Tween> _playingTweens; 

    public UIScrollingTipsItem() {
        _playingTweens = new List<Tween>();
    }

    public GameObject ItemInstance {
        get { return _itemInstance; }
        set { _itemInstance = value; }
    }

    public Coroutine DelayHideCoroutine {
        get { return _delayHideCoroutine; }
        set { _delayHideCoroutine = value; }
    }

    /// <summary>
    /// Kill(false) stops each tween without completing it, so the tweens' completion callbacks do
    /// not run.
    /// </summary>
    public void KillAllTween() {
        for (int i = 0; i < _playingTweens.Count; i++) {
            _playingTweens[i].Kill(false);
        }
        _playingTweens.Clear();
    }

    public void AddTween(Tween tween) {
        _playingTweens.Add(tween);
    }
}
