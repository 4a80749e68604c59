/*
 * Controls the left and right paddle buttons for the local player in a team competition. It checks
 * each press against the captain's latest command and the player's ship side. It subscribes to the
 * competition model, the team model, the captain model and the player's own member model.
 * Initialize must run first, because other paths read _competitionModel and _teamModel without a
 * null check. A press locks input and records the first operation. CheckButtonState then marks the
 * pressed button correct or wrong and disables both buttons. If a result is expected, a 1.5 second
 * check compares it with the result the player's member model reports, and rolls back to enabled
 * input when they differ. Input also unlocks whenever the captain command changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

using System.Collections;

public class UIUnionCompetitionMemberOperationPanel : MonoBehaviour
{
   #region 0


    [SerializeField]
    private GameObject _objButtonsRoot;
    [SerializeField]
    private UIUnionCompetitionMemberOperationButton _oprBtnLeft;
    [SerializeField]
    private UIUnionCompetitionMemberOperationButton _oprBtnRight;

    /// <summary>
    /// The team being watched for captain, member and captain-command changes. It is replaced
    /// through ResetTeamModel, which moves the subscriptions.
    /// </summary>
    private UnionCompetitionModelTeam _teamModel;
    private UnionCompetitionModel _competitionModel;

    private List<UIUnionCompetitionMemberOperationButton>  _listCmdButtons;
    /// <summary>
    /// The local player's member entry, found by user id in my team. It can be null, and then the
    /// player's side counts as ShipSideNone.
    /// </summary>
    private UnionCompetitionModelTeamMember _memberOfMe;

    //因为切桨这个动作需要从左边到右边再到左边，过程中会经过一个通常情况下不切换的状态，导致本来合理的操作因为连续触发到同一个命令输入而导致后面的操作不被接受
    //所以这个间隙状态需要禁用两个操作按钮的输入，所以使用下面的字段来辅助判断是否忽略操作
    private pb.EnumUnionCompetitionMemberOperation _lastOperation;
    /// <summary>
    /// Last result reported by the member model, read when the 1.5 second check runs.
    /// </summary>
    private pb.EnumUnionCompetitionMemberOperationResult _receivedOperationResult;
    /// <summary>
    /// Result that CheckButtonState computed for the pressed button. Any value other than None
    /// schedules the timeout check.
    /// </summary>
    private pb.EnumUnionCompetitionMemberOperationResult _wantOperationResult;

    /// <summary>
    /// Gate for accepting a press. A press clears it, and only OnCaptainCommandChanged, Reset or a
    /// rolled-back timeout set it again.
    /// </summary>
    private bool _operateEnable;
    /// <summary>
    /// Set when the finish line is reached and cleared on any round-process change. It hides the
    /// buttons in between.
    /// </summary>
    private bool _reachFinishLine;

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.Constructor, true)]
    public UIUnionCompetitionMemberOperationPanel()
    {
        _listCmdButtons = new List<UIUnionCompetitionMemberOperationButton>();
        _operateEnable = true;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void Awake()
    {

        
        // The list order sets the order in which state is applied. Both buttons receive their
        // operation here, before any click can reach ProcessButtonClick.
        _listCmdButtons.Add(_oprBtnLeft);
        _listCmdButtons.Add(_oprBtnRight);

        _oprBtnLeft.SetMemberOperation(pb.EnumUnionCompetitionMemberOperation.MemberOperationLeftButton);
        _oprBtnRight.SetMemberOperation(pb.EnumUnionCompetitionMemberOperation.MemberOperationRightButton);

        for (int i = 0;i < _listCmdButtons.Count;i++)
        {
            _listCmdButtons[i].OnButtonClick += OnButtonClick;
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnDestroy()
    {
        // Unsubscribes from every model this panel hooked into, so those models do not keep
        // calling into a destroyed panel.
        if(_competitionModel != null)
        {
            _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
            _competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
            _competitionModel.OnReachFinishLineEvent -= OnReachFinishLine;
            _competitionModel = null;
        }

        if(_teamModel != null)
        {
            _teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
            _teamModel.OnTeamMemberChangedEvent -= OnTeamMemberChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
            _teamModel = null;
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelTeam teamModel, Action<bool> onInitializeResult)
    {
        // The competition model is assigned before ResetTeamModel, because ResetTeamModel calls
        // OnCaptainCommandChanged, whose checks read _competitionModel through IsGameRunning.
        _competitionModel = competitionModel;
        _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
        ResetTeamModel(teamModel);
        _competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        _competitionModel.OnReachFinishLineEvent += OnReachFinishLine;

        // The initial state is built from the current model values, since the handlers above only
        // react to later changes.
        RefreshOperationPanelVisibleState();
        ResetMemberModelOfMe();
        OnRoundProcessInfoChanged();

        // The callback runs on the first step of the enumerator, and the enumerator ends without
        // waiting a frame.
        onInitializeResult(true);
        yield break;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnReachFinishLine()
    {
        _reachFinishLine = true;
        RefreshOperationPanelVisibleState();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    public void ResetTeamModel(UnionCompetitionModelTeam lastTeam)
    {
        // Handlers are moved from the old team to the new one, so only one team drives this panel.
        // Passing null just detaches.
        if(_teamModel != null)
        {
            _teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
            _teamModel.OnTeamMemberChangedEvent -= OnTeamMemberChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
        }

        _teamModel = lastTeam;
        if (_teamModel != null)
        {
            _teamModel.OnCaptainChangedEvent += OnCaptainChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent += OnCaptainCommandChanged;
            _teamModel.OnTeamMemberChangedEvent += OnTeamMemberChanged;
            // Applies the new team's current captain command at once, which also re-enables input.
            OnCaptainCommandChanged();
        }
    }

    #region Competition Event

    private void OnArenaInfoChanged()
    {
        ResetMemberModelOfMe();
    }

    private void OnTeamMemberChanged()
    {
        ResetMemberModelOfMe();
    }

    /// <summary>
    /// A new captain command starts a fresh round of input, so the last operation is cleared and
    /// presses are accepted again.
    /// </summary>
    private void OnCaptainCommandChanged()
    {
        //reset operate enable state for captain command updating
        _lastOperation = pb.EnumUnionCompetitionMemberOperation.MemberOperationNone;
        _operateEnable = true;
        CheckButtonState();
    }

    #endregion
    private void CheckButtonState()
    {
        bool gameRunning = IsGameRunning();
        var cmd = _teamModel.CaptainModel.GetLastCaptainCommand();
        // With no command, or no press yet, both marks are cleared and each button is enabled only
        // while the game is running.
        if(cmd == pb.EnumUnionCompetitionCaptainCommand.CaptainCommandNone || _lastOperation == pb.EnumUnionCompetitionMemberOperation.MemberOperationNone)
        {
            for (int i = 0; i < _listCmdButtons.Count; i++)
            {
                _listCmdButtons[i].ClearOperationResult();
                _listCmdButtons[i].SetOperationEnable(gameRunning);
            }
        }
        else
        {
            _wantOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
            pb.EnumUnionCompetitionMemberOperation correctOp = pb.EnumUnionCompetitionMemberOperation.MemberOperationNone;
            switch (cmd)
            {
                case pb.EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpLeft:
                case pb.EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft:
                    correctOp = pb.EnumUnionCompetitionMemberOperation.MemberOperationLeftButton;
                    break;
                case pb.EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpRight:
                case pb.EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight:
                    correctOp = pb.EnumUnionCompetitionMemberOperation.MemberOperationRightButton;
                    break;
            }
            for (int i = 0; i < _listCmdButtons.Count; i++)
            {
                if (_listCmdButtons[i].GetMemberOperation() == _lastOperation)
                {
                    // A press counts as correct only if it matches the command and also the
                    // player's own side. Example: the command is CaptainCommandTurnLeft, the
                    // player sits on ShipSideLeft and pressed the left button, so the left button
                    // gets Correct and the right gets None. The same press from ShipSideRight gets
                    // Wrong.
                    _wantOperationResult = (_lastOperation == correctOp && correctOp == MapSideToCorrectOpr(_memberOfMe != null ? _memberOfMe.GetMemberSide() : pb.EnumUnionCompetitionShipSide.ShipSideNone))
                            ? pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultCorrect : pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultWrong;
                    _listCmdButtons[i].SetMemberOperationResult(_wantOperationResult);
                }
                else
                {
                    _listCmdButtons[i].SetMemberOperationResult(pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone);
                }
            }

            for (int i = 0; i < _listCmdButtons.Count; i++)
            {
                //上下对应指令直接切换，不需要点击按钮后，指令就马上复位，并且将后面的命令丢弃
                _listCmdButtons[i].SetOperationEnable(false);
            }
        }
    }

    /// <summary>
    /// Turns a ship side into the button that side is expected to press. Any other side gives
    /// MemberOperationNone, which cannot equal a real correctOp.
    /// </summary>
    private pb.EnumUnionCompetitionMemberOperation MapSideToCorrectOpr(pb.EnumUnionCompetitionShipSide side)
    {
        switch (side)
        {
            case pb.EnumUnionCompetitionShipSide.ShipSideLeft:
                return pb.EnumUnionCompetitionMemberOperation.MemberOperationLeftButton;
            case pb.EnumUnionCompetitionShipSide.ShipSideRight:
                return pb.EnumUnionCompetitionMemberOperation.MemberOperationRightButton;
        }

        return pb.EnumUnionCompetitionMemberOperation.MemberOperationNone;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void ResetMemberModelOfMe()
    {
        if(_memberOfMe != null)
        {
            _memberOfMe.OnMemberOperationResultChangedEvent -= OnMemberOperationResultChanged;
            _memberOfMe = null;
        }
        // Needs _competitionModel, so it only works after Initialize. The user id is cast to uint
        // for the lookup, and the subscription follows whichever member is found.
        _memberOfMe = _competitionModel.GetMyTeam().GetTeamMember((uint)Global.userData.uid);
        if(_memberOfMe != null)
        {
            _memberOfMe.OnMemberOperationResultChangedEvent += OnMemberOperationResultChanged;
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnMemberOperationResultChanged()
    {
        // Only stores the result. It is compared with _wantOperationResult when CheckOnOprTimeout
        // runs.
        _receivedOperationResult = _memberOfMe == null ? pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone : _memberOfMe.GetMemberLastOperationResult();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnButtonClick(UIUnionCompetitionMemberOperationButton button)
    {
        if (!IsGameRunning())
        {
            // Outside the running phase a press only shows a tip and plays the animation. No
            // operation is sent.
            TopTip.Show(Language.GetText("UnionCompetition.GameNotStartedTips"));
            button.PlayClickAnimation();
        }
        else if (_operateEnable)
        {
            // Input locks before anything is processed, so further presses are ignored until
            // something unlocks it.
            _operateEnable = false;
            if (_lastOperation == pb.EnumUnionCompetitionMemberOperation.MemberOperationNone)
            {
                //保留最开始的操作
                _lastOperation = button.GetMemberOperation();
            }
            button.ProcessButtonClick();
            // With _lastOperation now set, this marks the pressed button and disables both
            // buttons, as long as a captain command exists.
            CheckButtonState();
            // Cleared after the press, so only a result reported after this point can satisfy the
            // timeout check.
            _receivedOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;

            // Invoke and CancelInvoke find the method by its name string, so renaming
            // CheckOnOprTimeout breaks them silently. Cancelling first leaves at most one check
            // pending.
            CancelInvoke("CheckOnOprTimeout");
            if (_wantOperationResult != pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone)
            {
                Invoke("CheckOnOprTimeout", 1.5f);
            }

            button.PlayClickAnimation();
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void CheckOnOprTimeout()
    {
        // Rolls back when the reported result is missing or differs. Example: want Correct but
        // received Wrong, or nothing received within 1.5 seconds, so input unlocks. If Correct was
        // both wanted and received, the buttons stay disabled until the next captain command.
        if(_wantOperationResult != _receivedOperationResult || _receivedOperationResult == pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone)
        {
            _lastOperation = pb.EnumUnionCompetitionMemberOperation.MemberOperationNone;
            _operateEnable = true;
            CheckButtonState();
        }
        // Both results are cleared either way, so an old value cannot affect the next press.
        _wantOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
        _receivedOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;

    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private bool IsGameRunning()
    {
        // Running means a competition model exists and its round schedule type is
        // CompetitionRoundScheduleTypeRunning.
        return _competitionModel != null 
            && _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning;
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnRoundProcessInfoChanged()
    {
        // Any round-process change clears the finish-line flag, so the buttons can show again in a
        // new round.
        _reachFinishLine = false;
        RefreshOperationPanelVisibleState();
    }

    #region Captain Model Event

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void OnCaptainChanged()
    {
        RefreshOperationPanelVisibleState();
    }

    #endregion

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    private void RefreshOperationPanelVisibleState()
    {
        var gameRunning = IsGameRunning() && !_reachFinishLine;
        // The button root shows only while running, before the finish line, and when the local
        // player is not the captain.
        MapUtil.SetGameObjectActiveStateSafe(gameRunning && !UnionCompetitionUtil.IsMeCaptain(_teamModel), _objButtonsRoot);
        for (int i = 0; i < _listCmdButtons.Count; i++)
        {
            // This sets the enabled state straight from gameRunning and overrides whatever
            // CheckButtonState last applied.
            _listCmdButtons[i].SetOperationEnable(gameRunning);
        }
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberOperationPanel), AttrType.PublicMethod, false)]
    public void Reset()
    {
        _operateEnable = true;

        // Clears the last operation and re-checks the buttons. This reads _teamModel.CaptainModel,
        // so a team must already be set.
        OnCaptainCommandChanged();
        RefreshOperationPanelVisibleState();

        // Finds the player's member entry again and redoes the visibility, so the panel matches
        // the current model state.
        ResetMemberModelOfMe();
        OnRoundProcessInfoChanged();
    }

   #endregion
}
