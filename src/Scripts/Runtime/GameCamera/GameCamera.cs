/*
 * Moves the main game camera between named views by running Animator transitions, and also handles
 * swipe input, shaking, following a moving target and a short focus move on the island. Every
 * transition goes through Play. It waits for any earlier transition, Busy period or focus to
 * finish, then fires an animator trigger and marks Status with an intermediate To* value. It then
 * waits until the animator speed is set back to zero, for example by PauseAnimation, before
 * settling on the destination. The Status setter is the only writer of the current status: it
 * broadcasts the change, updates the crash helper, gives back the input that Play blocked and
 * picks the far clip plane. Between transitions the animator stays disabled, and
 * SetAnimatorEnabled resumes it from a saved state.
 */
using Lean;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DG.Tweening;
using UnityEngine.Events;
using XLua;

[LuaCallCSharp]
public class GameCamera : MonoBehaviour {
    /// <summary>
    /// Animator parameter names. The view names match CameraStatus member names, so
    /// StatusToParameters can pass an enum's ToString as the trigger for a resting state. The To*
    /// names start transitions, and StealIndex is an integer parameter rather than a trigger.
    /// </summary>
    private class Parameters
    {
        public const string Play = "Play";
        public const string Island = "Island";
        public const string Map = "Map";
        public const string Sky = "Sky";
        public const string Friend = "Friend";
        public const string Seabed = "Seabed";

        public const string ToPlay = "ToPlay";
        public const string ToIsland = "ToIsland";
        public const string ToAttack = "ToAttack";
        public const string ToBoom = "ToBoom";
        public const string ToHelp = "ToHelp";
        public const string ToHelpUse = "HelpUse";
        public const string ToSteal = "ToSteal";
        public const string StealIndex = "StealIndex";
        public const string ToNewIsland = "ToNewIsland";
        public const string ToFriend = "ToFriend";
        public const string ToSky = "ToSky";
        public const string ToMap = "ToMap";
        public const string ToSeabed = "ToSeabed";

        public const string FindNewIsland = "FindNewIsland";
        public const string HandbookAwake = "HandbookAwake";
    }

    private Animator _animator = null;

    [SerializeField]
    private Shaker _shaker = null;

    /// <summary>
    /// State saved whenever the animator is turned off, so that turning it back on resumes at the
    /// same state and normalized time instead of the default state.
    /// </summary>
    private AnimatorStateInfo _currentStateInfo;
    private DepthCameraSettings _depthCameraSetting;

    private GameObjectProxy _moveEffect;

    /// <summary>
    /// Holds one more than the value passed to SetStealIndex, while Play writes 0 to StealIndex
    /// when starting a Steal; SetStealIndex(2) stores 3.
    /// </summary>
    private int _stealIndex = 0;

    private CameraStatus _status = CameraStatus.Play;

    // for parameter check
    private CameraStatus _destStatus = CameraStatus.Play;

    // for parameter check
    private CameraStatus _previousStatus = CameraStatus.None;
    /// <summary>
    /// The Play or Island view that was active before moving to Sky or Friend; other origins leave
    /// it unchanged. Starts as Play.
    /// </summary>
    public CameraStatus BackStatus { get; private set; }

    /// <summary>
    /// Last value passed to PauseAnimation; a second Attack pause in a row is ignored.
    /// </summary>
    private CameraStatus _previousPauseStatus = CameraStatus.None;

    /// <summary>
    /// Camera position captured each time Status becomes Island; FocusRoutine returns the camera
    /// here after a focus.
    /// </summary>
    private Vector3 _positionForIsland;
    /// <summary>
    /// Offset from a focus point to the camera's focus position, computed once in Awake.
    /// </summary>
    private Vector3 _focusRelativPosition;
    private Coroutine _focusCoroutine;

    public Camera CameraComponent { get; private set; }
    public CloudManage Cloud { get; private set; }

    private Transform _followTarget;
    private Transform _selfTransform;
    private Transform _follower;

