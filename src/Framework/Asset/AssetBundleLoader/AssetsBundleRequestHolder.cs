/*
 * Loads a prefab from an asset bundle in a coroutine, instantiates it and passes the instance to a
 * callback, keeping each requested bundle's operation and a reference count by bundle name.
 * Destroy later calls AssetBundleManager.Unload once per counted reference for each recorded
 * bundle, and LoopItemDo visits every recorded operation.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AssetsBundleRequestHolder
{
    /// <summary>
    /// 资源的加载请求
    /// key 派生资源的名字
    /// value 具体的加载请求
    /// </summary>
    private readonly Dictionary<string, AssetBundleOperation> _dicAssetRequests;

    private readonly Dictionary<string, int> _dicAssetRefCount;

    public AssetsBundleRequestHolder()
    {
        _dicAssetRequests = new Dictionary<string, AssetBundleOperation>(); 
        _dicAssetRefCount = new Dictionary<string,int>();
    }

    public IEnumerator Load(string assetBundleName, string prefabName, Action<GameObject, object> onLoadComplete, object param = null)
    {
        AssetBundleOperation assetBundleOperation = AssetBundleManager.Load(assetBundleName);

        // Recorded before the yield, so Destroy during loading still unloads the bundle; loading
        // the same bundle again resets its count to 1 rather than adding to it.
        _dicAssetRequests[assetBundleName] = assetBundleOperation; 
        _dicAssetRefCount[assetBundleName] = 1;
        
        yield return assetBundleOperation; 

        // If the bundle did not load, the coroutine ends without calling onLoadComplete, yet the
        // bundle stays recorded for Destroy.
        if (assetBundleOperation.assetBundle != null)
        {
            yield return LoadFromBundle(assetBundleName, prefabName, onLoadComplete, param, assetBundleOperation);
        }
        else
        {
            yield break;
        }
    }

    private static IEnumerator LoadFromBundle(string assetBundleName, string prefabName, Action<GameObject, object> onLoadComplete, object param, AssetBundleOperation assetBundleOperation)
    {
        var prefabAssetRequest = assetBundleOperation.assetBundle.LoadAssetAsync<GameObject>(prefabName);
        yield return prefabAssetRequest;

        var prefabAsset = prefabAssetRequest.asset as GameObject;
        prefabAsset = AssetBundleManager.SimulateLoadAsset(prefabAsset, assetBundleName, prefabName);
        var prefabInstance = GameObject.Instantiate(prefabAsset);

        if (onLoadComplete != null)
        {
            onLoadComplete(prefabInstance, param);
        }
    }

    public void LoopItemDo(Action<AssetBundleOperation> action)
    {
        foreach (var item in _dicAssetRequests)
        {
            action(item.Value);
        }
    }

    public void Destroy()
    {
        foreach (var item in _dicAssetRequests)
        {
            for (int i = 0; i < _dicAssetRefCount[item.Key]; i++ )
            {
                AssetBundleManager.Unload(item.Key);
            }
        }
        // Only the request map is emptied here; the count map keeps its entries.
        _dicAssetRequests.Clear();
    }
}
