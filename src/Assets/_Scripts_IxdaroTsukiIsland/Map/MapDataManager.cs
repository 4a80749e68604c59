/*
 * Keeps one in-memory record per sea island, holding the friends shown there, and fills it from
 * the server's bigMap/getData response. Initialize sizes the array from the user's max island id,
 * Destroy releases it, and RequestServerMapData must run after Initialize to parse the friend
 * lists. ReinitializeOnGameStart runs the three in that order. The _needRequestMapData flag links
 * these steps, so a successful load is not repeated until a new array is built, and IsShipDataGot
 * reports when that load has happened.
 */
using System.Collections;
using LitJson;

/// <summary>
/// MapData管理类
/// </summary>
public class MapDataManager : CSharpSingleton<MapDataManager>
{
    /// <summary>
    /// Indexed by island id minus one, so id 1 is slot 0; null before Initialize and after Destroy.
    /// </summary>
    private MapIslandItemData[] _islandInfoArray;

    /// <summary>
    /// Set whenever a fresh array is built and cleared only after a response with ret 0, so a
    /// failed request runs again on the next call.
    /// </summary>
    private bool _needRequestMapData;

    public MapDataManager()
    {
        _needRequestMapData = true;
    }

    /// <summary>
    /// 海域总数
    /// </summary>
    public int TotalIslandCount {
        get {
            return Global.userData.maxIslandId;
        }
    }

    /// <summary>
    /// 玩家最大解锁的海域ID 
    /// </summary>
    public int MaxIslandId {
        get {
            return Global.userData.maxIslandId;
        }
    }

    /// <summary>
    /// 当前海域ID 
    /// </summary>
    public int CurrentIslandId {
        get {
            return Global.islandData.islandId;
        }
    }

    /// <summary>
    /// 获取指定海域的好友数据
    /// </summary>
    public MapIslandItemFriend[] GetFriendData(int islandId)
    {
        // Ids are 1-based: with 5 islands, id 5 reads slot 4, while id 0 or id 6 returns null.
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1].Friends;
        }

        return null;
    }

    /// <summary>
    /// 获取指定海域的数据
    /// </summary>
    public MapIslandItemData GetIslandItemData(int islandId)
    {
        if (islandId > 0 && islandId <= _islandInfoArray.Length)
        {
            return _islandInfoArray[islandId - 1];
        }

        return null;
    }

    /// <summary>
    /// 重置地图数据
    /// </summary>
    public void ReinitializeOnGameStart() {
        // Destroying first makes Initialize always build a new array, which sets the request flag
        // so the coroutine below fetches again.
        Destroy();

        Initialize();

        CoroutineProxy.Start(RequestServerMapData());
    }

    public void Destroy() {
        if (_islandInfoArray != null)
        {
            for (int i = 0; i < _islandInfoArray.Length; i++)
            {
                _islandInfoArray[i].Destroy();
                _islandInfoArray[i] = null;
            }

            _islandInfoArray = null;
        }
    }

    /// <summary>
    /// 初始化地图相关数据 相当于构造函数
    /// </summary>
    public void Initialize() {
        // An existing array of the right length is kept with its data and flag; only a length
        // change forces a rebuild.
        if (_islandInfoArray != null && _islandInfoArray.Length != TotalIslandCount) {
            Destroy();
        }

        if (_islandInfoArray == null) {
            _islandInfoArray = new MapIslandItemData[TotalIslandCount];
            for (int i = 0; i < _islandInfoArray.Length; i++)
            {
                _islandInfoArray[i] = new MapIslandItemData();
            }

            _needRequestMapData = true;
        }
    }

    /// <summary>
    /// 向服务器请求地图数据
    /// </summary>
    public IEnumerator RequestServerMapData()
    {
        if (_islandInfoArray == null)
        {
            Debug.LogError(new object[] { "[RequestServerMapData]", "MapDataManager has not initialized!" });
            yield break;
        }

        if (!_needRequestMapData)
        {
            yield break;
        }

        HTTPOperation operation = HTTP.Submit("bigMap/getData", (UnityEngine.WWWForm)null, false);
        yield return operation;

        JsonData jsonData = operation.GetJsonData();
        int ret = JsonUtils.GetRequestRet(jsonData);
        if (ret == 0)
        {
            JsonData friendJson = JsonUtils.GetJson(jsonData, "friend");
            for (int i = 0; i < _islandInfoArray.Length; i++)
            {
                // Entries are keyed by the 1-based id as a string, so slot 0 reads key "1"; a
                // missing key leaves that island's friends as they were.
                JsonData islandJson = JsonUtils.GetJson(friendJson, (i + 1).ToString());
                if (islandJson == null)
                {
                    continue;
                }

                int friendCount = 0;
                // Counts only the leading non-null entries: for [a, b, null, c] the count stops at
                // 2 and c is ignored.
                for (int j = 0; j < islandJson.Count; j++)
                {
                    if (islandJson[j] == null)
                    {
                        break;
                    }
                    friendCount++;
                }

                if (friendCount > 0)
                {
                    _islandInfoArray[i].Friends = new MapIslandItemFriend[friendCount];
                    for (int k = 1; k <= friendCount; k++)
                    {
                        JsonData friendItem = islandJson[k - 1];
                        int uid = JsonUtils.GetInt(friendItem, "uid", 0);
                        int star = JsonUtils.GetInt(friendItem, "star", 0);
                        _islandInfoArray[i].Friends[k - 1] = new MapIslandItemFriend(uid, star);
                    }
                }
            }

            _needRequestMapData = false;
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "RequestServerMapData", new object[0]);
        }
    }

    public bool IsShipDataGot()
    {
        return _islandInfoArray != null && !_needRequestMapData;
    }

    public MapIslandItemData[] GetIslandDataArr()
    {
        return _islandInfoArray;
    }
}
