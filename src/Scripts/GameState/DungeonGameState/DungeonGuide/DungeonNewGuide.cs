/*
 * Runs the forced tutorial for opening the dungeon: base steps first, then a wait until the guide
 * may activate. In the activity center it expands the list and points at the dungeon button. It
 * then waits for the dungeon main window to be visible, shows a dialog, and points at the summon
 * and open buttons. Once the battle-entry event fires, it shows another dialog and a finger from
 * the cannon to the wheel button.
 */
using System.Collections;

/// <summary>
/// 副本开启的引导
/// </summary>
public class DungeonNewGuide : ForceGuideBase
{
    public DungeonNewGuide() : base(GuideID.Dungeon) { }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return WaitForCanAtiveGuide();
        yield return GuideInDungeon();
        yield return OpenDungeon();
        yield return EnterBattle();
    }

    IEnumerator GuideInDungeon()
    {
        // These two targets are registered directly because the activity center UI already exists;
        // later targets are registered by their own screens and awaited instead.
        GuideMgr.Instance.SetTarget(GuideTargetID.ActivitySpread, ActivityCenterUI.Instance.ActSwitchTrans, GuideTargetType.UI);
        yield return ShowFingerWithMask(GuideTargetID.ActivitySpread, string.Empty);

        GuideMgr.Instance.SetTarget(GuideTargetID.ActivityDungeonBtn, ActivityCenterUI.Instance.GetActBtnRectTrans("dungeon").transform, GuideTargetType.UI);
        yield return ShowFingerWithMask(GuideTargetID.ActivityDungeonBtn, string.Empty);
    }

    IEnumerator OpenDungeon()
    {
        // Polls every frame until the window exists and is visible, covering both a missing
        // instance and a hidden one.
        while (UIDungeonMain.mInstance == null || !UIDungeonMain.mInstance.visible)
        {
            yield return null;
        }

        yield return ShowDialogListOnMask(new int[] { 110 });

        yield return WaitForFingerTargetRegister(GuideTargetID.DungeonClickSummon);
        yield return ShowFingerWithMask(GuideTargetID.DungeonClickSummon, "DungeonGuide_1.mp3");

        yield return WaitForFingerTargetRegister(GuideTargetID.DungeonClickOpenBtn);
        yield return ShowFingerWithMask(GuideTargetID.DungeonClickOpenBtn, string.Empty);
    }
    IEnumerator EnterBattle()
    {
        yield return WaitForGuideEventTrue(GuideEvent.EnterDungeonBattle);
        yield return ShowDialogListOnMask(new int[] { 111 });  // 战斗界面提示
        yield return WaitForTime(0.1f); // 交互延时
        // The cannon is a scene object rather than UI, hence GuideTargetType.Scene.
        GuideMgr.Instance.SetTarget(GuideTargetID.DungeonCannon, MonoSingleton<DungeonSceneManager>.Instance.cannon.transform, GuideTargetType.Scene);
        yield return ShowFinger(GuideTargetID.DungeonCannon, GuideTargetID.WheelButtonTarget, "DungeonGuide_4.mp3", 113);  // 炮台附近提示

        yield return new UnityEngine.WaitForSeconds(0.1f); // 交互延时
    }
}
