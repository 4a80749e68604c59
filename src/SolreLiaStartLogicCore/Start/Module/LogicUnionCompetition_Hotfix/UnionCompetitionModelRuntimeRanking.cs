/*
 * Ranks teams by how far each still has to travel, on a background thread that wakes every 1.5
 * seconds. Callers pass in team snapshots with CopyTeamRuntime and read the result with
 * DumpRankingList, which returns team ids ordered by remaining path length, shortest first. Each
 * pass asks the map for the path length from a team's current grid cell; teams at the finish line
 * get length 0. Initialize must run before Start, because Initialize creates the thread. Destroy
 * ends the loop at its next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using pb;

public class UnionCompetitionModelRuntimeRanking
{
	private UnionCompetitionModelMap _modelMap;
	private Thread _threadPathFinder;
	/// <summary>
	/// Volatile because Destroy sets it on one thread while the ranking thread reads it.
	/// </summary>
	private volatile bool _destroyed;

	/// <summary>
	/// Team id to path length, rebuilt on every pass and used only by the ranking thread.
	/// </summary>
	private Dictionary<uint, long> _dicPathCache;
	/// <summary>
	/// Published ranking; it also serves as the lock that readers share with the ranking thread.
	/// </summary>
	private List<uint> _sortedList;
	private bool _isMeReachFinishLine;

	private bool _ranking;
	public bool Ranking
	{
		get { return _ranking; }
		set { _ranking = value; }
	}

	private List<UnionCompetitionModelTeam> _teamsList;
	public UnionCompetitionModelRuntimeRanking()
	{
		_dicPathCache = new Dictionary<uint, long>();
		_sortedList = new List<uint>();
		_teamsList = new List<UnionCompetitionModelTeam>();
	}

	private bool _enabled = true;
	public bool Enabled
	{
		get { return _enabled; }
		set { _enabled = value; }
	}

	public IEnumerator Initialize(UnionCompetitionModelMap modelMap, Action<bool> onInitializeResult)
	{
		_modelMap = modelMap;
		// The thread is created here but not started, so Start fails with a null reference if
		// Initialize has not run first.
		_threadPathFinder = new Thread(DoRuntimeRanking) { IsBackground = true };

		onInitializeResult(true);
		yield break;
	}

	public void Start()
	{
		_threadPathFinder.Start();
	}

	private UnionCompetitionModelTeam _myTeam;
	private uint _myTeamId;

	public void CopyTeamRuntime(List<UnionCompetitionModelTeam> TeamsList, UnionCompetitionModelTeam myTeam)
	{
		// The ranking thread holds this same lock for the whole pass, so the team list is never
		// swapped partway through a pass.
		lock (_teamsList)
		{
			_myTeam = myTeam;
			// An id of 0 means there is no own team, so the finish-line flag is never set.
			_myTeamId = (uint)(_myTeam != null ? _myTeam.GetTeamId() : 0);
			_teamsList.Clear();

			if (TeamsList != null)
				_teamsList.AddRange(TeamsList);
		}
	}

	public void DumpRankingList(List<uint> _resultList, out bool isMeReachFinishLine)
	{
		lock (_sortedList)
		{
			// The flag and the list are copied under one lock, so they always come from the same
			// pass.
			isMeReachFinishLine = _isMeReachFinishLine;
			_resultList.Clear();
			_resultList.AddRange(_sortedList);
		}
	}

	public void ClearRankingList()
	{
		lock (_sortedList)
		{
			_isMeReachFinishLine = false;
			_sortedList.Clear();
		}
	}

	private void DoRuntimeRanking()
	{
		while (!_destroyed)
		{
			// The sleep comes before the work, so the first ranking appears about 1.5 seconds
			// after Start.
			Thread.Sleep(1500);

			// While disabled, the loop keeps running but leaves the last published list unchanged.
			if (Enabled == false)
				continue;

			Ranking = true;

			_dicPathCache.Clear();

			lock (_teamsList)
			{
				for (int i = 0; i < _teamsList.Count; i++)
				{
					if (_teamsList[i].RuntimeInfoModel.ReachFinishLine())
					{
						_dicPathCache[_teamsList[i].GetTeamId()] = 0;

						// Once set, the flag stays true until ClearRankingList resets it.
						if (_myTeamId != 0 && _teamsList[i].GetTeamId() == _myTeamId)
						{
							_isMeReachFinishLine = true;
						}
					}
					else
					{
						long currentPosX;
						long currentPosY;
						_teamsList[i].RuntimeInfoModel.GetCurrentPos(out currentPosX, out currentPosY);

						uint gridIndexX;
						uint gridIndexY;
						_modelMap.TryGetGridIndexByLongValue(currentPosX, currentPosY, out gridIndexX, out gridIndexY);

						_dicPathCache[_teamsList[i].GetTeamId()] = _modelMap.FindPathLength(gridIndexX, gridIndexY);

						// Each unfinished team adds 100 ms while the lock is held, so with 4 such
						// teams CopyTeamRuntime may wait about 400 ms.
						Thread.Sleep(100);
					}
				}
			}

			lock (_sortedList)
			{
				_sortedList.Clear();
				_sortedList.AddRange(_dicPathCache.Keys);
				// Sorts in ascending order, so lengths 0, 12 and 30 rank the finished team first;
				// a repeated team id takes only one dictionary slot.
				_sortedList.Sort((item1, item2) => (int)(_dicPathCache[item1] - _dicPathCache[item2]));
			}

			Ranking = false;
		}
	}

	public void Destroy()
	{
		if (_threadPathFinder != null)
		{
			Enabled = false;
			// The loop stops after its current sleep or pass, and the thread is not joined.
			_destroyed = true;
			_threadPathFinder = null;
		}
	}
}
