/*
 * Forced guide that records the bomb defuse guide trigger when built, then runs dialogs 180 to 183
 * in order, masking the cut line for 181 and the help button for 182.
 */
using System.Collections;
using XLua;
using UnityEngine.Events;

public class CarnivalBombDefuseProcessGuide : ForceGuideBase
{
    public CarnivalBombDefuseProcessGuide()
        : base(GuideID.CarnivalBombDefuseProcess)
    {
        CarnivalGuideMgr.Instance.RecordTriggerBombDefuseGuide(); //记录引导触发
    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide(); // 我的嘉年华，主引导
        yield return ShowDialogList(180);
        yield return ShowDialogListMaskTarget(GuideTargetID.CarnivalBombCutLine, 181);//被轰切割线
        yield return ShowDialogListMaskTarget(GuideTargetID.CarnivalBombAskHelp, 182);//被轰求助按钮
        yield return ShowDialogList(183);
    }
}
