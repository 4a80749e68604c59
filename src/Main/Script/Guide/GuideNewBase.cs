/*
 * Runs a guide as an ordered list of steps that subclasses register, showing a step's UI when its
 * target, camera status and window conditions all hold. Window open and close events and camera
 * status events re-check the current step and display it. A forced finger step advances when its
 * button is clicked or when a matching target is reported through InvokeGuideStepFinishCondition.
 * Advancing hides the previous forced step, takes the next one by index, and starts a timed check
 * that exits the guide if the step is still not triggered. Exit unsubscribes the per-update check
 * and every event listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideNewBase : GuideBase
{
    /// <summary>
    /// Steps in display order; Init clears the list and AddStepData appends to it.
    /// </summary>
    private List<GuideStepData> _guideStepDatas;
    private GuideStepData _curStepData;
    /// <summary>
    /// Index of the next step to take, not the current one: NextGuideStep reads it and then
    /// increments it, so it is 1 after the first step is taken.
    /// </summary>
    private int _currentStepIndex;

    /// <summary>
    /// Listeners are registered here, so each instance receives events from creation until Exit
    /// removes them.
    /// </summary>
    public GuideNewBase(GuideID type) : base(type)
    {
        _guideStepDatas = new List<GuideStepData>();

        AddListener();
    }

    private void AddListener()
    {
        EventCenter.AddListener("WindowChange", OnOpenWindowCallBack);
        EventCenter.AddListener("CloseWindow", OnCloseWindowCallBack);

        EventCenter.AddListener("CameraStatus", OnCameraStatusChangeCallBack);
    }
    private void RemoveListener()
    {
        EventCenter.RemoveListener("WindowChange", OnOpenWindowCallBack);
        EventCenter.RemoveListener("CloseWindow", OnCloseWindowCallBack);

        EventCenter.RemoveListener("CameraStatus", OnCameraStatusChangeCallBack);
    }

    private void OnCloseWindowCallBack(object obj)
    {
        CheckGuieTrigger();
    }
    private void OnOpenWindowCallBack(object obj)
    {
        CheckGuieTrigger();
    }

    private void OnCameraStatusChangeCallBack(object obj)
    {
        CheckGuieTrigger();
    }

    private void CheckGuieTrigger()
    {
        // Before any step is taken there is nothing to check, so events that arrive early are
        // ignored.
        if(_curStepData==null)
        {
            return;
        }

        if(IsTrigger())
        {
            DisplayGuide();
        }
    }

    protected override IEnumerator MainGuide()
    {
        // Waits one frame and then checks once. This covers a step whose conditions already hold,
        // which would otherwise wait for the next window or camera event.
        yield return null;

        CheckGuieTrigger();
    }

    private bool IsTrigger()
    {
        // All three conditions must hold. Each is decided by the step data.
        return _curStepData.IsTriggerTarget() && _curStepData.IsTriggerCameraStatus() && _curStepData.IsTriggerWinName();
    }


    protected override void Init()
    {
        base.Init();

        _guideStepDatas.Clear();
    }
    protected void AddStepData(GuideStepData stepData)
    {
        _guideStepDatas.Add(stepData);
    }

   

    private IEnumerator WaitGuideTrigger()
    {
        if (_curStepData == null)
        {
            yield return null;
        }

        // After the configured wait, a step whose conditions still fail ends the whole guide.
        yield return new WaitForSeconds(GuideDefine.WaitGuideTirggerMainTime);

        if(!IsTrigger())
        {
            Exit();
        }
    }
    private IEnumerator WaitDialogTimeFinish()
    {
        yield return new WaitForSeconds(_curStepData.DialogItem.Dislay);
    }
    private void WaitCheckExceptionCondition()
    {
        if (_curStepData == null)
        {
            return;
        }
        // The check runs only on frames where frameCount is a multiple of 31, such as 31, 62 and
        // 93, rather than on every update.
        if (Time.frameCount % 31 != 0)
        {
            return;
        }
        if (!IsTrigger())
        {
            Exit();
        }
    }

    private void DisplayGuide()
    {
        // Only Force and Optional steps are handled. A step with any other property type shows
        // nothing.
        if (_curStepData.ProperTyType == GuidePropertyType.Force)
        {
            DisplayForceGuide();
        }
        else if (_curStepData.ProperTyType == GuidePropertyType.Optional)
        {
            DisplayOptionalGuide();
        }
    }
    private void HideGuide()
    {
        if (_curStepData.ProperTyType == GuidePropertyType.Force)
        {
            HideForceGuide();
        }
        else if (_curStepData.ProperTyType == GuidePropertyType.Optional)
        {
            DisplayOptionalGuide();
        }
    }
  
    private void DisplayForceGuide()
    {
        if (UIGuide.Instance == null)
        {
            Exit();
            return;
        }

        switch (_curStepData.UIType)
        {
            case GuideUIType.Dialog:
                ShowForceDialog();
                break;
            case GuideUIType.Finger:
                ShowForceFinger();
                break;
            case GuideUIType.Swipe:
                ShowForceSwipe();
                break;
            case GuideUIType.Drage:
                ShowForceDrage();
                break;
            default:
                break;
        }

        // Removing before adding keeps a single subscription when repeated events display the same
        // step again.
        GuideMgr.Instance.OnUpdateEvent -= WaitCheckExceptionCondition;
        GuideMgr.Instance.OnUpdateEvent += WaitCheckExceptionCondition;
    }
    private void HideForceGuide()
    {
        // The exception check belongs to a shown forced step, so it is dropped as soon as that
        // step is hidden.
        GuideMgr.Instance.OnUpdateEvent -= WaitCheckExceptionCondition;
        
        switch (_curStepData.UIType)
        {
            case GuideUIType.Dialog:
                HideForceDialog();
                break;
            case GuideUIType.Finger:
                break;
            case GuideUIType.Swipe:
                break;
            case GuideUIType.Drage:
                break;
            default:
                break;
        }
    }

    private void ShowForceDialog()
    {
        if(_curStepData.NeedMask)
        {
            // Masks around the step's target and blocks clicks on the mask while the dialog shows.
            UIGuide.Instance.ShowMask(false, _curStepData.MaskTargetID);

            UIGuide.Instance.SetMaskCanClick(false);
        }

        if (_curStepData.DialogItem != null)
        {
            UIGuide.Instance.ShowDialogSyn(_curStepData.DialogItem);
        }
    }

    private void HideForceDialog()
    {
        // Undoes the mask state set by ShowForceDialog.
        UIGuide.Instance.SetMaskCanClick(true);
        UIGuide.Instance.HideMask(false);
    }

    private void ShowForceFinger()
    {
        UIGuide.Instance.ShowMaskTarget(_curStepData.TargetItem.TargetID);
        UIGuide.Instance.ShowFinger(_curStepData.TargetItem.TargetID, 0f);

        if (_curStepData.DialogItem != null)
        {
            UIGuide.Instance.ShowDialogSyn(_curStepData.DialogItem);
        }

        GuideTarget target = GuideMgr.Instance.GetTarget(_curStepData.TargetItem.TargetID);

        // The button is looked up on the target's object first, then among its children.
        _fingerTarget = target.transform.gameObject;

        _curButton = _fingerTarget.GetComponent<Button>();

        if (!_curButton)
        {
            _curButton = _fingerTarget.GetComponentInChildren<Button>();
        }
        if(_curButton!=null)
        {
            // Removing before adding stops the handler from being attached twice when the step is
            // shown again, which would advance two steps per click.
            _curButton.onClick.RemoveListener(OnClickCurButtonCallBack);
            _curButton.onClick.AddListener(OnClickCurButtonCallBack);
        }
    }

    private void OnClickCurButtonCallBack()
    {
        NextGuideStep();
    }

    private void ShowForceSwipe()
    {
        if (_curStepData.NeedMask)
        {
            UIGuide.Instance.ShowMask(true, GuideTargetID.None);
        }
    }
    private void ShowForceDrage()
    {
    }

    private void DisplayOptionalGuide()
    {
        if (UIGuide.Instance == null)
        {
            Exit();
            return;
        }
        
        // Optional steps turn the mask off before showing their UI.
        SetMaskActive(false);

        switch (_curStepData.UIType)
        {
            case GuideUIType.Dialog:
                ShowOptionalDialog();
                break;
            case GuideUIType.Finger:
                ShowOptionalFinger();
                break;
            case GuideUIType.Swipe:
                ShowOptionalSwipe();
                break;
            case GuideUIType.Drage:
                ShowOptionalDrage();
                break;
            default:
                break;
        }
    }

    private void ShowOptionalDialog()
    {
    }
    private void ShowOptionalFinger()
    {
    }
    private void ShowOptionalSwipe()
    {
    }
    private void ShowOptionalDrage()
    {
    }

    private void NextGuideStep()
    {
        // The outgoing step's forced UI and update check are cleared before the next step replaces
        // it.
        if (_curStepData != null)
        {
            HideForceGuide();
        }

        if (_currentStepIndex >= _guideStepDatas.Count)
        {
            Exit();
        }
        else
        {
            // With three steps the index goes 0, 1, 2, 3. The fourth call finds 3 >= 3 and exits.
            _curStepData = _guideStepDatas[_currentStepIndex++];

            // The step is displayed at once without checking IsTrigger. The coroutine later exits
            // the guide if the conditions still fail after the wait.
            CoroutineProxy.Start(WaitGuideTrigger());

            DisplayGuide();
        }
    }
    private void StartGuideStep()
    {
        if(_guideStepDatas.Count==0)
        {
            Exit();
        }

        // Resets the index so the guide begins at the first registered step.
        _currentStepIndex = 0;

        NextGuideStep();
    }

    public override void Exit()
    {
        // The listeners removed here are added only in the constructor.
        GuideMgr.Instance.OnUpdateEvent -= WaitCheckExceptionCondition;
        RemoveListener();
    }

    public override void InvokeGuideStepFinishCondition(GuideTargetID targetId)
    {
        // Only a report for the current step's target advances the guide. Other target ids are
        // ignored.
        if(_curStepData.TargetItem.TargetID==targetId)
        {
            NextGuideStep();
        }
    }
}
