/*
 * Shows a mini map of a union competition arena. The player's own team marker follows its runtime
 * position events, and a fixed pool of other-ship markers is bound to the competition's team list.
 * OnOpen receives the competition model as its parameter, finds the player's team, and subscribes
 * to that team's runtime info and to arena changes. It also listens for the inner PrepareToExit
 * event so the panel closes when the competition is being left, and OnClose removes all of these
 * subscriptions again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionMiniMapPanel : UIWin
{
    #region UIif

    [SerializeField] private Button _closeBtn;
    [SerializeField] private RectTransform _myShipTran;
    [SerializeField] private UIUnionCompetitionMiniMapShip[] _otherShipTrans;

    #endregion

    /// <summary>
    /// Multiplier applied only to the player's own marker position; the other ship markers are
    /// positioned without it.
    /// </summary>
    private float _miniMapRatio = 1;

    private UnionCompetitionModel _competitionModel;
    private UnionCompetitionModelTeam _teamModel;
    private List<UnionCompetitionModelTeam> _teamList;

     protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // With no parameter the panel opens without a model and subscribes to nothing.
        if (openParams == null)
        {
            return;
        }

        _competitionModel = (UnionCompetitionModel) openParams;
        _teamModel = _competitionModel.GetMyTeam();
        if (_teamModel == null)
        {
            Debug.Log("[UIUnionCompetitionMiniMapPanel] OnOpen _teamModel is null");
            return;
        }

        // Removing before adding keeps a reopened panel from receiving each position event twice.
        _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
        _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent += OnRunTimeInfoChanged;
        _teamModel.RuntimeInfoModel.TriggerInfoChangedListener(OnRunTimeInfoChanged);

        _teamList = _competitionModel.TeamsList;

        _competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
        OnArenaInfoChanged();

        EventCenter.AddListener<object>(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
    }

    protected override void OnClose()
    {
        EventCenter.RemoveListener<object>(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
        if (_teamModel != null)
        {
            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
        }
        if (_competitionModel != null)
        {
            _competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
        }
    }

     private void OnPrepareToExit(object arg0)
    {
        Close();
    }




    private void OnRunTimeInfoChanged(long x, long y, long rotation, long speed)
    {
        // Raw coordinates are divided by 1048576 and made positive, so x = -2097152 with a ratio
        // of 1 puts the marker at 2 on the x axis, the same as +2097152.
        _myShipTran.anchoredPosition = new Vector2(Math.Abs((float) (x / 1048576.0) * _miniMapRatio),
            Math.Abs((float) (y / 1048576.0) * _miniMapRatio));
    }

    private void OnArenaInfoChanged()
    {
        _teamList = _competitionModel.TeamsList;
        // Teams and markers are paired by index up to the smaller of the two counts, so teams
        // beyond the marker pool get no marker.
        for (int i = 0; i < _teamList.Count && i < _otherShipTrans.Length; i++)
        {
            _otherShipTrans[i].gameObject.SetActive(true);
            _otherShipTrans[i].Init(_teamList[i]);
        }

        // Markers past the team count are unbound and hidden; when there are at least as many
        // teams as markers this loop does not run.
        for (int i = _teamList.Count; i < _otherShipTrans.Length; i++)
        {
            _otherShipTrans[i].UnInit();
            _otherShipTrans[i].gameObject.SetActive(false);
        }
    }

   

    private void OnClickCloseBtn()
    {
        if (_teamModel == null)
        {
            Debug.Log("[UIUnionCompetitionMiniMapPanel] OnOpen _teamModel is null");
        }
        else
        {
            _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
            _competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
        }

        Close(null);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
    }
}
