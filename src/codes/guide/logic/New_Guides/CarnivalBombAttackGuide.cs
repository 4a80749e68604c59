/*
 * Forced guide that walks through a carnival bomb attack. It locks bet handling at multiple 1 and
 * taps the entrance. Once on the carnival wheel, it shows dialogs and prompts a spin. If a spin
 * event arrived, it guides target selection and confirmation before a closing dialog. It exits
 * early if the carnival wheel is not reached or no spin event came.
 */
using System.Collections;
using XLua;
using UnityEngine.Events;

public class CarnivalBombAttackGuide : ForceGuideBase
{
    /// <summary>
    /// Set by the SpinTheWheel listener; decides whether the guide continues after the spin.
    /// </summary>
    private bool _playWheelSuccess;
    public CarnivalBombAttackGuide()
        : base(GuideID.CarnivalBombAttackGuide)
    {

    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideBombAttack();
    }

    private IEnumerator GuideBombAttack()
    {
        BetRotateModel.EnableHandle(false);
        UIBet.ChangeMultiple(1);
        if (Wheel.IsNormalWheel)
        {
            yield return ShowFingerOutMask(GuideTargetID.CarnivalBombEntrance, string.Empty);
        }
        if (!Wheel.IsCarnivalWheel)
        {
            Exit();
            yield break;
        }
        yield return GameStateUtils.DisableInputUntil(() => !Wheel.Instance.guideAnimator.IsPlaying());//卡bg动画
        yield return GameStateUtils.DisableInputUntil(1);
        yield return ShowDialogList(171);
        EventCenter.AddListener("SpinTheWheel", OnRequestPlaySuccess);
        yield return ShowFinger(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget, "SuperWheel_Guide_3.mp3");
        yield return WaitForWheelPlayFinish();
        // Bet handling is re-enabled before the success check, so it is also restored on the early
        // exit.
        BetRotateModel.EnableHandle(true);
        if (!_playWheelSuccess)
        {
            Exit();
            yield break;
        }
        yield return WaitForFingerTargetRegister(GuideTargetID.AttackSelect);
        yield return ShowFingerWithMask(GuideTargetID.AttackSelect, string.Empty);
        yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmButton);
        yield return ShowFingerOutMask(GuideTargetID.ConfirmButton, string.Empty);
        yield return WaitForCameraStatus(CameraStatus.Play);
        yield return ShowDialogList(172);
    }

    private void OnRequestPlaySuccess(object parms)
    {
        _playWheelSuccess = true;
    }
}
