/*
 * Runs the puzzle guide in two stages after the base guide steps. GuideInPuzzle shows dialog 120,
 * registers the activity center's switch transform and its "pic" button as guide targets, and
 * points at each in turn. GuidePuzzle then highlights the puzzle info and the bottom list with
 * dialogs 121 and 122, sliding the puzzle between them. Each coroutine method returns its static
 * delegate's result instead of its own body when that delegate is set.
 */
#pragma warning disable 414

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

/// <summary>
/// PuzzleNewGuide
/// </summary>
public class PuzzleNewGuide : ForceGuideBase
{

    // 构造函数
    private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
    
    // MainGuide
    private static __Gen_Hotfix_Delegate39 __Hitfix0_MainGuide = null;
    
    // GuideInPuzzle
    private static __Gen_Hotfix_Delegate39 __Hitfix0_GuideInPuzzle = null;
    
    // GuidePuzzle
    private static __Gen_Hotfix_Delegate39 __Hitfix0_GuidePuzzle = null;
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public PuzzleNewGuide() : base(GuideID.Puzzle)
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
        yield return GuideInPuzzle();
        yield return GuidePuzzle();
    }

    /// <summary>
    /// GuideInPuzzle
    /// </summary>
    private IEnumerator GuideInPuzzle()
    {
        if (__Hitfix0_GuideInPuzzle != null)
        {
            return __Hitfix0_GuideInPuzzle(this) as IEnumerator;
        }
        return _GuideInPuzzle();
    }

    private IEnumerator _GuideInPuzzle()
    {
        yield return ShowDialogListOnMask(new int[] { 120 });
        Transform actSwitch = ActivityCenterUI.Instance.ActSwitchTrans;
        // The switch is registered as ActivitySpread just before the finger step that targets it,
        // so that step has a target to find.
        GuideMgr.Instance.SetTarget(GuideTargetID.ActivitySpread, actSwitch, GuideTargetType.UI);
        yield return ShowFingerWithMask(GuideTargetID.ActivitySpread, string.Empty, 0);
        // The "pic" button is looked up only after the spread finger has finished, and is then
        // registered as ActivityPuzzleBtn.
        Transform puzzleBtn = ActivityCenterUI.Instance.GetActBtnRectTrans("pic");
        GuideMgr.Instance.SetTarget(GuideTargetID.ActivityPuzzleBtn, puzzleBtn.transform, GuideTargetType.UI);
        yield return ShowFingerWithMask(GuideTargetID.ActivityPuzzleBtn, string.Empty, 0);
    }

    /// <summary>
    /// GuidePuzzle
    /// </summary>
    private IEnumerator GuidePuzzle()
    {
        if (__Hitfix0_GuidePuzzle != null)
        {
            return __Hitfix0_GuidePuzzle(this) as IEnumerator;
        }
        return _GuidePuzzle();
    }

    private IEnumerator _GuidePuzzle()
    {
        // Waits for PuzzleInfo to register as a target before masking it with dialog 121.
        yield return WaitForFingerTargetRegister(GuideTargetID.PuzzleInfo);
        yield return ShowDialogListMaskTarget(GuideTargetID.PuzzleInfo, new int[] { 121 });
        // SlidePuzzle runs between the two dialogs, after dialog 121 and before the bottom list is
        // shown with dialog 122.
        UIPuzzle.Instance.SlidePuzzle();
        yield return ShowDialogListMaskTarget(GuideTargetID.PuzzleBottomList, new int[] { 122 });
    }
}
