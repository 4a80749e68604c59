/*
 * Runs the show and hide animations for a UI panel in one of four styles (slide, fade, scale,
 * drop), chosen by the type field. OnAwake sets per-style defaults once and may be reached from
 * Awake or from the first Show. Show and Hide are coroutines guarded by the visible flag: they
 * notify PopupMgr at start and at completion, play audio, can place a fading black mask behind the
 * panel, and wait on a DOTween tween before reporting completion. The scale style uses no tween;
 * Update samples a shared curve through ScalePercent each frame.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    /// <summary>
    /// OnAwake overwrites the durations, eases and audio names for whichever type is set here, so
    /// inspector values for those fields are replaced.
    /// </summary>
    public PopupType type = PopupType.Slider;
    public float showDuration;
    public float hideDuration;
    public Vector2 showAnchoredPosition;
    public Vector2 hideAnchoredPosition;

    public Vector3 showScale;
    public Vector3 hideScale;
    public float showAlpha;
    public float hideAlpha;
    public Ease showEasy;
    public Ease hideEasy;
    public string showAudioName;
    public string hideAudioName;


    Vector3 mLocalPos;
    float mHeight;

    float mShowPercent;
    /// <summary>
    /// Setting multiplies showScale by the Scale curve sampled at the value, so 0.5 gives showScale
    /// times the curve's value at 0.5; hideScale is not used.
    /// </summary>
    public float ScalePercent
    {
        get { return mShowPercent; }
        set
        {
            mShowPercent = value;
            rectTransform.localScale = showScale * CurveRecord.GetPopupCurve(PopupType.Scale).Evaluate(value);
        }
    }

    float mHidePercent;
    /// <summary>
    /// Moves the panel only for the Drop type, raising it from its saved rest position by
    /// curve(value) times the parent height; if the curve gives 1 at 1, the panel sits one full
    /// parent height above rest.
    /// </summary>
    public float DropPercent
    {
        get { return mHidePercent; }
        set
        {
            mHidePercent = value;
            if (type == PopupType.Drop)
            {
                rectTransform.localPosition = mLocalPos + Vector3.up * CurveRecord.GetPopupCurve(PopupType.Drop).Evaluate(value) * mHeight;
            }
        }
    }

    public float MaskAlpha;
    public UnityAction OnShow;

    public bool isPopup = true;
    public bool autoDestory = true;
    public bool disableUnderPopup = true;

    [Header("是否需要黑色遮罩")]
    public bool showMask = true;
    [Header("是否需要黑渐变遮罩")]
    public bool showBlackMask;

    [Header("当前UI打开后是否隐藏主界面")]
    public bool hideMainUI = true;


    RectTransform rectTransform;
    Image blackMask;
    private RectTransform _dangerAreaMask;

    //内部定义可见变量
    bool mVisibible;

    bool isAwaked = false;
    private void Awake()
    {
        OnAwake();
    }

    /// <summary>
    /// Both Awake and Show call this, so the isAwaked guard keeps it from running twice, which
    /// would recapture the slide target and push a Drop panel up a second time.
    /// </summary>
    void OnAwake()
    {
        if (isAwaked) return;
        isAwaked = true;
        showAudioName = hideAudioName = string.Empty;
        // The default mask alpha, 122/255 ≈ 0.48, used by the parameterless Show.
        MaskAlpha = 122f / 255;
        rectTransform = transform as RectTransform;

        if (type == PopupType.Slider)
        {
            showDuration = 0.23f;
            hideDuration = 0.12f;
            showEasy = Ease.Linear;
            hideEasy = Ease.Linear;
            // Saves the authored position as the on-screen target before any animation moves the
            // panel.
            showAnchoredPosition = rectTransform.anchoredPosition;
            showAudioName = "PanelShow.mp3";
            hideAudioName = "PanelHide.mp3";
        }
        else if (type == PopupType.Fade)
        {
            showAlpha = 1;
            hideAlpha = 0;
            showDuration = 0.3f;
            hideDuration = 0.3f;
            showEasy = Ease.OutSine;
            hideEasy = Ease.OutSine;
            showAudioName = string.Empty;
            hideAudioName = string.Empty;
            // Starts the panel transparent so it does not appear before Show fades it in.
            canvasGroup.alpha = 0;
        }
        else if (type == PopupType.Scale)
        {
            showScale = Vector3.one;
            hideScale = Vector3.one * 0.4f;
            showDuration = 0.45f;
            hideDuration = 0.35f;
            hideEasy = Ease.InBack;

            showAudioName = "PanelShow.mp3";
            hideAudioName = "PanelHide.mp3";
        }
        else if (type == PopupType.Drop)
        {
            showDuration = 0.56f;
            hideDuration = 0.4f;
            showAudioName = "PanelShow.mp3";
            hideAudioName = "PanelHide.mp3";
            hideEasy = Ease.Linear;
            // The parent's height is the drop distance, so the parent must be a RectTransform; the
            // rest position is saved and the panel is moved up by that height.
            var parentRect = transform.parent as RectTransform;
            mHeight = parentRect.rect.height;//要取得隐藏位置
            mLocalPos = rectTransform.localPosition;
            rectTransform.localPosition = mLocalPos + Vector3.up * mHeight;
        }

    }
    void Start()
    {
        // A panel that starts active stays hidden unless Show has already run.
        if (!mVisibible)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        GuideMgr.Instance.CurrentWinName = this.gameObject.name;
    }

    private void OnDisable()
    {
        GuideMgr.Instance.CurrentWinName = string.Empty;
    }

    #region Animation
    float time;
    float startTime;
    /// <summary>
    /// Elapsed time after the delay, divided by showDuration, becomes the scale progress: with no
    /// delay and 0.45 s, 0.18 s in gives 0.4. At delay plus duration it is set to exactly 1 and
    /// stops.
    /// </summary>
    private void Update()
    {
        if (start)
            time = Time.time;
        else time = 0;
        if (start && (time >= startTime + mDelay))
        {
            ScalePercent = (time - startTime - mDelay) / showDuration;
        }

        if (start && (time >= startTime + mDelay + showDuration))
        {
            ScalePercent = 1;
            start = false;
        }
    }

    CanvasGroup mCanvasGroup;
    /// <summary>
    /// Fetches the CanvasGroup, or adds one if none exists, so every Fade panel ends up with one
    /// after OnAwake.
    /// </summary>
    CanvasGroup canvasGroup
    {
        get
        {
            if (mCanvasGroup == null)
            {
                mCanvasGroup = GetComponent<CanvasGroup>();
                if (mCanvasGroup == null)
                {
                    mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }

            return mCanvasGroup;
        }
    }


    bool start = false;
    float mDelay = 0;
    /// <summary>
    /// Starts the Update-driven scale animation from the current time, held back by the optional
    /// delay.
    /// </summary>
    void AniTransitionDelegate(float delay = 0)
    {
        mDelay = delay;
        start = true;
        startTime = Time.time;
    }
    #endregion

    public IEnumerator Show()
    {
        yield return (Show(MaskAlpha));
    }

    public IEnumerator Show(float maskAlpha)
    {
        // Calling Show on a panel that is already visible does nothing; OnAwake runs before
        // anything else reads the defaults.
        if (!mVisibible)
        {
            OnAwake();
            mVisibible = true;

            // Drawn above its siblings; ShowBlackMask then inserts the mask at this index, which
            // puts it directly underneath.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            PopupMgr.Instance.OnPopupShow(this);

            if (OnShow != null)
            {
                OnShow();
            }

            if (!string.IsNullOrEmpty(showAudioName))
            {
                AudioPlayer.Play(showAudioName);
            }

            if (showBlackMask)
            {
                ShowBlackMask(maskAlpha);
            }

            Tween tween = null;

            switch (type)
            {
                case PopupType.Slider:
                    rectTransform.anchoredPosition = hideAnchoredPosition;
                    float t = 0;
                    // Tweens a local value from 0 to 1 and sets the position on each update by
                    // interpolating from the hide position to the show position.
                    tween = DOTween.To(() => t, (x) => t = x, 1, showDuration).SetEase(showEasy)
                        .OnUpdate(() => rectTransform.anchoredPosition = hideAnchoredPosition + (showAnchoredPosition - hideAnchoredPosition) * t);
                    CreateDangerAreaMask();
                    break;
                case PopupType.Fade:
                    canvasGroup.alpha = hideAlpha;
                    tween = canvasGroup.DOFade(showAlpha, showDuration).SetEase(showEasy);
                    break;
                case PopupType.Scale:
                    // No tween is created, so the wait loop below is skipped and completion is
                    // reported while Update is still animating.
                    ScalePercent = 0;
                    AniTransitionDelegate();
                    break;
                case PopupType.Drop:
                    DropPercent = 1;
                    // Moves DropPercent from 1 to 0, using hideEasy because Drop sets no show
                    // ease.
                    tween = DOTween.To(() => DropPercent, (x) => DropPercent = x, 0, showDuration).SetEase(hideEasy);
                    break;
            }

            // Checks once per frame until the tween has finished.
            while (tween != null && tween.IsPlaying())
            {
                yield return 0;
            }
            PopupMgr.Instance.OnPopupShowComplete(this);
        }
    }

    private void CreateDangerAreaMask()
    {
        // The mask is built at most once, only when a danger area exists and the panel slides in
        // from above. It is a black strip 102 units tall and as wide as the panel, with its pivot
        // at the bottom and anchored at the top centre, so it sits just above the panel's top
        // edge.
        if (SafeAreaAdaptiver.HasDangerArea && hideAnchoredPosition.y > 0 && _dangerAreaMask == null)
        {
            var go = new GameObject("DangerAreaMask");
            go.transform.SetParent(rectTransform, false);
            _dangerAreaMask = go.AddComponent<RectTransform>();

            var image = _dangerAreaMask.gameObject.AddComponent<Image>();
            image.color = Color.black;

            _dangerAreaMask.sizeDelta = new Vector2(rectTransform.rect.width, 102f);
            _dangerAreaMask.anchorMin = new Vector2(0.5f, 1);
            _dangerAreaMask.anchorMax = new Vector2(0.5f, 1);
            _dangerAreaMask.pivot = new Vector2(0.5f, 0);
            _dangerAreaMask.anchoredPosition = Vector2.zero;
        }
    }

    public IEnumerator Hide()
    {
        // Clears visible and notifies PopupMgr first, so a second Hide call is ignored.
        if (mVisibible)
        {
            mVisibible = false;
            PopupMgr.Instance.OnPopupHide((this));
            if (!string.IsNullOrEmpty(hideAudioName))
            {
                AudioPlayer.Play(hideAudioName);
            }

            if (showBlackMask)
            {
                HideBlackMask();
            }

            Tween tween = null;
            switch (type)
            {
                case PopupType.Slider:
                    var popupToClose = this.GetComponentInChildren<SliderPanel>();
                    // If a child SliderPanel is already hidden, waits 0.33 s before sliding this
                    // panel out.
                    if (popupToClose != null && !popupToClose.visible)
                    {
                        yield return new WaitForSeconds(0.33F);
                    }
                    tween = rectTransform.DOAnchorPos(hideAnchoredPosition, hideDuration).SetEase(hideEasy);
                    break;
                case PopupType.Fade:
                    tween = canvasGroup.DOFade(0, hideDuration).SetEase(hideEasy);
                    break;
                case PopupType.Scale:
                    //当Ease是Back时动画无法完成
                    break;
                case PopupType.Drop:
                    // The hide tween starts from this fixed value rather than from the current one
                    // and runs to 1.
                    DropPercent = 0.3592f;
                    tween = DOTween.To(() => DropPercent, (x) => DropPercent = x, 1, hideDuration).SetEase(hideEasy);
                    break;
            }

            while (tween != null && tween.IsPlaying())
            {
                yield return 0;
            }

            // Visibility is checked again because Show may have run during the wait; in that case
            // the panel stays active.
            if (!visible)
            {
                gameObject.SetActive(false);
            }
            PopupMgr.Instance.OnPopupHideComplete(this);
        }
    }

    private void ShowBlackMask(float alpha)
    {
        if (transform.parent == null)
        {
            Debug.LogError("parent == null:" + transform.name);
            return;
        }
        // Creates the mask under the same parent at this panel's index, sizes it to the parent and
        // fades it to the requested alpha over 0.4 s.
        var index = transform.GetSiblingIndex();
        blackMask = GameObject.Instantiate(Global.assets.blackMask).GetComponent<Image>();
        blackMask.transform.SetParent(transform.parent);
        blackMask.transform.SetSiblingIndex(index);
        blackMask.transform.localScale = Vector3.one;
        blackMask.transform.localPosition = Vector3.zero;
        var rectTransform = blackMask.GetComponent<RectTransform>();
        rectTransform.sizeDelta = (transform.parent as RectTransform).rect.size;
        blackMask.DOFade(alpha, 0.4f);
    }

    private void HideBlackMask()
    {
        if (transform.parent == null)
        {
            Debug.LogError("parent == null:" + transform.name);
            return;
        }

        // Stops any fade still running on the mask before fading it out. The mask object is passed
        // to the completion callback, which destroys it.
        DOTween.Kill(blackMask);
        blackMask.DOFade(0, 0.4f).OnComplete(DestroyMaskObject, blackMask.gameObject);
    }

    public bool visible
    {
        get { return mVisibible; }
    }

    private static void DestroyMaskObject(object go)
    {
        Destroy(go as GameObject);
    }
}
