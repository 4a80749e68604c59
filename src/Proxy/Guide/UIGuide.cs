/*
 * Draws the tutorial's overlay pieces from one instance that persists across scene loads: a
 * blocker, fading masks, the finger, the dialog, drag and swipe hints, a wheel mask and timed info
 * images. Initialize loads the prefab once. Awake registers the instance, hides every piece and
 * deactivates it, so each show method activates the root first. While the finger points at the
 * wheel button, Update waits for the wheel to play and then reports the guide step done. The swipe
 * and wheel hints unlock input on the Guide channel and set it back according to whether a guide
 * is still running.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIGuide : MonoBehaviour
{
    private const float FadeDuration = 0.3f;

    public static UIGuide Instance { get; private set; }

    public static string CurrentGuide { get; set; }

    [SerializeField]
    private GameObject _blocker;
    [SerializeField]
    private CanvasGroup _mask;
    [SerializeField]
    private GameObject _topMask;
    [SerializeField]
    private GuideFinger _finger;
    [SerializeField]
    private GuideDialogNew _dialog;
    [SerializeField]
    private GuideDrag _drag;
    [SerializeField]
    private GameObject _swipeLeft;
    [SerializeField]
    private GameObject _swipeRight;
    [SerializeField]
    private CanvasGroup _wheelMask;
    [SerializeField]
    private GameObject _shield;
    [SerializeField]
    private GameObject _steal;

    /// <summary>
    /// True from ShowFinger on a wheel-button target until Update first sees the wheel play.
    /// </summary>
    private bool _wheelTarget;

    /// <summary>
    /// Instance is set by the new copy's Awake rather than here, and the null check relies on that.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (Instance == null)
        {
            var request = GameAssets.LoadAsync<GameObject>("Guide/UI_Guide");
            yield return request;
            Instantiate(request.asset as GameObject).name = "UI_Guide";
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // HideAll reaches GameStateMgr and GuideMgr through HideSwipe, so both must exist when the
        // prefab wakes.
        HideAll();
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Clears Instance only when it still points at this object, so destroying another copy
        // leaves the live instance registered.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Turns on the blocker only; the other pieces keep their current state.
        _blocker.SetActive(true);
    }

    public void Hide()
    {
        HideAll();
        gameObject.SetActive(false);
    }

    private void HideAll()
    {
        // Cancels coroutines started on this component, such as a pending ShowSwipeDelay or a
        // dialog started by ShowDialogSyn.
        StopAllCoroutines();
        _mask.gameObject.SetActive(false);
        _topMask.SetActive(false);
        _finger.Hide();
        _dialog.Hide();
        _drag.Hide();
        // HideSwipe also resets the camera swipe lock as well as hiding the arrows.
        HideSwipe();
        _wheelMask.gameObject.SetActive(false);
        _shield.SetActive(false);
        _steal.SetActive(false);
    }

    public void SetMaskActive(bool active)
    {
        gameObject.SetActive(true);
        // Unlike Show, this can also turn the blocker off while keeping the root active.
        _blocker.SetActive(active);
    }

    public void ShowMask(bool fade, GuideTargetID targetId)
    {
        gameObject.SetActive(true);
        Fade(_mask, true, fade);
        // The finger's highlight cut-out is shown only when a real target is given.
        _finger.ShowHighlightMask(targetId != GuideTargetID.None);
    }

    public void HideMask(bool fade)
    {
        Fade(_mask, false, fade);
        _finger.ShowHighlightMask(false);
    }

    public void ShowMaskTarget(GuideTargetID targetId)
    {
        ShowMask(false, targetId);
    }

    public void SetMaskCanClick(bool canClick)
    {
        // Letting clicks through means the mask stops blocking raycasts, so input reaches the UI
        // underneath.
        _mask.blocksRaycasts = !canClick;
    }

    public void ShowTopMask(GuideTargetID targetId)
    {
        _topMask.SetActive(true);
        // Places the finger at once, with zero delay.
        _finger.ShowFinger(targetId, 0f);
    }

    public void HideTopMask()
    {
        _topMask.SetActive(false);
        _finger.Hide();
    }

    public void ShowFinger(GuideTargetID targetId, float delay)
    {
        gameObject.SetActive(true);
        _finger.ShowFinger(targetId, delay);
        // GuideMgr must return a target for targetId; its configured type decides whether the
        // wheel logic in Update applies.
        _wheelTarget = GuideMgr.Instance.GetTarget(targetId).configItem.targetType == GuideTargetType.WheelButton;
        if (_wheelTarget)
        {
            // The WheelPlaying event is removed first, so Update reacts only to a play that starts
            // after the finger appears.
            GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
            GameStateMgr.Instance.WheelButonEnabled.SetValue(true, GameStateChannel.Guide);
        }
    }

    // A finger on the wheel lets it be pressed once (a forced guide holds it again after); the press is the click the guide waits for.
    private void Update()
    {
        if (_wheelTarget && GuideMgr.Instance.GetEventValue(GuideEvent.WheelPlaying))
        {
            // Cleared first, so the step is reported once for each finger shown.
            _wheelTarget = false;
            GameStateMgr.Instance.WheelButonEnabled.SetValue(!GuideMgr.Instance.IsGuideing, GameStateChannel.Guide);
            GuideMgr.Instance.InvokeGuideStepFinishCondition(GuideTargetID.Wheel);
        }
    }

    public void ShowLongPress(GuideTargetID targetId, float delay)
    {
        gameObject.SetActive(true);
        _finger.ShowLongPress(targetId, delay);
    }

    public void HideFinger()
    {
        _finger.Hide();
    }

    public bool FingerHidden()
    {
        return _finger.hidden;
    }

    public IEnumerator ShowDialog(DialogConfigItem item)
    {
        gameObject.SetActive(true);
        // The caller's coroutine waits until the dialog's own Show coroutine ends.
        yield return _dialog.Show(item);
    }

    public void ShowDialogSyn(DialogConfigItem item)
    {
        gameObject.SetActive(true);
        // Runs on this component, so Hide or HideAll stops it part way.
        StartCoroutine(_dialog.Show(item));
    }

    public IEnumerator ShowDialogIslandRole(int dialogId, Sprite islandRole)
    {
        gameObject.SetActive(true);
        // Looks up the dialog's config by id and shows it with the given role sprite.
        yield return _dialog.ShowIslandRole(CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId), islandRole);
    }

    public void HideDialog()
    {
        _dialog.Hide();
    }

    // A swipe hint lets the camera be swiped (a forced guide holds it again after).
    public void ShowSwipe(bool isLeft, float delay)
    {
        gameObject.SetActive(true);
        GameStateMgr.Instance.CameraSwipEnabled.SetValue(true, GameStateChannel.Guide);
        // The camera unlocks at once while the arrow appears only after the delay. HideAll before
        // then cancels the arrow.
        StartCoroutine(ShowSwipeDelay(isLeft, delay));
    }

    private IEnumerator ShowSwipeDelay(bool isLeft, float delay)
    {
        // A second call before the delay ends runs both coroutines, and whichever finishes last
        // decides which arrow shows.
        yield return new WaitForSeconds(delay);
        _swipeLeft.SetActive(isLeft);
        _swipeRight.SetActive(!isLeft);
    }

    public void HideSwipe()
    {
        _swipeLeft.SetActive(false);
        _swipeRight.SetActive(false);
        // Camera swiping is left enabled only when no guide is running.
        GameStateMgr.Instance.CameraSwipEnabled.SetValue(!GuideMgr.Instance.IsGuideing, GameStateChannel.Guide);
    }

    public void ShowDrag(Vector2 startAnchorPos, Vector2 endAnchorPos, float delay)
    {
        gameObject.SetActive(true);
        _drag.Show(startAnchorPos, endAnchorPos, delay);
    }

    public void ShowSlidingAround(Vector2 startAnchorPos, Vector2 endAnchorPos, bool isLeft, float delay, float nextDelay)
    {
        gameObject.SetActive(true);
        _drag.ShowSlidingAround(startAnchorPos, endAnchorPos, isLeft, delay, nextDelay);
    }

    public void HideDrag()
    {
        _drag.Hide();
    }

    public void ShowWheelMask(bool fade)
    {
        gameObject.SetActive(true);
        Fade(_wheelMask, true, fade);
    }

    public void HideWheelMask(bool fade)
    {
        Fade(_wheelMask, false, fade);
    }

    public IEnumerator ShowShield(float duration)
    {
        // The caller yields this to wait until the shield image has shown for duration seconds and
        // been hidden again.
        yield return ShowInfo(_shield, duration);
    }

    public IEnumerator ShowSteal(float duration)
    {
        yield return ShowInfo(_steal, duration);
    }

    private IEnumerator ShowInfo(GameObject info, float duration)
    {
        info.SetActive(true);
        yield return new WaitForSeconds(duration);
        info.SetActive(false);
    }

    private void Fade(CanvasGroup group, bool show, bool fade)
    {
        // Kills tweens targeting this group. A later fade therefore cancels an earlier one before
        // that one's OnComplete can switch the group's active state.
        DOTween.Kill(group);
        if (show)
        {
            // The group is activated before fading in, so it is visible while its alpha rises.
            group.gameObject.SetActive(true);
        }
        if (!fade)
        {
            group.alpha = show ? 1f : 0f;
            group.gameObject.SetActive(show);
            return;
        }
        // When fading out, the group stays active until the tween ends and is then deactivated.
        group.DOFade(show ? 1f : 0f, FadeDuration).OnComplete(() => group.gameObject.SetActive(show));
    }
}
