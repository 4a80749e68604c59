/*
 * Menu entry of type Build whose notice badges the number of things that can be built and whose
 * click jumps to island building.
 */
using System;
using System.Collections;

using UnityEngine;


public class MenuBuildData : MenuFunctionData
{
	public MenuBuildData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Build;
    }

    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        // Negative counts are clamped to 0, so a value of -2 hides the notice instead of showing a
        // negative badge.
        var num = Mathf.Max(0, UIIslandUpgrade.CanBuildNum);

        bool show = num > 0;

        handler(new MenuFunctionNoticeInfo(show, num));
        return show;
    }

    public override IEnumerator OnClick()
    {
        yield return JumpInfoHelper.Jump(JumpType.BuildIsland);
    }
}
