/*
 * Menu entry of type GoldMine, shown while the "mineShell" activity is open, that registers its
 * item as a guide target and reports the savings pot state as a notice.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuGoldMineData : MenuFunctionData
{
    public MenuGoldMineData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.GoldMine;
    }

    public override bool IsShow()
    {
        return MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", false);
    }

    public override void ProcessItemOnCreate(Transform transform)
    {
		GuideMgr.Instance.SetTarget(GuideTargetID.MainMenuMapGoldBtn, transform, GuideTargetType.UI);
    }

    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {

        // CanUpgrade drives the number badge, which is fixed at 1, and IsMoneyFull drives the
        // special notice; either one makes the method return true.
        handler(new MenuFunctionNoticeInfo(SavingPotMgr.CanUpgrade, 1, SavingPotMgr.IsMoneyFull));
		return SavingPotMgr.CanUpgrade || SavingPotMgr.IsMoneyFull;
    }

    public override IEnumerator OnClick()
    {
        // Waits one frame before entering the savings pot.
        yield return null;
        SavingPotMgr.Enter();
    }
}
