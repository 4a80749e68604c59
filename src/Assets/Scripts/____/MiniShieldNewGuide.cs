/*
 * An optional guide that points at mini shield controls on the island upgrade screen. After the
 * base guide, it exits at once if that screen is hidden, no shields are owned, the novice guide is
 * on, or there are no buildings. Otherwise it sets _guideing and waits while Update picks a target
 * each frame from the visible panels. The Step value in GuideData stops each pointer from being
 * set up twice.
 */
using System.Collections;
using UnityEngine;

public class MiniShieldNewGuide : OptionalGuideBase {
  /// <summary>
  /// Clearing this flag, whether in Exit, in Update or on finish, ends the wait loop in
  /// GuideMiniShield.
  /// </summary>
  private bool _guideing;

  public MiniShieldNewGuide() : base(GuideID.MiniShield) {
  }

  protected override IEnumerator MainGuide() {
    yield return base.MainGuide();
    yield return GuideMiniShield();
  }

  private IEnumerator GuideMiniShield() {
    if (CanNotGuideMiniShield()) {
      Exit();
      yield break;
    }

    _guideing = true;
    while (_guideing) {
      yield return null;
    }

    // The step handlers hide the mask, so it is shown again before exit.
    SetMaskActive(true);
    Exit();
  }

  public override void Exit() {
    base.Exit();
    _guideing = false;
  }

  public override void Update() {
    base.Update();
    if (!_guideing) {
      return;
    }

    if (CanNotGuideMiniShield()) {
      // Step 0 matches none of the handlers, so a later run sets up its pointer again.
      CSharpSingleton<GuideData>.Instance.MiniShieldData.Step = 0;
      _guideing = false;
    } else if (UIIslandUpgrade.MaskMiniShieldSelect.gameObject.activeSelf && !UIUseMiniShield.visible) {
      GuideMiniShieldGuideBuilging();
    } else if (UIUseMiniShield.visible) {
      GuideGetOkButtonForGuide();
    } else {
      GuideMiniShieldRectBtn();
    }


    if (CSharpSingleton<GuideData>.Instance.MiniShieldData.CanGuideFinish()) {
      _guideing = false;
      CSharpSingleton<GuideData>.Instance.MiniShieldData.GuideFinish();
    }
  }

  private bool CanNotGuideMiniShield() {
    return !UIIslandUpgrade.Visible || Global.userData.MiniShield.Value <= 0 || Global.userData.IsOnNoviceGuide || !UIIslandUpgrade.haveBuildings;
  }

  private void GuideMiniShieldRectBtn() {
    // With Step already 1, later frames return here without reassigning the target.
    if (CSharpSingleton<GuideData>.Instance.MiniShieldData.Step == 1) {
      return;
    }
    CSharpSingleton<GuideData>.Instance.MiniShieldData.Step = 1;
    GuideMgr.Instance.SetTarget(GuideTargetID.MiniShieldRectBtn, UIIslandUpgrade.miniShieldRect);
    SetMaskActive(false);
    ShowFingerOutMaskSyn(GuideTargetID.MiniShieldRectBtn);
  }

  private void GuideMiniShieldGuideBuilging() {
    if (CSharpSingleton<GuideData>.Instance.MiniShieldData.Step == 2) {
      return;
    }
    CSharpSingleton<GuideData>.Instance.MiniShieldData.Step = 2;
    // Step is set before this check, so a missing building shows no pointer until the step
    // changes.
    if (UIIslandUpgrade.miniShieldGuideBuilging == null) {
      return;
    }
    GuideMgr.Instance.SetTarget(GuideTargetID.MiniShieldGuideBuilging, UIIslandUpgrade.miniShieldGuideBuilging);
    SetMaskActive(false);
    ShowFingerOutMaskSyn(GuideTargetID.MiniShieldGuideBuilging);
  }

  private void GuideGetOkButtonForGuide() {
    if (CSharpSingleton<GuideData>.Instance.MiniShieldData.Step == 3) {
      return;
    }
    CSharpSingleton<GuideData>.Instance.MiniShieldData.Step = 3;
    GuideMgr.Instance.SetTarget(GuideTargetID.GetOkButtonForGuide, UIUseMiniShield.GetOkButtonForGuide);
    SetMaskActive(false);
    ShowFingerOutMaskSyn(GuideTargetID.GetOkButtonForGuide);
  }
}
