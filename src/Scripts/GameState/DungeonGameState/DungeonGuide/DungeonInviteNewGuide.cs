/*
 * Runs the forced dungeon-invite tutorial after the base guide steps. It first hides NPC damage
 * and waits for an idle scene, then shows a dialog. Next it points the finger at the invite button
 * and then at the invite panel's button. Finally it hides the panel, plays the boss-fire sequence,
 * shows a last dialog and waits for the reward screen to initialise.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 冒险邀请的引导
/// </summary>
public class DungeonInviteNewGuide : ForceGuideBase
{
    public DungeonInviteNewGuide() : base(GuideID.DungeonInvite) { }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        yield return GuideInDungeonInvite();
    }

    IEnumerator GuideInDungeonInvite()
    {
        // 隐藏NPC伤害
        DungeonInviteGuideData.Instance.HideNpcDamage();
        // Checked every frame, so the dialog never opens while content is disabled or a shot is in
        // flight.
        while (!GameStateMgr.Instance.ContentEnabled || MonoSingleton<DungeonSceneManager>.Instance.isShooting)
        {
            yield return null;
        }

        // The dialog ID depends on the Shell value: 161 when it is 0 or below, otherwise 164.
        yield return ShowDialogListOnMask(new int[] { Global.userData.Shell.realValue <= 0 ? 161 : 164 });

        UIDungeonBattle.mInstance.inviteBtn.SetActive(true);
        // 邀请按钮锚定
        GuideMgr.Instance.SetTarget(GuideTargetID.DungeonInviteBtn, UIDungeonBattle.mInstance.inviteBtn.transform as RectTransform, GuideTargetType.UI);
        yield return ShowFingerWithMask(GuideTargetID.DungeonInviteBtn, "DungeonGuide_Invite_1.mp3");

        // The panel's button is registered as a target elsewhere once the panel exists, so the
        // finger must wait for it.
        yield return WaitForFingerTargetRegister(GuideTargetID.UIDungeonInviteBtn);

        // 移除按钮事件监听
        UIDungeonInvite.RemoveBtnListener();
        yield return ShowFingerWithMask(GuideTargetID.UIDungeonInviteBtn, "NewGuide_ClickHere.mp3");

        // 隐藏冒险邀请面板
        UIDungeonInvite.mInstance.Hide();
        yield return ShowDialogListOnMask(new int[] { 162 });

        yield return DungeonInviteGuideData.Instance.PlayFireBoss();
        yield return ShowDialogListOnMask(new int[] { 163 });

        yield return UIDungeonRewardGet.Init();
    }
}
