/*
 * Shows in-match hints for a union competition: a text countdown while the round is on standby,
 * spine countdown animations with sounds, the latest captain command for members who are not
 * captain, a network-busy indicator and a prompt to re-enter. Initialize must run first; it stores
 * the competition model and team, subscribes to their events and to EventCenter messages, and does
 * a first refresh. Model events drive RefreshRoundProcessInfoUI and RefreshCaptainCommandUI, while
 * timed work runs through MonoBehaviour Invoke calls that name methods by string, so those method
 * names must stay in step with the strings. ClearModel and OnDestroy undo the subscriptions.
 */
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionRuntimeHints : MonoBehaviour
{
    [SerializeField]
    private GameObject _objPreGameStartCountDownRoot;
    [SerializeField] private GameObject _objPreGameStartCountDownSpine;
    [SerializeField] private Text _textCountDown;

    // captain command hints
    [SerializeField] private GameObject _objCaptainCommandHintsRoot;
    [SerializeField] private GameObject _objCaptainCommandSpeedUpLeft;
    [SerializeField] private GameObject _objCaptainCommandSpeedUpRight;
    [SerializeField] private GameObject _objCaptainCommandTurnLeft;
    [SerializeField] private GameObject _objCaptainCommandTurnRight;
    [SerializeField] private GameObject _objNetworkBuzy;

    /// <summary>
    /// Cached from _objPreGameStartCountDownSpine in Initialize, so PlayStartCountDownSpine needs
    /// Initialize to have run.
    /// </summary>
    private SkeletonGraphic _countDownSpineskeletonGraphic;
    private UnionCompetitionModel _competitionModel;
    private UnionCompetitionModelTeam _myTeam;
    /// <summary>
    /// True while a re-enter confirm popup is open, so repeated interruption events show at most
    /// one popup; OnConfirmToReenter clears it.
    /// </summary>
    private bool _reenterHintPopupShowing;
    /// <summary>
    /// Gates the "0" (go) animation: cleared when it plays and set again by EnableAniGoPlaying
    /// three seconds later, so further zero ticks inside that window don't restart it.
    /// </summary>
    private bool _aniGoPlayEnable = true;

    /// <summary>
    /// Starts with the spine countdown and the busy indicator hidden until events turn them on.
    /// </summary>
    void Awake()
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objPreGameStartCountDownSpine);
        MapUtil.SetGameObjectActiveStateSafe(false, _objNetworkBuzy);
    }

    /// <summary>
    /// Coroutine that finishes at once and reports true through onInitializeResult. ClearModel
    /// first drops subscriptions on any previous model and team, so a second call swaps models
    /// without leaving old model handlers attached. competitionModel must be non-null because its
    /// events and ProcessInfo are dereferenced, and the SkeletonGraphic is fetched before the first
    /// refresh.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelTeam myTeam, Action<bool> onInitializeResult)
    {
        ClearModel();
        _competitionModel = competitionModel;
        _competitionModel.OnRoundFinishEvent += OnRoundFinish;
        _competitionModel.OnCompetitionFinishEvent += OnCompetitionFinish;
        _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
        ResetTeamModel(myTeam);
        EventCenter.AddListener(UnionCompetitionInnerEvents.TimerAnimationCountDown, OnTimerAnimationCountDown);
        EventCenter.AddListener(UnionCompetitionInnerEvents.TimerAnimationCountDownWithoutSound, TimerAnimationCountDownWithoutSound);

        _countDownSpineskeletonGraphic = _objPreGameStartCountDownSpine.GetComponent<SkeletonGraphic>();

        RefreshRoundProcessInfoUI();

        // for network buzy
        EventCenter.AddListener(UnionCompetitionInnerEvents.NetworkBuzyStateChanged, OnNetworkBuzyStateChanged);
        EventCenter.AddListener(UnionCompetitionInnerEvents.MemberOperationResulted, OnMemberOperationResulted);

        // add reenter listener on network interrupted on exception
        EventCenter.AddListener(UnionCompetitionInnerEvents.SuggestReenterOnNetworkInterrupted, OnSuggestReenterOnNetworkInterrupted);

        onInitializeResult(true);
        yield break;
    }

    void OnSuggestReenterOnNetworkInterrupted(object param)
    {
        Debug.Log($"UC:UIUnionCompetitionRuntimeHints.OnSuggestReenterOnNetworkInterrupted");

        if (!_reenterHintPopupShowing)
        {
            // The answer to the popup arrives in OnConfirmToReenter.
            CoroutineProxy.Start(UIConfirmOption.Show(new ConfirmOptionParam(Language.GetText("UnionComeptition.SuggestReenter"), OnConfirmToReenter), null));

            _reenterHintPopupShowing = true;
        }
    }

    void OnConfirmToReenter(bool isSure)
    {
        Debug.Log($"UC:UIUnionCompetitionRuntimeHints.OnConfirmToReenter(isSure={isSure})");

        // Confirming requests exit through WantExit; either answer clears the popup flag and
        // re-runs the model's busy check, so the busy indicator is re-evaluated once the popup
        // closes.
        if (isSure)
        {
            EventCenter.Invoke(UnionCompetitionInnerEvents.WantExit, null);
        }

        _reenterHintPopupShowing = false;

        if (_competitionModel != null)
        {
            _competitionModel.CheckNetworkBuzyState();
        }
    }

    /// <summary>
    /// Moves the captain-command subscription from the previous team to myTeam; null is accepted
    /// and leaves no team subscribed, but RefreshCaptainCommandUI needs a team.
    /// </summary>
    public void ResetTeamModel(UnionCompetitionModelTeam myTeam)
    {
        if (_myTeam != null)
        {
            _myTeam.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;

            _myTeam = null;
        }

        _myTeam = myTeam;

        if (_myTeam != null)
        {
            _myTeam.CaptainModel.OnCaptainCommandChangedEvent += OnCaptainCommandChanged;
        }
    }

    /// <summary>
    /// The payload must be a boxed bool; anything else throws on the cast.
    /// </summary>
    void OnNetworkBuzyStateChanged(object networkBuzy)
    {
        MapUtil.SetGameObjectActiveStateSafe((bool)networkBuzy, _objNetworkBuzy);
    }

    /// <summary>
    /// Hides the whole command-hint root once the member's operation has a result; a later command
    /// change can show it again.
    /// </summary>
    void OnMemberOperationResulted(object param)
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objCaptainCommandHintsRoot);
    }

    /// <summary>
    /// After the tip, re-evaluates the captain hints; they stay hidden unless the schedule type
    /// still reports Running.
    /// </summary>
    void OnRoundFinish()
    {
        TopTip.Show(Language.GetText("UIUnionCompetition.Tips.RoundFinished"), 2.0f);

        OnCaptainCommandChanged();
    }

    void OnCompetitionFinish()
    {
        TopTip.Show(Language.GetText("UIUnionCompetition.Tips.CompetitionFinished"), 2.0f);

        OnCaptainCommandChanged();
    }

    void ClearModel()
    {
        if (_myTeam != null)
        {
            _myTeam.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
            _myTeam = null;
        }

        if (_competitionModel != null)
        {
            _competitionModel.OnCompetitionFinishEvent -= OnCompetitionFinish;
            _competitionModel.OnRoundFinishEvent -= OnRoundFinish;
            _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
            _competitionModel = null;
        }
    }

    void OnCaptainCommandChanged()
    {
        RefreshCaptainCommandUI();
    }

    void RefreshCaptainCommandUI()
    {
        // A hint is shown only when there is a last command, the round schedule is Running and the
        // local player is not the captain; at most one of the four arrows below matches the
        // command.
        pb.EnumUnionCompetitionCaptainCommand captainCommand = _myTeam.CaptainModel.GetLastCaptainCommand();

        bool needShow = captainCommand != pb.EnumUnionCompetitionCaptainCommand.CaptainCommandNone
                        && _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning
                        && !UnionCompetitionUtil.IsMeCaptain(_myTeam);

        MapUtil.SetGameObjectActiveStateSafe(needShow, _objCaptainCommandHintsRoot);
        // Pending hides are cancelled so each new command restarts the timer: with
        // secondsToResponse 5 the arrow hides 5 seconds after this call. Without notify data the
        // arrows hide at once, though the root stays active.
        CancelInvoke("HideAllCommandHint");

        if (needShow)
        {
            MapUtil.SetGameObjectActiveStateSafe(captainCommand == pb.EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpLeft, _objCaptainCommandSpeedUpLeft);
            MapUtil.SetGameObjectActiveStateSafe(captainCommand == pb.EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpRight, _objCaptainCommandSpeedUpRight);
            MapUtil.SetGameObjectActiveStateSafe(captainCommand == pb.EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft, _objCaptainCommandTurnLeft);
            MapUtil.SetGameObjectActiveStateSafe(captainCommand == pb.EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight, _objCaptainCommandTurnRight);

            pb.UnionCompetitionCaptainCommandNotify cmdData = _myTeam.CaptainModel.GetLastCaptainCommandNotify();
            if (cmdData != null)
            {
                Invoke("HideAllCommandHint", cmdData.secondsToResponse);
            }
            else
            {
                HideAllCommandHint();
            }
        }
        else
        {
            HideAllCommandHint();
        }
    }

    /// <summary>
    /// Hides only the four arrows; the root's active state is left to RefreshCaptainCommandUI and
    /// OnMemberOperationResulted.
    /// </summary>
    void HideAllCommandHint()
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objCaptainCommandSpeedUpLeft);
        MapUtil.SetGameObjectActiveStateSafe(false, _objCaptainCommandSpeedUpRight);
        MapUtil.SetGameObjectActiveStateSafe(false, _objCaptainCommandTurnLeft);
        MapUtil.SetGameObjectActiveStateSafe(false, _objCaptainCommandTurnRight);
    }

    /// <summary>
    /// Same as OnTimerAnimationCountDown but silent; null payloads are ignored and any other
    /// payload must be a boxed int.
    /// </summary>
    private void TimerAnimationCountDownWithoutSound(object obj)
    {
        if (obj == null)
            return;
        
        PlayStartCountDownSpine((int)obj, false);
    }

    private void OnTimerAnimationCountDown(object obj)
    {
        if (obj == null)
            return;

        PlayStartCountDownSpine((int)obj, true);
    }

    /// <summary>
    /// While the round is on standby, polls the text countdown every 0.1 s starting immediately;
    /// any other schedule type hides the countdown root and stops the polling.
    /// </summary>
    void RefreshRoundProcessInfoUI()
    {
        var type = _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType();

        bool needCountDown = type == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy;
        if (needCountDown)
            InvokeRepeating("RefreshCountDownTimerText", 0.0f, 0.1f);
        else
            StopPreStartCountDown();
    }

    void StopPreStartCountDown()
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objPreGameStartCountDownRoot);
        CancelInvoke("RefreshCountDownTimerText");
    }

    void OnRoundProcessInfoChanged()
    {
        RefreshRoundProcessInfoUI();
    }

    void RefreshCountDownTimerText()
    {
        // The remaining time is treated as milliseconds: 4200 rounds up to 5000, 65000 stays
        // 65000, and -400 rounds to 0.
        long timeRemains = _competitionModel.ProcessInfo.GetTimeRemainsBeforeNextState();

        // 1s的误差会导致动画无法播完，因此向上取整
        timeRemains = Mathf.CeilToInt(timeRemains / 1000.0f) * 1000;
        // After rounding, any value from -999 to 0 becomes 0 and lands here; only values of -1000
        // or below reach the else branch.
        if (timeRemains >= 0)
        {
            TimeSpan time = new TimeSpan(0, 0, (int)Mathf.Max(0.0f, timeRemains / 1000.0f));
            // Built from the TimeSpan's Minutes and Seconds components, so 65000 ms gives "01:05".
            string result = time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2, '0');

            // From 5 seconds down, the text, its parent and the root are hidden; above that, all
            // three are shown.
            if (time.TotalSeconds <= 5)
            {
                MapUtil.SetTextSafe(_textCountDown, string.Empty);
                MapUtil.SetGameObjectActiveStateSafe(false, _objPreGameStartCountDownRoot);
                MapUtil.SetGameObjectActiveStateSafe(false, _textCountDown.transform.parent.gameObject);
            }
            else
            {
                MapUtil.SetTextSafe(_textCountDown, result);
                MapUtil.SetGameObjectActiveStateSafe(true, _objPreGameStartCountDownRoot);
                MapUtil.SetGameObjectActiveStateSafe(true, _textCountDown.transform.parent.gameObject);
            }

        }
        else
        {
            MapUtil.SetGameObjectActiveStateSafe(false, _objPreGameStartCountDownRoot);
            MapUtil.SetTextSafe(_textCountDown, string.Empty);
        }
    }

    private void EnableAniGoPlaying() {
        _aniGoPlayEnable = true;
    }

    /// <summary>
    /// Passes lastTime as a string to ChangeAnimation, so 3 becomes "3", after Initialize(true)
    /// rebuilds the skeleton so each tick starts fresh. The hide timer is reset on every call,
    /// keeping the spine visible until 1.5 s after the latest tick. With playAudio, non-zero ticks
    /// play the countdown sound and 0 plays the go sound, even when _aniGoPlayEnable skipped the go
    /// animation.
    /// </summary>
    private void PlayStartCountDownSpine(int lastTime, bool playAudio)
    {
        MapUtil.SetGameObjectActiveStateSafe(true, _objPreGameStartCountDownSpine);
        _countDownSpineskeletonGraphic.Initialize(true);

        if (lastTime == 0)
        {
            // 0s goLoop 3s
            if (_aniGoPlayEnable)
            {
                _aniGoPlayEnable = false;

                _countDownSpineskeletonGraphic.ChangeAnimation(lastTime.ToString(), false, 1.0f);
                Invoke("EnableAniGoPlaying", 3);
            }
        }
        else
        {
            _countDownSpineskeletonGraphic.ChangeAnimation(lastTime.ToString(), false, 1.0f);
        }

        CancelInvoke("WaitTimeToHideCountDownSpine");
        Invoke("WaitTimeToHideCountDownSpine", 1.5f);

        if (playAudio)
        {
            if (lastTime != 0)
            {
                AudioPlayer.Play("FriendHelp_countdown.mp3");
            }
            else
            {
                // play go sound
                AudioPlayer.Play("UnionCompetition_Go.mp3");
            }
        }
    }

    private void WaitTimeToHideCountDownSpine()
    {
        MapUtil.SetGameObjectActiveStateSafe(false, _objPreGameStartCountDownSpine);
    }

    /// <summary>
    /// Undoes what Initialize subscribed: model events through ClearModel and the five EventCenter
    /// listeners.
    /// </summary>
    void OnDestroy()
    {
        ClearModel();
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.TimerAnimationCountDown, OnTimerAnimationCountDown);
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.TimerAnimationCountDownWithoutSound, TimerAnimationCountDownWithoutSound);
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.NetworkBuzyStateChanged, OnNetworkBuzyStateChanged);
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.MemberOperationResulted, OnMemberOperationResulted);
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.SuggestReenterOnNetworkInterrupted, OnSuggestReenterOnNetworkInterrupted);
    }

    /// <summary>
    /// Re-syncs the countdown and the captain hints from the current models; both refreshes
    /// dereference them, so Initialize must have run.
    /// </summary>
    public void Reset()
    {
        RefreshRoundProcessInfoUI();

        OnCaptainCommandChanged();
    }
}
