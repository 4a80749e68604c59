/*
 * Drives one member action button: its enabled visual, the correct or wrong marks, and a Spine
 * click animation. A press goes through the sibling ButtonWithCd to OnBtnSelfClick, which raises
 * OnButtonClick only when the cooldown allows it. The owning panel then decides whether to call
 * ProcessButtonClick, which broadcasts the stored operation and plays the one-shot click
 * animation. When that animation completes, RefreshEnableStateUI runs: it switches back to the
 * looping idle animation if the button is enabled, and hides the animation object if it is not.
 * The result marks are redrawn only from _operationResult, through SetMemberOperationResult or
 * ClearOperationResult.
 */
using System;
using UnityEngine;
using XLua;

using Spine.Unity;

public class UIUnionCompetitionMemberOperationButton : MonoBehaviour
{
   #region 0


    [SerializeField]
    private SkeletonGraphic _clickAnimation;
    [SerializeField]
    private GameObject _objEnabled;
    [SerializeField]
    private GameObject _objCorrect;
    [SerializeField]
    private GameObject _objWrong;

    /// <summary>
    /// Found with GetComponent in Awake, so a ButtonWithCd must sit on the same GameObject.
    /// </summary>
    private ButtonWithCd _butonCd;
    /// <summary>
    /// Drives both the enabled visual and whether the animation object is shown. It starts as true.
    /// </summary>
    private bool _operationEnable;
    private pb.EnumUnionCompetitionMemberOperationResult _operationResult;
    /// <summary>
    /// The operation this button stands for, set by the owner. It is sent with the MemberOperation
    /// event and compared by the panel against its last operation.
    /// </summary>
    private pb.EnumUnionCompetitionMemberOperation _operation;
    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.Constructor, true)]
    public UIUnionCompetitionMemberOperationButton()
    {
        _operationEnable = true;
    }

    public event Action<UIUnionCompetitionMemberOperationButton> OnButtonClick;
    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void Awake()
    {
        _butonCd = GetComponent<ButtonWithCd>();
        _butonCd.SetEnablerFunc();
        // The matching unsubscribe is in OnDestroy, which stops the cooldown component from
        // calling back into a destroyed button.
        _butonCd.OnButtonClickCallback += OnBtnSelfClick;
        // The animation stays hidden until enabled state or a click turns it on.
        _clickAnimation.gameObject.SetActive(false);
        // Draws the marks for the current _operationResult right away, so the first frame matches
        // the stored state.
        RefreshResultUI();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void OnAnimationPlayComplete(Spine.AnimationState state, int trackindex, int loopcount)
    {
        // Runs at the end of the one-shot click animation so the button goes back to its idle look
        // for the current enabled state.
        RefreshEnableStateUI();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void OnDestroy()
    {
        _butonCd.OnButtonClickCallback -= OnBtnSelfClick;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void SetMemberOperation(pb.EnumUnionCompetitionMemberOperation operation)
    {
        _operation = operation;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public pb.EnumUnionCompetitionMemberOperation GetMemberOperation()
    {
        return _operation;
    }


    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void SetMemberOperationResult(pb.EnumUnionCompetitionMemberOperationResult operationResult)
    {
        _operationResult = operationResult;
        RefreshResultUI();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void RefreshResultUI()
    {
        // At most one mark is shown. MemberOperationResultNone hides both of them.
        _objCorrect.SetActive(_operationResult == pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultCorrect);
        _objWrong.SetActive(_operationResult == pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultWrong);
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void ClearOperationResult()
    {
        _operationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
        RefreshResultUI();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void SetOperationEnable(bool enable)
    {
        _operationEnable = enable;
        RefreshEnableStateUI();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void RefreshEnableStateUI()
    {
        _objEnabled.SetActive(_operationEnable);
        _clickAnimation.gameObject.SetActive(_operationEnable);
        // Only the enabled case changes the animation. It loops "animation2" and drops the
        // completion handler, so the idle loop does not call back here each time it completes.
        if (_operationEnable)
        {
            _clickAnimation.ChangeAnimation("animation2", true);
            _clickAnimation.AnimationState.Complete -= OnAnimationPlayComplete;
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public pb.EnumUnionCompetitionMemberOperationResult GetOperationResult()
    {
        return _operationResult;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    private void OnBtnSelfClick()
    {
        // Clicks while the cooldown reports disabled, or while nobody listens, are dropped.
        if(_butonCd.IsEnable() && OnButtonClick != null)
            OnButtonClick(this);
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void ProcessButtonClick()
    {
        // The stored operation goes out through EventCenter, so it must be set before the first
        // click is processed.
        EventCenter.Invoke(UnionCompetitionInnerEvents.MemberOperation, _operation);
        PlayClickAnimation();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationButton), AttrType.PublicMethod, false)]
    public void PlayClickAnimation()
    {
        _clickAnimation.gameObject.SetActive(true);
        _clickAnimation.ChangeAnimation("animation", false);
        // Removing the handler before adding it keeps a single subscription when clicks repeat
        // before the animation finishes.
        _clickAnimation.AnimationState.Complete -= OnAnimationPlayComplete;
        _clickAnimation.AnimationState.Complete += OnAnimationPlayComplete;
    }

   #endregion
}
