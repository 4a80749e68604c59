/*
 * Runs the forced super wheel guide: after the base steps it listens for the spin event, shows two
 * dialogs on the wheel button, points at the wheel's spin button and waits for the spin to finish.
 * Alongside these steps, a separate coroutine plays the power-fill sound and refreshes wheel
 * power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SuperScrollView;
using DG.Tweening;

public class SuperWheelNewGuide : ForceGuideBase
{
    bool _playWheelSuccess = false;


    public SuperWheelNewGuide() : base(GuideID.SuperWheel)
    {
    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        // Registered before the finger step so that a spin made during it sets the success flag
        // checked afterwards.
        EventCenter.AddListener<object>(EEvents.SpinTheWheel, OnRequestPlaySuccess);
        yield return GuideSperWheel();
    }
     
    void OnRequestPlaySuccess(object parms)
    {
        _playWheelSuccess = true;
    }

    IEnumerator GuideSperWheel()
    {
        // Started through CoroutineProxy so its two-second delay runs in parallel rather than
        // holding back the dialogs.
        CoroutineProxy.Start(PlayShowAni());
        yield return ShowDialogListMaskTarget(GuideTargetID.SuperWheelBtn, 130);
        yield return ShowDialogListMaskTarget(GuideTargetID.SuperWheelBtn, 131);
        yield return ShowFinger(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget, "SuperWheel_Guide_3.mp3");
        yield return WaitForWheelPlayFinish();
        // Without a recorded spin the guide exits; otherwise the listener is dropped and two final
        // steps follow.
        if (!_playWheelSuccess)
        {
            Exit();
        }
        else
        {
            EventCenter.RemoveListener<object>(EEvents.SpinTheWheel, OnRequestPlaySuccess);
            yield return ShowDialogListMaskTarget(GuideTargetID.SuperWheelBtn, 132);
            yield return ShowFingerWithMask(GuideTargetID.SuperWheelBtn, "SuperWheel_Guide_5.mp3");
        }
    }

    IEnumerator PlayShowAni()
    {
        yield return new WaitForSeconds(2);
        AudioPlayer.Play("SuperWheel_Guide_FillPower.mp3");
        EventCenter.Invoke(EEvents.RefreshWheelPower);
    }
}
