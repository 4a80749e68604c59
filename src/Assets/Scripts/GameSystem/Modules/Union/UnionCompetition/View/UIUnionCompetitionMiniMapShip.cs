/*
 * One mini-map marker for a team. Init binds it to a team model, moves its own RectTransform
 * whenever that team's runtime position changes, and labels it with the team name unless the team
 * belongs to the player's own union. UnInit drops the subscription so the same marker can be
 * rebound to another team.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionMiniMapShip : MonoBehaviour
{
    #region UIif

    [SerializeField] private Text _teamNameText;

    #endregion

    private RectTransform _rectTran;

    private UnionCompetitionModelTeam _teamModel;

     void Awake()
    {
        _rectTran = gameObject.GetComponent<RectTransform>();
        SetTeamNameText(string.Empty);
    }

    
    public void Init(UnionCompetitionModelTeam teamModel)
    {
        // Releasing any previous team first keeps a reused marker from tracking two teams at once.
        UnInit();
        _teamModel = teamModel;

        _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent += OnRunTimeInfoChanged;
        _teamModel.RuntimeInfoModel.TriggerInfoChangedListener(OnRunTimeInfoChanged);
        if (_teamModel.GetTeamId() != CSharpSingleton<UnionData>.Instance.MyData.UnionId)
        {
            SetTeamNameText(_teamModel.GetTeamBaseInfo().teamName);
        }
        else
        {
            SetTeamNameText(string.Empty);
        }
    }

    private void SetTeamNameText(string name)
    {
        if (_teamNameText != null)
        {
            _teamNameText.text = name;
        }
    }

    public void UnInit()
    {
        if (_teamModel == null)
        {
            return;
        }

        _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
        _teamModel = null;
    }

    private void OnRunTimeInfoChanged(long x, long y, long rotation, long speed)
    {
        if (_rectTran == null)
        {
            return;
        }

        // No map ratio is applied here, so a coordinate of 1048576 places the marker at 1 unit.
        _rectTran.anchoredPosition = new Vector2(Math.Abs((float) (x / 1048576.0)), Math.Abs((float) (y / 1048576.0)));
    }
}
