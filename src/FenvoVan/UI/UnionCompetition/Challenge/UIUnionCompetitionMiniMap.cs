/*
 * Runs the mini-map overlay for a union competition round. It places the player's ship marker and
 * scrolls the map to keep that marker in view, drives one marker per team in the competition's
 * team list, and shows the round name, a countdown, and exit and settlement buttons. Initialize
 * must run first: it stores the competition model, subscribes to its round-process, arena and
 * settlement events, binds the team model and then forces a first refresh. OnDestroy removes the
 * same handlers. Each change to the bound team's runtime info moves the marker, and each round
 * change restarts a 0.1-second repeating countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenvoVan.Hotfix.UnionCompetition;
using FenvoVan.UI.MapExpansing;
using DragonU3DSDK;

namespace FenvoVan.UI.UnionCompetition.Challenge
{
    public class UIUnionCompetitionMiniMap : MonoBehaviour
    {
        /// <summary>
        /// Compared against GetTimeRemainsBeforeNextState, which the countdown divides by 1000 to
        /// get seconds, so 60000 is the last minute.
        /// </summary>
        private const long RemainingTimeHightLightThreshold = 60000;

        [SerializeField]
        private Text _textRoundName = null;

        [SerializeField]
        private Button _btnExit = null;

        [SerializeField]
        private Button _openMiniMapBtn = null;
        
        [SerializeField]
        private Button _btnSettlement = null;

        [SerializeField]
        private RectTransform _myShipTran = null;

        [SerializeField]
        private UIUnionCompetitionMiniMapShip[] _otherShipTrans = null;
        
        [SerializeField]
        private RectTransform _miniMapTrans = null;
        
        [SerializeField]
        private RectTransform _miniMapViewPort = null;
        
        [SerializeField]
        private Text _textRemainingTimeInfo = null;
        
        [SerializeField]
        private Text _textRemainingTimeLabel = null;

        /// <summary>
        /// Map extent in map units, used to clamp scrolling so the viewport never shows past the
        /// map's edges.
        /// </summary>
        private float _miniMapHeight = 780f;
        private float _miniMapWide = 460f;
        /// <summary>
        /// Multiplier applied to decoded ship coordinates before they become the marker's anchored
        /// position.
        /// </summary>
        private float _miniMapRatio = 1f;

        private UnionCompetitionModelTeam _teamModel = null;
        private UnionCompetitionModel _competitionModel = null;
        private List<UnionCompetitionModelTeam> _teamList = null;

        /// <summary>
        /// Captured in Awake from the label's inspector colour, so the countdown can return to it
        /// after the red highlight.
        /// </summary>
        private Color _colorRemainingTimeNormal;
        private Color _colorRemainingTimeHighlight = new Color(0.9f, 0.1f, 0.1f, 1);
        
        /// <summary>
        /// Round type seen by the previous ResetRemainingTimeRefreshState; while it is still None,
        /// a not-started state with an end time is treated as the demo state.
        /// </summary>
        private pb.EnumUnionCompetitionRoundType _lastRoundType = pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone;

        private void Awake()
        {
            MapUtil.AddButtonClickListenerSafe(_btnSettlement, OnButtonSettlementClick);
            MapUtil.AddButtonClickListenerSafe(_btnExit, OnBtnExitClick);
            MapUtil.AddButtonClickListenerSafe(_openMiniMapBtn, OnBtnOpenMiniMapClick);
            
            // The settlement button starts hidden until RefreshSettlementButtonShowState finds
            // settlement data to show.
            MapUtil.SetGameObjectActiveStateSafe(false, _btnSettlement.gameObject);

            _colorRemainingTimeNormal = _textRemainingTimeInfo.color;
        }

        private void OnDestroy()
        {
            MapUtil.RemoveButtonClickListenerSafe(_btnSettlement, OnButtonSettlementClick);
            MapUtil.RemoveButtonClickListenerSafe(_btnExit, OnBtnExitClick);
            MapUtil.RemoveButtonClickListenerSafe(_openMiniMapBtn, OnBtnOpenMiniMapClick);
            
            // Detaches every handler added in Initialize and ResetTeamModel, so destroyed UI no
            // longer receives model events.
            if (_teamModel != null)
            {
                _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
                _teamModel = null;
            }

            if (_competitionModel != null)
            {
                _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent -= OnRoundProcessInfoChanged;
                _competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
                _competitionModel.OnSettlementPanelShowEvent -= OnSettlementPanelShow;
                _competitionModel = null;
            }
        }
        
        private void OnBtnOpenMiniMapClick()
        {
            EventCenter.Invoke(UnionCompetitionInnerEvents.WantShowMiniMapPanel, null);
        }
        
        /// <summary>
        /// Centres the viewport on the ship marker, clamped so the viewport stays inside the map.
        /// Example: viewport 200 wide, map 460: x is clamped to [100, 360], so a marker at x=30
        /// gives x=100 and the map's anchoredPosition.x becomes -100.
        /// </summary>
        private void SetMiniMapPosition()
        {
            float x, y;

            x = _myShipTran.localPosition.x;
            y = _myShipTran.localPosition.y;

            if (x < _miniMapViewPort.sizeDelta.x / 2f)
            {
                x = _miniMapViewPort.sizeDelta.x / 2f;
            }
            else if (x > _miniMapWide - _miniMapViewPort.sizeDelta.x / 2f)
            {
                x = _miniMapWide - _miniMapViewPort.sizeDelta.x / 2f;
            }

            if (y < _miniMapViewPort.sizeDelta.y / 2f)
            {
                y = _miniMapViewPort.sizeDelta.y / 2f;
            }
            else if (y > _miniMapHeight - _miniMapViewPort.sizeDelta.y / 2f)
            {
                y = _miniMapHeight - _miniMapViewPort.sizeDelta.y / 2f;
            }

            // Negating the clamped point shifts the map so that point sits at the viewport's
            // origin.
            _miniMapTrans.anchoredPosition = new Vector2(-x, -y);
        }

        private void OnButtonSettlementClick()
        {
            if (_competitionModel != null)
            {
                // Forwards the model and its last settlement data to whichever handler listens for
                // WantShowSettlement.
                EventCenter.Invoke(UnionCompetitionInnerEvents.WantShowSettlement, _competitionModel, _competitionModel.GetLastSettlementData(), false);
            }
        }
        
        private void OnBtnExitClick()
        {
            Debug.Log("UC:OnBtnExitClick");
            
            // Exit is not raised here; OnSureExitCallBack raises it only after the user confirms
            // the dialog.
            CoroutineProxy.Start(UIConfirmOption.Show(
                new ConfirmOptionParam(Language.GetText("UnionComeptition.exit.desc"), OnSureExitCallBack),
                null));
        }

        private void OnSureExitCallBack(bool isSure)
        {
            Debug.Log(string.Format("UC:OnSureExitCallBack(isSure={0})", isSure));
            
            if (isSure)
            {
                EventCenter.Invoke(UnionCompetitionInnerEvents.WantExit, null);
            }
        }
        
        /// <summary>
        /// Finishes in a single step without yielding. competitionModel must be non-null because it
        /// is dereferenced at once. The success callback fires before the arena markers are built,
        /// so those markers are filled in only after the caller has been told about success.
        /// </summary>
        public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelTeam teamModel, Action<bool> onInitializeResult)
        {
            _competitionModel = competitionModel;
            _teamList = competitionModel.TeamsList;

            // Subscribing before the first refreshes means any change raised during them still
            // reaches these handlers.
            _competitionModel.ProcessInfo.OnRoundProcessInfoChangedEvent += OnRoundProcessInfoChanged;
            _competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
            _competitionModel.OnSettlementPanelShowEvent += OnSettlementPanelShow;
            
            ResetTeamModel(teamModel);
            OnRoundProcessInfoChanged();
            RefreshCompetitionInfo();

            onInitializeResult(true);

            OnArenaInfoChanged();
            yield break;
        }

        /// <summary>
        /// Unbinds the previous team's handler before binding the new one, so a ship update never
        /// drives the marker twice. Passing null leaves the marker unbound.
        /// </summary>
        public void ResetTeamModel(UnionCompetitionModelTeam teamModel)
        {
            if (_teamModel != null)
            {
                _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent -= OnRunTimeInfoChanged;
                _teamModel = null;
            }
            _teamModel = teamModel;
            if (_teamModel != null)
            {
                _teamModel.RuntimeInfoModel.OnRunTimeInfoChangedEvent += OnRunTimeInfoChanged;
                _teamModel.RuntimeInfoModel.TriggerInfoChangedListener(OnRunTimeInfoChanged);
            }
        }

        private void OnSettlementPanelShow(object notify)
        {
            RefreshSettlementButtonShowState();
        }

        private void OnArenaInfoChanged()
        {
            _teamList = _competitionModel.TeamsList;
            // Binds one marker per team, up to the number of markers. Example: 3 teams and 5
            // markers bind markers 0 to 2 and hide 3 and 4; with more teams than markers, the
            // extra teams get no marker and the second loop does nothing.
            for (int i = 0; i < _teamList.Count && i < _otherShipTrans.Length; i++)
            {
                _otherShipTrans[i].gameObject.SetActive(true);
                _otherShipTrans[i].Init(_teamList[i]);
            }
            for (int i = _teamList.Count; i < _otherShipTrans.Length; i++)
            {
                _otherShipTrans[i].UnInit();
                _otherShipTrans[i].gameObject.SetActive(false);
            }
        }
        
        private void RefreshSettlementButtonShowState()
        {
            // Shown only when settlement data exists and either the round has finished or it is
            // running and the player's team has reached the finish line.
            MapUtil.SetGameObjectActiveStateSafe(
                _competitionModel != null && _competitionModel.HasSettlementData() && 
                (_competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish ||
                    (_competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning && _competitionModel.GetMyTeam().RuntimeInfoModel.ReachFinishLine()))
                , _btnSettlement.gameObject);
        }

        private void RefreshCompetitionInfo()
        {
            // The localisation key ends with the round-type enum's name, so each round type needs
            // its own text entry.
            MapUtil.SetTextSafe(_textRoundName,
                Language.GetText("UIUnionCompetition.RoundName." +
                _competitionModel.ProcessInfo.GetCompetitionRoundType().ToString()));
            RefreshSettlementButtonShowState();
        }

        private void OnRoundProcessInfoChanged()
        {
            RefreshCompetitionInfo();
            ResetRemainingTimeRefreshState();
        }
        
        private void ResetRemainingTimeRefreshState()
        {
            // Stops any earlier countdown so two repeating calls never write the same label.
            CancelInvoke(nameof(RefreshRunningRemainingTime));

            MapUtil.SetTextSafe(_textRemainingTimeInfo, string.Empty);
            MapUtil.SetTextSafe(_textRemainingTimeLabel, string.Empty);

            var scheduleType = _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType();
            var roundType = _competitionModel.ProcessInfo.GetCompetitionRoundType();

            //为UI上的app opening增加兼容
            bool isUIDemoState = scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted
                                 && _competitionModel.ProcessInfo.GetTimeEndAt() > 0
                                 && _lastRoundType == pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone;

            // A countdown runs in the demo state, while a round is running, or after a round of
            // known type has finished. In every other state both texts stay empty.
            if (isUIDemoState || scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning ||
                (scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish && roundType != pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone))
            {
                string label = string.Empty;

                if (scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning)
                {
                    label = Language.GetText("UnionCompetition.RemainingTimeLabel.UntilFinish");
                }
                else if (scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish)
                {
                    if (roundType == pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal)
                    {
                        label = Language.GetText("UnionCompetition.RemainingTimeLabel.Finish");
                    }
                    else
                    {
                        label = Language.GetText("UnionCompetition.RemainingTimeLabel.NextRoundStart");
                    }
                }
                else if (scheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted)
                {
                    label = Language.GetText("UnionCompetition.RemainingTimeLabel.BeforeStart");
                }

                MapUtil.SetTextSafe(_textRemainingTimeLabel, label);

                // The first tick comes after 0.1 s, so the time text stays blank until then.
                InvokeRepeating(nameof(RefreshRunningRemainingTime), 0.1f, 0.1f);
            }

            // Stored after the decision, so the demo check on the next reset compares against this
            // round rather than the current one.
            _lastRoundType = roundType;
        }

        private void RefreshRunningRemainingTime()
        {
            var time = _competitionModel.ProcessInfo.GetTimeRemainsBeforeNextState();
            var running = _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning;
            //正在运行的倒数最后(1分钟替换为红色)
            var timeSpan = new TimeSpan(0, 0, (int)Mathf.Max(0, time / 1000f));
            string str_remaining;
            if (timeSpan.TotalHours >= 1)
            {
                // TotalHours folds whole days into the hour field, and PadLeft only pads, so 100
                // hours shows as 100:00:00.
                var hiValue = (int)timeSpan.TotalHours;
                str_remaining = string.Format(@"{0}:{1}:{2}", hiValue.ToString().PadLeft(2, '0'),
                    timeSpan.Minutes.ToString().PadLeft(2, '0'),
                    timeSpan.Seconds.ToString().PadLeft(2, '0'));
            }
            else
            {
                str_remaining = string.Format(@"{0}:{1}", timeSpan.Minutes.ToString().PadLeft(2, '0'),
                    timeSpan.Seconds.ToString().PadLeft(2, '0'));
            }
            
            MapUtil.SetTextSafe(_textRemainingTimeInfo, str_remaining);

            if (_textRemainingTimeInfo != null)
            {
                // Red applies only while the round is running and less than a minute remains;
                // finished and not-started countdowns keep the normal colour.
                _textRemainingTimeInfo.color = running && time < RemainingTimeHightLightThreshold ?
                    _colorRemainingTimeHighlight :
                    _colorRemainingTimeNormal;
            }
        }

        private void OnRunTimeInfoChanged(long x, long y, long rotation, long speed)
        {
            // Dividing by 1048576 (2^20) turns the fixed-point coordinates into map units, and Abs
            // makes them non-negative. Example: x = -3145728 becomes 3.0. The map is then
            // re-centred on the new marker position.
            _myShipTran.anchoredPosition = new Vector2(Math.Abs((float)(x / 1048576d) * _miniMapRatio), Math.Abs((float)(y / 1048576d) * _miniMapRatio));
            SetMiniMapPosition();
        }

        /// <summary>
        /// Uses _competitionModel directly, so Initialize must have run before this is called.
        /// </summary>
        public void Reset()
        {
            OnRoundProcessInfoChanged();

            RefreshCompetitionInfo();
        }
    }
}
