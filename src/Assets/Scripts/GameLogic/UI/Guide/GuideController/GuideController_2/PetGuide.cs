/*
 * Runs a scripted pet tutorial as a chain of coroutines. After a dialog waits out any reward
 * display, it grants pet 4, has the player spin the wheel until it succeeds, and then pick that
 * pet's skill. It then opens the pet panel through the activity center to carry, feed, level up
 * and close it. Each step yields to the next, so the order is fixed, and a failed check in the
 * skill step calls Exit and ends the chain. This class never sets the static flags true: it resets
 * wheelSucc and polls feedingFinished. The last step records the pet unlock as a main mission.
 */
using Cloth;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using XLua;
public class PetGuide : ForceGuideBase
{
	public static bool uiEnterEffectShow;
	public static bool wheelSucc;
	public static bool feedingFinished;
	public static bool levelUpFinished;
	public PetGuide() : base(GuideID.Pet)
	{
	}
	protected override IEnumerator MainGuide()
	{
		yield return Gudie();
	}
	private IEnumerator Gudie()
	{
		SetMaskActive(false);
		ShowDialog(35);
		// Waits while the reward display is on screen, so the dialog stays up until it ends.
		while (MonoSingleton<RewardMgr>.Instance.IsDisplayingReward())
		{
			yield return null;
		}
		HideDialog();
		yield return GuideNewPetNew();
	}
	private IEnumerator GuideNewPetNew()
	{
		// Grants pet 4 before showing it, because later steps check OwnPet(4) and look up card 4.
		PetMgr.Instance.GainPet(4);
		yield return UINewPet.Show(4, null);
		while (UINewPet.isShowing)
		{
			yield return null;
		}
		SetMaskActive(true);
		// Repeats the wheel prompt until a spin ends with wheelSucc set true; each round clears
		// the flag first, so a stale success from an earlier spin cannot count.
		do
		{
			wheelSucc = false;
			yield return ShowFinger(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget, "PetGuide_KeepClickWheel.mp3", 0);
			// The do-while yields at least one frame before checking IsPlaying.
			do
			{
				yield return null;
			}
			while (Wheel.Instance.IsPlaying);
		}
		while (!wheelSucc);
		yield return WaitForCameraStatus(CameraStatus.Steal);
		yield return UseOctopusNew();
	}
	private IEnumerator UseOctopusNew()
	{
		yield return WaitForGuideEventTrue(GuideEvent.UISkillSelectorShow);
		yield return WaitForTime(0.5f);
		Transform option = UISkillSelector.GetOptionByID(4);
		// If the skill option is missing or pet 4 is not owned, the guide exits and none of the
		// later steps run.
		if (option == null || !PetMgr.Instance.OwnPet(4))
		{
			Exit();
			yield break;
		}
		// The finger points at the option's first child, not at the option itself.
		option = option.GetChild(0);
		GuideMgr.Instance.SetTarget(GuideTargetID.SelectSharkSkill, option, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.SelectSharkSkill, null, 30);
		PlayAudio("PetGuide_CashKingUnderOctopus.mp3");
		// The mask is off while the player confirms the skill, and it is turned back on once the
		// camera reaches ToPlay.
		SetMaskActive(false);
		yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmButton);
		yield return WaitForTime(0.3f);
		PlayAudio("NewGuide_14_2.mp3");
		yield return WaitForCameraStatus(CameraStatus.ToPlay);
		SetMaskActive(true);
		yield return GuideCheckPetNew();
	}
	private IEnumerator GuideCheckPetNew()
	{
		yield return WaitForCameraStatus(CameraStatus.Play);
		yield return CheckPetNew();
	}
	private IEnumerator CheckPetNew()
	{
		yield return WaitForCanAtiveGuide();
		// The finger on the switch only appears when the inner activity list is hidden, but the
		// loop below waits for that list in either case.
		if (!ActivityCenterUI.Instance.IsInnerActShow)
		{
			Transform actSwitch = ActivityCenterUI.Instance.ActSwitchTrans;
			GuideMgr.Instance.SetTarget(GuideTargetID.ActivitySpread, actSwitch, GuideTargetType.UI);
			yield return ShowFingerWithMask(GuideTargetID.ActivitySpread, string.Empty, 0);
		}
		while (!ActivityCenterUI.Instance.IsInnerActShow)
		{
			yield return null;
		}
		yield return WaitForTime(0.1f);
		Transform petButton = ActivityCenterUI.Instance.GetActBtnRectTrans("pet");
		GuideMgr.Instance.SetTarget(GuideTargetID.PetButton, petButton, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.PetButton, null, 31);
		yield return WaitForGuideEvent(GuideEvent.UIPetShow);
		yield return Guide2CarryNew();
		// Runs after Guide2CarryNew returns, including its early return when the carry area is
		// missing.
		yield return GuideToSecondaryPanelNew();
	}
	private IEnumerator Guide2CarryNew()
	{
		while (!CSharpSingleton<UIPetMgr>.Instance.Is1stActive)
		{
			yield return null;
		}
		RectTransform target = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.carryArea) as RectTransform;
		// With no carry area, the mask is hidden and only this coroutine ends; the caller still
		// moves on to the secondary panel.
		if (target == null)
		{
			SetMaskActive(false);
			yield break;
		}
		yield return Wait4ClickSocketNew(target);
		target = CSharpSingleton<UIPetMgr>.Instance.FindPetCard(4).transform as RectTransform;
		yield return Wait4CarryNew(target);
		yield return new WaitForSeconds(0.7f);
		GuideMgr.Instance.SetTarget(GuideTargetID.PetClickPet, target, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.PetClickPet, "PetGuide_keepClickPet.mp3", 0);
	}
	private IEnumerator Wait4CarryNew(RectTransform rect)
	{
		GuideMgr.Instance.SetTarget(GuideTargetID.PetClickPet, rect, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.PetClickPet, "PetGuide_ClickPet.mp3", 0);
		// Polls each frame until the carry-free slot holds pet 4.
		while (PetMgr.Instance.GetData(PetStatus.carryFree).id != 4)
		{
			yield return 0;
		}
	}
	private IEnumerator Wait4ClickSocketNew(RectTransform rect)
	{
		GuideMgr.Instance.SetTarget(GuideTargetID.PetCarryArea, rect, GuideTargetType.UI);
		yield return ShowDialogListOnMask(new int[] { 32 });
		yield return ShowFingerWithMask(GuideTargetID.PetCarryArea, "PetGuide_ClickPei.mp3", 0);
	}
	public IEnumerator GuideToSecondaryPanelNew()
	{
		while (!CSharpSingleton<UIPetMgr>.Instance.Is2ndActive)
		{
			yield return 0;
		}
		yield return GuidePetInfoNew();
	}
	private IEnumerator GuidePetInfoNew()
	{
		Transform energy = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.energy);
		// The feed button is looked up as the btnFeed child of the energy transform.
		Transform target = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.energy).FindChild("btnFeed");
		GuideMgr.Instance.SetTarget(GuideTargetID.PetEngery, energy, GuideTargetType.UI);
		GuideMgr.Instance.SetTarget(GuideTargetID.PetEngeryBtn, target, GuideTargetType.UI);
		yield return ShowFinger(GuideTargetID.PetEngeryBtn, GuideTargetID.PetEngery, "PetGuide_feed.mp3", 33);
		while (!feedingFinished)
		{
			yield return 0;
		}
		target = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.levelUp);
		GuideMgr.Instance.SetTarget(GuideTargetID.PetLeveUp, target, GuideTargetType.UI);
		// The top mask covers PetPatch only while the level-up finger is shown.
		ShowTopMask(GuideTargetID.PetPatch);
		yield return ShowFingerWithMask(GuideTargetID.PetLeveUp, "PetGuide_lvUp.mp3", 34);
		HideTopMask();
		yield return WaitForTime(1f);
		target = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.firstClose);
		GuideMgr.Instance.SetTarget(GuideTargetID.PetFirstClose, target, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.PetFirstClose, string.Empty, 0);
		yield return WaitForTime(1f);
		target = CSharpSingleton<UIPetMgr>.Instance.GetTransForPetGuide(PetGuideTrans.secondClose);
		GuideMgr.Instance.SetTarget(GuideTargetID.PetSecondClose, target, GuideTargetType.UI);
		yield return ShowFingerWithMask(GuideTargetID.PetSecondClose, string.Empty, 36);
		// Recorded only after the second close has been guided.
		MonoSingleton<MissionMgr>.Instance.RecordMainMission("unLock", 1L, "pet");
	}
	/// <summary>
	/// Keeps the finger visible until the primary mouse button is pressed, then hides it.
	/// </summary>
	private IEnumerator CloseComponentsWhenTouch()
	{
		while (!Input.GetMouseButtonDown(0))
		{
			yield return 0;
		}
		HideFinger();
	}
	private void StopAudio()
	{
		GuideAudioPlayer.Instance.StopAudio();
	}
}
