/*
 * Forced guide for GuideID.Bet: after the base steps it loads a new bet texture when the "bet"
 * activity is open, alternates dialogs 151, 152 and 153 with a drag on the ring and a finger on
 * the wheel button, then records the "unLock" main mission for "bet".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BetNewGuide : ForceGuideBase
{
    public BetNewGuide():base(GuideID.Bet)
    {
        
    }
    
    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideBet();
    }
    IEnumerator GuideBet()
    {
        if(MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet"))
        {
            yield return BetRotateModel.TryLoadNewTexture();
        }
        yield return ShowDialogListOnMask(151);
        yield return ShowDrag(GuideTargetID.RingRect,"Wheel_bet_guide_clickBet.mp3",new Vector2(100f, 0f),new Vector2(-100f, 0f),2);
        yield return  ShowDialogListOnMask(152);

        // Wheel handling stays disabled from before the finger appears until the spin finishes,
        // then is enabled again.
        BetRotateModel.EnableHandle(false);
        yield return  WaitForFingerTargetRegister(GuideTargetID.Wheel);
        yield return  ShowFinger(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget, "SuperWheel_Guide_3.mp3");
        yield return  WaitForWheelPlayFinish();  
        BetRotateModel.EnableHandle(true);
        
        yield return  ShowDialogListOnMask(153);    
        
        MissionMgr.Instance.RecordMainMission("unLock", 1,"bet");
    }
}
