/*
 * Shows one team's crew split into left and right ship sides, along with the captain's name, the
 * team's live ranking and its speed. Initialize subscribes to the competition model's ranking and
 * finish-line events, then binds the team through ResetTeamModel. ResetTeamModel moves the member,
 * captain and speed subscriptions to the new team and refreshes everything at once. Ranking and
 * speed text appear only in certain round schedule states and are blanked otherwise. The
 * switch-side button only raises an inner event.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using pb;
using System;
using System.Collections.Generic;
using pbcmd;

public class UIUnionCompetitionMemberLayoutPanel : MonoBehaviour
{
	[SerializeField]
	private UIUnionCompetitionMemberLayoutPanelSide _componentLeftSide;

	[SerializeField]
	private UIUnionCompetitionMemberLayoutPanelSide _componentRightSide;

	[SerializeField]
	private EllipsisOnOverflowText _textCaptainName;

	[SerializeField]
	private Button _btnSwitchSide;

	[SerializeField]
	private Text _textRuntimeRanking;

	[SerializeField]
	private Text _textRuntimeSpeed;

	private UnionCompetitionModelTeam _teamModel;
	private UnionCompetitionModel _competitionModel;

	void Awake() {
		MapUtil.SetTextSafe (_textRuntimeRanking, string.Empty);
		MapUtil.SetTextSafe (_textRuntimeSpeed, string.Empty);
		MapUtil.AddButtonClickListenerSafe (_btnSwitchSide, OnBtnSwitchSideClick);
	}

	void OnDestroy() {
		MapUtil.RemoveButtonClickListenerSafe (_btnSwitchSide, OnBtnSwitchSideClick);
		if (_teamModel != null) {
			_teamModel.OnTeamMemberChangedEvent -= OnTeamMemberChanged;
			_teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
			_teamModel.RuntimeInfoModel.OnSpeedChangedEvent -= OnSpeedChanged;
		}
		if (_competitionModel != null) {
			_competitionModel.OnRuntimeRankingChangedEvent -= OnRuntimeRankingChanged;
			_competitionModel.OnReachFinishLineEvent -= OnReachFinishLine;
			_competitionModel = null;
		}
	}

	void OnBtnSwitchSideClick() {
		EventCenter.Invoke (UnionCompetitionInnerEvents.MemberWantSwitchSide, null);
	}

	/// <summary>
	/// Runs to completion on its first step and always reports success. The ranking is filled right
	/// away only if the round is already running.
	/// </summary>
	public IEnumerator Initialize (UnionCompetitionModel competitionModel, UnionCompetitionModelTeam teamModel, Action<bool> onInitializeResult)
	{
		this._competitionModel = competitionModel;
		this._competitionModel.OnRuntimeRankingChangedEvent += OnRuntimeRankingChanged;
		this._competitionModel.OnReachFinishLineEvent += OnReachFinishLine;
		if (this._competitionModel.ProcessInfo.GetCompetitionRoundScheduleType () == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning) {
			this.OnRuntimeRankingChanged ();
		}
		ResetTeamModel (teamModel);
		onInitializeResult (true);
		yield break;
	}

	void OnReachFinishLine ()
	{
		MapUtil.SetTextSafe (_textRuntimeRanking, string.Empty);
	}

	/// <summary>
	/// Speed is shown while the round is running or finished, provided a team is bound.
	/// </summary>
	bool ShouldShowRuntimeInfo() {
		return _teamModel != null && (
			_competitionModel.ProcessInfo.GetCompetitionRoundScheduleType () == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning ||
			_competitionModel.ProcessInfo.GetCompetitionRoundScheduleType () == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish
		);
	}

	void OnRuntimeRankingChanged()
	{
		// A rank is shown only when all of these hold: a team is bound, the round is running, the
		// elapsed value for the current state exceeds 3000, and neither this team nor the local
		// player has reached the finish line. Otherwise the text is cleared.
		if (_teamModel != null && _competitionModel.ProcessInfo.GetCompetitionRoundScheduleType () == EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning && _competitionModel.ProcessInfo.GetTimeRemainsElapsedCurrentState() > 3000L && !_teamModel.RuntimeInfoModel.ReachFinishLine() && !_competitionModel.IsMeReachFinishLineWhenRuntimeRanking) {
			uint myTeamId = _teamModel.GetTeamId ();
			List<uint> list = _competitionModel.GetRuntimeRankingList();
			// The list index is zero-based. For the list [7, 3, 9] and team id 3, the index is 1
			// and the text shows rank 2. An id missing from the list gives -1, which clears the
			// text.
			int myTeamUIRanking = list.IndexOf(myTeamId);
			if (myTeamUIRanking >= 0)
			{
				MapUtil.SetTextSafe (_textRuntimeRanking, Language.GetText("UnionCompetition.TextCurrentRankingPrefix") + (myTeamUIRanking+1).ToString());
			}
			else
			{
				MapUtil.SetTextSafe (_textRuntimeRanking, string.Empty);
			}
		} else {
			MapUtil.SetTextSafe (_textRuntimeRanking, string.Empty);
		}
	}

	void OnSpeedChanged(long speed)
	{
		if (ShouldShowRuntimeInfo()) {
			// Shown as a percentage of SpeedMax with one decimal; a speed of half SpeedMax
			// displays 50.0.
			MapUtil.SetTextSafe (_textRuntimeSpeed, Language.GetText("UnionCompetition.TextCurrentSpeedPrefix") + (((double)speed/UnionCompetitionFrameConst.SpeedMax) * 100).ToString ("0.0"));
		} else {
			MapUtil.SetTextSafe (_textRuntimeSpeed, string.Empty);
		}
	}

	/// <summary>
	/// Unsubscribes the previous team before subscribing the new one. It then refreshes the sides,
	/// the captain and the speed immediately, with speed going through TriggerSpeedChangedListener.
	/// A null team leaves the old text in place.
	/// </summary>
	public void ResetTeamModel(UnionCompetitionModelTeam teamModel) {
		if (_teamModel != null) {
			_teamModel.OnTeamMemberChangedEvent -= OnTeamMemberChanged;
			_teamModel.OnCaptainChangedEvent -= OnCaptainChanged;
			_teamModel.RuntimeInfoModel.OnSpeedChangedEvent -= OnSpeedChanged;
		}
		_teamModel = teamModel;
		if (_teamModel != null) {
			_teamModel.OnTeamMemberChangedEvent += OnTeamMemberChanged;
			_teamModel.OnCaptainChangedEvent += OnCaptainChanged;
			_teamModel.RuntimeInfoModel.OnSpeedChangedEvent += OnSpeedChanged;
			RefreshUI ();
            OnCaptainChanged();
            _teamModel.RuntimeInfoModel.TriggerSpeedChangedListener(OnSpeedChanged);
		}
	}

	private void RefreshUI() {
		this._componentLeftSide.RefreshData (_teamModel.FilterSpecSideMembers (EnumUnionCompetitionShipSide.ShipSideLeft));
		this._componentRightSide.RefreshData (_teamModel.FilterSpecSideMembers (EnumUnionCompetitionShipSide.ShipSideRight));
	}

	void OnTeamMemberChanged() {
		RefreshUI ();
	}

	void OnCaptainChanged()
	{
		MapUtil.SetTextSafe (_textCaptainName, _teamModel.CaptainModel.GetCaptainName ());
		// The switch-side button is hidden when the local user is captain.
		MapUtil.SetGameObjectActiveStateSafe (!UnionCompetitionUtil.IsMeCaptain(_teamModel), _btnSwitchSide.gameObject);
	}

	public void Reset()
	{
		_componentLeftSide.Reset ();
		_componentRightSide.Reset ();
	}
}
