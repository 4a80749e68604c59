/*
 * Runs a three-state hold-to-auto-play machine and tints a shared material to show progress.
 * NotifyFingerDown moves between FingerUp and FingerDown. After one second held, the shader's
 * _Percent ramps up, and once full the state becomes AutoPlay. A press during camera Play leaves
 * AutoPlay unless KeepAutoPlay is set. The component stays disabled until the island id reaches
 * UnlockIslandId, and it keeps trying to raise the auto-play guide until that guide is finished.
 */
using UnityEngine;

public class WheelAutoPlay : MonoBehaviour {
  /// <summary>
  /// With the default int.MaxValue, IsUnlocked holds only for an island id of int.MaxValue.
  /// </summary>
  public static int UnlockIslandId = int.MaxValue;

  private const float FingerDownSeconds = 1f;
  private const float ChangeColorSeconds = 2f;
  private const float RestoreColorSeconds = 1.5f;

  [SerializeField]
  private GameObject _autoPlayTips;

  [SerializeField]
  private GameObject _changeColorEffect;

  private Material _material;
  private AutoPlayState _state;
  private float _stateChangedTime;
  /// <summary>
  /// Starts at -1 so that the SetLerpPercent(0) call in Awake differs from it and really writes 0
  /// to the material.
  /// </summary>
  private float _lerpPercent = -1f;
  private bool _isGuided;
  private GameTask _guideTask;

  public bool KeepAutoPlay { get; set; }

  private void Awake() {
    _material = Utils.GetSharedMaterial(GetComponent<MeshRenderer>());
    _autoPlayTips.SetActive(false);
    _changeColorEffect.SetActive(false);
    SetLerpPercent(0);
    _isGuided = GuideMgr.Instance.IsGuideFinish(GuideID.WheelAutoPlayGuide);
    if (!IsUnlocked) {
      // Disabling stops Update entirely; OnNewIsland re-enables the component once the island id
      // qualifies.
      enabled = false;
      EventCenter.AddListener("NewIsland", OnNewIsland);
    }
  }

  private void Update() {
    if (_state == AutoPlayState.AutoPlay) {
      // Any mouse or touch press while the camera is in Play ends auto-play; ChangeState ignores
      // this while KeepAutoPlay is set.
      if (Global.Camera != null && Global.Camera.Status == CameraStatus.Play && Input.GetMouseButtonDown(0)) {
        ChangeState(AutoPlayState.FingerUp);
      }
    } else {
      switch (_state) {
        case AutoPlayState.FingerUp:
          if (_lerpPercent != 0) {
            RestoreColor(Time.deltaTime);
          }
          break;
        case AutoPlayState.FingerDown:
          // An exact comparison is reliable because SetLerpPercent clamps to 0..1. Trace: press at
          // t=0, nothing rises until t=1, then it rises 0.5 per second, reaching 1 near t=3. The
          // next frame switches to AutoPlay.
          if (_lerpPercent == 1) {
            if (Time.time - _stateChangedTime > FingerDownSeconds) {
              ChangeState(AutoPlayState.AutoPlay);
            }
          } else {
            var elapsedSeconds = Time.time - _stateChangedTime;
            if (elapsedSeconds > FingerDownSeconds) {
              ChangeColor(Time.deltaTime);
            } else {
              RestoreColor(Time.deltaTime);
            }
          }
          break;
      }
    }

    // Polls roughly every 31 frames. The task is built once and reused, and it completes itself
    // after activating the guide.
    if (!_isGuided && Time.frameCount % 31 == 0) {
      if (GuideMgr.Instance.IsOptionalGuideingById(GuideID.WheelAutoPlayGuide)) {
        return;
      }
      if (_guideTask == null) {
        _guideTask = new GameTask(() => {
          GuideMgr.Instance.ActiveGuide(GuideID.WheelAutoPlayGuide);
          _guideTask.Complete();
        }, -11, ActiveGuidePredicate);
      }
      _guideTask.Invoke();
    }
  }

  private void OnDestroy() {
    EventCenter.RemoveListener("NewIsland", OnNewIsland);
  }

  /// <summary>
  /// Ignored during AutoPlay, so lifting the finger after auto-play starts does not stop it.
  /// </summary>
  public void NotifyFingerDown(bool value) {
    if (_state != AutoPlayState.AutoPlay) {
      ChangeState(value ? AutoPlayState.FingerDown : AutoPlayState.FingerUp);
    }
  }

  public void StopAutoPlay() {
    ChangeState(AutoPlayState.FingerUp);
  }

  public bool IsAutoPlay {
    get { return _state == AutoPlayState.AutoPlay; }
  }

  /// <summary>
  /// False only while a finger is held down and auto-play has not started yet.
  /// </summary>
  public bool ShowPlayEffect {
    get { return _state != AutoPlayState.FingerDown; }
  }

  private bool IsUnlocked {
    get { return Global.islandData.islandId >= UnlockIslandId; }
  }

  private void ChangeColor(float deltaTime) {
    if (_lerpPercent != 1) {
      SetLerpPercent(_lerpPercent + deltaTime / ChangeColorSeconds);
    }
  }

  private void RestoreColor(float deltaTime) {
    if (_lerpPercent != 0) {
      SetLerpPercent(_lerpPercent - deltaTime / RestoreColorSeconds);
    }
  }

  private void SetLerpPercent(float value) {
    value = Mathf.Clamp01(value);
    if (_lerpPercent != value) {
      _lerpPercent = value;
      // The shader receives twice the lerp value, so its range is 0..2.
      _material.SetFloat("_Percent", _lerpPercent * 2);
    }
  }

  private void ChangeState(AutoPlayState state) {
    // While KeepAutoPlay is true, AutoPlay cannot be left by any call, including StopAutoPlay.
    if (_state == AutoPlayState.AutoPlay && KeepAutoPlay) {
      return;
    }
    if (_state != state) {
      _state = state;
      _stateChangedTime = Time.time;
      // The tips are shown only in AutoPlay, so every transition refreshes them.
      _autoPlayTips.SetActive(IsAutoPlay);
      switch (state) {
        case AutoPlayState.FingerDown:
          _changeColorEffect.SetActive(true);
          break;
        case AutoPlayState.FingerUp:
          _changeColorEffect.SetActive(false);
          break;
        case AutoPlayState.AutoPlay:
          if (!_isGuided) {
            _isGuided = true;
            GuideMgr.Instance.ReportGuide(GuideID.WheelAutoPlayGuide);
          }
          break;
      }
    }
  }

  private enum AutoPlayState {
    FingerUp,
    FingerDown,
    AutoPlay,
  }

  private bool ActiveGuidePredicate() {
    return GameStateMgr.Instance.WheelButonEnabled && GameStateMgr.Instance.ContentEnabled;
  }

  private void OnNewIsland(object args) {
    enabled = IsUnlocked;
  }
}
