/*
 * Drives a competition scene: Initialize awaits the map, ship manager, camera, buoy manager and
 * effect controller coroutines in that order, then subscribes to model, process-info and camera
 * events. Update advances the model each frame once Initialize has stored it. Before the model
 * performs a round process info, the pre-perform callback may start a cloud transition and return
 * 1300 instead of 0, and the after-perform callback hides that cloud. _lastRoundTypeForPreProcess
 * carries the last Running or Finish round type between these callbacks so that round changes can
 * be detected. OnDestroy removes the subscriptions that Initialize made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pb;

public class UnionCompetitionScene : MonoBehaviour {
    
    #region Fields

    [SerializeField]
    UnionCompetitionSceneMap _componentSceneMap = null;
    [SerializeField]
    UnionCompetitionSceneCamera _componentSceneCamera = null;
    [SerializeField]
    UnionCompetitionSceneShipManager _componentSceneShipManager = null;
    [SerializeField]
    UnionCompetitionSceneBouyManager _componentSceneBouyManager = null;
    [SerializeField]
    UnionCompetitionSceneEffectController _componentSceneEffectController = null;

    UnionCompetitionModel _unionCompetitionModel = null;

    /// <summary>
    /// Stays None until a Running or Finish schedule is seen, so the first StandBy after entering
    /// the scene never triggers the cloud.
    /// </summary>
    EnumUnionCompetitionRoundType _lastRoundTypeForPreProcess = EnumUnionCompetitionRoundType.CompetitionRoundTypeNone;

    UnionCompetitionModelProcessInfo _modelProcessInfo = null;

    /// <summary>
    /// Set only when the pre-perform callback starts the cloud, so the after-perform callback hides
    /// only a cloud it showed.
    /// </summary>
    bool _cloudShowing = false;

    UnionCompetitionModelTeam _lastTeam;

    #endregion
    
    #region Unity Callback

    void Awake() {
    }

    /// <summary>
    /// The model is null until Initialize assigns it, so nothing advances before then.
    /// </summary>
    void Update() {
        if (_unionCompetitionModel != null) {
            _unionCompetitionModel.Update();
        }
    }

    /// <summary>
    /// Camera events were subscribed only if the earlier initialization steps succeeded, but
    /// removing a handler that was never added is harmless for C# events.
    /// </summary>
    void OnDestroy() {
        if (_componentSceneCamera != null) {
            _componentSceneCamera.OnCameraAniPlayingStateChangedEvent -= OnCameraAniPlayingStateChanged;
            _componentSceneCamera.OnCameraResetEvent -= OnCameraReset;
        }
        if (_modelProcessInfo != null) {
            _modelProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
            _modelProcessInfo = null;
        }
        if (_unionCompetitionModel != null) {
            _unionCompetitionModel.RemovePrePerformProcessInfoCallback(OnPrePerformProcessInfo);
            _unionCompetitionModel.OnAfterPerformProcessInfoEvent -= OnAfterPerformProcessInfo;
            _unionCompetitionModel.OnCompetitionResetEvent -= OnCompetitionReset;
            _unionCompetitionModel.OnCompetitionForceResetEvent -= OnCompetitionForceReset;
            _unionCompetitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
        }
    }

    #endregion

    #region Public

    /// <summary>
    /// Results are ANDed into isInitSucc, so after the first false every later child step is
    /// skipped. The map step always runs. The model subscriptions, SetRenderCamera and the final
    /// callback run whatever the result, and onInitializeResult receives the combined value.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModel model, Action<bool> onInitializeResult) {
        _unionCompetitionModel = model;
        _lastTeam = model.GetMyTeam();
        var isInitSucc = true;
        yield return _componentSceneMap.Initialize(model.MapModel, (result) => {
            isInitSucc = isInitSucc && result;
        });
        if (isInitSucc) {
            yield return _componentSceneShipManager.Initialize(model, model.MapModel, (result) => {
                isInitSucc = isInitSucc && result;
            });
        }
        if (isInitSucc) {
            yield return _componentSceneCamera.Initialize(model, model.ProcessInfo, _componentSceneShipManager, (result) => {
                isInitSucc = isInitSucc && result;
            });
            _componentSceneCamera.OnCameraAniPlayingStateChangedEvent += OnCameraAniPlayingStateChanged;
            _componentSceneCamera.OnCameraResetEvent += OnCameraReset;
        }
        if (isInitSucc) {
            yield return _componentSceneBouyManager.Initialize(model, model.MapModel, (result) => {
                isInitSucc = isInitSucc && result;
            });
        }
        if (isInitSucc) {
            yield return _componentSceneEffectController.Initialize(model, _componentSceneShipManager, (result) => {
                isInitSucc = isInitSucc && result;
            });
        }
        _componentSceneMap.SetRenderCamera(_componentSceneCamera);
        _unionCompetitionModel.OnCompetitionResetEvent += OnCompetitionReset;
        _unionCompetitionModel.OnCompetitionForceResetEvent += OnCompetitionForceReset;
        _unionCompetitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        // Kept so OnDestroy can unsubscribe and ResetLastRoundTypeForStandBy can read the
        // schedule.
        _modelProcessInfo = model.ProcessInfo;
        model.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
        model.AddPrePerformProcessInfoCallback(OnPrePerformProcessInfo);
        model.OnAfterPerformProcessInfoEvent += OnAfterPerformProcessInfo;
        // Seeds the last round type from the current state, so entering during a Running round
        // still lets the next StandBy of another type show the cloud.
        ResetLastRoundTypeForStandBy();
        onInitializeResult(isInitSucc);
    }

    #endregion

    #region Private

    void OnArenaInfoChanged()
    {
        var myTeam = _unionCompetitionModel.GetMyTeam();
        if (_lastTeam != myTeam) {
            _lastTeam = myTeam;
        }
    }

    /// <summary>
    /// Example: type A is recorded while Running, and a StandBy info for type B arrives, which
    /// gives a delay. A NotStarted info after Final also gives a delay. A StandBy with the same
    /// type A, or any info while the recorded type is None, returns 0.
    /// </summary>
    long OnPrePerformProcessInfo(UnionCompetitionRoundProcessInfo obj) {
        var needDelay = (obj.roundScheduleType == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy 
            && _lastRoundTypeForPreProcess != EnumUnionCompetitionRoundType.CompetitionRoundTypeNone 
            && _lastRoundTypeForPreProcess != obj.roundType) 
            || (obj.roundScheduleType == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted
            && _lastRoundTypeForPreProcess == EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal);
        if (needDelay) {
            _cloudShowing = true;
            StartCoroutine(ShowCloudOnNewTurn());
            // This value goes back to the model through the callback registered in Initialize; 0
            // means no wait is requested.
            return 1300L;
        }
        return 0L;
    }

    /// <summary>
    /// Run as a coroutine so the pre-perform callback can return its value at once while the cloud
    /// animates.
    /// </summary>
    IEnumerator ShowCloudOnNewTurn() {
        yield return Global.Camera.Cloud.Show();
    }

    void OnAfterPerformProcessInfo(UnionCompetitionRoundProcessInfo obj) {
        if (_cloudShowing) {
            Global.Camera.Cloud.Hide();
            _cloudShowing = false;
        }
    }

    /// <summary>
    /// StandBy and NotStarted schedules leave the previous type in place, which is what lets the
    /// pre-perform check compare the old round with the new one.
    /// </summary>
    void ResetLastRoundTypeForStandBy() {
        if (_modelProcessInfo.GetCompetitionRoundScheduleType() == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish ||
            _modelProcessInfo.GetCompetitionRoundScheduleType() == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning) {
            _lastRoundTypeForPreProcess = _modelProcessInfo.GetCompetitionRoundType();
        }
    }

    void OnRoundProcessInfoChanged() {
        _componentSceneCamera.OnRoundProcessInfoChanged();
        ResetLastRoundTypeForStandBy();
    }

    void OnCompetitionReset() {
        Reset();
    }

    void OnCompetitionForceReset() {
        if (_componentSceneCamera != null) {
            _componentSceneCamera.OnCompetitionForceReset();
        }
    }

    void Reset() {
        _componentSceneMap.Reset();
        _componentSceneCamera.Reset();
        _componentSceneShipManager.Reset();
        _componentSceneBouyManager.Reset();
    }

    public void PerformCameraStateOnInit() {
        // The map's visibility check runs only while a round is Running, but the camera state is
        // applied in every case.
        if (_componentSceneMap != null && _modelProcessInfo != null && _modelProcessInfo.GetCompetitionRoundScheduleType() == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning) {
            _componentSceneMap.CheckObjectVisible();
        }
        _componentSceneCamera.PerformCameraStateOnInit();
    }

    void OnCameraReset() {
        _componentSceneMap.CheckObjectVisible();
    }

    /// <summary>
    /// The visibility check runs once when an animation starts (false to true). The map's own
    /// visibility checking stays disabled for as long as the animation plays and is re-enabled when
    /// it stops.
    /// </summary>
    void OnCameraAniPlayingStateChanged(bool lastPlayingState, bool cameraAniPlaying) {
        if (!lastPlayingState) {
            if (cameraAniPlaying) {
                _componentSceneMap.CheckObjectVisible();
            }
        }
        _componentSceneMap.SetVisibleCheckEnable(!cameraAniPlaying);
    }

    public UnionCompetitionSceneShipManager GetShipManager() {
        return _componentSceneShipManager;
    }

    public Camera GetRenderCamera() {
        return _componentSceneCamera.GetRenderCamera();
    }

    #endregion
}
