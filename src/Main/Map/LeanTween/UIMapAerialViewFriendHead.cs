/*
 * Shows a row of up to three friend avatars above a map island and keeps the row on the island's
 * position every frame, with an extra vertical offset that animates in. RefreshFriendData fills
 * the avatar items and their spread-out target positions. It then lays the row out either expanded
 * (one friend) or collapsed to the first avatar with an arrow. An avatar click goes through
 * OnHeadIconItemClick: a collapsed row expands, and an expanded row toggles a small name-and-star
 * panel above that avatar, after which OnHeadIconItemClickEvent is raised. Expand, Shrink and the
 * info panel each kill their previous tween before starting a new one, while the emerge and hide
 * scale tweens use their own field.
 */
using System;
using UnityEngine;
using DG;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 地图鸟瞰视图中岛屿上方的好友头像组
/// </summary>
public class UIMapAerialViewFriendHead : MonoBehaviour
{
    /// <summary>
    /// 好友头像点击事件（岛屿Id，头像索引）
    /// </summary>
    public event Action<int, int> OnHeadIconItemClickEvent;

    #region 成员开Public方法

    /// <summary>
    /// Stays -1 until RefreshFriendData gets a positive island id that differs from the current
    /// one; it is the island id sent with click events and the test for whether the emerge
    /// animation plays.
    /// </summary>
    public int CurrentShowingIslandId
    {
        get { return _currentShowingIslandId; }
        set { _currentShowingIslandId = value; }
    }

    #endregion

    #region 序列化字段

    [SerializeField] private GameObject _headIconItemTemplete;   // 头像模板
    [SerializeField] private GameObject _objExpandArrow;        // 箭头Icon
    [SerializeField] private GameObject _objFriendInfoRoot;     // 好友信息面板
    [SerializeField] private Text _textFriendName;             // 好友名字
    [SerializeField] private Text _textFriendStar;             // 星星
    [SerializeField] private RectTransform _raycastBlocker;    // 点击遮罩
    #endregion
    #region 成员常量

    private const float InfoRootScaleStart = 0.4f;         // 初始缩放
    private const int HeadItemWidth = 110;     //头像宽度
    private const int MaxHeadIconItemCount = 3;        // 最大头像个数

    #endregion

    #region 成员字段

    /// <summary>
    /// During the emerge animation the follow offset is interpolated from start to target, rising
    /// 60 units, and Update adds it to the followed position.
    /// </summary>
    Vector3 _vecIslandFollowPosOffsetStart = new Vector3(0, 0, 0);
    Vector3 _vecIslandFollowPosOffsetTarget = new Vector3(0, 60, 0);
    Vector3 _vecIslandFollowPosOffset = new Vector3(0, 0, 0);
    private UIMapAerialViewFriendHeadIconItem[] _headObjectArr;    // 头像对象数组
    /// <summary>
    /// Filled by RefreshFriendData, centred on zero: three friends give x = -110, 0, 110 and two
    /// give -55, 55.
    /// </summary>
    private Vector3[] _headObjectTarPosArr;   //  头像对象目标坐标
    private RectTransform _infoRootRectTransformCache;    // 缓存的好友信息区域RTR
    /// <summary>
    /// Only x is overwritten for each clicked avatar, so y and z keep the layout position read in
    /// Awake.
    /// </summary>
    private Vector3 _vecInfoRootPosCache;      //缓存的好友信息区域localpos
    private MapIslandItemFriend[] _currentFriendDatas;  //当前小友数据
    private int _currentFriendIndex;                    //当前的小友头像序列
    private Transform _targetTransformToFollow;     //  跟随目标rootTransform
    private Sequence _currentTweenSequence;        //  当前序列补间动画
    private Tweener _infoRootTween;              // 当前信息栏补间动画
    private bool _expanded;                     // 是否展开状态
    private bool _friendInfoShowing;       // 是否显示信息
    int _currentShowingIslandId = -1;
    Tweener _emergeOrHideTweener;
    /// <summary>
    /// Records whether emerge or hide was played last, so ShowOrHide can skip repeated requests.
    /// </summary>
    bool _currentShowing = false;

    #endregion

    #region Unity回调

