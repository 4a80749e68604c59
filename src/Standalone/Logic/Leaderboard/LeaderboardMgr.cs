/*
 * Caches leaderboard data for three star tabs (global, local, friend) and two union tabs. Each tab
 * keeps a stale flag, an in-flight flag, a list and the player's own rank. RequestStarData and the
 * RequestUnionData coroutine fetch a tab only when it is stale and not already loading, then clear
 * both flags and call back with the clamped tab index. Readers pick a store with firstTab 0 for
 * stars and any other value for unions, and every tab index is clamped into range. UpdateSelfStars
 * reorders the cached star lists locally when the player's star count changes, with no request.
 */
using DragonDefence.LeaderboardItem;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LeaderboardMgr : MonoBehaviour
{
    /// <summary>
    /// Default SelfRank when none is known, and the fallback when a response lacks one.
    /// </summary>
    public const int MaxRank = 1000;

    /// <summary>
    /// Star count last applied by UpdateSelfStars; it starts at 0, so the first call with a
    /// non-zero count does the reorder.
    /// </summary>
    private int _selfStar;
    private LeaderboradStarData[] _starDatas = new LeaderboradStarData[StarTabCount];
    private LeaderboradUnionData[] _unionDatas = new LeaderboradUnionData[UnionTabCount];

    public static LeaderboardMgr Instance { get; private set; }

    private void Awake()
    {
        // The most recent Awake sets the static Instance; each tab gets its own store, and every
        // store starts stale.
        Instance = this;
        for(int i = 0; i < StarTabCount; i++)
        {
            _starDatas[i] = new LeaderboradStarData();
        }
        for (int i = 0; i < UnionTabCount; i++)
        {
            _unionDatas[i] = new LeaderboradUnionData();
        }
    }

    private void OnEnable()
    {
        EventCenter.AddListener("OnRefreshFriendList", OnUpdateFriend);
    }
    
    private void OnDisable()
    {
        EventCenter.RemoveListener("OnRefreshFriendList", OnUpdateFriend);
    }

    void OnUpdateFriend(object args)
    {
        // Index 2 is the friend tab, so a friend list change makes the next RequestStarData for
        // that tab fetch again.
        _starDatas[2].NeedUpdate = true;
    }

    public List<LeaderboardItemData> GetStarItemDataList(int tabIndex)
    {
        return _starDatas[Mathf.Clamp(tabIndex, 0, StarTabCount - 1)].ItemDataList;
    }

    public List<UnionInfoData> GetUnionItemDataList(int tabIndex)
    {
        return _unionDatas[Mathf.Clamp(tabIndex, 0, UnionTabCount - 1)].ItemDataList;
    }

    private const int StarTabCount = 3;
    private const int UnionTabCount = 2;
    /// <summary>
    /// Request type per star tab, indexed like _starDatas.
    /// </summary>
    private static string[] s_starRequestFields = new string[] { "global", "local", "friend" };

    public void RequestStarData(int tabIndex, System.Action<int> callback)
    {
        tabIndex = Mathf.Clamp(tabIndex, 0, StarTabCount - 1);

        var starData = _starDatas[tabIndex];
        // A skipped request never invokes the callback.
        if (starData.NeedUpdate == false || starData.IsRquesting)
            return;

        starData.IsRquesting = true;
        var weform = new WWWForm();
        weform.AddField("type", s_starRequestFields[tabIndex]);
        HTTP.Submit("rank/getNew/", weform, (HTTPCallback)((json, protoData) =>
        {
            // Both flags are cleared before the result is checked, so a failed response also marks
            // the tab fresh and keeps its old list until NeedUpdate is set again.
            starData.NeedUpdate = false;
            starData.IsRquesting = false;
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                string _tempS = s_starRequestFields[tabIndex];
                JsonData[] jarray = JsonUtils.GetArray(json, "list");
                // The list is cleared and refilled in place, so a reference obtained from
                // GetStarItemDataList stays current.
                starData.ItemDataList.Clear();
                for (int i = 0; i < jarray.Length; i++)
                {
                    LeaderboardItemData itemData = new LeaderboardItemData();
                    // The second argument is true only for the friend tab.
                    itemData.Parse(jarray[i], _tempS.Equals("friend"));
                    starData.ItemDataList.Add(itemData);
                }
                // A missing self field gives MaxRank.
                starData.SelfRank = JsonUtils.GetInt(json, "self", MaxRank);
            }
            if (callback != null)
                callback(tabIndex);
        }), true);
    }

    /// <summary>
    /// Does nothing unless run as a coroutine; the HTTP wait happens at the yield.
    /// </summary>
    public System.Collections.IEnumerator RequestUnionData(int tabIndex, System.Action<int> callback)
    {
        tabIndex = Mathf.Clamp(tabIndex, 0, UnionTabCount - 1);

        var unionData = _unionDatas[tabIndex];
        if (unionData.NeedUpdate == false || unionData.IsRquesting)
            yield break;

        unionData.IsRquesting = true;
        var weform = new WWWForm();
        // Both union tabs send the player's union id under the history field; tab 0 queries the
        // star rank URL and tab 1 the ctb rank URL.
        weform.AddField("history", CSharpSingleton<UnionData>.Instance.UnionId);
        string _url = tabIndex == 0 ? "family/starRank" : "family/ctbRank";
        HTTPOperation operation = HTTP.Submit(_url, weform, false);
        yield return operation;

        JsonData data = operation.GetJsonData();
        unionData.IsRquesting = false;
        unionData.NeedUpdate = false;
        if (JsonUtils.GetRequestRet(data) == 0)
        {
            if (tabIndex == 0)
            {
                // The store's list is replaced by the one RankData returns, so a list obtained
                // earlier through GetUnionItemDataList no longer reflects the store.
                unionData.ItemDataList = CSharpSingleton<UnionData>.Instance.RankData.SetStarUnionRankList(data);
                unionData.SelfRank = CSharpSingleton<UnionData>.Instance.RankData.GetRank(false, LeaderboardMgr.MaxRank);
            }
            else
            {
                unionData.ItemDataList = CSharpSingleton<UnionData>.Instance.RankData.SetCtbUnionRankList(data);
                unionData.SelfRank = CSharpSingleton<UnionData>.Instance.RankData.GetRank(true, LeaderboardMgr.MaxRank);
            }
        }
        if (callback != null)
            callback(tabIndex);
    }

    /// <summary>
    /// firstTab 0 selects the star tabs and any other value selects the union tabs; NeedReqeustData
    /// and GetSelfRank follow the same rule.
    /// </summary>
    public bool isRequesting(int firstTab, int secondTab)
    {
        if (firstTab == 0)
        {
            return _starDatas[Mathf.Clamp(secondTab, 0, StarTabCount - 1)].IsRquesting;
        }
        else
        {
            return _unionDatas[Mathf.Clamp(secondTab, 0, UnionTabCount - 1)].IsRquesting;
        }
    }

    public bool NeedReqeustData(int firstTab, int secondTab)
    {
        if (firstTab == 0)
        {
            return _starDatas[Mathf.Clamp(secondTab, 0, StarTabCount - 1)].NeedUpdate;
        }
        else
        {
            return _unionDatas[Mathf.Clamp(secondTab, 0, UnionTabCount - 1)].NeedUpdate;
        }
    }

    public void UpdateSelfStars()
    {
        // The reorder assumes each cached list is sorted by stars, highest first.
        if (_selfStar != Global.userData.stars)
        {
            for(int i = 0; i < _starDatas.Length; i++)
            {
                var list = _starDatas[i].ItemDataList;

                int selfIndex = -1;
                int sortIndex = -1;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].uid == Global.userData.uid)
                    {
                        selfIndex = j;
                        break;
                    }
                }
                // sortIndex is the first entry the new count meets or beats; -1 means the count is
                // below every entry.
                for (int j = 0; j < list.Count; j++)
                {
                    if (Global.userData.stars >= list[j].star)
                    {
                        sortIndex = j;
                        break;
                    }
                }
                // When the player moves down, removing their old slot shifts later entries up by
                // one. Example: stars [50,40,30,20] with self at index 0 and a new count of 25
                // gives sortIndex 3, reduced to 2, and the shift yields [40,30,25,20] with self at
                // rank 3.
                if (selfIndex >= 0 && sortIndex > selfIndex)
                    sortIndex--;

                if (selfIndex >= 0)
                {
                    list[selfIndex].star = Global.userData.stars;
                }
                // A player absent from this list is not inserted, even if the new count would
                // place them in it.
                if(selfIndex == -1 && sortIndex != -1)
                {
                    continue;
                }
                // Moving up, e.g. stars [50,40,30,20] with self at index 3 and a new count of 45:
                // sortIndex is 1, entries 1 and 2 shift down one slot with rank +1, and self lands
                // at index 1 with rank 2. A sortIndex equal to selfIndex, or -1, keeps only the
                // in-place star update.
                if (selfIndex >= 0 && sortIndex >= 0 && sortIndex != selfIndex)
                {
                    // The clone carries the updated star value set just above.
                    LeaderboardItemData itemData = list[selfIndex].GetClone();
                    itemData.rank = sortIndex + 1;
                    if(sortIndex < selfIndex)
                    {
                        for(int j = selfIndex; j > sortIndex; j--)
                        {
                            list[j] = list[j - 1];
                            list[j].rank++;
                        }
                        
                    }
                    else
                    {
                        for (int j = selfIndex; j < sortIndex; j++)
                        {
                            list[j] = list[j + 1];
                            list[j].rank--;
                        }
                    }
                    list[sortIndex] = itemData;
                    _starDatas[i].SelfRank = sortIndex + 1;
                }
            }

            _selfStar = Global.userData.stars;
        }
    }

    public int GetSelfRank(int firstTab, int secondTab)
    {
        if (firstTab == 0)
        {
            return _starDatas[Mathf.Clamp(secondTab, 0, StarTabCount - 1)].SelfRank;
        }
        else
        {
            return _unionDatas[Mathf.Clamp(secondTab, 0, UnionTabCount - 1)].SelfRank;
        }
    }
}

/// <summary>
/// Per-tab state shared by both kinds of store: a new store starts stale with SelfRank at MaxRank.
/// </summary>
class LeaderboradData
{
    public LeaderboradData()
    {
        NeedUpdate = true;
        SelfRank = LeaderboardMgr.MaxRank;
    }

    public bool IsRquesting { get; set; }
    public bool NeedUpdate { get; set; }
    public int SelfRank { get; set; }
}

class LeaderboradStarData : LeaderboradData
{
    public LeaderboradStarData() : base()
    {
        ItemDataList = new List<LeaderboardItemData>();
    }
    public List<LeaderboardItemData> ItemDataList { get; private set; }
}

class LeaderboradUnionData : LeaderboradData
{
    public LeaderboradUnionData() : base()
    {
        ItemDataList = new List<UnionInfoData>();
    }

    /// <summary>
    /// The setter is public because RequestUnionData swaps in a new list rather than filling this
    /// one.
    /// </summary>
    public List<UnionInfoData> ItemDataList { get; set; }
}
