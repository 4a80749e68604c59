/*
 * Runs the union competition battle HUD. Awake snaps the left and right panels offscreen and hooks
 * up the help button. The Initialize coroutine then sets up each sub-panel in turn against the
 * player's current team, combines their success flags, subscribes to model events and reports the
 * result. After that the model drives the HUD: an arena change passes the new team to the panels
 * when the team object differs, a competition reset resets them, and member operation results or
 * error codes become scrolling tips. SlideShowOrHide slides the side roots in or out, and
 * OnDestroy removes the model subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using pb;
using UnityEngine;
using FenvoVan.UI.UnionCompetition.Challenge;
using UnityEngine.UI;

public class UIUnionCompetition : MonoBehaviour {

    // 整体ui通过2个rootPanel来做主界面的战术观察，但平时也有分模块的动画过渡效果
    [SerializeField]
    private RectTransform _rtLeftRoot;
    [SerializeField]
    private RectTransform _rtRightRoot;
    /// <summary>
    /// SlideShowOrHide moves only the left and right roots; the center root is never moved by this
    /// class.
    /// </summary>
    [SerializeField]
    private RectTransform _rtCenterRoot;

    // 一、左侧组件
    // 1- 队伍信息组件
    [SerializeField]
    private UIUnionCompetitionMemberLayoutPanel _componentMemberLayoutPanel;
    // 2- 队友操作面板
    [SerializeField]
    private UIUnionCompetitionMemberOperationPanel _componentMemberOperationPanel;
    // 3- 聊天界面
    [SerializeField]
    private UIUnionCompetitionChatPanel _componentChatPanel;
    // 4- 小地图
    [SerializeField]
    private UIUnionCompetitionMiniMap _componentMiniMap;

    // 二、右侧组件
    // 1- 队长指令面板
    [SerializeField]
    private UIUnionCompetitionCaptainCommandPanel _componentCaptainCommandPanel;
    // 2- 运行过程中的提示区域
    [SerializeField]
    private UIUnionCompetitionRuntimeHints _componentRuntimeHints;

    // 三、世界坐标组件
    // 1- 舰船相关的名字板
    [SerializeField]
    private UIUnionCompetitionNameBoardManager _componentNameBoardManager;

    // 四、附加功能
    [SerializeField]
    private CommonScrollingTips _componentScrollingTips;

    // 规则说明
    [SerializeField]
    private Button ButtonShowHelp;

    /// <summary>
    /// Set by Initialize and used as the marker in OnDestroy for whether the model subscriptions
    /// exist.
    /// </summary>
    private UnionCompetitionModel _unionCompetitionModel;
    /// <summary>
    /// Compared by reference in OnArenaInfoChanged, so panels are rebuilt only when GetMyTeam
    /// returns a different object.
    /// </summary>
    private UnionCompetitionModelTeam _lastTeam;

    private void Awake()
	{
        // Passing directly=true hides the side roots at once with no visible tween, so the HUD
        // starts offscreen until SlideShowOrHide(true) is called.
        SlideShowOrHide(false, true);

        MapUtil.AddButtonClickListenerSafe(ButtonShowHelp, OnButtonShowHelpClick);
    }

    private void OnDestroy()
    {
        // Subscriptions are only made at the end of Initialize, so there is nothing to remove if
        // it never ran.
        if (_unionCompetitionModel != null)
        {
            _unionCompetitionModel.OnCompetitionResetEvent -= OnCompetitionReset;

            _unionCompetitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
            _unionCompetitionModel.OnMemberOperationRecvErrorCodeEvent -= OnMemberOperationRecvErrorCode;
            _unionCompetitionModel.OnMemberOperationResultedEvent -= OnMemberOperationResulted;

            _unionCompetitionModel = null;
        }

        MapUtil.RemoveButtonClickListenerSafe(ButtonShowHelp, OnButtonShowHelpClick);
        
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.MemberOperationRecvErrorCode, OnMemberOperationRecvErrorCode);
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.MemberOperationResulted, OnMemberOperationResulted);
    }

    private void OnButtonShowHelpClick() {
        EventCenter.Invoke(UnionCompetitionInnerEvents.WantShowHelp);
    }

    /// <summary>
    /// Each yield waits for one component to finish before the next starts. onInitializeResult is
    /// invoked once at the end, with true only if every component that reports a result reported
    /// true.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel unionCompetitionModel, UnionCompetitionSceneShipManager shipManager, Camera camera, Action<bool> onInitializeResult) {
        _unionCompetitionModel = unionCompetitionModel;

        bool isAllSuccess = true;
        var myTeam = unionCompetitionModel.GetMyTeam();
        _lastTeam = myTeam;

        // The && keeps the flag false once any component fails; for example, results true, false,
        // true end as false.
        yield return _componentMemberLayoutPanel.Initialize(_unionCompetitionModel, myTeam, (result) => { isAllSuccess = isAllSuccess && result; });
        yield return _componentMemberOperationPanel.Initialize(_unionCompetitionModel, myTeam, (result) => { isAllSuccess = isAllSuccess && result; });
        yield return _componentCaptainCommandPanel.Initialize(_unionCompetitionModel, myTeam, (result) => { isAllSuccess = isAllSuccess && result; });
        yield return _componentMiniMap.Initialize(_unionCompetitionModel, myTeam, (result) => { isAllSuccess = isAllSuccess && result; });
        yield return _componentRuntimeHints.Initialize(_unionCompetitionModel, myTeam, (result) => { isAllSuccess = isAllSuccess && result; });

        // The name board manager gets the ship manager and camera rather than the team.
        yield return _componentNameBoardManager.Initialize(_unionCompetitionModel, shipManager, camera, (result) => { isAllSuccess = isAllSuccess && result; });

        // The chat panel takes no result callback, so it cannot affect isAllSuccess.
        yield return _componentChatPanel.Initialize(_unionCompetitionModel);

        // Handlers are attached only after all components are initialized, so events raised
        // earlier never reach half-built panels.
        _unionCompetitionModel.OnCompetitionResetEvent += OnCompetitionReset;

        _unionCompetitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        _unionCompetitionModel.OnMemberOperationRecvErrorCodeEvent += OnMemberOperationRecvErrorCode;
        _unionCompetitionModel.OnMemberOperationResultedEvent += OnMemberOperationResulted;

        onInitializeResult.Invoke(isAllSuccess);
    }

    private void OnMemberOperationResulted(object resultRaw) {
        var params2 = resultRaw as object[];
        // The payload must be an object[] whose [0] and [1] hold boxed ints for the action type
        // and the captain command; any other shape is ignored.
        if (params2 != null && params2.Length >= 2) {
            var actionType = (UnionCompetitionFSyncActionType)(int)params2[0];
            var captainCommand = (EnumUnionCompetitionCaptainCommand)(int)params2[1];

            if (captainCommand != EnumUnionCompetitionCaptainCommand.CaptainCommandNone) {
                if (actionType == UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong || actionType == UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationCorrect) {
                    // Both left and right speed-ups map to "SpeedUp" and both turns map to "Turn".
                    // For example, TurnRight with a Correct action builds the key
                    // "UnionCompetition.OprHints.Turn.Correct". Any other command yields an empty
                    // sub-key and falls through to the error log.
                    var subKeyString = (captainCommand == EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpLeft || captainCommand == EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpRight) ? "SpeedUp" : (captainCommand == EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft || captainCommand == EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight) ? "Turn" : string.Empty;
                    var keyString = (actionType == UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationCorrect) ? "Correct" : (actionType == UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong) ? "Wrong" : string.Empty;
                    if (!string.IsNullOrEmpty(subKeyString) && !string.IsNullOrEmpty(keyString)) {
                        string tipText;
                        // If the lookup finds no text, tipText stays empty and no tip is shown.
                        Language.TryGetText(string.Format("UnionCompetition.OprHints.{0}.{1}", subKeyString, keyString), out tipText);
                        if (!string.IsNullOrEmpty(subKeyString) && !string.IsNullOrEmpty(keyString) && !string.IsNullOrEmpty(tipText)) {
                            _componentScrollingTips.ShowTips(tipText);
                        }
                    } else {
                        Debug.LogError(new object[] {"UC:OnMemberOperationResulted,Error:", "lastCaptainCommand=", captainCommand, " actionType=", actionType});
                    }
                }
            }
        }
    }

    private void OnMemberOperationRecvErrorCode(object errorCodeRaw) {
        // The boxed payload must be an int, or the unboxing cast throws.
        var errorCode = (int) errorCodeRaw;

        // Only this one code is shown as a scrolling tip, and only when the tips component is
        // assigned; every other code goes to the general handler.
        if (errorCode == 144012 &&
            _componentScrollingTips != null) {
            _componentScrollingTips.ShowTips(ErrorCodeHelper.GetErrorMessage((int) errorCodeRaw));
        } else {
            ErrorCodeHelper.ProcessErrorCodeGenerally(errorCode); 
        }
    }

    private void OnArenaInfoChanged() {
        var currentTeam = _unionCompetitionModel.GetMyTeam();

        if (_lastTeam != currentTeam) {
            _lastTeam = currentTeam;

            _componentMemberLayoutPanel.ResetTeamModel(_lastTeam);
            _componentMemberOperationPanel.ResetTeamModel(_lastTeam);
            _componentCaptainCommandPanel.ResetTeamModel(_lastTeam);
            _componentMiniMap.ResetTeamModel(_lastTeam);
            _componentRuntimeHints.ResetTeamModel(_lastTeam);
            // The name board manager is not given the new team.
            _componentChatPanel.ResetTeamModel(_lastTeam);
        }
    }

    private void OnCompetitionReset()
    {
        Reset();
    }

    /// <summary>
    /// The chat panel is not reset here.
    /// </summary>
    private void Reset()
    {
        _componentMemberLayoutPanel.Reset();
        _componentMemberOperationPanel.Reset();
        _componentCaptainCommandPanel.Reset();
        _componentMiniMap.Reset();
        _componentRuntimeHints.Reset();
        _componentNameBoardManager.Reset();
    }

    public void SlideShowOrHide(bool isShow, bool directly = false) {
        // Hidden means an offset of 640/2 = 320: the left root goes to x = -320 and the right root
        // to x = +320. Shown puts both at x = 0.
        var xOffset = (isShow) ? 0f : 640f/2;
        
        TweenSubUi(_rtLeftRoot, directly, new Vector2(-xOffset, 0));
        TweenSubUi(_rtRightRoot, directly, new Vector2(xOffset, 0));
    }

    private void TweenSubUi(RectTransform rectTransform, bool directly, Vector2 position, Ease ease = Ease.OutQuad) {
        // Killing any running tween on this transform first lets a new slide replace one in
        // progress instead of fighting it.
        DOTween.Kill(rectTransform);

        if (directly) {
            rectTransform.anchoredPosition = position;
        }
        else {
            // The slide uses the shared main-UI tween duration, with OutQuad easing unless the
            // caller passes another ease.
            rectTransform.DOAnchorPos(position, Config.MainUITweenDuration).SetEase(ease);
        }
    }
}
