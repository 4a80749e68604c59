/*
 * Forced guide that, after the base steps, shows two dialog lists on the mask half a second apart,
 * then reports the guide as done.
 */
using System.Collections;
using System.Collections.Generic;

public class UnionTaskGuide : ForceGuideBase
{
    public UnionTaskGuide() : base(GuideID.UnionTask) { }
    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return ShowInfo();

    }

    IEnumerator ShowInfo()
    {
        yield return ShowDialogListOnMask(20);
        yield return WaitForTime(0.5f);
        yield return ShowDialogListOnMask(21);
        GuideMgr.Instance.ReportGuide(this._type);
    }
}
