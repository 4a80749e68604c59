/*
 * Base for guides that take over the screen: Init turns off camera swipe and the wheel button on
 * the Guide channel, and Start blocks UIInform popups and shows UIGuide. Its coroutines build
 * steps from masks, dialogs and a pointing finger. They call Exit when a finger target key is not
 * registered with GuideMgr.
 */
using System.Collections;
using System.Collections.Generic;
//using Config;
using UnityEngine;

public class ForceGuideBase : GuideBase
{
	public ForceGuideBase(GuideID type)
		: base(type)
	{
		_proType = GuidePropertyType.Force;
	}

	protected override void Init()
	{
		base.Init();
		base.IsCompleted = false;

		GameStateMgr.Instance.CameraSwipEnabled.SetValue(false, GameStateChannel.Guide);
		GameStateMgr.Instance.WheelButonEnabled.SetValue(false, GameStateChannel.Guide);
	}

	protected override IEnumerator Start()
	{
		yield return base.Start();
		UIInform.CanShow = false;
		UIGuide.Instance.Show();
	}

	protected IEnumerator ShowDialogListMaskTarget(GuideTargetID key, params int[] idList)
	{
		UIGuide.Instance.ShowMask(false, key);
		// Clicks on the mask are blocked while the dialogs play and are turned back on before the
		// mask is hidden.
		UIGuide.Instance.SetMaskCanClick(false);
		yield return ShowDialogList(idList);
		UIGuide.Instance.SetMaskCanClick(true);
		UIGuide.Instance.HideMask(false);
	}

	protected IEnumerator ShowDialogListOnMask(params int[]idList)
	{
		UIGuide.Instance.ShowMask(true, GuideTargetID.None);
		yield return ShowDialogList(idList);
		UIGuide.Instance.HideMask(true);
	}

	protected IEnumerator ShowDialogList(params int[] idList)
	{
		List<DialogConfigItem> configList = new List<DialogConfigItem>();
		for (int i = 0; i < idList.Length; i++)
		{
			DialogConfigItem configItem = GuideConfig.Instance.GetDialogConfigItem(idList[i]);
			// Ids with no config item are skipped, so for example ids 190 and 999 with no entry
			// for 999 show only dialog 190.
			if (configItem != null)
			{
				configList.Add(configItem);
			}
		}
		for (int j = 0; j < configList.Count; j++)
		{
			yield return UIGuide.Instance.ShowDialog(configList[j]);
		}

		HideDialog();
	}

	public IEnumerator ShowFinger(GuideTargetID fingerKey, GuideTargetID maskKey, string audioName = "", int dialogId = 0)
	{
		if (!GuideMgr.Instance.IsContainTargetKey(fingerKey))
		{
			Exit();
			yield break;
		}

		if (dialogId > 0)
		{
			ShowDialog(dialogId);
		}

		UIGuide.Instance.ShowMask(true, maskKey);
		UIGuide.Instance.ShowFinger(fingerKey, 0);
		PlayAudio(audioName);
		yield return WaitForClick(fingerKey);
		UIGuide.Instance.HideMask(true);
		UIGuide.Instance.HideDialog();
	}

	protected IEnumerator ShowFingerWithMask(GuideTargetID fingerKey, string audioName = "", int dialogId = 0)
	{
		if (!GuideMgr.Instance.IsContainTargetKey(fingerKey))
		{
			Exit();
			yield break;
		}

		// Unlike ShowFinger, this also ends the guide when UIGuide is missing, masks around the
		// finger target itself and hides the mask with false instead of true.
		if (UIGuide.Instance == null)
		{
			Exit();
			yield break;
		}

		if (dialogId > 0)
		{
			ShowDialog(dialogId);
		}

		UIGuide.Instance.ShowMask(true, fingerKey);
		UIGuide.Instance.ShowFinger(fingerKey, 0);
		PlayAudio(audioName);
		yield return WaitForClick(fingerKey);
		UIGuide.Instance.HideMask(false);
		UIGuide.Instance.HideDialog();
	}

    protected IEnumerator WaitForCanAtiveGuide()
    {
		// Polls once a frame until content is enabled, then runs a swipe step only when the camera
		// is not already in Play status.
		while (!(bool)GameStateMgr.Instance.ContentEnabled)
		{
			yield return 0;
		}
		if (Global.Camera.Status != CameraStatus.Play)
		{
			yield return ShowSwipe(false, true);
		}
    }
}
