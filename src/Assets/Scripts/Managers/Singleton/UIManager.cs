/*
 * Loads window prefabs asynchronously through GameAssets, instantiates them and opens them as
 * UIWin components, keeping per-WinID state in dictionaries that share one value comparer.
 * Single-instance windows go through OpenWin: it waits on the creating flag, calls
 * LoadWinResources when no live object is cached, then opens the cached object. Common windows go
 * through OpenCommonWin, which loads the prefab once into a CommonWinInfo and clones a fresh copy
 * on every call. CloseWin, IsWinShowing and UnloadAssetRequest look at both kinds of instance
 * together. Non-window UI is loaded by prefab path with InitializeUI and released with
 * UnloadUIAssestRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIManager : MonoSingleton<UIManager>
{
    /// <summary>
    /// Holds the one shared asset request for a common window plus every instance cloned from it,
    /// so several copies of a window can be open while its prefab is loaded once.
    /// </summary>
    private class CommonWinInfo
    {
        public bool HasLoadedRequest
        {
            get
            {
                // Stays false while a load is in progress, because LoadCommonWinResource stores
                // the request only after it completes.
                return !(null == request);
            }
        }
        
        public bool isLoadingAsset;             // 是否正在加载资源
        public GameAssetRequest request;

        private List<UIWin> _instanceList = new List<UIWin>();
        
        /// <summary>
        /// 添加一个窗体实例对象到集合中
        /// </summary>
        public void AddInstance(UIWin instance)
        {
            _instanceList.Add(instance);
        }

        /// <summary>
        /// 获取所有窗体实例对象
        /// </summary>
        public List<UIWin> GetInstanceList()
        {
            // Instances are never removed from the list when destroyed; Unity's overloaded null
            // check drops destroyed ones here, so callers see only live windows.
            return _instanceList.FindAll(instance => null != instance);
        }

        /// <summary>
        /// 检查是否需要卸载Request资源 (如果有多余一个实例则不需要卸载，因为只剩一个情况使用时需要Release计数)
        /// </summary>
        public void CheckUnloadAssetRequest()
        {
            // With two or more live instances the shared asset stays loaded; with one or none it
            // is unloaded and the list is reset, so the next OpenCommonWin loads the prefab again.
            if (GetInstanceList().Count > 1)
            {
                return;
            }
            
            request.Unload();
            request = null;
            
            _instanceList.Clear();
        }
    }
    
    /// <summary>
    /// 值equals判断
    /// </summary>
    private class WinIDComparer : IEqualityComparer<WinID>
    {
        /// <summary>
        /// Equality and hashing use the WinID's integer value, so keys match by value in every
        /// WinID-keyed dictionary below.
        /// </summary>
        internal static readonly WinIDComparer Instance = new WinIDComparer();
        
        public bool Equals(WinID x, WinID y)
        {
            return x == y;
        }

        public int GetHashCode(WinID obj)
        {
            return (int) obj;
        }
    }
    
    /// <summary>
    /// 通用窗体信息字典 (field: WinID, value: CommonWinInfo)
    /// </summary>
    private Dictionary<WinID, CommonWinInfo> _commonWinDict = new Dictionary<WinID, CommonWinInfo>(WinIDComparer.Instance);
    
    /// <summary>
    /// 已打开窗体物体对象(所有窗体公用) (field: WinID, value: GameObject)
    /// </summary>
    private Dictionary<WinID, GameObject> _openedWinGameObjectDict = new Dictionary<WinID, GameObject>(WinIDComparer.Instance);
    
    /// <summary>
    /// 窗体资源请求字典 (field: WinID, value: GameAssetRequest)
    /// </summary>
    private Dictionary<WinID, GameAssetRequest> _winAssetRequestDict = new Dictionary<WinID, GameAssetRequest>(WinIDComparer.Instance);

    /// <summary>
    /// 是否有窗体正在创建中字典
    /// </summary>
    private Dictionary<WinID, bool> _isWinCreatingDict = new Dictionary<WinID, bool>(WinIDComparer.Instance);
    
    /// <summary>
    /// 非窗体UI资源请求字典
    /// </summary>
    private Dictionary<string, GameAssetRequest> _uiAssestRequestDict = new Dictionary<string, GameAssetRequest>();
    
    /// <summary>
    /// 非窗体UI是否正在加载
    /// </summary>
    private Dictionary<string, bool> _isUIInitingDict = new Dictionary<string, bool>();
    
    /// <summary>
    /// 获取窗体实例
    /// </summary>
    public UIWin GetWinInstance(WinID id)
    {
        // Returns null both when the id was never opened and when its cached object was destroyed
        // or cleared.
        if (_openedWinGameObjectDict.ContainsKey(id) && null != _openedWinGameObjectDict[id])
        {
            return _openedWinGameObjectDict[id].GetComponent<UIWin>();
        }

        return null;
    }

    /// <summary>
    /// 获取窗体实例(包括激活态实例和非激活态实例)
    /// </summary>
    public List<UIWin> GetWinAllInstance(WinID id)
    {
        // The single-instance window comes first, followed by live common-window instances, so an
        // id opened both ways returns both.
        List<UIWin> retList = new List<UIWin>();
        if (_openedWinGameObjectDict.ContainsKey(id) && null != _openedWinGameObjectDict[id])
        {
            retList.Add(_openedWinGameObjectDict[id].GetComponent<UIWin>());
        }
        
        if (_commonWinDict.ContainsKey(id))
        {
            retList.AddRange(_commonWinDict[id].GetInstanceList());
        }
        
        return retList;
    }
    
    /// <summary>
    /// 判断窗体是否Showing
    /// </summary>
    public bool IsWinShowing(WinID id)
    {
        // A window still loading or being created counts as showing, so callers see it before any
        // instance exists; otherwise any active and enabled instance counts.
        if (_isWinCreatingDict.ContainsKey(id) && _isWinCreatingDict[id] || _commonWinDict.ContainsKey(id) && _commonWinDict[id].isLoadingAsset)
        {
            return true;
        }
        List<UIWin> retList = GetWinAllInstance(id);
        for (int i = 0, max = retList.Count; i < max; i++)
        {
            if (retList[i].isActiveAndEnabled)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// 关闭窗体
    /// </summary>
    public void CloseWin(WinID id, object msg = null)
    {
        List<UIWin> retList = GetWinAllInstance(id);
        for (int i = 0, max = retList.Count; i < max; i++)
        {
            // Close is called on every instance, active or not.
            retList[i].Close(msg);
        }
    }
    
    /// <summary>
    /// 清理窗体缓存
    /// </summary>
    public void CleanWinCache(WinID id)
    {
        // Drops only the cached GameObject reference; the asset request stays until
        // UnloadAssetRequest, and the next OpenWin loads and instantiates anew.
        if (_openedWinGameObjectDict.ContainsKey(id))
        {
            _openedWinGameObjectDict.Remove(id);
        }
    }

    /// <summary>
    /// 卸载指定窗体资源
    /// </summary>
    public void UnloadAssetRequest(WinID id)
    {
        // Releases the single-instance request and forgets it, then lets the common-window info
        // decide whether its shared request can go too.
        if (_winAssetRequestDict.ContainsKey(id) && null != _winAssetRequestDict[id])
        {
            _winAssetRequestDict[id].Unload();
            _winAssetRequestDict.Remove(id);
        }
        
        if (_commonWinDict.ContainsKey(id))
        {
            _commonWinDict[id].CheckUnloadAssetRequest();
        }
    }

    /// <summary>
    /// 以通用方式打开窗体 (确认窗/信息窗之类的通用窗体)
    /// </summary>
    public IEnumerator OpenCommonWin(WinID id, Action<object> onWinClose = null, object openParams = null)
    {
        // If loading stored no request, HasLoadedRequest stays false and nothing is instantiated.
        yield return LoadCommonWinResource(id);
        
        if (_commonWinDict.ContainsKey(id) && _commonWinDict[id].HasLoadedRequest)
        {
            // Each call clones a new copy from the shared prefab, so opening the same common
            // window twice shows two windows.
            GameObject instance = Instantiate(_commonWinDict[id].request.asset as GameObject);
            var win = instance.GetComponent<UIWin>();
            _commonWinDict[id].AddInstance(win);
            win.ID = id;
            
            win.Open(onWinClose, openParams);
        }
    }

    /// <summary>
    /// 加载通用窗体资源
    /// </summary>
    private IEnumerator LoadCommonWinResource(WinID id)
    {
        if (!_commonWinDict.ContainsKey(id))
        {
            // The info is created before waiting, so the loading flag below exists per id from the
            // first call.
            _commonWinDict[id] = new CommonWinInfo();
        }

        // Concurrent callers for the same id wait here for the first load instead of starting a
        // second request, then return at once when the request is stored.
        while (_commonWinDict[id].isLoadingAsset)
        {
            yield return null;
        }
        if (_commonWinDict[id].HasLoadedRequest)
        {
            yield break;
        }

        GameAssetRequest request = null;
        try
        {
            _commonWinDict[id].isLoadingAsset = true;
            
            request = GameAssets.LoadAsync<GameObject>(WinConfig.WinPrefabPathDict[id]);
            yield return request;
            _commonWinDict[id].request = request;
        }
        finally
        {
            // Runs even when the path lookup or the load throws, so callers waiting in the loop
            // above are released.
            _commonWinDict[id].isLoadingAsset = false;
        }
    }
    
    /// <summary>
    /// 以static单例方式打开窗体 (大部分窗体都是以static单例方式进行展示)
    /// </summary>
    public IEnumerator OpenWin(WinID id, Action<object> onWinClose = null, object openParams = null)
    {
        // Waits while another LoadWinResources for this id is running, so the prefab is not loaded
        // twice.
        while (_isWinCreatingDict.ContainsKey(id) && _isWinCreatingDict[id])
        {
            yield return null;
        }
        // A cached object destroyed elsewhere compares equal to null, which triggers a fresh load.
        if (!_openedWinGameObjectDict.ContainsKey(id) || null == _openedWinGameObjectDict[id])
        {
            yield return LoadWinResources(id);
        }

        // If loading added no entry, nothing opens; LoadWinResources has already logged the error.
        if (_openedWinGameObjectDict.ContainsKey(id))
        {
            UIWin win = _openedWinGameObjectDict[id].GetComponent<UIWin>();
            win.ID = id;
            win.Open(onWinClose, openParams);
        }
    }

    /// <summary>
    /// 多个打开参数以object[]交给窗体 (a lone one as itself: UIUpgrade takes its VersionInfoOfUpdate)
    /// </summary>
    public IEnumerator OpenWin(WinID id, Action<object> onWinClose, params object[] openParams)
    {
        // E.g. OpenWin(id, cb, a, b) passes the array {a, b}, and a null array passes null.
        return OpenWin(id, onWinClose, openParams != null && openParams.Length == 1 ? openParams[0] : openParams);
    }

    /// <summary>
    /// 加载窗体资源
    /// </summary>
    public IEnumerator LoadWinResources(WinID id)
    {
        GameAssetRequest request = null;
        try
        {
            // Set before loading so concurrent OpenWin calls for this id wait instead of loading
            // again.
            _isWinCreatingDict[id] = true;
            
            request = GameAssets.LoadAsync<GameObject>(WinConfig.WinPrefabPathDict[id]);
            yield return request;
            
            // The request is kept so UnloadAssetRequest can release it later.
            _winAssetRequestDict[id] = request;
            _openedWinGameObjectDict[id] = Instantiate(request.asset as GameObject);
        }
        finally
        {
            // Runs even when the path lookup or Instantiate throws, clearing the flag and logging
            // when no object was ever cached for this id.
            _isWinCreatingDict[id] = false;
            
            if (!_openedWinGameObjectDict.ContainsKey(id))
            {
                Debug.LogError("Load win resource fail with id = " + id);
            }
        }
    }

    /// <summary>
    /// 统一初始化非弹窗UI
    /// </summary>
    public IEnumerator InitializeUI(string prefabPath, bool initingThenBreak = false)
    {
        // With initingThenBreak a second call for a path still loading returns at once; without
        // it, a new load starts and the UI is instantiated again.
        if (initingThenBreak && _isUIInitingDict.ContainsKey(prefabPath) && true == _isUIInitingDict[prefabPath])
        {
            yield break;
        }
        
        _isUIInitingDict[prefabPath] = true;

        GameAssetRequest req = GameAssets.LoadAsync<GameObject>(prefabPath);
        yield return req;

        // The latest request per path is stored for UnloadUIAssestRequest; the instantiated object
        // itself is not tracked.
        _uiAssestRequestDict[prefabPath] = req;
        Instantiate(req.asset as GameObject);

        _isUIInitingDict[prefabPath] = false;
    }
    
    /// <summary>
    /// 统一卸载UI资源
    /// </summary>
    public void UnloadUIAssestRequest(string prefabPath)
    {
        if (_uiAssestRequestDict.ContainsKey(prefabPath) && null != _uiAssestRequestDict[prefabPath])
        {
            // The entry stays in the dictionary after unloading.
            _uiAssestRequestDict[prefabPath].Unload();
        }
    }
}
