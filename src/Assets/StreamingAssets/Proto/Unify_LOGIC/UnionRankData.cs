/*
 * Stores the two union leaderboards without making requests or raising events: callers pass in a
 * server response and get back the rebuilt list. Each parser reads the "list" array, records the
 * own union's score, and appends MyData when the union is missing and there is room. It then sorts
 * with comparisons taken from UnionManager's UUtils. RankStarNum and RankCtbNum expose the
 * recorded scores, which start at int.MaxValue.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class UnionRankData
{
    private List<UnionInfoData> _ctbUnionRankList;
    private List<UnionInfoData> _starUnionRankList;
    private int _rankStarNum;
    private int _rankCtbNum;

    public UnionRankData()
    {
        _ctbUnionRankList = new List<UnionInfoData>();
        _starUnionRankList = new List<UnionInfoData>();
        _rankStarNum = 2147483647;
        _rankCtbNum = 2147483647;
    }

    /// <summary>
    /// int.MaxValue here means the last star parse found no server entry for the current union;
    /// appending MyData does not change it.
    /// </summary>
    public int RankStarNum
    {
        get
        {
            return _rankStarNum;
        }
    }

    public int RankCtbNum
    {
        get
        {
            return _rankCtbNum;
        }
    }

    /// <summary>
    /// 1-based position of the current union in the chosen list, or defaultRank when absent; a
    /// third entry gives 3.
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
    /// Deletes matching ids from both lists, iterating backwards so removals do not skip entries.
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
    /// Returns the internal list itself, so a later parse or RemoveRankList changes the list the
    /// caller holds.
    /// </summary>
    public List<UnionInfoData> SetCtbUnionRankList(JsonData json)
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
        if (!CSharpSingleton<UnionManager>.Instance.IsHaveUnion)
        {
            return _ctbUnionRankList;
        }
        // Unlike UnionRank, the appended MyData does not update _rankCtbNum, and the list is
        // sorted by SortUnionContri afterwards.
        if (!found && _ctbUnionRankList.Count < 300)
        {
            _ctbUnionRankList.Add(CSharpSingleton<UnionData>.Instance.MyData);
        }
        if (_ctbUnionRankList.Count != 0)
        {
            _ctbUnionRankList.Sort(new Comparison<UnionInfoData>(CSharpSingleton<UnionManager>.Instance.UUtils.SortUnionContri));
        }
        return _ctbUnionRankList;
    }

    /// <summary>
    /// Resets _rankStarNum before parsing and keeps the star total of the first matching entry
    /// only.
    /// </summary>
    public List<UnionInfoData> SetStarUnionRankList(JsonData json)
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
            return _starUnionRankList;
        }
        // When MyData is appended here, RankStarNum stays int.MaxValue for this parse.
        if (!found && _starUnionRankList.Count < 300)
        {
            _starUnionRankList.Add(CSharpSingleton<UnionData>.Instance.MyData);
        }
        if (_starUnionRankList.Count != 0)
        {
            _starUnionRankList.Sort(new Comparison<UnionInfoData>(CSharpSingleton<UnionManager>.Instance.UUtils.SortUnionStar));
        }
        return _starUnionRankList;
    }
}
