/*
 * Walks through the wanted flow once the camera reaches attack status: the friends tab, a wanted
 * item and its show button, the attack select control, then a dialog on the main confirm. Before
 * each of these targets it waits for that target to be registered, so no finger or dialog is shown
 * before its UI exists.
 */
using System.Collections;
using System.Collections.Generic;

public class WantedNewGuide : ForceGuideBase
{
    public WantedNewGuide() : base(GuideID.Wanted)
    {
    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideInWanted();
    }

    IEnumerator GuideInWanted()
    {
        yield return WaitForCameraStatus(CameraStatus.Attack);
        yield return WaitForFingerTargetRegister(GuideTargetID.AttackFriendsTab);
        yield return ShowDialogListOnMask(140);
        yield return ShowFingerWithMask(GuideTargetID.AttackFriendsTab);
        yield return WaitForFingerTargetRegister(GuideTargetID.WantedGuideItem);
        yield return ShowDialogListMaskTarget(GuideTargetID.WantedGuideItem, 141);
        yield return ShowFinger(GuideTargetID.WantedGuideItemShowBtn, GuideTargetID.WantedGuideItem);
        yield return WaitForFingerTargetRegister(GuideTargetID.AttackSelect);
        yield return ShowFingerWithMask(GuideTargetID.AttackSelect);
        yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmMain);
        yield return ShowDialogListMaskTarget(GuideTargetID.ConfirmMain, 142);
    }
}
