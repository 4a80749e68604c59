/*
 * Runs the novice main-task guide as a coroutine: MainGuide plays the scripted Guide steps, then
 * yields the newbie login manager's ShowAuto coroutine. Each method first checks its own static
 * delegate field and, when that field is set, returns the delegate's result instead of running its
 * local body. The steps point a finger at the activity center's task button, then at the main-task
 * reward button, then at the task center's close button, and report progress to the server between
 * them.
 */
#pragma warning disable 414

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// NoviceMainTaskGuide
/// </summary>
public class NoviceMainTaskGuide : ForceGuideBase
{

    // 构造函数
    private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
    
    // MainGuide
    private static __Gen_Hotfix_Delegate39 __Hitfix0_MainGuide = null;
    
    // Guide
    private static __Gen_Hotfix_Delegate39 __Hitfix0_Guide = null;
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public NoviceMainTaskGuide() : base(GuideID.NoviceMainTask)
    {
        if (_c__Hitfix0_ctor != null)
        {
             _c__Hitfix0_ctor(this);
        } 
    }

    /// <summary>
    /// MainGuide
    /// </summary>
    protected override IEnumerator MainGuide()
    {
        if (__Hitfix0_MainGuide != null)
        {
            return __Hitfix0_MainGuide(this) as IEnumerator;
        }
        return _MainGuide();
    }

    private IEnumerator _MainGuide()
    {
        yield return Guide();
        // ShowAuto is reached only after every Guide step has been yielded, including the final
        // ReportGuide call.
        yield return MonoSingleton<NewbieLoginMgr>.Instance.ShowAuto();
    }

    /// <summary>
    /// Guide
    /// </summary>
    private IEnumerator Guide()
    {
        if (__Hitfix0_Guide != null)
        {
            return __Hitfix0_Guide(this) as IEnumerator;
        }
        return _Guide();
    }

    private IEnumerator _Guide()
    {
        // If a popup is already active, the guide exits at once and yields nothing more, so none
        // of the later steps or server reports run.
        if (PopupMgr.Instance.PopupActive)
        {
            Exit();
            yield break;
        }
        yield return WaitForCanAtiveGuide();
        // Polls once per frame until the activity center returns a "task" button, because the
        // lookup and FindChild call below need a non-null transform.
        while (ActivityCenterUI.Instance.GetActBtnRectTrans("task") == null)
        {
            yield return null;
        }
        yield return ShowDialogListOnMask(new int[] { 41 });
        Transform taskBtn = ActivityCenterUI.Instance.GetActBtnRectTrans("task");
        Transform attachingPoint = taskBtn.FindChild("AttachingPoint");
        // The button's AttachingPoint child, not the button itself, is registered as the
        // TaskButton target, so the finger is anchored there.
        GuideMgr.Instance.SetTarget(GuideTargetID.TaskButton, attachingPoint, GuideTargetType.UI);
        yield return WaitForFingerTargetRegister(GuideTargetID.TaskButton);
        yield return ShowFingerWithMask(GuideTargetID.TaskButton, string.Empty, 0);
        // Progress is reported with first argument 20 as steps 1, 2 and 3 in order, and as 0 after
        // the close button has been shown.
        GuideServerNew.StepNoviceMainTaskChanged(20, 1);
        yield return WaitForWinOpen(WinID.UITaskCenter);
        yield return WaitForTime(0.5f);
        yield return WaitForFingerTargetRegister(GuideTargetID.MainTaskRewardBtn);
        GuideServerNew.StepNoviceMainTaskChanged(20, 2);
        yield return ShowFinger(GuideTargetID.MainTaskRewardBtn, GuideTargetID.MainTaskInfo, "NoviceGuide_19.mp3", 14);
        // The mask is off only while waiting for the MainTaskRewadFinish event, and it is switched
        // back on before the close-button finger.
        SetMaskActive(false);
        yield return WaitForGuideEventTrue(GuideEvent.MainTaskRewadFinish);
        SetMaskActive(true);
        GuideServerNew.StepNoviceMainTaskChanged(20, 3);
        yield return ShowFingerWithMask(GuideTargetID.TaskCenterCloseBtn, string.Empty, 0);
        GuideServerNew.StepNoviceMainTaskChanged(20, 0);
        // The guide is reported only after every step has finished; the early popup exit skips
        // this report.
        GuideMgr.Instance.ReportGuide(GuideID.NoviceMainTask);
    }
}
