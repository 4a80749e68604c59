/*
 * Forced guide that records the bomb defuse guide trigger when built. After a half-second wait and
 * the boom message target's registration, it shows dialog 184 masked on that target.
 */
using System.Collections;
using XLua;
using UnityEngine.Events;
using UnityEngine;

public class CarnivalBombBoomMsgGuide : ForceGuideBase
{
    public CarnivalBombBoomMsgGuide()
        : base(GuideID.CarnivalBombDefuseProcess)
    {
        CarnivalGuideMgr.Instance.RecordTriggerBombDefuseGuide(); //记录引导触发
    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return new WaitForSeconds(0.5f);
        yield return WaitForFingerTargetRegister(GuideTargetID.CarnivalBombBoomMsg);
        yield return ShowDialogListMaskTarget(GuideTargetID.CarnivalBombBoomMsg, 184);
    }
}
