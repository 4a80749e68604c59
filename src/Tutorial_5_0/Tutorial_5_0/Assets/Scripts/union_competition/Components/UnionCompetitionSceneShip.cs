/*
 * Shows one team's ship on the competition scene. It listens to the team's runtime info, turns
 * each fixed-point position and rotation report into a target pose, and eases toward that pose
 * every frame. Setting a team unhooks the old one, hooks the new one and snaps to the target.
 * OnDestroy unhooks by setting no team.
 */
using UnityEngine;

public class UnionCompetitionSceneShip : MonoBehaviour
{
    private const double FixedPointScale = 1048576.0;
    private const float SceneScale = 1.3f;
    private const float FollowSpeed = 8f;
    private const float SimulateTimeout = 2f;

    private UnionCompetitionModelTeam _teamModel;
    private bool _isMyTeam;
    private Vector3 _targetPos;
    private Quaternion _targetRot = Quaternion.identity;
    private float _lastInfoTime = float.MinValue;

    public void SetTeamModel(UnionCompetitionModelTeam teamModel, bool isMyTeam = false)
    {
        if (_teamModel != null)
        {
            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
        }
        _teamModel = teamModel;
        _isMyTeam = isMyTeam;
        if (_teamModel != null)
        {
            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent += OnRunTimeInfoChanged;
            _teamModel.RuntimeInfoModel.TriggerInfoChangedListener(OnRunTimeInfoChanged);
            PerformPosFollowImmediate();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsMyTeam()
    {
        return _isMyTeam;
    }

    public string GetTeamName()
    {
        return _teamModel != null ? _teamModel.GetTeamBaseInfo().teamName : string.Empty;
    }

    public bool IsSynchronizing()
    {
        return _teamModel != null && _teamModel.RuntimeInfoModel.IsSynchronizing();
    }

    public bool IsSimulating()
    {
        // True for 2 seconds after the last report; the float.MinValue start keeps it false before
        // any report.
        return Time.time - _lastInfoTime < SimulateTimeout;
    }

    public void PerformPosFollowImmediate()
    {
        transform.localPosition = _targetPos;
        transform.localRotation = _targetRot;
    }

    private void OnRunTimeInfoChanged(long x, long y, long rotation, long speed)
    {
        // Positions are fixed point with 2^20 per unit, then divided by 1.3: x 2621440 is 2.5
        // units, about 1.923 in the scene. Rotation is taken as degrees around y.
        _targetPos = new Vector3((float)(x / FixedPointScale), 0f, (float)(y / FixedPointScale)) / SceneScale;
        _targetRot = Quaternion.Euler(0f, rotation, 0f);
        _lastInfoTime = Time.time;
    }

    private void Update()
    {
        // Covers a share of the remaining distance each frame, 8 times deltaTime capped at 1,
        // which is about 13% per frame at 60 fps.
        float t = Mathf.Clamp01(FollowSpeed * Time.deltaTime);
        transform.localPosition = Vector3.Lerp(transform.localPosition, _targetPos, t);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, _targetRot, t);
    }

    private void OnDestroy()
    {
        SetTeamModel(null);
    }
}