    /// <summary>
    /// World positions and angles recorded in matching order on each LateUpdate while following;
    /// FollowBack plays them in reverse to retrace the path, then clears them.
    /// </summary>
    private List<Vector3> _followPositionMap = new List<Vector3>();
    private List<Vector3> _followeulerAnglesMap = new List<Vector3>();

    private bool _isFocusing = false;

    /// <summary>
    /// True while Shake or PlayAnimation runs; Play and PlayAnimation both wait for it to clear
    /// before using the animator.
    /// </summary>
    public bool Busy { get; private set; }

    /// <summary>
    /// Views whose resting animator state is entered by a trigger named after the status; after a
    /// transition to one of these, Play fires that trigger. PlayAnimation only runs while the
    /// current status is in this list.
    /// </summary>
    private CameraStatus[] _freeStatuses = new CameraStatus[] {
        CameraStatus.Play,
        CameraStatus.Island,
        CameraStatus.Map,
        CameraStatus.Friend,
        CameraStatus.Sky,
        CameraStatus.Steal,
        CameraStatus.Seabed,
        CameraStatus.SavingPot
    };

    /// <summary>
    /// Registers the camera globally, freezes the animator at speed 0 and saves its starting state
    /// for SetAnimatorEnabled to resume from, then publishes the initial Play status.
    /// </summary>
    void Awake() {
        Global.Camera = this;
        _selfTransform = transform;
        BackStatus = CameraStatus.Play;
        CameraComponent = GetComponent<Camera>();
        Cloud = gameObject.AddComponent<CloudManage>();
        _animator = GetComponent<Animator>();
        _shaker = GetComponent<Shaker>();
        _animator.speed = 0f;
        _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        _depthCameraSetting = GetComponentInChildren<DepthCameraSettings>(true);

        GameCrashHelper.Instance.SetCameraStatus(_status);

        // The offset is one unit up and 3.2 units back horizontally, split between x and z by
        // angleX in radians: x = -3.2·sin(angleX), z = -3.2·cos(angleX).
        float fowardDistance = 3.2f;
        float angleX = 0.28797933f;

        _focusRelativPosition = new Vector3(0, 1, -fowardDistance * Mathf.Cos(angleX));
        _focusRelativPosition.x = -fowardDistance * Mathf.Sin(angleX);

        _moveEffect = new GameObjectProxy("Island/CameraMove");

        EventCenter.Invoke("CameraStatus", _status);
    }

    /// <summary>
    /// Waits one frame, then switches off both the animator and the camera; the camera stays off
    /// until something sets CameraEnabled.
    /// </summary>
    private IEnumerator Start() {
        yield return 0;
        _animator.enabled = false;

        CameraEnabled = false;
    }

    /// <summary>
    /// While a follow target is set, the target's pose is copied and the camera's own pose is
    /// recorded each frame, after regular updates.
    /// </summary>
    private void LateUpdate() {
        if (_followTarget != null) {
            FollowAndStoreData();
        }
    }

    private void FollowAndStoreData() {
        Follower.position = _followTarget.position;
        Follower.eulerAngles = _followTarget.eulerAngles;

        _followPositionMap.Add(_selfTransform.position);
        _followeulerAnglesMap.Add(_selfTransform.eulerAngles);
    }

    public void OnEnable() {
        LeanTouch.OnFingerSwipe += OnFingerSwipe;
    }

    public void OnDisable() {
        LeanTouch.OnFingerSwipe -= OnFingerSwipe;
    }

    void OnDestroy() {
        if (_moveEffect != null) {
            _moveEffect.Destroy();
            _moveEffect = null;
        }
    }

