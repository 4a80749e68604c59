/*
 * Drives the competition scene camera through the round phases. A per-frame follow places the
 * camera at a fixed offset above the player's team ship, a world Animator plays the enter, idle
 * and countdown shots, and a ship Animator plays the finish-line shot. Initialize wires the ship
 * manager's events and picks the ship to follow; OnRoundProcessInfoChanged then switches behavior
 * by the round's schedule type. During standby a repeating 0.1 s poll starts the countdown trigger
 * once fewer than five seconds remain. When running, following resumes and a delayed tween blends
 * the offset toward the near view; each animator toggle publishes the before and after playing
 * states.
 */
using System;
using System.Collections;
using DG.Tweening;
using pb;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class UnionCompetitionSceneCamera : MonoBehaviour
{
    /// <summary>
    /// Width of the countdown window in seconds; CheckFirstCountDownEvent compares it against
    /// milliseconds, so 5 becomes 5000 ms.
    /// </summary>
    private const int AniSecondBeforeRunning = 5;

    public event Action OnCameraPosChangedEvent; 

    /// <summary>
    /// The far and near offsets share X and Z and differ only in height (17.24 vs 13), so zooming
    /// in lowers the camera straight down over the ship while the 75 degree tilt stays.
    /// </summary>
    private static Vector3 _vecCameraOffsetFarview   = new Vector3(-0.0453564f, 17.2400f, -4.146154f);
    private static Vector3 _vecCameraOffsetNearview  = new Vector3(-0.0453564F, 13f, -4.146154f);
    private static Vector3 _vecCameraRotationStatic  = new Vector3(75f, 0f, 0f);

    [SerializeField] private Camera _camera;
    [SerializeField] private Animator _animatorWorld;
    [SerializeField] private Animator _animatorShip;

    /// <summary>
    /// Live offset added to the target's position every frame; it starts at the far view and is
    /// rewritten by the ZoomInValue setter.
    /// </summary>
    private Vector3      _vecCameraOffset = _vecCameraOffsetFarview;
    private Transform    _targeTransform;
    private Transform    _transThis;
    private bool         _targetFollowEnabled;
    private Tweener      _lastTweener;
    private float        _zoomInValue;
    private Vector3      _vecZoomInStart;
    private Tweener      _currentCameraTween;
    /// <summary>
    /// True until the first OnRoundProcessInfoChanged finishes; it picks Enter versus Idle and
    /// decides whether the Finish phase resets the camera.
    /// </summary>
    private bool         _firstEnter = true;
    private Vector3      _vecAnimatorOriginPos;
    private Quaternion   _vecAnimatorOriginRotate;
    private bool         _animatorWorldEnabled;
    private bool         _animatorShipEnabled;
    private bool         _lastPlayingState;
    private Tweener      _currentMoveTween;
    /// <summary>
    /// -1 means no countdown has started for the current standby wait; otherwise it holds the whole
    /// seconds, rounded up, at the moment the countdown began.
    /// </summary>
    private int          _firstCountSecond = -1;
    /// <summary>
    /// Set for 1.5 s after a zero tick arrives through OnTimerAnimationCountDown, so the Running
    /// phase skips raising its own silent zero event during that window.
    /// </summary>
    private bool         _zeroEventTriggered = false;
    private UnionCompetitionSceneShipManager _sceneShipManager;
    private bool         _reachFinishLineInLastRound;
    private EnumUnionCompetitionRoundType _lastRoundType;

    public event Action OnCameraResetEvent;
    public event Action<bool, bool> OnCameraAniPlayingStateChangedEvent;

    public bool TargetFollowEnabled
    {
        get { return _targetFollowEnabled; }
        set { _targetFollowEnabled = value; }
    }

    private UnionCompetitionModel _competitionModel;
    private UnionCompetitionModelProcessInfo _modelProcessInfo;

    private void Awake()
    {
        // Remembers the world animator's rest pose so the reset paths can restore it after an
        // animation moved it; both animators start disabled.
        if (_animatorWorld != null)
        {
            _vecAnimatorOriginPos = _animatorWorld.transform.localPosition;
            _vecAnimatorOriginRotate = _animatorWorld.transform.localRotation;
            _animatorWorld.enabled = false;
            _animatorWorldEnabled = false;
        }

        if (_animatorShip)
        {
            _animatorShip.enabled = false;
            _animatorShipEnabled = false;
        }
    }

    void Start()
    {
        _transThis = transform;
    }

    void Update()
    {
        // Follow runs before the event so listeners see this frame's camera position.
        DoFollowTarget();
        if (OnCameraPosChangedEvent != null) 
        { 
            OnCameraPosChangedEvent(); 
        }
    }

    private void DoFollowTarget()
    {
        if (TargetFollowEnabled && _targeTransform != null)
        {
            // Sets world position directly, e.g. a ship at (10, 0, 50) with the far offset puts
            // the camera at about (9.95, 17.24, 45.85); rotation is forced every frame because an
            // animator may have changed it.
            var vecPos = _targeTransform.position + _vecCameraOffset;
            _transThis.position            = vecPos;
            _transThis.localEulerAngles = _vecCameraRotationStatic;
        }
    }

    private void OnDestroy()
    {
        if (_sceneShipManager != null)
        {
            _sceneShipManager.OnShipChangedEvent -= OnShipChanged;
            _sceneShipManager.OnReachFinishLineEvent -= OnReachFinishLine;
            _sceneShipManager = null;
        }
        // Also cancels any pending countdown polling and clears the countdown marker.
        StopFirstCountDownCheck();
        _competitionModel = null;
    }

    public void FollowTarget(Transform targeTransform)
    {
        _targeTransform = targeTransform;
    }

    /// <summary>
    /// Completes synchronously; the callback gets false when no ship exists for the player's team,
    /// and the event subscriptions are added either way and removed in OnDestroy.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelProcessInfo modelProcessInfo,
        UnionCompetitionSceneShipManager sceneShipManager, Action<bool> onInitializeResult)
    {
        _competitionModel = competitionModel;
        _modelProcessInfo = modelProcessInfo;
        _sceneShipManager = sceneShipManager;

        DisableAnimationPlaying();
        var myShip = ResetFollowTeamTarget();
        _sceneShipManager.OnShipChangedEvent += OnShipChanged;
        _sceneShipManager.OnReachFinishLineEvent += OnReachFinishLine;

        onInitializeResult(myShip != null);
        yield break;
    }

    private UnionCompetitionSceneShip ResetFollowTeamTarget()
    {
        // Runs again whenever the ship manager reports a change, so following switches to the
        // current ship; when none is found the previous target is kept.
        var myShip = _sceneShipManager.GetShipTeam(_competitionModel.GetMyTeamId());
        if (myShip != null)
        {
            FollowTarget(myShip.transform);
        }
        return myShip;
    }

    private void OnShipChanged()
    {
        ResetFollowTeamTarget();
    }

    public void PerformCameraStateOnInit()
    {
        OnRoundProcessInfoChanged();
    }

    private void OnReachFinishLine()
    {
        StartCoroutine(DoReachFinishLineTaskInCoroutine());
    }

    IEnumerator DoReachFinishLineTaskInCoroutine()
    {
        // Waits 0.2 s, then notifies reset listeners before starting the finish-line shot.
        yield return new WaitForSeconds(0.2f);
        if (OnCameraResetEvent != null)
        {
            OnCameraResetEvent();
        }
        PlayReachFinishLineAnimation();
    }

    private void StopFirstCountDownCheck()
    {
        _firstCountSecond = -1;
        CancelInvoke("CheckFirstCountDownEvent");
    }

    private void CheckFirstCountDownEvent()
    {
        var timeRemains = _modelProcessInfo.GetTimeRemainsBeforeNextState();
        // Fires at most once per standby wait: 3200 ms remaining gives CeilToInt(3.2) = 4 and
        // triggers CountDown4; zero, negative, or 5000 ms and above are ignored and polling
        // continues.
        if (_firstCountSecond == -1 && timeRemains > 0 && timeRemains < 1000 * AniSecondBeforeRunning)
        {
            _firstCountSecond = Mathf.CeilToInt(timeRemains/1000f);
            EnableAnimationPlaying();
            PlayCountDownAnimation(_firstCountSecond);
            // Stops the repeating poll after the first hit.
            StopFirstCountDownCheck();
        }
    }

    private void ResetCameraAndCheckStandingBy()
    {
        _animatorWorld.transform.localPosition = _vecAnimatorOriginPos;
        _animatorWorld.transform.localRotation = _vecAnimatorOriginRotate;
        ResetCameraPos();
        if (OnCameraResetEvent != null)
        {
            OnCameraResetEvent();
        }

        // Polls every 0.1 s starting with an immediate first call.
        InvokeRepeating("CheckFirstCountDownEvent", 0, 0.1f);
    }

    private void ResetCameraAndCheckNotStart()
    {
        _animatorWorld.transform.localPosition = _vecAnimatorOriginPos;
        _animatorWorld.transform.localRotation = _vecAnimatorOriginRotate;
        ResetCameraPos();
        if (OnCameraResetEvent != null)
        {
            OnCameraResetEvent();
        }
        EnableAnimationPlaying();
        // Enter plays only on the first phase update after entering; later not-started phases use
        // Idle.
        CheckPlayIdleOrEnterAnimation(_firstEnter);
    }

    private void StopShipAnimation()
    {
        _animatorShip.Stop();
        _animatorShip.enabled = false;
        _animatorShipEnabled = false;
    }

    public void OnRoundProcessInfoChanged()
    {
        if (_lastRoundType != EnumUnionCompetitionRoundType.CompetitionRoundTypeNone
            && _modelProcessInfo.GetCompetitionRoundType() != _lastRoundType)
        {
            //轮次变更需要停止最后的动画进度
            StopShipAnimation();
        }

        // Running leaves _reachFinishLineInLastRound untouched so StartRunning can tell whether
        // the finish-line shot is still active.
        switch (_modelProcessInfo.GetCompetitionRoundScheduleType())
        {
            case EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNone:
            case EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted:
                _reachFinishLineInLastRound = false;
                StopShipAnimation();
                StopFirstCountDownCheck();
                ResetCameraAndCheckNotStart();
                break;
            case EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy:
                _reachFinishLineInLastRound = false;
                StopShipAnimation();
                ResetCameraAndCheckStandingBy();
                break;
            case EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning:
                StopFirstCountDownCheck();
                StartRunning();
                if (!_zeroEventTriggered)
                {
                    // Reports the zero second without sound unless a zero tick arrived in the last
                    // 1.5 s.
                    EventCenter.Invoke(UnionCompetitionInnerEvents.TimerAnimationCountDownWithoutSound, 0);
                }
                break;
            case EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish:
                StopFirstCountDownCheck();
                // Finish acts only on the first update; later Finish updates leave the camera
                // unchanged.
                if (_firstEnter)
                {
                    StopShipAnimation();
                    //一些特殊情况(进入房间时跨天或已过结束时间)，告知进入结束环节。此时不应该启动结束动画，但是应当停留在readytogo状态
                    ResetCameraAndCheckNotStart();
                }
                break;
        }

        // Cleared after any phase, so only the very first update counts as entering.
        _firstEnter = false;
    }

    public void PlayReachFinishLineAnimation()
    {
        _reachFinishLineInLastRound = true;
        // Cancels a pending delayed zoom and snaps the offset to the near view; a value of 1
        // yields exactly the near offset whatever start was last recorded.
        CancelInvoke("PlayZoomInAnimation");
        ZoomInValue = 1f;

        // Captures the old playing state before enabling the ship animator so the published event
        // can report the change.
        _lastPlayingState = _animatorWorldEnabled || _animatorShipEnabled;
        _animatorShip.enabled = true;
        _animatorShipEnabled  = true;
        _animatorShip.SetTrigger("Reset");
        ResetCameraPos();
        PublishAniPlayingStateChangedEvent();
    }

    private void StartRunning()
    {
        DisableAnimationPlaying();
        ResetCameraPos();
        // Follow is restored either way; only a normal start schedules the zoom.
        if (_reachFinishLineInLastRound)
        {
            //因为到达终点的镜头仍然是动画状态，无法用MoveAndZoomIn
            TargetFollowEnabled = true;
            _reachFinishLineInLastRound = false;
        }
        else
        {
            ResetFollowAndZoomIn();
        }
    }

    private void ResetFollowAndZoomIn()
    {
        TargetFollowEnabled = true;
        // The zoom is scheduled by name through Invoke, which lets PlayReachFinishLineAnimation
        // cancel it with CancelInvoke.
        Invoke("PlayZoomInAnimation", 2f);
    }

    private float ZoomInValue
    {
        get { return _zoomInValue; }
        set
        {
            _zoomInValue = value;
            // Linear blend between the start and near offsets: at 0.5 with a start height of 17.24
            // the height becomes 15.12.
            _vecCameraOffset = _vecZoomInStart + (_vecCameraOffsetNearview - _vecZoomInStart)*value;
        }
    }

    private void KillCameraTween()
    {
        if (_currentCameraTween != null)
        {
            _currentCameraTween.Kill();
            _currentCameraTween = null;
        }
    }

    public void PlayZoomInAnimation()
    {
        // Starts from the camera's actual offset rather than the far constant, so the zoom
        // continues from wherever the camera is; it needs a followed target.
        _vecZoomInStart = _transThis.position - _targeTransform.position;
        _zoomInValue = 0f;
        KillCameraTween();
        // Tweens ZoomInValue from 0 to 1 over 1.5 s with an ease-out sine; each step rewrites the
        // follow offset through the setter.
        _currentCameraTween = DOTween.To(() => ZoomInValue, x => ZoomInValue = x, 1f, 1.5f)
            .SetEase(Ease.OutSine)
            .OnComplete(KillLastTween);
    }

    public void PlayZoomOutAnimation()
    {
    }

    private void KillLastTween()
    {
        if (_currentCameraTween != null)
        {
            _currentCameraTween.Kill();
            _currentCameraTween = null;
        }
    }

    public bool IsWorldToScreenPointInRange(Transform targetTransform)
    {
        var vecPoint = _camera.WorldToScreenPoint(targetTransform.position);
        // Accepts points well beyond the visible screen, in pixels: x from -2 to 3 screen widths
        // and y from -2 to 1.8 screen heights, e.g. x from -3840 to below 5760 at width 1920.
        return vecPoint.x >= -Screen.width*2 && vecPoint.y >= -Screen.height*2 && vecPoint.x < Screen.width*3f &&
               vecPoint.y < Screen.height*1.8f;
    }

    public Camera GetRenderCamera()
    {
        return _camera;
    }

    public void EnableAnimationPlaying()
    {
        // Kills tweens on the world animator's transform, then stops follow so animation owns the
        // camera.
        _animatorWorld.transform.DOKill();
        TargetFollowEnabled = false;
        _lastPlayingState = _animatorWorldEnabled || _animatorShipEnabled;
        _animatorWorld.enabled = true;
        _animatorWorldEnabled = true;
        PublishAniPlayingStateChangedEvent();
    }

    public void DisableAnimationPlaying()
    {
        // The trigger is set before the animator is stopped and disabled; follow is not re-enabled
        // here.
        _animatorWorld.SetTrigger("Stationary");
        _animatorWorld.Stop();
        _lastPlayingState = _animatorWorldEnabled || _animatorShipEnabled;
        _animatorWorld.enabled = false;
        _animatorWorldEnabled = false;
        PublishAniPlayingStateChangedEvent();
    }

    private void CheckPlayIdleOrEnterAnimation(bool firstEnter)
    {
        if (firstEnter)
        {
            PlayEnterAnimation();
        }
        else
        {
            PlayIdleAnimation();
        }
    }

    private void PlayIdleAnimation()
    {
        _animatorWorld.SetTrigger("Idle");
    }

    private void PlayEnterAnimation()
    {
        _animatorWorld.SetTrigger("Enter");
    }

    private void PlayCountDownAnimation(int secondsBeforeRunning)
    {
        // A zero count skips animation and starts follow with the delayed zoom.
        if (secondsBeforeRunning == 0)
        {
            ResetFollowAndZoomIn();
        }
        else
        {
            // The trigger name is built from the count, e.g. 3 becomes CountDown3; counts from
            // CheckFirstCountDownEvent range from 1 to 5.
            _animatorWorld.SetTrigger("CountDown"+secondsBeforeRunning);
            EventCenter.Invoke(UnionCompetitionInnerEvents.TimerAnimationCountDown, secondsBeforeRunning);
        }
    }

    private void PublishAniPlayingStateChangedEvent()
    {
        if (OnCameraAniPlayingStateChangedEvent != null)
        {
            var oldState = _lastPlayingState;
            // Either animator counts as playing, so old and new states can be equal.
            var newState = _animatorWorldEnabled||_animatorShipEnabled;
            OnCameraAniPlayingStateChangedEvent(oldState, newState);
        }
    }

    private void ResetCameraPos()
    {
        // Resets the camera's pose relative to its parent; the follow moves this component's
        // transform.
        _camera.transform.localPosition = Vector3.zero;
        _camera.transform.localEulerAngles = Vector3.zero;
    }

    public void OnTimerAnimationCountDown(int time)
    {
        EventCenter.Invoke(UnionCompetitionInnerEvents.TimerAnimationCountDown, time);
        if (time == 0)
        {
            _zeroEventTriggered = true;
            // Clears the flag after 1.5 s through a delayed invoke by name.
            Invoke("ResetZeroEventTriggeredState", 1.5f);
        }
    }

    void ResetZeroEventTriggeredState()
    {
        _zeroEventTriggered = false;
    }

    public void Reset()
    {
        _zeroEventTriggered = false;
    }

    public void OnCompetitionForceReset()
    {
        _zeroEventTriggered = false;
        // Stops the ship animator, then the world animator, then resets the camera pose; the
        // follow setting is left as it was.
        StopShipAnimation();
        DisableAnimationPlaying();
        ResetCameraPos();
    }
}
