/*
 * Runs the scripted help-unlock tutorial: an intro dialog, a finger on the wheel, a wait for the
 * spin, then a finger on a help card. If FriendHelpMgr reports a limit, it shows a failure dialog
 * and returns to the spin. Otherwise it leads to the island, shows a drag hint during use and ends
 * on the reward dialog once ConfirmPanel is visible.
 */
using System.Collections;
using System.Collections.Generic;
//using Config;
using UnityEngine;

public class FriendHelpGuide : ForceGuideBase
{
	public FriendHelpGuide()
		: base(GuideID.HelpUnlock)
	{

	}

	protected override IEnumerator MainGuide()
	{
		yield return base.MainGuide();
		yield return Guide();
	}

	private IEnumerator Guide()
	{
		AudioPlayer.Play("HelpGuide_Unlock.mp3");
		yield return ShowDialogListOnMask(190);

		yield return WaitForFingerTargetRegister(GuideTargetID.Wheel);
		yield return ShowFinger(GuideTargetID.Wheel, GuideTargetID.WheelButtonTarget);

		yield return WaitForWheelPlayFinish();
		// Input is off only while dialog 191 plays and is turned back on before the player must
		// tap the help card.
		GameStateMgr.Instance.InputEnabled.SetValue(false, GameStateChannel.Guide);

		AudioPlayer.Play("HelpGuide_SelectCard.mp3");
		yield return ShowDialogListOnMask(191);
		GameStateMgr.Instance.InputEnabled.SetValue(true, GameStateChannel.Guide);

		yield return WaitForFingerTargetRegister(GuideTargetID.HelpCard);
		yield return ShowFingerOutMask(GuideTargetID.HelpCard);

		yield return new WaitUntil(() => MonoSingleton<FriendHelpAction>.Instance.CurrentStage == FriendHelpActionStage.prepareToFly);

		if(MonoSingleton<FriendHelpMgr>.Instance.IsLimit())
		{
			// The fail type is added to 194: a fail type of 1 gives dialog 195 with the no-friend
			// audio, 2 gives 196 with the limit audio, and other values play no audio.
			int dialogId = 194 + (int)MonoSingleton<FriendHelpMgr>.Instance.GetFailType();
			if(dialogId == 195)
			{
				AudioPlayer.Play("HelpGuide_Fail_Nofriend.mp3");
			}
			if (dialogId == 196)
			{
				AudioPlayer.Play("HelpGuide_Fail_Limit.mp3");
			}
			yield return ShowDialogListOnMask(dialogId);
			yield return MonoSingleton<FriendHelpMgr>.Instance.ToSpin();
			yield break;
		}


		AudioPlayer.Play("HelpGuide_OnSelected.mp3");
		yield return ShowDialogListOnMask(192);
		yield return null;
		yield return ShowFingerOutMask(GuideTargetID.HelpCardMiddle);

		// Any left mouse press hides the finger, not only a press on the card.
		yield return new WaitUntil(() => { return Input.GetMouseButtonDown(0); });
		HideFinger();
		yield return MonoSingleton<FriendHelpMgr>.Instance.ToIsland();

		while(AttackTargetPanel.Instance == null)
		{
			yield return null;
		}
		yield return AttackTargetPanel.Instance.Visible;

		AudioPlayer.Play("HelpGuide_Swipe.mp3");
		yield return ShowDialogListOnMask(193);

		// Shows the drag hint each time the stage becomes readyToUse and hides it at usePause or
		// useUnpause. The whole guide ends at once if the camera leaves Help status.
		while(MonoSingleton<FriendHelpAction>.Instance.CurrentStage != FriendHelpActionStage.useUnpause)
		{
			if (MonoSingleton<FriendHelpAction>.Instance.CurrentStage == FriendHelpActionStage.readyToUse)
			{
				UIGuide.Instance.ShowDrag(new Vector2(0, 0), new Vector2(0, 200), 0);
				while(MonoSingleton<FriendHelpAction>.Instance.CurrentStage != FriendHelpActionStage.usePause && MonoSingleton<FriendHelpAction>.Instance.CurrentStage != FriendHelpActionStage.useUnpause)
				{
					if (Global.Camera.Status != CameraStatus.Help)
					{
						yield break;
					}
					yield return null;
				}
				HideDrag();
			}
			if (Global.Camera.Status != CameraStatus.Help)
			{
				yield break;
			}
			yield return null;
		}

		yield return new WaitUntil(() => { return ConfirmPanel.Visible; });
		AudioPlayer.Play("HelpGuide_GetReward.mp3");
		yield return ShowDialogListOnMask(194);

	}
}
