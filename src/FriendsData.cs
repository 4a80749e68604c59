/*
 * Builds and caches, per user and per day, the list of Facebook friends that can be invited, and
 * tracks which have been invited and whether today's reward was claimed. All state lives in
 * PlayerPrefs under keys prefixed with the user's uid, and a stored date older than today wipes it
 * in the constructor. GetFriendsData either uses the cache or starts a paged Graph API fetch,
 * where RequestData and RequestCallback call each other until no next page remains. UpdateData
 * moves friends from the not-invited list to the invited list and saves the invited ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;
using UnityEngine.Events;
using XLua;

//好友列表
[Hotfix]
public class FriendsData
{
    /// <summary>
    /// Only the most recent caller's callback is kept; a second GetFriendsData call while a fetch
    /// runs replaces it.
    /// </summary>
    private UnityAction<ArrayList> getDataCallback;
    public bool requesting;
    public bool rewardTag;

    public ArrayList notInvitedList;
    private ArrayList invitedList;

    private string keyPrefix;
    private string invitedKey;
    private string rewardKey;
    private string dateKey;
    private string listPageKeyPrefix;
    private string totalPagesKey;


    private int    paging             = 0;
    List<string>   jsons              = new List<string>();
    public FriendsData()//构造
    {
        // Keys are scoped by uid, so for uid 42 the date key is "User.Invite42.date" and page 3 is
        // "User.Invite42.page.3".
        keyPrefix = "User.Invite" + Global.userData.uid + ".";
        listPageKeyPrefix = keyPrefix + "page.";
        dateKey = keyPrefix + "date";
        invitedKey = keyPrefix + "invited";
        rewardKey = keyPrefix + "rewarded";
        totalPagesKey = keyPrefix + "totalPages";

        string date = Utils.GetDate("yyyyMMdd");
        // A missing key also differs from today's date, so a first run clears too.
        if (PlayerPrefs.GetString(dateKey) != date)
        {
            ResetLocalData();
        }

        notInvitedList = new ArrayList();

        // Invited ids are stored as one comma-joined string, which is written by UpdateData.
        if (PlayerPrefs.HasKey(invitedKey))
        {
            string idsStr    = PlayerPrefs.GetString(invitedKey);
            string[] idsData = idsStr.Split(',');
            invitedList      = new ArrayList(idsData);
        }
        else
        {
            invitedList = new ArrayList();
        }
    }

    private void ResetLocalData()
    {
        PlayerPrefs.DeleteKey(dateKey);
        PlayerPrefs.DeleteKey(invitedKey);
        PlayerPrefs.DeleteKey(rewardKey);
        PlayerPrefs.DeleteKey(totalPagesKey);

        // Page keys are deleted from index 0 upward, and the loop stops at the first missing
        // index, so it depends on pages having been saved without gaps.
        for (int i = 0; PlayerPrefs.HasKey(listPageKeyPrefix + i); i++)
        {
            PlayerPrefs.DeleteKey(listPageKeyPrefix+i);
        } 
    }

    //获取数据
    public void GetFriendsData(UnityAction<ArrayList> callback)
    {
        if (!Global.isGuest)
        {
            getDataCallback = callback;
            // The date key is written only after the last page arrives, so its presence means
            // today's fetch finished.
            if (PlayerPrefs.HasKey(dateKey))
            {
                LoadDataFromLocal();
            }
            else
            {
                // The requesting flag stops a second paged fetch from starting while one is
                // running; the lists and stored pages are reset before the first request.
                if(!requesting){
                    paging                 = 0;
                    notInvitedList = new ArrayList();
                    invitedList            = new ArrayList();
                    requesting             = true;
                    ResetLocalData();
                    RequestData();
                    Debug.Log("[FriendsData] RequestData");
                }
                
            }
        }
        else if (callback != null)
        {
            // Guests get an empty list at once, and a null callback is simply skipped.
            callback(new ArrayList());
        }
    }

    //更新本地缓存数据
    public void UpdateData(ArrayList ids)
    {
        Debug.Log("ids:" + ids.Count);
        foreach (string id in ids)
        {
            // The index advances only when nothing was removed, because Remove shifts the next
            // entry into slot i; each matching entry adds the id to invitedList once.
            for (int i = 0; i < notInvitedList.Count;)
            {
                JsonData data = ((JsonData) notInvitedList[i]);
                if (JsonUtils.GetString(data, "id", string.Empty) == id)
                {
                    notInvitedList.Remove(data);
                    invitedList.Add(id); //将已经被邀请
                }
                else
                {
                    i++;
                }
            }
        }
        // The cast to string[] needs every invitedList element to be a string.
        PlayerPrefs.SetString(invitedKey, string.Join(",", (string[]) invitedList.ToArray(typeof(string))));
    }



    //请求数据
    private void RequestData(string next = null)
    {
        // The first call asks for id and name in pages of 100; later calls use the full next URL
        // taken from the previous response.
        string url = !string.IsNullOrEmpty(next) ? next : "/me/invitable_friends?fields=id,name&limit=100";

        FB.API(url, HttpMethod.GET, RequestCallback);
    }

    //处理数据
    //以100个为一个page，先将所有玩家置于一个账号名下随机组合成以Config.InvitableFriendMaxCount为单位的随机缓存数据集
    private void RequestCallback(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            JsonData json = JsonMapper.ToObject(result.RawResult);
            if (json.Keys.Contains("data"))
            {
                jsons.Add( result.RawResult);
                // Each page is saved under its arrival index as it comes in.
                PlayerPrefs.SetString(listPageKeyPrefix + paging, result.RawResult);
                paging++;
                if (json.Keys.Contains("paging") && json["paging"].Keys.Contains("next"))
                {
                    // Recursion through the callback fetches pages one after another until
                    // paging.next is absent.
                    RequestData((string) json["paging"]["next"]);
                }else{
                    requesting = false;
                    PlayerPrefs.SetString(dateKey, Utils.GetDate("yyyyMMdd"));
                    // For example, with InvitableFriendMaxCount 250 the cap is 250 / 100 + 1 = 3,
                    // so at most 3 of the fetched pages are kept.
                    int totalPage = Mathf.Min(jsons.Count, Config.InvitableFriendMaxCount / 100 + 1);
                    for (int i = 0; i < totalPage; ++i)
                    {
                        // Pages are drawn at random without repeats and rewritten into slots 0 to
                        // totalPage - 1, so the cached order is shuffled.
                        int r = UnityEngine.Random.Range (0, jsons.Count);
                        PlayerPrefs.SetString(listPageKeyPrefix + i, jsons[r]);
                        jsons.RemoveAt(r);
                    }
                    PlayerPrefs.SetInt(totalPagesKey, totalPage);
                    LoadDataFromLocal();
                    Debug.Log("[LoadComplete] Total Page:"+paging);
                }
            }
        }
        else
        {
            Debug.LogError(result.Error);
            // Clearing the flag lets a later GetFriendsData call retry the fetch.
            requesting = false;
        }
    }

    private void LoadDataFromLocal()
    {
    }

    public int totalCount
    {
        get { return notInvitedList.Count + invitedList.Count; }
    }

    public int notInvitedCount
    {
        get { return notInvitedList.Count; }
    }

    public int invitedCount
    {
        get { return invitedList.Count; }
    }

    public bool isRewarded
    {
        // True only when the stored value equals today's date, so a claim from yesterday reads as
        // false.
        get { return PlayerPrefs.HasKey(rewardKey) && Utils.GetDate("yyyyMMdd") == PlayerPrefs.GetString(rewardKey); }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString(rewardKey, Utils.GetDate("yyyyMMdd"));
            }
            else
            {
                PlayerPrefs.DeleteKey(rewardKey);
            }
        }
    }
}
