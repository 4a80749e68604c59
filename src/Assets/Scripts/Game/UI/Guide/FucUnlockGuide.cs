/*
 * Forced guide that runs the base steps and waits on WaitForCanAtiveGuide. It then registers the
 * activity centre's "unlock" button rect as the ActivityUnlockBtn target and shows a masked finger
 * on it.
 */
using System.Collections;

public class FucUnlockGuide : ForceGuideBase
{
    public FucUnlockGuide() : base(GuideID.FucUnlock) { }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return WaitForCanAtiveGuide();
        GuideMgr.Instance.SetTarget(GuideTargetID.ActivityUnlockBtn, ActivityCenterUI.Instance.GetActBtnRectTrans("unlock"), GuideTargetType.UI);
        // The button's click opens the unlock window.
        yield return ShowFingerWithMask(GuideTargetID.ActivityUnlockBtn, string.Empty);
    }
}
