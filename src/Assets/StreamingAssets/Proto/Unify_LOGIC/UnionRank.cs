/*
 * Fetches two union leaderboards from the server, one ordered by star totals and one by
 * contribution, and keeps each list together with a summary entry for the player's own union.
 * RequestRankData sends both requests. On a zero result code, each response handler first rebuilds
 * its list and then fills the own-union entry, because that entry takes its score and rank from
 * the rebuilt list. Subscribers to the two events then receive the own-union entry and the live
 * list object held in this class. The current union id is always read from the UnionData singleton
 * rather than stored here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LitJson;
using UnityEngine;

public class UnionRank
{
    /// <summary>
    /// Own-union summary for the star board; the same instance is updated in place on every
    /// successful star response, so subscribers that keep it see later changes.
    /// </summary>
    private UnionInfoData _myUnionStarRank;
    private UnionInfoData _myUnionCtbRank;
    private List<UnionInfoData> _ctbUnionRankList;
    private List<UnionInfoData> _starUnionRankList;
    /// <summary>
    /// Star total of the player's union from the last star list. int.MaxValue means it was not
    /// found, and SetMyStarUnionInfo then keeps the value taken from the server's "mine" block.
    /// </summary>
    private int _rankStarNum;
    private int _rankCtbNum;
    /// <summary>
    /// Backing delegates for the two public events; each is null while it has no handlers, which is
    /// why the response handlers check it before invoking.
    /// </summary>
    private Action<UnionInfoData, List<UnionInfoData>> onStarRankListChangedEvent;
    private Action<UnionInfoData, List<UnionInfoData>> onCtbRankListChangedEvent;

    public UnionRank()
    {
        _myUnionStarRank = new UnionInfoData();
        _myUnionCtbRank = new UnionInfoData();
        _ctbUnionRankList = new List<UnionInfoData>();
        _starUnionRankList = new List<UnionInfoData>();
        _rankStarNum = int.MaxValue;
        _rankCtbNum = int.MaxValue;
    }

    /// <summary>
    /// Add and remove are synchronized on this instance so concurrent subscriptions do not
    /// overwrite each other's delegate combination.
    /// </summary>
    public event Action<UnionInfoData, List<UnionInfoData>> OnStarRankListChangedEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onStarRankListChangedEvent += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onStarRankListChangedEvent -= value;
        }
    }

    public event Action<UnionInfoData, List<UnionInfoData>> OnCtbRankListChangedEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            onCtbRankListChangedEvent += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            onCtbRankListChangedEvent -= value;
        }
    }

    /// <summary>
    /// Sends both leaderboard requests; each response updates only its own list and summary.
    /// </summary>
    public void RequestRankData()
    {
        RequestStarRankData();
        RequestCtbRankData();
    }

    private void RequestStarRankData()
    {
        WWWForm form = new WWWForm();
        form.AddField("history", CSharpSingleton<UnionData>.Instance.UnionId);
        // The loading indicator is kept active until this request coroutine finishes.
        Coroutine request = HTTP.Submit("family/starRank", form, new HTTPCallback(OnStarRankResponse), false);
        GameStateUtils.ActiveLoadingUntil(request);
    }

    private void RequestCtbRankData()
    {
        WWWForm form = new WWWForm();
        form.AddField("history", CSharpSingleton<UnionData>.Instance.UnionId);
        Coroutine request = HTTP.Submit("family/ctbRank", form, new HTTPCallback(OnCtbRankResponse), false);
        GameStateUtils.ActiveLoadingUntil(request);
    }

    /// <summary>
    /// Returns the 1-based position of the current union in the chosen list, or defaultRank if it
    /// is absent. For example, a match at index 4 gives 5. The result is list order, not the
    /// entries' own Rank field.
    /// </summary>
    public int GetRank(bool isCTB, int defaultRank)
    {
        int rank = defaultRank;
        if (isCTB)
        {
            for (int i = 0; i < _ctbUnionRankList.Count; i++)
            {
                if (_ctbUnionRankList[i].UnionId == CSharpSingleton<UnionData>.Instance.UnionId)
                {
                    rank = i + 1;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _starUnionRankList.Count; i++)
            {
                if (_starUnionRankList[i].UnionId == CSharpSingleton<UnionData>.Instance.UnionId)
                {
                    rank = i + 1;
                    break;
                }
            }
        }
        return rank;
    }

    /// <summary>
    /// Removes every entry with the given id from both lists, walking from the end so that removals
    /// do not shift indices that are still to be visited.
    /// </summary>
    public void RemoveRankList(int UnionId)
    {
        int count = 0;
        if (_starUnionRankList != null)
        {
            count = _starUnionRankList.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                UnionInfoData info = _starUnionRankList[i];
                if (info.UnionId == UnionId)
                {
                    _starUnionRankList.Remove(info);
                }
            }
        }
        if (_ctbUnionRankList == null)
        {
            return;
        }
        count = _ctbUnionRankList.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            UnionInfoData info = _ctbUnionRankList[i];
            if (info.UnionId == UnionId)
            {
                _ctbUnionRankList.Remove(info);
            }
        }
    }

    /// <summary>
    /// Call only after SetStarUnionRankList, since it reads _rankStarNum and the rebuilt list.
    /// Server "mine" data is applied first, then the local id, level and name override it. The star
    /// total is replaced only when the list contained the union. If Rank is still -1, it falls back
    /// to the list position, or to 1000 when the union is not in the list.
    /// </summary>
    private void SetMyStarUnionInfo(JsonData json)
    {
        JsonData mine = JsonUtils.GetJson(json, "mine");
        _myUnionStarRank.SetUnionInfo(mine);
        _myUnionStarRank.SetUnionId(CSharpSingleton<UnionData>.Instance.UnionId);
        _myUnionStarRank.SetLevel(CSharpSingleton<UnionData>.Instance.MyData.Level);
        if (_rankStarNum != int.MaxValue)
        {
            _myUnionStarRank.SetStar(_rankStarNum);
        }
        _myUnionStarRank.SetName(CSharpSingleton<UnionData>.Instance.MyData.Name);
        if (_myUnionStarRank.Rank == -1)
        {
            _myUnionStarRank.SetRank(GetRank(false, 1000));
        }
        // Every matching entry writes its Rank into MyData, so with duplicates the last match
        // wins.
        for (int i = 0; i < _starUnionRankList.Count; i++)
        {
            if (_starUnionRankList[i].UnionId == CSharpSingleton<UnionData>.Instance.UnionId)
            {
                CSharpSingleton<UnionData>.Instance.MyData.SetRank(_starUnionRankList[i].Rank);
            }
        }
    }

    /// <summary>
    /// Contribution counterpart of SetMyStarUnionInfo. Here the local name is used only while Rank
    /// is -1, and Rank is always overwritten by the list position, or 1000 when absent.
    /// </summary>
    private void SetMyCtbUnionInfo(JsonData json)
    {
        JsonData mine = JsonUtils.GetJson(json, "mine");
        _myUnionCtbRank.SetUnionInfo(mine);
        _myUnionCtbRank.SetUnionId(CSharpSingleton<UnionData>.Instance.UnionId);
        _myUnionCtbRank.SetLevel(CSharpSingleton<UnionData>.Instance.MyData.Level);
        if (_rankCtbNum != int.MaxValue)
        {
            _myUnionCtbRank.SetCTb(_rankCtbNum);
        }
        if (_myUnionCtbRank.Rank == -1)
        {
            _myUnionCtbRank.SetName(CSharpSingleton<UnionData>.Instance.MyData.Name);
        }
        _myUnionCtbRank.SetRank(GetRank(true, 1000));
    }

    /// <summary>
    /// Rebuilds the contribution list from the response's "list" array. _rankCtbNum takes the
    /// contribution of the last entry whose id matches the current union.
    /// </summary>
    private void SetCtbUnionRankList(JsonData json)
    {
        JsonData[] list = JsonUtils.GetArray(json, "list");
        _ctbUnionRankList.Clear();
        bool found = false;
        for (int i = 0; i < list.Length; i++)
        {
            UnionInfoData info = new UnionInfoData();
            info.InitDataICtb(list[i]);
            _ctbUnionRankList.Add(info);
            if (info.UnionId == CSharpSingleton<UnionData>.Instance.UnionId)
            {
                found = true;
                _rankCtbNum = info.Contribution;
            }
        }
        // Players without a union get the server list unchanged.
        if (!CSharpSingleton<UnionManager>.Instance.IsHaveUnion)
        {
            return;
        }
        // When the own union is missing and there is room below 300 entries, the MyData object
        // itself is appended at the end, not sorted in. For example, with 120 entries the own
        // union becomes entry 121, and GetRank(true, …) returns 121.
        if (!found && _ctbUnionRankList.Count < 300)
        {
            _ctbUnionRankList.Add(CSharpSingleton<UnionData>.Instance.MyData);
            _rankCtbNum = CSharpSingleton<UnionData>.Instance.MyData.Contribution;
        }
    }

    /// <summary>
    /// Star counterpart of the contribution parser. It resets _rankStarNum before parsing and takes
    /// only the first matching entry's star total.
    /// </summary>
    private void SetStarUnionRankList(JsonData json)
    {
        JsonData[] list = JsonUtils.GetArray(json, "list");
        _starUnionRankList.Clear();
        _rankStarNum = int.MaxValue;
        bool found = false;
        for (int i = 0; i < list.Length; i++)
        {
            UnionInfoData info = new UnionInfoData();
            info.InitDataICtb(list[i]);
            _starUnionRankList.Add(info);
            if (info.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && !found)
            {
                found = true;
                _rankStarNum = info.TotalStars;
            }
        }
        if (!CSharpSingleton<UnionManager>.Instance.IsHaveUnion)
        {
            return;
        }
        // The same 300-entry rule applies; the appended MyData is then placed by the sort below.
        if (!found && _starUnionRankList.Count < 300)
        {
            _starUnionRankList.Add(CSharpSingleton<UnionData>.Instance.MyData);
            _rankStarNum = CSharpSingleton<UnionData>.Instance.MyData.TotalStars;
        }
        if (_starUnionRankList.Count != 0)
        {
            // List.Sort is not stable, so unions with equal star totals may change relative order
            // between responses.
            _starUnionRankList.Sort(new Comparison<UnionInfoData>(SortUnionStar));
        }
    }

    /// <summary>
    /// Comparison that orders by star total, highest first. Returning -1 when data1 has more stars
    /// puts 50 before 30; equal totals return 0.
    /// </summary>
    private int SortUnionStar(UnionInfoData data1, UnionInfoData data2)
    {
        if (data1.TotalStars > data2.TotalStars)
        {
            return -1;
        }
        if (data1.TotalStars < data2.TotalStars)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A result code of 0 means success. The list is rebuilt before the summary, which depends on
    /// it. Any other code goes to generic error handling, and the cached data and events are left
    /// untouched.
    /// </summary>
    private void OnStarRankResponse(JsonData json, object protoData)
    {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            SetStarUnionRankList(json);
            SetMyStarUnionInfo(json);
            if (onStarRankListChangedEvent != null)
            {
                onStarRankListChangedEvent(_myUnionStarRank, _starUnionRankList);
            }
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest", new object[0]);
        }
    }

    /// <summary>
    /// Same flow as the star handler, for the contribution board.
    /// </summary>
    private void OnCtbRankResponse(JsonData json, object protoData)
    {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            SetCtbUnionRankList(json);
            SetMyCtbUnionInfo(json);
            if (onCtbRankListChangedEvent != null)
            {
                onCtbRankListChangedEvent(_myUnionCtbRank, _ctbUnionRankList);
            }
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest", new object[0]);
        }
    }
}