    /// <summary>
    /// A left swipe in Play starts a move to Island and a right swipe in Island moves back to Play;
    /// up and down swipes do nothing, and swipes in any other status are ignored.
    /// </summary>
    public void OnFingerSwipe(LeanFinger finger) {
        if (!SwipeValidTest(finger) || !GuideMgr.Instance.SwipeValidTest(finger)) {
            return;
        }

        var direction = finger.Direction;
        switch (direction) {
            case SwipeDirection.Down:
                break;
            case SwipeDirection.Up:
                break;
            case SwipeDirection.Left:
                if (Status == CameraStatus.Play) {
                    StartCoroutine(Play(CameraStatus.Island));
                }
                break;
            case SwipeDirection.Right:
                if (Status == CameraStatus.Island) {
                    StartCoroutine(Play(CameraStatus.Play));
                }
                break;
        }
    }

    /// <summary>
    /// A swipe counts only when both global swipe flags are on and no focus is running in the
    /// Island view.
    /// </summary>
    private bool SwipeValidTest(LeanFinger finger) {
        if (GameStateMgr.Instance.CameraSwipEnabled && BetRotateModel.EnableSwipe) {
            if (Status == CameraStatus.Island && _focusCoroutine != null) {
                // 正在聚焦
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Calls are queued. If the same destination is already pending, this only waits for it to be
    /// reached. Otherwise it waits until the current target is reached, then claims _destStatus and
    /// blocks input; the Status setter gives input back once Status equals the new target.
    /// </summary>
    public IEnumerator Play(CameraStatus destStatus) {
        if (_destStatus == destStatus) {
            yield return new WaitUntil(() => { return Status == destStatus; });
            yield break;
        }

        while (Status != _destStatus) {
            yield return new WaitUntil(() => { return Status == _destStatus; });
        }

        _destStatus = destStatus;
        GameStateMgr.Instance.InputEnabled.SetValue(false, GameStateChannel.CameraStatus);

        // Waits for Shake or PlayAnimation to release the animator, and for any island focus to
        // finish.
        while (Busy) {
            yield return new WaitUntil(() => { return !Busy; });
        }
        if (Status == CameraStatus.Island && _focusCoroutine != null) {
            // 正在聚焦
            yield return new WaitUntil(() => { return _focusCoroutine == null; });
        }

        // Clouds shown on the way into Sky are hidden on leaving it, except when Sky was entered
        // from NewIsland. Going to Sky from anywhere but NewIsland first waits for the clouds to
        // show.
        if (Status == CameraStatus.Sky && PreviousStatus != CameraStatus.NewIsland) {
            Cloud.Hide();
        }

        if (destStatus == CameraStatus.Sky && Status != CameraStatus.NewIsland) {
            yield return Cloud.Show();
        }

        // DisableCamera needs no animation: rendering goes off and the status settles at once.
        // Leaving DisableCamera turns rendering back on.
        if (destStatus == CameraStatus.DisableCamera) {
            CameraEnabled = false;
            Status = destStatus;
            yield break;
        } else {
            if (Status == CameraStatus.DisableCamera) {
                CameraEnabled = true;
            }
        }

        SetBackStatus(destStatus);
        // Sky (when not coming from NewIsland) and SavingPot jump straight to their resting state.
        if (!NeedPlayAnimation(destStatus)) {
            yield return PlayWithoutAnimation(destStatus);
            yield break;
        }

        var newStatus = CameraStatus.None;

        if (destStatus == CameraStatus.Steal) {
            // 不要把_animator.speed设为0，否则会导致后续打断动画时切换状态出问题
            _animator.SetInteger(Parameters.StealIndex, 0);
        }

        string trigger = string.Empty;
        // Maps the destination to a trigger and an intermediate To* status. An unmapped
        // destination leaves newStatus as None, and the transition ends with an error log.
        GetTriggerAndNewStatus(destStatus, ref trigger, ref newStatus);

        if (newStatus != CameraStatus.None) {
            // Audio is chosen before Status changes, so Status still names the origin view.
            PlayTransitionAudio(destStatus, newStatus);
            Status = newStatus;
        } else {
            Debug.LogError(string.Format("Invalid param. current: {0}  previour: {1} dest: {2}", Status, PreviousStatus, destStatus));
            yield break;
        }

        // Example, Play to Island: Status becomes ToIsland, PlayToIsland.mp3 plays, and the
        // ToIsland trigger fires here.
        SetAnimatorEnabled(true);
        if (!string.IsNullOrEmpty(trigger)) {
            // StealSelected sets the integer parameter to the stored index instead of firing a
            // trigger.
            if (trigger == Parameters.StealIndex) {
                _animator.SetInteger(trigger, _stealIndex);
            }
            else {
                _animator.SetTrigger(StringToIDHelper.Instance.GetStateID(trigger));
            }
        }

        // The transition runs until its speed is set back to 0, for example by PauseAnimation. A
        // free destination then gets its resting trigger, such as "Island", one frame before the
        // animator is frozen and Status is set, which re-enables input.
        yield return new WaitUntil(() => { return _animator.speed == 0; });
        if (IsFreeStatus(destStatus)) {
            _animator.SetTrigger(
                StringToIDHelper.Instance.GetStateID(StatusToParameters(destStatus))
            );
            yield return 0;
        }
        SetAnimatorEnabled(false);
        Status = destStatus;
    }

    /// <summary>
    /// Each transition starts only after the previous one has finished.
    /// </summary>
    public IEnumerator PlayInOrder(params CameraStatus[] statuses) {
        foreach(var status in statuses) {
            yield return Play(status);
        }
    }

    /// <summary>
    /// Polls once per frame and finishes at once if Status already matches.
    /// </summary>
    public IEnumerator WaitForStatus(CameraStatus status) {
        while (Status != status) {
            yield return null;
        }
    }

    /// <summary>
    /// Fires the destination's resting trigger directly, then waits one frame and the end of the
    /// following frame before freezing the animator and setting Status.
    /// </summary>
    private IEnumerator PlayWithoutAnimation(CameraStatus destStatus) {
        SetAnimatorEnabled(true);
        _animator.SetTrigger(
            StringToIDHelper.Instance.GetStateID(StatusToParameters(destStatus))
        );

        yield return 0;
        yield return new WaitForEndOfFrame();

        SetAnimatorEnabled(false);
        Status = destStatus;
    }

    private bool NeedPlayAnimation(CameraStatus destStatus) {
        if(destStatus == CameraStatus.Sky && Status != CameraStatus.NewIsland) {
            return false;
        }

        if (destStatus == CameraStatus.SavingPot) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only Play or Island is recorded as the view to return to, and only for moves into Friend, or
    /// into Sky from somewhere other than NewIsland.
    /// </summary>
    private void SetBackStatus(CameraStatus destStatus) {
        if (destStatus == CameraStatus.Sky && Status != CameraStatus.NewIsland) {
            if (Status == CameraStatus.Play || Status == CameraStatus.Island) {
                BackStatus = Status; ;
            }
        }
        else if (destStatus == CameraStatus.Friend) {
            if (Status == CameraStatus.Play || Status == CameraStatus.Island) {
                BackStatus = Status; ;
            }
        }
    }

    /// <summary>
    /// Play from Attack and Steal from StealSelected leave trigger empty, so no animator parameter
    /// is set and only the status moves to the To* value. Help and ToHelp both map to the ToHelp
    /// trigger.
    /// </summary>
    private void GetTriggerAndNewStatus(CameraStatus destStatus, ref string trigger, ref CameraStatus newStatus) {
        switch (destStatus) {
            case CameraStatus.Play:
                if(Status != CameraStatus.Attack) {
                    trigger = Parameters.ToPlay;
                }
                newStatus = CameraStatus.ToPlay;
                break;
            case CameraStatus.Island:
                trigger = Parameters.ToIsland;
                newStatus = CameraStatus.ToIsland;
                break;
            case CameraStatus.Attack:
                newStatus = CameraStatus.ToAttack;
                trigger = Parameters.ToAttack;
                break;
            case CameraStatus.Steal:
                if (Status != CameraStatus.StealSelected) {
                    trigger = Parameters.ToSteal;
                }
                newStatus = CameraStatus.ToSteal;
                break;
            case CameraStatus.StealSelected:
                newStatus = CameraStatus.ToStealSelected;
                trigger = Parameters.StealIndex;
                break;
            case CameraStatus.NewIsland:
                trigger = Parameters.ToNewIsland;
                newStatus = CameraStatus.ToNewIsland;
                break;
            case CameraStatus.Friend:
                trigger = Parameters.ToFriend;
                newStatus = CameraStatus.ToFriend;
                break;
            case CameraStatus.Sky:
                trigger = Parameters.ToSky;
                newStatus = CameraStatus.ToSky;
                break;
            case CameraStatus.Map:
                trigger = Parameters.ToMap;
                newStatus = CameraStatus.ToMap;
                break;
            case CameraStatus.Seabed:
                trigger = Parameters.ToSeabed;
                newStatus = CameraStatus.ToSeabed;
                break;
            case CameraStatus.Boom:
                trigger = Parameters.ToBoom;
                newStatus = CameraStatus.ToBoom;
                break;
            case CameraStatus.Help:
                trigger = Parameters.ToHelp;
                newStatus = CameraStatus.ToHelp;
                break;
            case CameraStatus.ToHelp:
                trigger = Parameters.ToHelp;
                newStatus = CameraStatus.ToHelp;
                break;
        }
    }

    /// <summary>
    /// Moving in one direction between Play, Island and Friend uses PlayToIsland.mp3, the reverse
    /// directions use IslandToPlay.mp3, and any other transition uses Transition.mp3 unless it
    /// starts from NewIsland.
    /// </summary>
    private void PlayTransitionAudio(CameraStatus destStatus, CameraStatus newStatus) {
        if ((destStatus == CameraStatus.Island && Status == CameraStatus.Play) || (destStatus == CameraStatus.Island && Status == CameraStatus.Friend) || (destStatus == CameraStatus.Play && Status == CameraStatus.Friend)
            || (destStatus == CameraStatus.SavingPot && Status == CameraStatus.Island))
            
        {
            AudioPlayer.Play("PlayToIsland.mp3");
        }
        else if ((Status == CameraStatus.Island && destStatus == CameraStatus.Play) || (Status == CameraStatus.Island && destStatus == CameraStatus.Friend) || (Status == CameraStatus.Play && destStatus == CameraStatus.Friend)
            || (Status == CameraStatus.SavingPot && destStatus == CameraStatus.Island))
        {
            AudioPlayer.Play("IslandToPlay.mp3");
        }
        else if (Status != CameraStatus.NewIsland) {
            if (Status != CameraStatus.NewIsland || newStatus != CameraStatus.ToPlay) {
                AudioPlayer.Play("Transition.mp3");
            }
        }
    }

    /// <summary>
    /// Setting the speed to 0 is what ends Play's wait for the transition; this also hides the move
    /// effect. A repeated Attack pause returns early, for the reason given below.
    /// </summary>
    public void PauseAnimation(CameraStatus value) {
        if(_previousPauseStatus == value && value == CameraStatus.Attack) {
            // 黑洞动画未完成，强行终止时会将动画停留在设置为不可见前的一帧，导致屏幕中出现黑洞
            // 但在SetActive为false之前，快速跳转动画至setActive之前的Event之后时，会导致黑洞效果丢失。这一帧数很快，等SetActive前帧率还在采集阶段，操作上看不到任何异常。
            // 所以只有当动画进入ToAttack前调用PauseAnimation才会将动画速度设为0，此时动画播放标签为ToAttack，Exit时会激发Event，必然会在SetActive前停止。
            return;
        }

        _previousPauseStatus = value;
        _animator.speed = 0f;
        StopMovingEffect();
    }

    /// <summary>
    /// Play reads this value when it moves to StealSelected.
    /// </summary>
    public void SetStealIndex(int stealIndex) {
        _stealIndex = stealIndex + 1;
    }

    // 动画调用
    public void StealSeparateHead() {
        // Broadcasts StealSeparateHead and plays the fly sound 1.5 seconds later.
        EventCenter.Invoke("StealSeparateHead", null);
        AudioPlayer.Instance.Play(
            new AudioParms("FlyToOtherIsland.mp3").Delay(1.5f)
        );
    }

    public void SetLoadingProgress(float progress) {
        Cloud.progress = progress;
    }

    public void HideLoadingProgress() {
        Cloud.ProgressHide();
    }

    /// <summary>
    /// Has the same effect as StealSeparateHead, after the pause time configured in the guide
    /// manager.
    /// </summary>
    private IEnumerator NewbieGuidePause()
    {
        yield return new WaitForSeconds(GuideMgr.Instance.wheelAnimationPauseTime);
        EventCenter.Invoke("StealSeparateHead", null);
        AudioPlayer.Instance.Play(
           new AudioParms("FlyToOtherIsland.mp3").Delay(1.5f)
        );
    }

    /// <summary>
    /// Sets Busy so that Play and PlayAnimation wait, skips a frame, freezes the animator at its
    /// current state, shakes for duration seconds, then clears Busy.
    /// </summary>
    public IEnumerator Shake(float duration) {
        Busy = true;
        yield return 0;
        SetAnimatorEnabled(false);
        _shaker.Shake();
        yield return new WaitForSeconds(duration);
        _shaker.Stop();
        Busy = false;
    }

    /// <summary>
    /// Does nothing unless the current status is free. Otherwise it plays the named state and polls
    /// until its normalized time reaches 1, then fires the current status's resting trigger and
    /// freezes the animator.
    /// </summary>
    public IEnumerator PlayAnimation(string animationName) {
        if(IsFreeStatus(Status)) {
            if(Busy) {
                yield return new WaitUntil(() => {
                    return !Busy;
                });
            }
            Busy = true;
            SetAnimatorEnabled(true);
            _animator.Play(animationName);
            AnimatorStateInfo info;
            do {
                yield return 0;
                info = _animator.GetCurrentAnimatorStateInfo(0);
            }
            while (info.normalizedTime < 1f);
            _animator.SetTrigger(
                StringToIDHelper.Instance.GetStateID(StatusToParameters(Status))
            );
            do {
                yield return 0;
            }
            while (info.normalizedTime < 1f);
            SetAnimatorEnabled(false);
            Busy = false;
        }
    }

    /// <summary>
    /// Snaps Follower to the target, records the first pose and parents the camera under Follower,
    /// so each time LateUpdate moves Follower the camera moves with it.
    /// </summary>
    public void Follow(Transform target) {
        _followTarget = target;
        FollowAndStoreData();
        _selfTransform.SetParent(Follower);
    }

    /// <summary>
    /// Detaches the camera where it stands; the recorded path is kept for FollowBack.
    /// </summary>
    public void StopFollow() {
        _selfTransform.SetParent(null);
        _followTarget = null;
    }

    /// <summary>
    /// Created on first use and reused after that.
    /// </summary>
    public Transform Follower {
        get {
            if(_follower == null) {
                var go = new GameObject("CameraFollower");
                _follower = go.transform;
            }
            return _follower;
        }
    }

    /// <summary>
    /// Retraces the recorded path backwards at speed 1.5 and clears it, so a second call with no
    /// following in between has nothing to replay.
    /// </summary>
    public IEnumerator FollowBack() {
        var followPositionArray = _followPositionMap.ToArray();
        var followeulerAnglesArray = _followeulerAnglesMap.ToArray();
        Array.Reverse(followPositionArray);
        Array.Reverse(followeulerAnglesArray);

        _followPositionMap.Clear();
        _followeulerAnglesMap.Clear();

        var control = new MoveByMap(transform, followPositionArray, followeulerAnglesArray, false);
        control.Speed = 1.5f;
        yield return control;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Works only in Island. Cancels any earlier focus and any tweens on the camera, hides content
    /// and island UI, then starts the move toward the point and back.
    /// </summary>
    public void Focus(Vector3 position) {
        if (Status != CameraStatus.Island) return;
        StopFocus();
        DOTween.Kill(transform);
        SetFocusing(true);

        _focusCoroutine = StartCoroutine(FocusRoutine(position));
    }

    /// <summary>
    /// Moves to position plus the focus offset at 9 units per second, then returns to
    /// _positionForIsland at the same speed. The return's delay is 2.4 s minus the outbound time:
    /// 18 units out take 2 s and leave a 0.4 s wait. If the camera is already at the focus point,
    /// the outbound move is skipped and the full 2.4 s delay applies.
    /// </summary>
    private IEnumerator FocusRoutine(Vector3 position) {
        float forwardSpeed = 9f;
        var destPosition = position + _focusRelativPosition;
        float forwardDelay = 2.4f;
        float forwardDuration = 0f;
        if (destPosition != _selfTransform.position) {
            forwardDuration = Mathf.Abs((_selfTransform.position - destPosition).magnitude / forwardSpeed);
            var tween = _selfTransform.DOMove(destPosition, forwardDuration).SetEase(Ease.InOutQuad);
            yield return tween.WaitForCompletion();
        }
        float duration = Mathf.Abs((_positionForIsland - destPosition).magnitude / forwardSpeed);
        var tween2 = _selfTransform.DOMove(_positionForIsland, duration).SetDelay(forwardDelay - forwardDuration).SetEase(Ease.InQuad);
        yield return tween2.WaitForCompletion();

        StopFocus();
    }

    public bool IsFocusing {
        get { return _isFocusing; }
    }

    /// <summary>
    /// Stops the focus coroutine if one is running, then shows content and island UI again.
    /// </summary>
    private void StopFocus() {
        if (_focusCoroutine != null) {
            StopCoroutine(_focusCoroutine);
            _focusCoroutine = null;
        }
        SetFocusing(false);
    }

    /// <summary>
    /// Does nothing if the value is unchanged; otherwise hides or shows content and island UI
    /// through the CameraFocusing channel.
    /// </summary>
    public void SetFocusing(bool value) {
        if (value == _isFocusing) return;
        _isFocusing = value;
        GameStateMgr.Instance.ContentEnabled.SetValue(!value, GameStateChannel.CameraFocusing);
        GameStateMgr.Instance.UIIslandVisible.SetValue(!value, GameStateChannel.CameraFocusing);
    }

    /// <summary>
    /// Turns the main camera and the depth camera's rendering on or off together.
    /// </summary>
    public bool CameraEnabled {
        get { return CameraComponent.enabled; }
        set {
            CameraComponent.enabled = value;
            _depthCameraSetting.RenderEnable(value);
        }
    }

    /// <summary>
    /// Disabling saves the current state and sets speed to 0. Enabling cross-fades with zero
    /// duration into the saved state at its saved normalized time and sets speed to 1, so the clip
    /// continues where it stopped.
    /// </summary>
    private void SetAnimatorEnabled(bool value) {
        if(_animator.enabled != value) {
            if (value) {
                _animator.CrossFade(_currentStateInfo.shortNameHash, 0, 0, _currentStateInfo.normalizedTime);
                _animator.speed = 1;
            }
            else {
                _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                _animator.speed = 0;
            }
            _animator.enabled = value;
        }
    }

    /// <summary>
    /// Works like SetAnimatorEnabled but leaves the speed unchanged.
    /// </summary>
    public bool AnimatorEnabled {
        get { return _animator.enabled; }
        set {
            if(AnimatorEnabled != value) {
                if(value) {
                    _animator.enabled = true;
                    _animator.CrossFade(_currentStateInfo.shortNameHash, 0, 0, _currentStateInfo.normalizedTime);
                }
                else {
                    _currentStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
                    _animator.enabled = false;
                }
            }
        }
    }




    /// <summary>
    /// True at Play or Island, or while moving directly between the two.
    /// </summary>
    public bool IsAlmostPlayOrIsland {
        get {
            return Status == CameraStatus.Play
                    || Status == CameraStatus.Island
                    || (Status == CameraStatus.ToPlay && PreviousStatus == CameraStatus.Island)
                    || (Status == CameraStatus.ToIsland && PreviousStatus == CameraStatus.Play);
        }
    }

    /// <summary>
    /// True at Play, or while moving to Play from Sky.
    /// </summary>
    public bool IsAlmostPlay {
        get {
            return Status == CameraStatus.Play
                || (Status == CameraStatus.ToPlay && PreviousStatus == CameraStatus.Sky);
        }
    }

    /// <summary>
    /// True at Island, or while moving to Island from Sky.
    /// </summary>
    public bool IsAlmostIsland {
        get {
            return Status == CameraStatus.Island
                || (Status == CameraStatus.ToIsland && PreviousStatus == CameraStatus.Sky);
        }
    }

    /// <summary>
    /// 寻找新岛屿动画事件
    /// </summary>
    /// <param name="value"></param>
    public void FindNewIsland(bool value) {
        _animator.SetBool(Parameters.FindNewIsland, value);
    }

    /// <summary>
    /// 岛屿手册唤醒动画事件
    /// </summary>
    /// <param name="value"></param>
    public void AwakeHandbook(bool value) {
        _animator.SetBool(Parameters.HandbookAwake, value);
    }

    /// <summary>
    /// True only when the animator is enabled and running.
    /// </summary>
    public bool AniMoving {
        get { return _animator.enabled && _animator.speed > 0; }
    }

    public CameraStatus DestStatus {
        get { return _destStatus; }
    }

    public CameraStatus PreviousStatus {
        get { return _previousStatus; }
    }

    public CameraStatus Status {
        get { return _status; }
        // Ignores repeated values. Entering Island deactivates the wheel and saves the position
        // that FocusRoutine returns to. Reaching the pending destination re-enables input.
        // Previous and current status are then updated and broadcast, and the far clip plane is
        // set to 7 in Map or ToMap and 1000 otherwise.
        set {
            if (value == _status) return;
            if(value == CameraStatus.Island) {
                EventCenter.Invoke("WheelActive", false);
                _positionForIsland = _selfTransform.position;
            }
            if (value == _destStatus) {
                GameStateMgr.Instance.InputEnabled.SetValue(true, GameStateChannel.CameraStatus);
            }
            _previousStatus = _status;
            _status = value;
            GameCrashHelper.Instance.SetCameraStatus(_status);
            EventCenter.Invoke("CameraStatus", _status);
            SetFarClipPlane(!IsMapVisible());
        }
    }


    private bool IsMapVisible() {
        return _status == CameraStatus.Map ||
                _status == CameraStatus.ToMap;
    }

    private void SetFarClipPlane(bool far) {
        CameraComponent.farClipPlane = far ? 1000: 7;
    }

    public void PlayMovingEffect() {
        _moveEffect.SetActive(true);
    }

    private void StopMovingEffect() {
        _moveEffect.SetActive(false);
    }

    /// <summary>
    /// Jumps straight to the Island state. _destStatus is set first, so the Status setter
    /// re-enables input and Play sees no pending transition.
    /// </summary>
    public IEnumerator InitCameraForNewbieGuide()
    {
        SetAnimatorEnabled(true);
        _animator.Play("Island");

        yield return 0;

        SetAnimatorEnabled(false);
        _destStatus = CameraStatus.Island;
        Status = CameraStatus.Island;
    }


    /// <summary>
    /// The enum name is used as the animator trigger, matching Parameters names such as Island.
    /// </summary>
    private string StatusToParameters(CameraStatus value) {
        return value.ToString();
    }

    /// <summary>
    /// Linear search over the eight free statuses.
    /// </summary>
    private bool IsFreeStatus(CameraStatus value) {
        return Array.IndexOf(_freeStatuses, value) >= 0;
    }
}
