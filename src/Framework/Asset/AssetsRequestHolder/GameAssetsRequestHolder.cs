/*
 * Caches asset load requests by path so prefabs can be fetched or instantiated later and all of
 * them released together. LoadAsync starts a load only for a path it has not recorded and
 * otherwise waits on the pending request; the request is recorded when MapUtil's callback fires.
 * GetAssetPrefab and InstantiateAsset depend on that record, and Destroy unloads each recorded
 * request and empties the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAssetsRequestHolder
{
    /// <summary>
    /// 资源的加载请求
    /// key 派生资源的名字
    /// value 具体的加载请求
    /// </summary>
    private readonly Dictionary<string, GameAssetRequest> _dicAssetRequests;

    public GameAssetsRequestHolder()
    {
        _dicAssetRequests = new Dictionary<string, GameAssetRequest>(); 
    }
    public IEnumerator LoadAsync(string path)
    {
        if (!_dicAssetRequests.ContainsKey(path))
        {
            yield return MapUtil.LoadGameAssetsPrefab(path, (GameAssetRequest request, GameObject gameObject) =>
            {
                _dicAssetRequests[path] = request;
            });
        }
        else if(!_dicAssetRequests[path].isDone)
        {
            yield return _dicAssetRequests[path];
        }
    }

    public GameObject GetAssetPrefab(string path)
    {
        // Before LoadAsync's callback has recorded the path, lookups log an error and return null,
        // which InstantiateAsset passes on.
        if(!_dicAssetRequests.ContainsKey(path))
        {
            Debug.LogError("GameAssetsRequestHolder:GetAssetPrefab null:"+path);
            return null;
        }
        GameObject gameObject = _dicAssetRequests[path].asset as GameObject;
        return gameObject;
    }

    public GameObject InstantiateAsset(string path)
    {
        GameObject prefabAsset = GetAssetPrefab(path);
        if (prefabAsset != null)
        {
            GameObject prefabInstance = GameObject.Instantiate(prefabAsset);
            return prefabInstance;
        }
        return null;
    }

    public void Destroy()
    {
        foreach (var item in _dicAssetRequests)
        {
            if(item.Value != null)
            {
                item.Value.Unload();
            }
        }
        _dicAssetRequests.Clear();
    }
}
