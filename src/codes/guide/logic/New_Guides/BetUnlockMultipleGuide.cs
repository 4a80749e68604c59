/*
 * Optional guide that drags a finger across the ring rect with a voice clip, and pauses outside
 * camera play status or once its time limit runs out.
 */
using System.Collections;
using UnityEngine;

public class BetUnlockMultipleGuide : OptionalGuideBase
{
    private const float ShowTimeLimit = 13f;
    private float _startTime;

    public BetUnlockMultipleGuide() : base(GuideID.BetUnlockMultiple)
    {
        _startTime = Time.time;
    }

    protected override IEnumerator MainGuide()
    {
        // Reset here so the 13-second limit counts from when the main guide starts, not from
        // construction.
        _startTime = Time.time;
        yield return base.MainGuide();
        yield return ShowDrag(GuideTargetID.RingRect, "Wheel_bet_guide_clickBet.mp3",
            new Vector2(100, 0), new Vector2(-100, 0), BetData.UnlockedMultiple);
    }

    protected override bool IsPause()
    {
        return Global.Camera.Status != CameraStatus.Play || Time.time - _startTime > ShowTimeLimit;
    }
}
