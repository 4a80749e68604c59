/*
 * Forced guide for GuideID.AngryBird that, after the base steps and WaitForCanAtiveGuide, points a
 * finger at the activity switch if the inner activity list is hidden, waits until the list shows,
 * then points at the "slingshot" activity button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AngryBirdGuide :ForceGuideBase
{
    public AngryBirdGuide() : base(GuideID.AngryBird)
    {
    }
    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideEntranceAngryBird();
    }
    
    IEnumerator GuideEntranceAngryBird()
    {
        yield return WaitForCanAtiveGuide();
        
        if(!ActivityCenterUI.Instance.IsInnerActShow)
        {
            var rect = ActivityCenterUI.Instance.ActSwitchTrans;
            GuideMgr.Instance.SetTarget(GuideTargetID.ActivitySpread, rect, GuideTargetType.UI);
            yield return ShowFingerWithMask(GuideTargetID.ActivitySpread, string.Empty);
        }
        // Finishes at once if the list was already open; otherwise waits for the player to open
        // it.
        while(!ActivityCenterUI.Instance.IsInnerActShow)
        {
            yield return null;
        }
        yield return WaitForTime(0.1f);
        
        var rectTrans = ActivityCenterUI.Instance.GetActBtnRectTrans("slingshot");
        // The target is registered even when the button is not found; only the finger step is
        // skipped for a null RectTransform.
        GuideMgr.Instance.SetTarget(GuideTargetID.AngryBirdBtn, rectTrans,GuideTargetType.UI);
        if (rectTrans != null)
        {
            yield return ShowFingerWithMask(GuideTargetID.AngryBirdBtn, string.Empty);
        }
        yield return WaitForTime(0.3f);
    }
}