    private void Awake()
    {
        _headIconItemTemplete.SetActive(false);   //先默认隐藏头像
        _headObjectTarPosArr = new Vector3[MaxHeadIconItemCount];
        // The callback gives each created item its index and routes its clicks to
        // OnHeadIconItemClick.
        MapUtil.DuplicateMonoBehaviourToArray(ref _headObjectArr, MaxHeadIconItemCount, _headIconItemTemplete, "FriendHeadIcon#", (index, item) =>
        {
            item.SetIndex(index);
            // Delegate.Combine appends this handler to any action already on the item instead of
            // replacing it.
            item.OnButtonClick = (UnityEngine.Events.UnityAction<int>)Delegate.Combine(item.OnButtonClick, new UnityEngine.Events.UnityAction<int>(OnHeadIconItemClick));
        });
        // Item 0 becomes the last sibling, and later UI siblings draw over earlier ones, so it
        // draws above the others where collapsed avatars overlap.
        ResetSiblingMode(false);   //默认按照逆向渲染
        _infoRootRectTransformCache = _objFriendInfoRoot.GetComponent<RectTransform>();
        _infoRootRectTransformCache.localScale = new Vector3(InfoRootScaleStart, InfoRootScaleStart, 1);
        _vecInfoRootPosCache = _infoRootRectTransformCache.anchoredPosition3D;
        // With null data the group deactivates itself, and id -1 keeps the emerge animation from
        // starting.
        RefreshFriendData(-1, null);
        _objFriendInfoRoot.SetActive(false);
        // 头像展开状态初始化
        _objExpandArrow.transform.localScale = new Vector3(0.7f, 0.7f, 1);
        // The arrow pulses between 0.7 and 1.2 forever, 0.4 seconds each way, taking its duration
        // from InfoRootScaleStart.
        _objExpandArrow.transform.DOScale(1.2f, InfoRootScaleStart).SetLoops(-1, LoopType.Yoyo);

    }

