/*
 * Optional guide that shows an upward drag hint after the base main guide, paused while an
 * attack-panel tab is selected or the help stage is not readyToUse.
 */
using System.Collections;
using UnityEngine;

public class FriendHelpUseGuide : OptionalGuideBase
{
	public FriendHelpUseGuide() : base(GuideID.FriendHelpUseGuide)
	{
	}

	protected override IEnumerator MainGuide()
	{
		yield return base.MainGuide();
		UIGuide.Instance.ShowDrag(new Vector2(0, 0), new Vector2(0, 200), 0);
	}

	protected override bool IsPause()
	{
		return AttackTargetPanel.Instance.GetTabGroup().SelectedIndex >= 0 || MonoSingleton<FriendHelpAction>.Instance.CurrentStage != FriendHelpActionStage.readyToUse;
	}
}
