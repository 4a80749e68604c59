/*
 * Drives one entry in an activity list. On Awake it finds its child widgets by name and hides
 * itself; Init then fills them from an ActivityData and shows the entry. A coroutine started in
 * OnEnable updates the countdown once per second until the activity expires. A click dispatches on
 * the data's operation type to a jump, a URL or an expandable detail area. Expanding tweens the
 * LayoutElement's preferred height and the detail area's Y scale together, and a shared static
 * tracks the expanded item so that opening one collapses the previously opened item when their
 * names differ.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ActivityItem : MonoBehaviour
{
    /// <summary>
    /// Seconds used by both the height tween and the scale tween when the detail area expands or
    /// collapses.
    /// </summary>
    private const float TweenDuration = 0.1f;

    private LayoutElement _layoutElement;
    private RectTransform _coverRectTrans;
    private RectTransform _detailRectTrans;
    private UICdnImage _itemImg;
    private Text _detailDescText;
    private Button _showDetailBtn;

    public Text timeText;
    public GameObject timeArea;
    public GameObject redPointGo;

    private bool _isShowingDetail;

    public ActivityData actData;

    private Transform _trans;
    private GameObject _gameObject;

    /// <summary>
    /// Shared by every ActivityItem and set through CurrentReadItem to the item whose detail area
    /// was last expanded. It is not cleared when that item collapses.
    /// </summary>
    private static ActivityItem s_currentReadItem;

    private static ActivityItem CurrentReadItem
    {
        set
        {
            // Items are compared by GameObject name, not by reference, so a previous item with the
            // same name as the new one stays expanded.
            if (null != s_currentReadItem && value.name != s_currentReadItem.name)
            {
                s_currentReadItem.HideDetail();
            }
            s_currentReadItem = value;
        }
    }

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _trans = this.transform;
        _gameObject = this.gameObject;
        // The item starts hidden; only Init with shown data makes it visible again.
        _gameObject.SetActive(false);
        _layoutElement = _gameObject.GetComponent<LayoutElement>();
        // Children are matched by exact name, and a child with no matching name leaves its fields
        // unset.
        for (int i = 0, length = _trans.childCount; i < length; i++)
        {
            Transform child = _trans.GetChild(i);
            switch (child.name)
            {
                case "DetailArea":
                    _detailRectTrans = child as RectTransform;
                    _detailDescText = child.Find("Text").GetComponent<Text>();
                    break;
                case "Button":
                    _showDetailBtn = child.GetComponent<Button>();
                    _showDetailBtn.onClick.AddListener(ItemClick);
                    _coverRectTrans = child as RectTransform;
                    _itemImg = child.Find("Image").GetComponent<UICdnImage>();
                    break;
                case "TimeArea":
                    timeArea = child.gameObject;
                    timeArea.SetActive(false);
                    timeText = child.Find("Text").GetComponent<Text>();
                    break;
                case "RedPoint":
                    redPointGo = child.gameObject;
                    break;
            }
        }
        _trans.localPosition = Vector3.zero;
        _trans.localScale = Vector3.one;
    }

    private void OnEnable()
    {
        // Started again on every enable because deactivating the GameObject stops its coroutines.
        StartCoroutine(UpdateRemainTime());
    }

    private void OnDisable()
    {
        HideDetail();
    }

    /// <summary>
    /// Needs Awake to have cached the children first. Null or hidden data only reparents and hides
    /// the item and keeps any earlier actData. showDetailArea opens the detail area at once, but
    /// only for Drop items.
    /// </summary>
    public void Init(ActivityData actData, Transform parentTrans, bool showDetailArea)
    {
        _trans.SetParent(parentTrans, false);
        if (actData == null || actData.IsShow == false)
        {
            _gameObject.SetActive(false);
            return;
        }
        this.actData = actData;
        // The CDN URL is looked up under "ActivityImg." plus the activity id, then prefixed with a
        // fixed image folder.
        string url = CSharpSingleton<I18NManager>.Instance.QueryCdnImageUrl(string.Concat("ActivityImg.",actData.id));
        _itemImg.url = string.Concat("img/changeLog/",url);
        timeArea.SetActive(this.actData.showRemainSecond);
        redPointGo.SetActive(this.actData.IsNotice);
        _detailDescText.text = this.actData.actDesc;
        OnInit();
        _gameObject.SetActive(this.actData.IsShow);
        if (showDetailArea && this.actData.operation == ActivityDataOperationType.Drop)
        {
            ShowDetail();
        }
    }

    public virtual void OnInit()
    {
    }

    /// <summary>
    /// Can only hide the item or update its red point; it never shows again an item hidden earlier.
    /// </summary>
    public void RefreshItem()
    {
        if (actData.IsShow == false)
        {
            _gameObject.SetActive(false);
            return;
        }
        redPointGo.SetActive(actData.IsNotice);
    }

    private IEnumerator UpdateRemainTime()
    {
        WaitForSeconds time = new WaitForSeconds(1);
        // The first tick runs at once, then one runs each second until the data is cleared or no
        // longer shown.
        while (actData != null && actData.IsShow)
        {
            SetRemainTime();
            yield return time;
        }
    }

    protected virtual void SetRemainTime()
    {
        if (!actData.showRemainSecond)
        {
            timeArea.SetActive(false);
            return;
        }
        // On expiry the flag is cleared so later ticks only hide the time area. The manager is
        // asked to refresh this activity, and the whole item is hidden, which also stops this
        // coroutine.
        if (actData.ActivityRemainSecond <= 0)
        {
            actData.showRemainSecond = false;
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData(actData.id, false, false, true);
            timeArea.SetActive(true);
            _gameObject.SetActive(false);
            return;
        }
        timeText.text = GetTimeStr(actData.ActivityRemainSecond);
        timeArea.SetActive(true);
    }

    private string GetTimeStr(float remainSeconds)
    {
        // Negatives are clamped to zero, fractions are truncated and seconds are dropped. For
        // example, 90061 s gives 1 day, 1 hour and 1 minute, formatted as "01", "01", "01".
        // PadLeft never shortens, so 100 days stays "100".
        TimeSpan remainTimeSpan = new TimeSpan(0, 0, (int)Mathf.Max(0, remainSeconds));
        string remainDays = remainTimeSpan.Days.ToString().PadLeft(2, '0');
        string remainHours = remainTimeSpan.Hours.ToString().PadLeft(2, '0');
        string remainMinutes = remainTimeSpan.Minutes.ToString().PadLeft(2, '0');
        return string.Format(Language.GetText("ActivityItem.Time"), remainDays, remainHours, remainMinutes);
    }

    /// <summary>
    /// Wired to the cover button in InitUI; the None operation does nothing.
    /// </summary>
    public virtual void ItemClick()
    {
        switch (actData.operation)
        {
            case ActivityDataOperationType.None:
                break;
            case ActivityDataOperationType.Jump:
                Jump();
                break;
            case ActivityDataOperationType.Drop:
                OnClickBackground();
                break;
            case ActivityDataOperationType.URL:
                LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl(actData.url);
                break;
        }
    }

    private void Jump()
    {
        ActivityType type = MonoSingleton<ActivityCenterMgr>.Instance.GetActTypeByID(actData.id);
        if (type == ActivityType.None)
        {
            return;
        }
        switch (type)
        {
            // List-type activities keep the activity panel open; every other known type closes it
            // before the jump starts.
            case ActivityType.LimitTimeActList:
            case ActivityType.LongTimeActList:
                break;
            default:
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
                break;
        }

        CoroutineProxy.Start(JumpInfoHelper.Jump(actData.jump, JumpFormType.ActionPanel));
    }

    /// <summary>
    /// 播放表现 -> 显示具体事件详细说明
    /// </summary>
    public void ShowDetailDesc()
    {
        // Kills only tweens targeted at the detail rect, which is the scale tween, so a new one
        // does not fight it. The height tween on the LayoutElement keeps running.
        DOTween.Kill(_detailRectTrans, false);
        _showDetailBtn.enabled = false;
        if (_isShowingDetail == false)
        {
            ShowDetail();
        }
    }

    private void OnClickBackground()
    {
        // The button stays disabled until the scale tween started below completes and its
        // OnComplete re-enables it, which blocks clicks during the animation.
        DOTween.Kill(_detailRectTrans, false);
        _showDetailBtn.enabled = false;
        if (_isShowingDetail)
        {
            HideDetail();
        }
        else
        {
            ShowDetail();
        }
    }

    private void ShowDetail()
    {
        _isShowingDetail = true;
        // The target height is the cover height plus the detail height, e.g. 120 + 200 = 320, at
        // the current width.
        _layoutElement.DOPreferredSize(new Vector2(_layoutElement.preferredWidth, _coverRectTrans.rect.height + _detailRectTrans.rect.height), TweenDuration);
        _detailRectTrans.DOScale(Vector3.one, TweenDuration).OnComplete(() => { _showDetailBtn.enabled = true;});
        // Becoming current collapses the previously expanded item.
        CurrentReadItem = this;
    }

    private void HideDetail()
    {
        // Returning early means collapsing an item that is already collapsed, as OnDisable may do,
        // starts no tweens and leaves the button alone.
        if (_isShowingDetail == false)
        {
            return;
        }
        _isShowingDetail = false;
        _layoutElement.DOPreferredSize(new Vector2(_layoutElement.preferredWidth, _coverRectTrans.rect.height), TweenDuration);
        // A Y scale of 0 folds the detail area away while the height tween shrinks the row back to
        // the cover height.
        _detailRectTrans.DOScale(new Vector3(1, 0, 1), TweenDuration).OnComplete(() => { _showDetailBtn.enabled = true;});
    }
}