    /// <summary>
    /// 重置子对象渲染模式
    /// </summary>
    /// <param name="forward">是否为正向渲染</param>
    private void ResetSiblingMode(bool forward = true)
    {
        if (forward)
        {
            // 正向渲染（0 最上层）
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                _headObjectArr[i].transform.SetSiblingIndex(i);
            }
        }
        else
        {
            // 逆向渲染（_headObjectArr.Length - 1 最上层）
            int invertIndex = 0;
            // With three items the sibling order becomes 2, 1, 0.
            for (int i = _headObjectArr.Length - 1; i >= 0; i--)
            {
                _headObjectArr[i].transform.SetSiblingIndex(invertIndex++);
            }
        }
    }

    /// <summary>
    /// 头像点击面板
    /// </summary>
    /// <param name="index">点击对应头像索引值</param>
    private void OnHeadIconItemClick(int index)
    {
        // Local expand or panel state is updated before outside listeners get the island id and
        // index.
        OnFriendHeadClick(index);
        if (OnHeadIconItemClickEvent != null)
        {
            OnHeadIconItemClickEvent(CurrentShowingIslandId, index);
        }
    }

    /// <summary>
    /// 刷新小鸟（头像）数据 
    /// 初始化构造函数先调用
    /// </summary>
    /// <param name="friendDatas">头像数据</param>
    public void RefreshFriendData(int islandId, MapIslandItemFriend[] friendDatas)
    {
        // Evaluated before CurrentShowingIslandId changes, so refreshing the same island keeps the
        // group at its current scale.
        var emerge = islandId > 0 && CurrentShowingIslandId != islandId;
        _currentFriendDatas = friendDatas;
        bool show = _currentFriendDatas != null && _currentFriendDatas.Length > 0;
        bool isOneFriend = _currentFriendDatas != null && _currentFriendDatas.Length == 1;
        if (friendDatas != null && _headObjectArr != null)
        {
            // Only the first three entries get avatars; the loop stops at the shorter of the two
            // arrays.
            for (var i = 0; i < friendDatas.Length && i < _headObjectArr.Length; i++)
            {
                // A null result is ignored by the item's RefreshData, which then keeps its
                // previous image.
                FriendData friendInfo = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(friendDatas[i].uid);
                _headObjectArr[i].RefreshData(friendInfo);
                _headObjectTarPosArr[i] = new Vector3((i - (friendDatas.Length - 1) * 0.5f) * HeadItemWidth, 0, 0);   // 全有存储
            }
        }
        // No data hides the whole group, and none of the layout below runs.
        gameObject.SetActive(show);
        if (show)
        {
            HideFriendInfo();    //  隐藏好友信息
            // A single friend is always shown expanded without the arrow; several friends start
            // collapsed to the first avatar.
            if (isOneFriend)
            {
                _expanded = true;
                Expand(true);
            }
            else
            {
                _expanded = false;
                Shrink(true);
            }

            if (emerge)
            {
                CurrentShowingIslandId = islandId;
                PlayEmergeAnimation();
            }
        }
    }
    void KillEmergeOrHideTweener()
    {
        if (_emergeOrHideTweener != null)
        {
            // Killing without completing leaves the scale where it is, so the next tween starts
            // from there.
            _emergeOrHideTweener.Kill(false);
            _emergeOrHideTweener = null;
        }
    }
    void PlayEmergeAnimation()
    {
        _currentShowing = true;
        // Starts near zero so the group stays invisible during the random delay before scaling up.
        transform.localScale = Vector3.one * 0.0001f;
        KillEmergeOrHideTweener();
        // The getter always returns 0, so the tween runs 0 to 1 over 0.3 s after a random 0.1 to
        // 0.6 s delay, scaling the group and raising the follow offset together.
        _emergeOrHideTweener = DOTween.To(() => 0f, (value) =>
         {
             transform.localScale = Vector3.one * value;
             _vecIslandFollowPosOffset = Vector3.Lerp(_vecIslandFollowPosOffsetStart, _vecIslandFollowPosOffsetTarget, value);
         }, 1, 0.3f).SetDelay(UnityEngine.Random.value * 0.5f + 0.1f);
    }

    void PlayHideAnimation()
    {
        _currentShowing = false;
        KillEmergeOrHideTweener();
        // Shrinks from the current scale to 0 over 0.15 s after a 0.05 to 0.25 s delay; the follow
        // offset is left at its target.
        _emergeOrHideTweener = DOTween.To(() => transform.localScale.x, value => transform.localScale = Vector3.one * value, 0, 0.15f).SetDelay(UnityEngine.Random.value * 0.2f + 0.05f);
    }
    /// <summary>
    /// 移除前一个补间动画
    /// </summary>
    private void KillLastTween()
    {
        if (_currentTweenSequence != null)
        {
            _currentTweenSequence.Kill();
            _currentTweenSequence = null;
        }
    }

    /// <summary>
    /// 重置射线遮罩尺寸值
    /// </summary>
    private void ResetRaycastBlockerSize(int itemCount)
    {
        // Three expanded friends give a 330 x 110 blocker, and a collapsed row gives 110 x 110.
        _raycastBlocker.sizeDelta = new Vector2(itemCount * HeadItemWidth, HeadItemWidth);
    }

    /// <summary>
    /// 展开
    /// </summary>
    /// <param name="directly">是否展开到终点</param>
    private void Expand(bool directly = false)
    {
        HideFriendInfo();   //  隐藏好友信息
        KillLastTween();    // 取消Tween补间动画
        _objExpandArrow.SetActive(false);   // 隐藏Icon面板

        // Requires _currentFriendDatas to be set.
        int friendCount = _currentFriendDatas.Length;
        ResetRaycastBlockerSize(friendCount);
        for (int i = 0; i < _headObjectArr.Length; i++)
        {
            // Avatars beyond the friend count are hidden.
            _headObjectArr[i].gameObject.SetActive(i < friendCount);
        }
        _expanded = true;

        // 展开到终点
        if (directly)
        {
            for (int i = 0; i < _headObjectArr.Length && i < friendCount; i++)
            {
                _headObjectArr[i].transform.localPosition = _headObjectTarPosArr[i];
            }
        }
        else
        {
            float animationTime = 0.15f;
            _currentTweenSequence = DOTween.Sequence();
            // Two friends slide straight to their slots over 0.15 s; three friends first gather at
            // the last slot, then fan out, for 0.3 s in all.
            if (friendCount == 2)     //仅有两个好友
            {
                for (int i = 0; i < _headObjectArr.Length && i < friendCount; i++)
                {
                    _currentTweenSequence.Insert(0, _headObjectArr[i].transform.DOLocalMove(_headObjectTarPosArr[i], animationTime)).SetEase(Ease.Linear);
                }
            }
            else if (friendCount == _headObjectArr.Length)     //全部好友
            {
                // For three friends this is x = 110.
                var targetPos = _headObjectTarPosArr[_headObjectTarPosArr.Length - 1];
                float animationSplit = 0.15f;
                for (int i = 0; i < _headObjectArr.Length && i < friendCount; i++)
                {
                    // 先运动到目标顶层
                    _currentTweenSequence.Insert(0, _headObjectArr[i].transform.DOLocalMove(targetPos, animationSplit)).SetEase(Ease.Linear);
                    // 再单独铺开
                    _currentTweenSequence.Insert(animationSplit, _headObjectArr[i].transform.DOLocalMove(_headObjectTarPosArr[i], animationTime)).SetEase(Ease.Linear);
                }
            }

        }
    }

    /// <summary>
    /// 收缩
    /// </summary>
    /// <param name="directly">是否为直接结果</param>
    private void Shrink(bool directly = false)
    {
        HideFriendInfo();   //  隐藏好友信息
        KillLastTween();    // 取消Tween补间动画
        _expanded = false;
        int friendCount = _currentFriendDatas.Length;
        // A collapsed row blocks one avatar width, or nothing when there are no friends.
        ResetRaycastBlockerSize(friendCount == 0 ? 0 : 1);
        if (directly)
        {
            // 头像直接收缩
            for (int i = 0; i < _headObjectArr.Length; i++)
            {
                // Snaps to the collapsed look at once: only avatar 0 is shown, at the origin, with
                // the arrow.
                _headObjectArr[i].gameObject.SetActive(i == 0);
            }
            ResetHeadIconItemPos(_headObjectArr[0]);  // 目标头像重置位置
            _objExpandArrow.SetActive(true);
        }
        else
        {
            float animationTime = 0.15f;
            _currentTweenSequence = DOTween.Sequence();
            if (friendCount == 2)
            {
                for (int i = 0; i < _headObjectArr.Length; i++)
                {
                    // Only avatars that are currently active are tweened back to the origin.
                    if (_headObjectArr[i].gameObject.activeSelf)
                    {
                        _currentTweenSequence.Insert(0, _headObjectArr[i].transform.DOLocalMove(Vector3.zero, animationTime)).SetEase(Ease.Linear);
                    }
                }
            }
            else if (friendCount == _headObjectArr.Length)
            {
                // Three friends gather at the last slot, then return to the origin together.
                var targetPos = _headObjectTarPosArr[_headObjectTarPosArr.Length - 1];
                float animationSplit = 0.15f;
                for (int i = 0; i < _headObjectArr.Length; i++)
                {
                    if (_headObjectArr[i].gameObject.activeSelf)
                    {
                        // 先运动到目标顶层
                        _currentTweenSequence.Insert(0, _headObjectArr[i].transform.DOLocalMove(targetPos, animationSplit)).SetEase(Ease.Linear);
                        // 再收回原点
                        _currentTweenSequence.Insert(animationSplit, _headObjectArr[i].transform.DOLocalMove(Vector3.zero, animationTime)).SetEase(Ease.Linear);
                    }
                }
            }

            // Hiding the other avatars and showing the arrow waits until the slide ends, so the
            // avatars stay visible while they move; if Expand kills the sequence first, this
            // callback does not run.
            _currentTweenSequence.OnComplete(() =>
            {
                for (int i = 0; i < _headObjectArr.Length; i++)
                {
                    _headObjectArr[i].gameObject.SetActive(i == 0);
                }
                _objExpandArrow.SetActive(true);
            });
        }
    }

    /// <summary>
    /// 重置头像x轴坐标值
    /// </summary>
    /// <param name="item">目标头像</param>
    /// <param name="posItemOffset">Item相对偏移值</param>
    private void ResetHeadIconItemPos(UIMapAerialViewFriendHeadIconItem item, int posItemOffset = 0)
    {
        // An offset of 1 gives x = 110.
        if (item != null)
            (item.transform as RectTransform).anchoredPosition3D = new Vector3(HeadItemWidth * posItemOffset, 0, 0);
    }

    private void OnDestroy()
    {
        // 移除
        if (_currentTweenSequence != null)
        {
            _currentTweenSequence.Kill();
            _currentTweenSequence = null;
        }
        KillEmergeOrHideTweener();
    }

    /// <summary>
    /// 匀速跟随
    /// 目标Transform
    /// </summary>
    private void Update()
    {
        if (_targetTransformToFollow != null)
        {
            // Converts the target's world position into the parent's local space each frame and
            // adds the emerge offset, so the row tracks the island as the map moves.
            transform.localPosition = transform.parent.InverseTransformPoint(_targetTransformToFollow.position) + _vecIslandFollowPosOffset;
        }
    }

    /// <summary>
    /// 跟随到目标坐标
    /// 转换到跟节点坐标的位置将
    /// </summary>
    /// <param name="rootTransform"></param>
    public void FollowTarget(Transform rootTransform)
    {
        _targetTransformToFollow = rootTransform;
    }

    /// <summary>
    /// 好友头像点击
    /// </summary>
    /// <param name="index">头像点击index</param>
    public void OnFriendHeadClick(int index)
    {
        // A click on a collapsed row only expands it; no panel opens.
        if (_expanded)
        {
            // 展开状态下小鸟头像点击行为
            if (index >= 0 && index < _currentFriendDatas.Length
                && index < _headObjectArr.Length
                )  // 合并准入
            {
                // A different avatar, or the same one while the panel is closed, opens the panel;
                // clicking the avatar whose panel is open closes it.
                if (_currentFriendIndex != index || !_friendInfoShowing)    // 第一次进入||准备切换好友数据面板
                {
                    _currentFriendIndex = index;
                    _friendInfoShowing = true;  // 设置当前数据面板
                    var dataItem = _currentFriendDatas[index];
                    var headItem = _headObjectArr[index];
                    bool dataAvaliabed = dataItem != null;
                    // A null data entry keeps the panel hidden but still counts as showing, so the
                    // next click on it takes the close branch.
                    _objFriendInfoRoot.SetActive(dataAvaliabed);    //  合并显示逻辑
                    // Puts the panel horizontally above the clicked avatar.
                    _vecInfoRootPosCache.x = (headItem.transform as RectTransform).anchoredPosition3D.x; //合并填充逻辑
                    _infoRootRectTransformCache.anchoredPosition3D = _vecInfoRootPosCache;
                    if (dataAvaliabed)   //数据可用
                    {
                        FriendData friendInfo = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(dataItem.uid);
                        MapUtil.SetTextSafe(_textFriendName, Utils.ShortenNick(friendInfo.name, 6));
                        MapUtil.SetTextSafe(_textFriendStar, dataItem.star.ToString());
                        ShowOrHideFriendInfo(true);
                    }
                }
                else  // 切换
                {
                    _friendInfoShowing = false;
                    HideFriendInfo();
                }
            }
        }
        else
        {
            Expand();      //  默认直接展开       
        }
    }

    /// <summary>
    /// 隐藏好友信息
    /// </summary>
    private void HideFriendInfo()
    {
        ShowOrHideFriendInfo(false);
    }

    /// <summary>
    /// 隐藏临场出现的愚蠢特效
    /// </summary>
    public void HideTempPopupUis()
    {
        // Closes the info panel if it is open and collapses multi-friend rows; a single-friend row
        // stays expanded.
        if (_objFriendInfoRoot.gameObject.activeSelf)
        {
            HideFriendInfo();
        }
        bool isOneFriend = _currentFriendDatas != null && _currentFriendDatas.Length == 1;
        if (_expanded && !isOneFriend)
        {
            Shrink();
        }
    }

    /// <summary>
    /// 显示或者隐藏好友信息面板
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowOrHideFriendInfo(bool isShow)
    {
        if (isShow)
        {
            _objFriendInfoRoot.SetActive(true);
        }
        // The running scale tween is killed first so a show and a hide never run against each
        // other.
        if (_infoRootTween != null)
        {
            _infoRootTween.Kill();
            _infoRootTween = null;
        }
        float endScale = isShow ? 1 : 0;

        // Scales to 1 or 0 over 0.1 s; the first show grows from the 0.4 scale set in Awake. On
        // completion the exact scale is set with z kept at 1, and a hide also deactivates the
        // panel.
        _infoRootTween = _infoRootRectTransformCache.DOScale(endScale, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
       {
           _infoRootRectTransformCache.localScale = new Vector3(endScale, endScale, 1);
           if (!isShow)
           {
               _objFriendInfoRoot.SetActive(false);
           }
       });
    }

    public void Destroy()
    {
    }

    public void SetTransparent(bool transparent)
    {
        // Without a CanvasGroup the call has no effect; transparent means half alpha.
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg)
        {
            cg.alpha = transparent ? 0.5f : 1f;
        }
    }

    public void ShowOrHide(bool visible)
    {

        // Hide runs only while showing and emerge only while hidden, so repeating the same request
        // does nothing.
        if (_currentShowing && !visible)
        {
            PlayHideAnimation();
        }
        else if (!_currentShowing)
        {
            if (visible)
            {
                PlayEmergeAnimation();
            }
        }
    }
    #endregion
}
