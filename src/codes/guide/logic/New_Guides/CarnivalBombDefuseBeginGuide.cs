/*
 * Optional guide that flags the defuse bubble guide as showing from construction until Exit, and
 * points a finger at the bomb bubble after a short delay.
 */
using System.Collections;
using XLua;
using UnityEngine.Events;

public class CarnivalBombDefuseBeginGuide : OptionalGuideBase
{
    private GuideTarget _target;
    bool _isMainGuideFinish = false;
    public CarnivalBombDefuseBeginGuide()
        : base(GuideID.CarnivalBombDefuseBegin)
    {
        CarnivalGuideMgr.Instance.isShowingDefuseBubbleGuide = true;
    }

    protected override IEnumerator MainGuide()
    {
        _target = GuideMgr.Instance.GetTarget(GuideTargetID.CarnivalBombBubble);
        yield return base.MainGuide();
        yield return WaitForTime(0.1f);//保证主引导结束许久
        ShowFingerOutMaskSyn(GuideTargetID.CarnivalBombBubble, string.Empty);
        _isMainGuideFinish = true;
    }

    protected override bool IsPause()
    {
        // Pausing is suppressed until the finger is shown; after that it pauses when the manager
        // asks or the bubble target is missing or inactive.
        if (!_isMainGuideFinish) //引导会先开始，再结束，所以开始时不会被停止
        {
            return false;
        }
        return CarnivalGuideMgr.Instance.IsNeedPauseBombDefuseGuide() || _target == null || !_target.transform.gameObject.activeSelf;
    }

    public override void Exit()
    {
        base.Exit();
        CarnivalGuideMgr.Instance.isShowingDefuseBubbleGuide = false;
    }
}
