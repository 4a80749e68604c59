/*
 * Shows recommended activities as a horizontal pager. Init reads the manager's recommend list,
 * then Load lays out one viewport-wide page and one indicator point per entry and fills each page
 * with an ActivityRecommendItem, yielding a frame per step. Swipes and the arrow buttons change
 * PageIndex, whose setter tweens the ScrollRect and moves the indicator. Close tears down the
 * page, point and item lists built by the loaders but keeps the first page and point as templates
 * for the next Init.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean;
using UnityEngine;
using UnityEngine.UI;

public class UIActivityPanelRecommend : MonoBehaviour {

    [SerializeField]
    private GameObject                _actRecommendItem;
    [SerializeField]
    private ScrollRect                _scrollRect;
    [SerializeField]
    private RectTransform             _originalPage;
    [SerializeField]
    private RectTransform             _originalPoint;
    [SerializeField]
    private Transform                 _actRecommendItemParentRect;
    [SerializeField]
    private Button                    _leftSwipeBtn;
    [SerializeField]
    private Button                    _rightSwipeBtn;

    private List<RectTransform>       _itemPages = new List<RectTransform>();
    private List<GameObject>          _itemPoints = new List<GameObject>();
    private List<ActivityRecommendItem> _itemList = new List<ActivityRecommendItem>();

    private List<RecommendActionData> _dataList;
    private int                       _dataListCount;
    private float                     _scrollHorizontalPosPreGap;
    private int                       _pageIndex;

    /// <summary>
    /// 是否展示红点
    /// </summary>
    public bool IsShowRedPoint {
        get
        {
            // Shows only when the manager flag is set and this is the user's first entry of the
            // day; OnDisable and Close both clear the manager flag.
            return MonoSingleton<ActivityCenterMgr>.Instance.isShowRecommendActRedPoint && Global.userData.dailyFirstIn;
        }
    }
    private void Awake() {
        _leftSwipeBtn.onClick.AddListener(LeftSwipe);
        _rightSwipeBtn.onClick.AddListener(RightSwipe);
    }

    private void OnEnable() {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
        // Requests recommend data only if the manager has none yet; this coroutine does not call
        // Init.
        StartCoroutine(RequestData());
    }

    /// <summary>
    /// 获取服务端数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestData() {
        if (!MonoSingleton<ActivityCenterMgr>.Instance.isRecommendDataBack) {
            yield return MonoSingleton<ActivityCenterMgr>.Instance.RequestRecommendActData();
        }
    }
    private void OnDisable() {
        // Resetting through the setter scrolls back to the first page and focuses its point.
        PageIndex = 0;
        MonoSingleton<ActivityCenterMgr>.Instance.isShowRecommendActRedPoint = false;
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    private int PageIndex {
        get { return _pageIndex; }
        set {
            _pageIndex = value;
            // Position is page times gap: with 4 pages the gap is 1/3, so page 2 tweens over 0.4 s
            // to about 0.667; the callback then sets the exact value using _pageIndex as it is at
            // completion.
            _scrollRect.DOHorizontalNormalizedPos(_pageIndex * _scrollHorizontalPosPreGap, 0.4f).OnComplete(() => {
                _scrollRect.horizontalNormalizedPosition = _pageIndex * _scrollHorizontalPosPreGap;
            });
            SetPagePoints(_pageIndex);
        }
    }

    /// <summary>
    /// 滑动事件
    /// </summary>
    /// <param name="finger"></param>
    private void OnFingerSwipe(LeanFinger finger) {
        // With zero or one entry there is no other page, so swipes are ignored; for one entry Init
        // also hides the arrows.
        if (_dataListCount <= 1) {
            return;
        }
        
        if (finger.Direction == SwipeDirection.Left) {
            LeftSwipe();
        }

        if (finger.Direction == SwipeDirection.Right) {
            RightSwipe();
        }
    }

    /// <summary>
    /// 向左滑动
    /// </summary>
    private void LeftSwipe() {
        // A left swipe advances to the next page and stops at the last index, _dataListCount - 1.
        if (PageIndex + 1 >= _dataListCount) {
            return;
        }
        
        PageIndex += 1;
    }

    /// <summary>
    /// 向右滑动
    /// </summary>
    private void RightSwipe() {
        // A right swipe goes back one page and stops at 0.
        if (PageIndex <= 0) {
            return;
        }

        PageIndex -= 1;
    }

    /// <summary>
    /// 初始化推荐活动
    /// </summary>
    public void Init() {
        _dataList = MonoSingleton<ActivityCenterMgr>.Instance.recommedActList;
        _dataListCount = _dataList.Count;
        // With an empty list, no layout is built and the arrows are left as they were.
        if (_dataListCount <= 0) {
            return;
        }
        ShowSwipeBtn(_dataListCount != 1);
        StartCoroutine(Load());
    }

    /// <summary>
    /// 显示滑动箭头
    /// </summary>
    /// <param name="show"></param>
    private void ShowSwipeBtn(bool show) {
        _leftSwipeBtn.gameObject.SetActive(show);
        _rightSwipeBtn.gameObject.SetActive(show);
    }
    
    /// <summary>
    /// 加载推荐活动详细数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator Load() {
        // Items are created only after every page exists, because item i is parented under
        // _itemPages[i].
        yield return InitContent(_dataListCount);
        StartCoroutine(InitRecommendItemList());
    }

    /// <summary>
    /// 初始化活动物体内容布局
    /// </summary>
    /// <param name="count">活动数量</param>
    /// <returns></returns>
    private IEnumerator InitContent(int count) {
        // Content width is the viewport width times count; for example, a 600-wide viewport and 3
        // entries give 1800.
        _scrollRect.content.sizeDelta = new Vector2(_scrollRect.viewport.rect.width * count, _scrollRect.viewport.rect.height);

        for (var i = 0; i < count; i++) {
            RectTransform itemPage;
            RectTransform itemPoint;
            // Index 0 reuses the template page and point already in the scene; later indices are
            // clones placed beside them.
            if (i == 0) {
                itemPage = _originalPage;
                itemPoint = _originalPoint;
            }
            else {
                itemPage = Instantiate(_originalPage);
                itemPage.SetParent(_actRecommendItemParentRect, false);
                itemPoint = Instantiate(_originalPoint);
                itemPoint.SetParent(_originalPoint.parent, false);
            }
            _itemPages.Add(itemPage);
            _itemPages[i].sizeDelta = new Vector2(_scrollRect.viewport.rect.width, 0);
            // Page i sits at i viewport widths: 0, 600 and 1200 for a 600-wide viewport.
            _itemPages[i].anchoredPosition = new Vector2(i * _scrollRect.viewport.rect.width, 0);
            _itemPoints.Add(itemPoint.gameObject);
            
            yield return null;
        }
        // Clamping the divisor to at least 1 prevents division by zero: count 1 gives a gap of 1,
        // and count 5 gives 0.25.
        _scrollHorizontalPosPreGap = (1f / Mathf.Clamp(count - 1, 1, int.MaxValue));
        // The indicator row is hidden when there is a single entry.
        _originalPoint.parent.gameObject.SetActive(count != 1);
        SetPagePoints(0);
    }

    /// <summary>
    /// 初始化推荐物体列表条目
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitRecommendItemList() {
        for (var i = 0; i < _dataListCount; i++) {
            var item = Instantiate(_actRecommendItem).GetComponent<ActivityRecommendItem>();
            item.transform.SetParent(_itemPages[i], false);
            _itemList.Add(item);
            item.Init(_dataList[i]);

            yield return null;
        }
    }
    
    /// <summary>
    /// 设置活动下标
    /// </summary>
    /// <param name="focusIndex">聚焦下标</param>
    private void SetPagePoints(int focusIndex) {
        for (int i = 0; i < _itemPoints.Count; i++) {
            // Each point's child named "Image" is its highlight, and only the focused point's
            // highlight is shown.
            _itemPoints[i].transform.Find("Image").gameObject.SetActive(i == focusIndex);
        }
    }

    /// <summary>
    /// 关闭窗口时执行
    /// </summary>
    public void Close() {
        // Coroutines stop first so no loader adds pages or items while the lists are being torn
        // down.
        StopAllCoroutines();
        for (int i = 0, count = _itemList.Count; i < count; i++) {
            Destroy(_itemList[i].gameObject);
        }

        // These loops start at 1 so the template point and page at index 0 survive for the next
        // Init; every item is a clone, so all items are destroyed.
        for (int i = 1, count = _itemPoints.Count; i < count; i++) {
            Destroy(_itemPoints[i].gameObject);
        }
        for (int i = 1, count = _itemPages.Count; i < count; i++) {
            Destroy(_itemPages[i].gameObject);
        }
        // Clearing the lists lets the next Init rebuild from index 0.
        _itemList.Clear();
        _itemPoints.Clear();
        _itemPages.Clear();
        MonoSingleton<ActivityCenterMgr>.Instance.isShowRecommendActRedPoint = false;
    }
}
