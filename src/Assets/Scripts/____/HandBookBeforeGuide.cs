/*
 * A forced guide that shows one dialog list, opens the handbook window, and then runs the base
 * guide steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandBookBeforeGuide : ForceGuideBase {

  public HandBookBeforeGuide() : base(GuideID.HandBookBefore) {
  }

  protected override IEnumerator MainGuide() {
    yield return ShowDialogList(new int[] { 85 });
    yield return UIManager.Instance.OpenWin(WinID.UIHandbook);
    yield return base.MainGuide();
  }
}
