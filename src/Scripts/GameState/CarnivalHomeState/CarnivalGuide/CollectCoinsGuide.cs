/*
 * Runs the optional carnival collect-coins guide: after one frame it shows a sliding hint from
 * (0,50) to (200,50). The guide pauses while the UICollectCoins window is missing or its
 * PauseGuide returns true.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 嘉年华收集炸球（动态拾取）的新手引导
/// </summary>
public class CollectCoinsGuide : OptionalGuideBase
{
    public CollectCoinsGuide() : base(GuideID.CarnivalCollectCoins) { }

    protected override IEnumerator MainGuide()
    {
        yield return null;
        ShowSlidingAround(new Vector2(0, 50.0f), new Vector2(200, 50.0f), true, 0, 1);
    }

    protected override bool IsPause()
    {
		UICollectCoins carnivalUI = MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UICollectCoins) as UICollectCoins;
        return null == carnivalUI || carnivalUI.PauseGuide();
    }
}
