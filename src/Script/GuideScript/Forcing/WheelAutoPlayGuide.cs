/*
 * Optional guide showing a long-press hint on the wheel button.
 */
using System.Collections;
using System.Collections.Generic;

public class WheelAutoPlayGuide : OptionalGuideBase
{
    public WheelAutoPlayGuide() : base(GuideID.WheelAutoPlayGuide) { }
    protected override IEnumerator MainGuide()
    {
        yield return null;
        ShowLongPressWithMask(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget);
    }

    /// <summary>
    /// Pauses while the wheel is spinning in auto-play; when not spinning, pauses if the camera is
    /// not in play status or content is disabled.
    /// </summary>
    protected override bool IsPause()
    {
        if (Wheel.Instance.IsPlaying && WheelButton.Instance != null)
        {
            return WheelButton.Instance.AutoPlay.IsAutoPlay;
        }
        else
        {
            return Global.Camera.Status != CameraStatus.Play || !GameStateMgr.Instance.ContentEnabled;
        }
    }
}
