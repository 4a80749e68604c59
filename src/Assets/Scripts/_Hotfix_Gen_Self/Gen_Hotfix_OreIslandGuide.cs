/*
 * Runs the ore island guide. After the base guide steps, it points at the main menu button, waits
 * for the menu to show, and then points at the map gold entry. It then walks through claiming and
 * upgrading map gold, with a voice clip for each finger. Once all steps finish, it records the
 * "unLock" main mission with value 1 and "mineShell". Each coroutine method returns its static
 * delegate's result instead of its own body when that delegate is set.
 */
#pragma warning disable 414

using System.Collections;
using System.Collections.Generic;
using XLua;

/// <summary>
/// OreIslandGuide
/// </summary>
public class OreIslandGuide : ForceGuideBase
{

    // 构造函数
    private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
    
    // MainGuide
    private static __Gen_Hotfix_Delegate39 __Hitfix0_MainGuide = null;
    
    // GuideInMenu
    private static __Gen_Hotfix_Delegate39 __Hitfix0_GuideInMenu = null;
    
    // GuideMapGold
    private static __Gen_Hotfix_Delegate39 __Hitfix0_GuideMapGold = null;
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public OreIslandGuide() : base(GuideID.OreIsland)
    {
        if (_c__Hitfix0_ctor != null)
        {
             _c__Hitfix0_ctor(this);
        } 
    }

    /// <summary>
    /// MainGuide
    /// </summary>
    protected override IEnumerator MainGuide()
    {
        if (__Hitfix0_MainGuide != null)
        {
            return __Hitfix0_MainGuide(this) as IEnumerator;
        }
        return _MainGuide();
    }

    private IEnumerator _MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideInMenu();
        yield return GuideMapGold();
        // The mission is recorded only after GuideMapGold has yielded all of its steps.
        MonoSingleton<MissionMgr>.Instance.RecordMainMission("unLock", 1L, "mineShell");
    }

    /// <summary>
    /// GuideInMenu
    /// </summary>
    private IEnumerator GuideInMenu()
    {
        if (__Hitfix0_GuideInMenu != null)
        {
            return __Hitfix0_GuideInMenu(this) as IEnumerator;
        }
        return _GuideInMenu();
    }

    private IEnumerator _GuideInMenu()
    {
        yield return ShowFingerWithMask(GuideTargetID.MainMenuBtn, string.Empty, 0);
        // Waits for the MainMenuShow event before pointing at the map gold entry, so the second
        // finger follows the menu opening.
        yield return WaitForGuideEvent(GuideEvent.MainMenuShow);
        yield return ShowFingerWithMask(GuideTargetID.MainMenuMapGoldBtn, string.Empty, 0);
    }

    /// <summary>
    /// GuideMapGold
    /// </summary>
    private IEnumerator GuideMapGold()
    {
        if (__Hitfix0_GuideMapGold != null)
        {
            return __Hitfix0_GuideMapGold(this) as IEnumerator;
        }
        return _GuideMapGold();
    }

    private IEnumerator _GuideMapGold()
    {
        // Waits for the camera to reach SavingPot status and for the claim button to register as a
        // target, then pauses 0.2 s before showing the finger.
        yield return WaitForCameraStatus(CameraStatus.SavingPot);
        yield return WaitForFingerTargetRegister(GuideTargetID.MapGoldClaimBtnn);
        yield return WaitForTime(0.2f);
        yield return ShowFingerWithMask(GuideTargetID.MapGoldClaimBtnn, "MapGoldGuide_claim.mp3", 0);
        // After the claim, waits 0.5 s and for the upgrade button to register; the ensure-button
        // finger follows the upgrade finger with no registration wait.
        yield return WaitForTime(0.5f);
        yield return WaitForFingerTargetRegister(GuideTargetID.MapGoldUpgradeLevelBtn);
        yield return ShowFingerWithMask(GuideTargetID.MapGoldUpgradeLevelBtn, "MapGoldGuide_levelUpgrade.mp3", 0);
        yield return ShowFingerWithMask(GuideTargetID.MapGoldUpgradeEnsureBtn, "MapGoldGuide_levelUpgradeEnsure.mp3", 0);
    }
}
