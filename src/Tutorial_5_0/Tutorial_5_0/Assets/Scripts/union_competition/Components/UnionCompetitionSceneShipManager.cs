/*
 * Keeps one pooled ship per competition team, keyed by team id, in step with
 * UnionCompetitionModel. Initialize must run first: it stores the models, places the ship root,
 * subscribes to the model's events and creates ships for the current teams. Each arena change
 * recycles the ships of departed teams, creates or refreshes the rest, finds the local team's ship
 * again and raises OnShipChangedEvent. A repeating check shows a poor-network tip while that ship
 * is synchronizing but not simulating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnionCompetitionSceneShipManager : MonoBehaviour {
	[SerializeField]
	private GameObject _objShipTemplate;
	[SerializeField]
	private GameObject _transShipInstanceRoot;
	private Dictionary<uint, UnionCompetitionSceneShip> _dicShips = new Dictionary<uint, UnionCompetitionSceneShip>();
	private UnionCompetitionModel _competitionModel;
	private ObjectPool _shipPool;
	private UnionCompetitionModelMap _mapModel;
	private UnionCompetitionSceneShip _myTeamShip;
	/// <summary>
	/// Starts at -1 so the first stalled check brings it to 0 and shows the tip; on reaching 2 it
	/// goes back to -1, so the tip shows on every third stalled check. It is not cleared when a
	/// stall ends.
	/// </summary>
	private int _poorNetworkTipsAccTime = -1;

	public event System.Action OnShipChangedEvent;
	public event System.Action OnReachFinishLineEvent;

	void Awake() {
		MapUtil.SetGameObjectActiveStateSafe(false, _objShipTemplate);
		_shipPool = new ObjectPool(_objShipTemplate, 15, false);
		// CheckSimulating runs every 3 seconds, starting 3 seconds after Awake; until a local team
		// ship exists, _myTeamShip is null and the check does nothing.
		InvokeRepeating("CheckSimulating", 3, 3);
	}

	public IEnumerator Initialize(UnionCompetitionModel competitionModel, UnionCompetitionModelMap mapModel, System.Action<bool> onInitializeResult) {
		_competitionModel = competitionModel;
		_mapModel = mapModel;
		// Shifts the root left by half of (TotalWidth - CellLength), scaled by 0.7692308; for
		// example, width 100 and cell 10 give x = -45 * 0.7692308, about -34.6.
		_transShipInstanceRoot.transform.localPosition = new Vector3((-_mapModel.TotalWidth + _mapModel.CellLength) * 0.5f * 0.7692308f, 0, 0);
		_competitionModel.OnArenaInfoChangedEvent += OnArenaInfoChanged;
		_competitionModel.OnReachFinishLineEvent += OnReachFinishLine;
		InitializeTeams(_competitionModel.TeamsList);
		onInitializeResult(true);
		yield break;
	}

	void OnReachFinishLine() {
		if (_myTeamShip != null) {
			_myTeamShip.PerformPosFollowImmediate();
		}
		if (OnReachFinishLineEvent != null) {
			OnReachFinishLineEvent();
		}
	}

	void OnArenaInfoChanged() {
		UnionCompetitionModelTeam myTeam = _competitionModel.GetMyTeam();
		// Ids of departed teams are collected first and removed afterwards, because removing from
		// _dicShips while enumerating it would throw.
		List<uint> SceneListIDs = new List<uint>();
		foreach (var item in _dicShips) {
			bool bExit = false;
			for (int index = 0; index < _competitionModel.TeamsList.Count; index++) {
				if (item.Key == _competitionModel.TeamsList[index].GetTeamId()) {
					bExit = true;
					break;
				}
			}
			if (!bExit) {
				SceneListIDs.Add(item.Key);
			}
		}
		for (int idx = 0; idx < SceneListIDs.Count; idx++) {
			uint uUID = SceneListIDs[idx];
			if (_dicShips.ContainsKey(uUID)) {
				_dicShips[uUID].SetTeamModel(null);
				_dicShips[uUID].Hide();
				_shipPool.Recycle(_dicShips[uUID].gameObject);
				_dicShips.Remove(uUID);
			}
		}
		for (int index = 0; index < _competitionModel.TeamsList.Count; index++) {
			UnionCompetitionModelTeam modelTeam = _competitionModel.TeamsList[index];
			if (!_dicShips.ContainsKey(modelTeam.GetTeamId())) {
				CreateOneTeam(modelTeam);
			} else {
				uint uTeamID = modelTeam.GetTeamId();
				_dicShips[uTeamID].SetTeamModel(modelTeam, myTeam == modelTeam);
				_dicShips[uTeamID].Show();
			}
		}
		// Runs after the removals and additions so that _myTeamShip never points at a ship that
		// was just recycled.
		FindMyTeam();
		if (OnShipChangedEvent != null) {
			OnShipChangedEvent();
		}
	}

	void FindMyTeam() {
		UnionCompetitionModelTeam myTeam = _competitionModel.GetMyTeam();
		_myTeamShip = myTeam != null && _dicShips.ContainsKey(myTeam.GetTeamId()) ? _dicShips[myTeam.GetTeamId()] : null;
	}

	public void InitializeTeams(List<UnionCompetitionModelTeam> teamList) {
		for (int index = 0; index < teamList.Count; index++) {
			CreateOneTeam(teamList[index]);
		}
		FindMyTeam();
	}

	public void CreateOneTeam(UnionCompetitionModelTeam teamModel) {
		GameObject objTank = _shipPool.Retrive();
		// When the pool yields no object, the team gets no ship and no dictionary entry.
		if (objTank) {
			objTank.name = "Ship#" + teamModel.GetTeamId().ToString();
			objTank.SetActive(true);
			UnionCompetitionSceneShip shipComponent = objTank.GetComponent<UnionCompetitionSceneShip>();
			// The key here comes from GetTeamBaseInfo().teamId, while the object name and the
			// lookups in OnArenaInfoChanged and FindMyTeam use GetTeamId().
			uint uTeamID = teamModel.GetTeamBaseInfo().teamId;
			_dicShips[uTeamID] = shipComponent;
			MapUtil.ResetParentAndTransformToRaw(shipComponent.gameObject, _transShipInstanceRoot.gameObject);
			shipComponent.SetTeamModel(teamModel, _competitionModel.GetMyTeam() == teamModel);
			shipComponent.Show();
		}
	}

	void CheckSimulating() {
		if (_myTeamShip != null && _myTeamShip.IsSynchronizing() && !_myTeamShip.IsSimulating()) {
			_poorNetworkTipsAccTime++;
			if (_poorNetworkTipsAccTime == 0) {
				TopTip.Show(Language.GetText("UnionCompetition.PoorNetwork"), 2);
			}
			if (_poorNetworkTipsAccTime == 2) {
				_poorNetworkTipsAccTime = -1;
			}
		}
	}

	/// <summary>
	/// Unsubscribes so that the model no longer calls into this destroyed component.
	/// </summary>
	void OnDestroy() {
		if (_shipPool != null) {
			_shipPool.Destroy();
			_shipPool = null;
		}
		if (_competitionModel != null) {
			_competitionModel.OnArenaInfoChangedEvent -= OnArenaInfoChanged;
			_competitionModel.OnReachFinishLineEvent -= OnReachFinishLine;
			_competitionModel = null;
		}
	}

	public UnionCompetitionSceneShip GetShipTeam(uint teamId) {
		return _dicShips.ContainsKey(teamId) ? _dicShips[teamId] : null;
	}

	/// <summary>
	/// The action runs inside the enumeration of _dicShips, so it must not add or remove ships.
	/// </summary>
	public void LoopMemberShipDo(System.Action<uint, UnionCompetitionSceneShip> action) {
		foreach (var item in _dicShips) {
			action(item.Key, item.Value);
		}
	}

	public void Reset() {
	}
}
