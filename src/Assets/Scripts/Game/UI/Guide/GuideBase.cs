/*
 * Runs one guide as a coroutine. StartGuide calls Init, then Start, which waits for UIGuide to
 * initialize, then the subclass's MainGuide, and ends Force guides with Exit. The protected
 * helpers wrap UIGuide calls for fingers, masks, dialogs, swipes and drags, and the WaitFor
 * coroutines poll once per frame until GuideMgr, the camera, the wheel or the UI manager reports a
 * state. A click step finishes when OnTargetClick, hooked on the target's Button, or
 * InvokeGuideStepFinishCondition sets _clicked for the ID held in _clickTarget. Exit hands the
 * rest of the teardown to GuideMgr.ExitGuide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuideBase
{
    protected GuideID _type;
    /// <summary>
    /// Decides whether StartGuide calls Exit and whether Exit restores camera swipe, the wheel
    /// button and UIInform; nothing in this class assigns it.
    /// </summary>
    protected GuidePropertyType _proType;
    protected bool _isLoadUI;
    protected GameObject _fingerTarget;
    /// <summary>
    /// Button carrying the OnTargetClick listener; ReleaseButton detaches it and sets this back to
    /// null.
    /// </summary>
    protected Button _curButton;

    /// <summary>
    /// Target ID the current WaitForClick waits on; InvokeGuideStepFinishCondition calls for any
    /// other ID are ignored.
    /// </summary>
    private GuideTargetID _clickTarget;
    /// <summary>
    /// Set by OnTargetClick or a matching InvokeGuideStepFinishCondition; WaitForClick clears it at
    /// the start of each step.
    /// </summary>
    private bool _clicked;

    public GuideBase(GuideID type)
    {
        _type = type;
        IsFirstShow = true;
    }

    public GuideID Type
    {
        get { return _type; }
    }

    public GuidePropertyType ProType
    {
        get { return _proType; }
    }

    public bool IsCompleted { get; set; }

    public bool IsFirstShow { get; set; }

    public IEnumerator StartGuide()
    {
        // Init doesn't reset IsCompleted, so once this instance has exited, a later Exit on it
        // returns at once.
        Init();
        yield return Start();
        yield return MainGuide();
        // Guides of other property types are not exited here when MainGuide returns.
        if (_proType == GuidePropertyType.Force)
        {
            Exit();
        }
    }

    protected virtual void Init()
    {
        _isLoadUI = false;
        IsFirstShow = true;
    }

    protected virtual IEnumerator Start()
    {
        yield return UIGuide.Initialize();
        _isLoadUI = true;
    }

    protected virtual IEnumerator MainGuide()
    {
        yield break;
    }

    public virtual void Update()
    {
    }

    public virtual void Exit()
    {
        // Repeated Exit calls from helpers and StartGuide release the button and restore controls
        // only once.
        if (IsCompleted)
        {
            return;
        }
        IsCompleted = true;
        ReleaseButton();
        if (_proType == GuidePropertyType.Force)
        {
            GameStateMgr.Instance.CameraSwipEnabled.SetValue(true, GameStateChannel.Guide);
            GameStateMgr.Instance.WheelButonEnabled.SetValue(true, GameStateChannel.Guide);
            UIInform.CanShow = true;
        }
        // Started through CoroutineProxy so Exit returns immediately, even when called from inside
        // a guide coroutine.
        CoroutineProxy.Start(GuideMgr.Instance.ExitGuide());
    }

    public virtual void InvokeGuideStepFinishCondition(GuideTargetID targetId)
    {
        // A click reported for any other target leaves _clicked unchanged.
        if (_clickTarget == targetId)
        {
            _clicked = true;
        }
    }

    protected void SetMaskActive(bool active)
    {
        UIGuide.Instance.SetMaskActive(active);
    }

    protected void PlayAudio(string audioName)
    {
        GuideAudioPlayer.Instance.PlayAudio(audioName);
    }

    protected void ShowDialog(int dialogId)
    {
        // When GuideConfig has no item for the ID, nothing is shown.
        DialogConfigItem item = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        if (item != null)
        {
            CoroutineProxy.Start(UIGuide.Instance.ShowDialog(item));
        }
    }

    protected void HideDialog()
    {
        UIGuide.Instance.HideDialog();
    }

    protected void HideFinger()
    {
        UIGuide.Instance.HideFinger();
    }

    protected void HideDrag()
    {
        UIGuide.Instance.HideDrag();
    }

    protected void ShowTopMask(GuideTargetID targetId)
    {
        UIGuide.Instance.ShowTopMask(targetId);
    }

    protected void HideTopMask()
    {
        UIGuide.Instance.HideTopMask();
    }

    protected IEnumerator ShowFingerOutMask(GuideTargetID targetId, string audioName = "", int dialogId = 0, int fingerType = 0)
    {
        // An unregistered target ends the whole guide; yield break ends only this helper, and the
        // caller's MainGuide resumes after it.
        if (!GuideMgr.Instance.IsContainTargetKey(targetId))
        {
            Exit();
            yield break;
        }
        // Zero or negative IDs mean no dialog.
        if (dialogId > 0)
        {
            ShowDialog(dialogId);
        }
        ShowFingerOutMaskSyn(targetId, audioName);
        // TYPE_CHECK waits until the target is unregistered from GuideMgr instead of waiting for a
        // click.
        if (fingerType == GuideMgr.TYPE_CHECK)
        {
            while (GuideMgr.Instance.IsContainTargetKey(targetId))
            {
                yield return null;
            }
        }
        else
        {
            yield return WaitForClick(targetId);
        }
        HideFinger();
        HideDialog();
    }

    protected void ShowFingerOutMaskSyn(GuideTargetID targetId, string audioName = "")
    {
        UIGuide.Instance.ShowFinger(targetId, 0f);
        PlayAudio(audioName);
    }

    protected void ShowLongPressWithMask(GuideTargetID targetId, GuideTargetID maskTargetId)
    {
        UIGuide.Instance.ShowMask(true, maskTargetId);
        UIGuide.Instance.ShowLongPress(targetId, 0f);
    }

    protected void ShowSlidingAround(Vector2 startAnchorPos, Vector2 endAnchorPos, bool isLeft, float delay = 0, float nextDelay = 0)
    {
        UIGuide.Instance.ShowSlidingAround(startAnchorPos, endAnchorPos, isLeft, delay, nextDelay);
    }

    protected IEnumerator ShowSwipe(bool isLeft, bool withMask, string audioName = null, int dialogId = 0)
    {
        // Status is captured before the swipe hint so the loop below can detect the change the
        // swipe causes.
        CameraStatus status = Global.Camera.Status;
        if (withMask)
        {
            UIGuide.Instance.ShowMask(true, GuideTargetID.None);
            UIGuide.Instance.SetMaskCanClick(true);
        }
        if (dialogId > 0)
        {
            ShowDialog(dialogId);
        }
        PlayAudio(audioName);
        UIGuide.Instance.ShowSwipe(isLeft, 0f);
        // Any change of status ends the wait, not one particular status.
        while (Global.Camera.Status == status)
        {
            yield return null;
        }
        UIGuide.Instance.HideSwipe();
        UIGuide.Instance.HideMask(true);
        HideDialog();
    }

    protected IEnumerator ShowDrag(GuideTargetID targetId, string audioName, Vector2 startAnchorPos, Vector2 endAnchorPos, int multiple)
    {
        yield return WaitForFingerTargetRegister(targetId);
        UIGuide.Instance.ShowMask(true, targetId);
        UIGuide.Instance.SetMaskCanClick(true);
        UIGuide.Instance.ShowDrag(startAnchorPos, endAnchorPos, 0f);
        PlayAudio(audioName);
        // With multiple 3 the drag hint stays until BetData.Multiple is exactly 3.
        while (BetData.Multiple != multiple)
        {
            yield return null;
        }
        HideDrag();
        UIGuide.Instance.HideMask(true);
    }

    protected IEnumerator WaitForClick(GuideTargetID targetId)
    {
        // Both are reset before the lookup, so a click left over from an earlier step can't end
        // this one.
        _clickTarget = targetId;
        _clicked = false;
        GuideTarget target = GuideMgr.Instance.GetTarget(targetId);
        // With no target found no listener is attached, and only InvokeGuideStepFinishCondition
        // can end the wait.
        if (target != null && target.transform != null)
        {
            _fingerTarget = target.transform.gameObject;
            _curButton = _fingerTarget.GetComponentInChildren<Button>();
            if (_curButton != null)
            {
                _curButton.onClick.AddListener(OnTargetClick);
            }
        }
        while (!_clicked)
        {
            // A target gone before its click (the skill selector hidden at a steal) ends the guide, as one missing at its start does.
            if (target != null && (target.transform == null || !target.transform.gameObject.activeInHierarchy))
            {
                Exit();
                yield break;
            }
            yield return null;
        }
        ReleaseButton();
    }

    private void OnTargetClick()
    {
        _clicked = true;
    }

    private void ReleaseButton()
    {
        if (_curButton != null)
        {
            _curButton.onClick.RemoveListener(OnTargetClick);
            _curButton = null;
        }
        // Resetting to None stops late InvokeGuideStepFinishCondition calls for the old target
        // from marking a click.
        _clickTarget = GuideTargetID.None;
    }

    protected IEnumerator WaitForTime(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }

    protected IEnumerator WaitForCameraStatus(CameraStatus status)
    {
        while (Global.Camera.Status != status)
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForWheelPlayFinish()
    {
        while (Wheel.Instance.IsPlaying)
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForFingerTargetRegister(GuideTargetID targetId)
    {
        while (!GuideMgr.Instance.IsContainTargetKey(targetId))
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForGuideEvent(GuideEvent guideEvent)
    {
        while (!GuideMgr.Instance.GetEventValue(guideEvent))
        {
            yield return null;
        }
        // Consumes the event once seen, unlike WaitForGuideEventTrue, which leaves it in GuideMgr.
        GuideMgr.Instance.RemoveEvent(guideEvent);
    }

    protected IEnumerator WaitForGuideEventTrue(GuideEvent guideEvent)
    {
        while (!GuideMgr.Instance.GetEventValue(guideEvent))
        {
            yield return null;
        }
    }

    protected IEnumerator WaitForWinOpen(WinID winId)
    {
        while (!MonoSingleton<UIManager>.Instance.IsWinShowing(winId))
        {
            yield return null;
        }
    }
}
