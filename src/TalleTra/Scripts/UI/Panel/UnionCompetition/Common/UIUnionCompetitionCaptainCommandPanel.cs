/*
 * Shows a team captain's four command buttons, the cooldown text and the cooldown bar in a union
 * competition, and decides whether a tapped command is sent. Awake binds each button to a fixed
 * command and to OnButtonClick. Initialize must run afterwards to attach the competition model,
 * and through ResetTeamModel the team and captain models, whose events drive the panel. A click
 * passes ProcessGameStateChecking, which needs a running round, no finish-line flag and no
 * remaining cooldown, before the command is broadcast and its button highlighted. Update redraws
 * the bar every frame, while a repeating 0.2 s invoke refreshes the seconds text until the wait
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using pb;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 舰长行动面板显示
/// </summary>
public class UIUnionCompetitionCaptainCommandPanel : MonoBehaviour
{
    #region Ser
    /// <summary>
    /// 指令部面板根节点
    /// </summary>
    [SerializeField]
    private GameObject _objCommandPanelRoot;

    /// <summary>
    /// 左右加速
    /// </summary>
    [SerializeField]
    private UIUnionCompetitionCaptainCommandButton _cmdBtnSpeedUpLeft;
    [SerializeField]
    private UIUnionCompetitionCaptainCommandButton _cmdBtnSpeedUpRight;

    /// <summary>
    /// 左右转向
    /// </summary>
    [SerializeField]
    private UIUnionCompetitionCaptainCommandButton _cmdBtnTurnLeft;
    [SerializeField]
    private UIUnionCompetitionCaptainCommandButton _cmdBtnTurnRight;

    /// <summary>
    /// 操作无效按钮
    /// </summary>
    [SerializeField]
    private Button _btnInvalid;

    /// <summary>
    /// CD时间文字
    /// </summary>
    [SerializeField]
    private Text _textCdTimeInfo;

    /// <summary>
    ///操作无效tips文字
    /// </summary>
    [SerializeField]
    private Text _textCdTimeTips;

    /// <summary>
    /// CD进度条
    /// </summary>
    [SerializeField]
    private Image _imageCdPgs;
    #endregion

    #region Data
    /// <summary>
    /// 队伍数据
    /// </summary>
    private UnionCompetitionModelTeam _teamModel;

    /// <summary>
    /// 竞赛数据
    /// </summary>
    private UnionCompetitionModel _competitionModel;

    /// <summary>
    /// 指令按钮
    /// </summary>
    private readonly List<UIUnionCompetitionCaptainCommandButton> _listCmdButtons
        = new List<UIUnionCompetitionCaptainCommandButton>();

    /// <summary>
    /// 到达终点
    /// </summary>
    private bool _reachFinishLine = false;

    /// <summary>
    /// 下一指令总时间
    /// </summary>
    private int _nextCommandTotalTime = 0;
    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // The list lets subscribing, unsubscribing and selection refresh loop over all four
        // buttons; each button gets its command here, before any click can reach it.
        _listCmdButtons.Add(_cmdBtnSpeedUpLeft);
        _listCmdButtons.Add(_cmdBtnSpeedUpRight);
        _listCmdButtons.Add(_cmdBtnTurnLeft);
        _listCmdButtons.Add(_cmdBtnTurnRight);

        _cmdBtnSpeedUpLeft.SetCaptainCommand(EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpLeft);
        _cmdBtnSpeedUpRight.SetCaptainCommand(EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpRight);
        _cmdBtnTurnLeft.SetCaptainCommand(EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft);
        _cmdBtnTurnRight.SetCaptainCommand(EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight);

        for (int i = 0; i < _listCmdButtons.Count; ++i)
        {
            _listCmdButtons[i].OnButtonClick += OnButtonClick;
        }

        MapUtil.AddButtonClickListenerSafe(_btnInvalid, OnBtnInvalidClick);

        //重置下cd时间的情况
        MapUtil.SetTextSafe(_textCdTimeTips, string.Empty);
        MapUtil.SetTextSafe(_textCdTimeInfo, string.Empty);
        // The bar starts empty until a cooldown begins.
        _imageCdPgs.fillAmount = 0;
    }

    /// <summary>
    /// 类销毁
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < _listCmdButtons.Count; ++i)
        {
            _listCmdButtons[i].OnButtonClick -= OnButtonClick;
        }

        MapUtil.RemoveButtonClickListenerSafe(_btnInvalid, OnBtnInvalidClick);
        
        // The models are null if Initialize or ResetTeamModel never attached them, so each
        // unsubscription is guarded.
        if (null != _competitionModel)
        {
            _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
            _competitionModel.OnReachFinishLineEvent -= OnReachFinishLine;
            _competitionModel = null;
        }

        if (_teamModel != null)
        {
            _teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
            _teamModel.CaptainModel.OnNextCommandTimeChangedEvent -= OnNextCommandTimeChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
            _teamModel = null;
        }

    }

    /// <summary>
    /// Runs to completion in its first step: it subscribes to the competition model, attaches the
    /// team, reports true and ends. competitionModel must not be null.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelTeam teamModel, System.Action<bool> onInitializeResult)
    {
        _competitionModel = competitionModel;
        _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
        _competitionModel.OnReachFinishLineEvent += OnReachFinishLine;

        // A null team leaves the panel with no team or captain events attached.
        ResetTeamModel(teamModel);

        //返回初始化结果
        onInitializeResult(true);

        yield break;
    }

    /// <summary>
    /// 本队到达终点
    /// </summary>
    private void OnReachFinishLine()
    {
        _reachFinishLine = true;

        //刷新面板状态
        RefreshOperationPanelEnableState();
    }

    /// <summary>
    /// 刷新队伍的隶属信息(自己从非队伍状态切换到该状态)
    /// </summary>
    /// <param name="teamModel"></param>
    public void ResetTeamModel(UnionCompetitionModelTeam teamModel)
    {
        // 如果前一个队伍数据存在
        if (_teamModel != null)
        {
            // Drops the previous team's handlers so that team's events stop refreshing this panel.
            _teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
            _teamModel.CaptainModel.OnNextCommandTimeChangedEvent -= OnNextCommandTimeChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
            _teamModel = null;
        }

        _teamModel = teamModel;

        if (_teamModel != null)
        {
            _teamModel.OnCaptainChangedEvent += OnCaptainChanged;

            _teamModel.CaptainModel.OnNextCommandTimeChangedEvent += OnNextCommandTimeChanged;
            _teamModel.CaptainModel.OnCaptainCommandChangedEvent += OnCaptainCommandChanged;

            // Brings visibility and enable state in line with the new team, and passes None so no
            // button shows as selected.
            RefreshOperationPanelVisibleState();
            RefreshOperationPanelEnableState();
            RefreshButtonStateByCommand(EnumUnionCompetitionCaptainCommand.CaptainCommandNone);
        }
    }

    /// <summary>
    /// 指令按钮点击收到处理
    /// </summary>
    /// <param name="button"></param>
    private void OnButtonClick(UIUnionCompetitionCaptainCommandButton button)
    {
        // On success the command is broadcast and highlighted; on failure the check has already
        // shown its tip, and only the animation plays.
        if (ProcessGameStateChecking())
        {
            button.ProcessButtonClick();
            RefreshButtonStateByCommand(button.GetCaptainCommand());
        }
        else
        {
            button.PlayClickAnimation();
        }
    }

    /// <summary>
    /// 操作无效按钮点击
    /// </summary>
    private void OnBtnInvalidClick()
    {
        // The invalid button only surfaces the reason through the check's tips; the result is
        // ignored.
        ProcessGameStateChecking();
    }

    /// <summary>
    /// 行动改变
    /// </summary>
    private void OnCaptainCommandChanged()
    {
        // The selection follows the model's latest command, so a reported command replaces
        // whatever the local click highlighted.
        EnumUnionCompetitionCaptainCommand capatainCommand = _teamModel.CaptainModel.GetLastCaptainCommand();

        RefreshButtonStateByCommand(capatainCommand);
    }

    /// <summary>
    /// 按指令变更刷新按钮状态
    /// </summary>
    /// <param name="command"></param>
    private void RefreshButtonStateByCommand(EnumUnionCompetitionCaptainCommand command)
    {
        for (int i = 0; i < _listCmdButtons.Count; ++i)
        {
            // None deselects every button; any other command selects only the button holding it.
            _listCmdButtons[i].SetSelected(EnumUnionCompetitionCaptainCommand.CaptainCommandNone != command && command == _listCmdButtons[i].GetCaptainCommand());
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // A total of 0 means no cooldown is running and the bar is left as it is.
        if (_nextCommandTotalTime > 0)
        {
            int restMilli = GetNextCommandRestTime();
            if (restMilli > 0)
            {
                // Example: total 5000 ms and 2000 ms left give a fill of 0.4, so the bar drains
                // toward 0 as time passes.
                _imageCdPgs.fillAmount = (float) restMilli/_nextCommandTotalTime;
            }
            else
            {
                _imageCdPgs.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// 下个指令可发送时间变更
    /// </summary>
    private void OnNextCommandTimeChanged()
    {
        int nextCommandRestTime = GetNextCommandRestTime();
        if (nextCommandRestTime > 0)
        {
            // The remaining time at the moment of the change becomes the bar's full length.
            _nextCommandTotalTime = GetNextCommandRestTime();
            // Starts the seconds text at once and refreshes it every 0.2 s; RefreshCdTimeInfo
            // stops it when the wait is over.
            InvokeRepeating("RefreshCdTimeInfo", 0, 0.2f);
        }
        else
        {
            _nextCommandTotalTime = 0;
            _imageCdPgs.fillAmount = 0;
            // Also deselects every button and makes them all clickable again.
            ResetCdTimeInfo();
        }
    }

    /// <summary>
    /// 重置cd时间显示
    /// </summary>
    private void ResetCdTimeInfo()
    {
        CancelInvoke("RefreshCdTimeInfo");
        MapUtil.SetTextSafe(_textCdTimeInfo, string.Empty);
        for (int i = 0; i < _listCmdButtons.Count; ++i)
        {
            _listCmdButtons[i].SetSelected(false);
            _listCmdButtons[i].SetButtonClickable(true);
        }
    }

    /// <summary>
    /// 刷新cd时间显示
    /// </summary>
    private void RefreshCdTimeInfo()
    {
        int nextCommandRestTime = GetNextCommandRestTime();
        if (nextCommandRestTime > 0)
        {
            // Rounds up to whole seconds, e.g. 1200 ms shows 2, so the text never reads 0 while
            // time is left.
            MapUtil.SetTextSafe(_textCdTimeInfo, string.Format("{0}", Mathf.CeilToInt(nextCommandRestTime / 1000.0f)));
        }
        else
        {
            // Once the wait has run out, the repeat stops and the bar and total return to their
            // idle state.
            ResetCdTimeInfo();
            _nextCommandTotalTime = 0;
            _imageCdPgs.fillAmount = 0;
        }
    }

    /// <summary>
    /// 获取下条指令剩余时间
    /// </summary>
    /// <returns></returns>
    private int GetNextCommandRestTime()
    {
        ulong currentTime = _competitionModel.ModelTimer.GetCurrentServerMilli();
        ulong nextCommandTime = _teamModel.CaptainModel.GetNextCommandTime();

        // A zero on either side counts as no cooldown.
        if (nextCommandTime == 0 || currentTime == 0) return 0;

        // In an unchecked context a past next time wraps in ulong and truncates back to a negative
        // int, e.g. next 1000 and current 1500 give -500, which every caller treats as no wait.
        return (int) (nextCommandTime - currentTime);
    }

    /// <summary>
    /// 舰长改变
    /// </summary>
    private void OnCaptainChanged()
    {
        RefreshOperationPanelVisibleState();
    }

    /// <summary>
    /// 刷新操作面板显示状态
    /// </summary>
    private void RefreshOperationPanelVisibleState()
    {
        // The command panel is shown only while IsMeCaptain holds for the current team.
        MapUtil.SetGameObjectActiveStateSafe(UnionCompetitionUtil.IsMeCaptain(_teamModel), _objCommandPanelRoot);
    }

    /// <summary>
    /// 是否处于比赛状态中
    /// </summary>
    /// <returns></returns>
    private bool IsGameRunning()
    {
        // Having no competition model counts as not running.
        return null != _competitionModel && _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning;
    }

    /// <summary>
    /// 回合进程状态改变
    /// </summary>
    private void OnRoundProcessInfoChanged()
    {
        // Every round process change clears the finish flag, so a new round accepts commands
        // again.
        _reachFinishLine = false;

        //刷新面板状态
        RefreshOperationPanelEnableState();
    }

    /// <summary>
    /// 刷新操作面板的可操作状态
    /// </summary>
    private void RefreshOperationPanelEnableState()
    {        
        //舰长
        if (UnionCompetitionUtil.IsMeCaptain(_teamModel))
        {            
        }        
    }

    /// <summary>
    /// 总体过程检测
    /// </summary>
    private bool ProcessGameStateChecking()
    {
        //需开始比赛
        if (IsGameRunning() == false)
        {
            // Each blocking check shows its own tip for 2 s and stops there; later checks are not
            // reached.
            TopTip.Show(Language.GetText("UnionCompetition.GameNotStartedTips", true), 2f, null);
            return false;
        }

        //队伍到达当前回合终点
        if (_reachFinishLine)
        {
            TopTip.Show(Language.GetText("UnionCompetition.ReachFinishLineCurrentRound", true), 2f, null);
            return false;
        }

        //下个指令时间为0，代表本回合无指令需要发送
        ulong nextCommandTime = _teamModel.CaptainModel.GetNextCommandTime();
        // Zero means there is no cooldown to wait for, so the command is allowed.
        if (nextCommandTime == 0)
        {
            return true;
        }

        int nextCommandRestTime = GetNextCommandRestTime();
        if (nextCommandRestTime > 0)
        {
            // The remaining wait is shown in whole seconds, rounded up as in the cooldown text.
            string restTimeInfo = string.Format(Language.GetText("UnionCompetition.CommandCdTips", true), Mathf.CeilToInt(nextCommandRestTime / 1000.0f));
            MapUtil.SetTextSafe(_textCdTimeTips, restTimeInfo);
            MapUtil.SetGameObjectActiveStateSafe(true, _textCdTimeTips.gameObject);

            // Kills any running fade so a repeated click restarts it, then resets alpha to 1,
            // fades to 0 over 2 s after a 0.5 s delay, and hides the tip when the fade completes.
            _textCdTimeTips.DOKill(false);
            _textCdTimeTips.color = new Color(_textCdTimeTips.color.r, _textCdTimeTips.color.g, _textCdTimeTips.color.b, 1);
            _textCdTimeTips.DOFade(0, 2).SetDelay(0.5f).OnComplete(
                delegate
                {
                    MapUtil.SetGameObjectActiveStateSafe(false, _textCdTimeTips.gameObject);
                });

            return false;
        }

        return true;
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        
    }
}
