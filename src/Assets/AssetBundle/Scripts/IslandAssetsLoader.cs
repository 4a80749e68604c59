/*
 * Loads the bundles for one island's model, its UI and its containing scene as one job that a
 * coroutine can yield. The constructor resolves the names, records whether any bundle needs a
 * download, weights each one and starts all the loads together. Each MoveNext polls every
 * operation, reports a weighted average progress through the callback, stops at the first error,
 * and ends when all operations are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Asset bundle load procedure operation.
/// </summary>
public class IslandAssetsLoader : IEnumerator
{
	Dictionary<string, AssetBundleOperation> _operations;
    Dictionary<string, float> _progressWeights;

    Action<float> _onProgressUpdate;

    // 下载进度
    float _progress;
    public float Progress
    {
        get { return _progress; }
        private set { _progress = value; }
    }

    // 是否加载完成
    bool _isDone;
    public bool IsDone
    {
        get { return _isDone; }
        private set  {  _isDone = value; }
    }

    // 是否从网络加载
    bool _needDownload;
    public bool NeedDownload
    {
        get { return _needDownload; }
        private set { _needDownload = value; }
    }

    // 错误信息
    string _error;
    public string Error
    {
        get { return _error; }
        private set { _error = value; }
    }

    public IslandAssetsLoader(int islandId, Action<float> onProgressUpdate)
    {
        _onProgressUpdate = onProgressUpdate;
        _operations = new Dictionary<string, AssetBundleOperation>();
        _progressWeights = new Dictionary<string, float>();

        // 岛、岛UI、所在场景
        var islandAsset = AssetBundleManager.GetIslandAsset(islandId);
        var sceneAsset = AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(islandId));
        foreach (var assetBundleName in new string[] { islandAsset.islandAssetBundle, islandAsset.uiIslandAssetBundle, sceneAsset.mainSceneAssetBundle })
        {
            // Empty names are skipped, and a name already added is not started or weighted twice.
            if (string.IsNullOrEmpty(assetBundleName) || _operations.ContainsKey(assetBundleName))
            {
                continue;
            }
            NeedDownload |= AssetBundleManager.NeedDownload(assetBundleName);
            _progressWeights[assetBundleName] = GetWeight(assetBundleName);
            _operations[assetBundleName] = AssetBundleManager.Load(assetBundleName);
        }
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        // Once finished or failed, the enumerator stays stopped and fires no more callbacks.
        if (IsDone || !string.IsNullOrEmpty(Error))
        {
            return false;
        }

        float weigth = 0;
        float progress = 0;
        bool isDone = true;
        var enumerator = _operations.GetEnumerator();
        while ( enumerator.MoveNext() )
        {
            var w = _progressWeights[enumerator.Current.Key];
            weigth += w;
            progress += _operations[enumerator.Current.Key].progress * w;
            if (enumerator.Current.Value.isDone)
            {
                if (!string.IsNullOrEmpty(enumerator.Current.Value.error))
                {
                    Error = enumerator.Current.Value.error;
                    // The loop breaks with isDone true, so the caller stops waiting even if other
                    // loads are still running.
                    isDone = true;
                    break;
                }
            }
            else
            {
                isDone = false;
            }
        }

        // With no operations the total weight is 0, so progress is left unchanged, no callback
        // fires, and the job counts as done at once.
        if (weigth > 0)
        {
            // For example, weight 6 at progress 0.5 plus weight 1 at 1.0 gives (3 + 1) / 7 ≈ 0.57.
            Progress = progress / weigth;
            if ( _onProgressUpdate != null )
            {
                _onProgressUpdate( Progress );
            }
        }
        
        IsDone = isDone;

        return !isDone;
    }
	
	public void Reset()
	{
	}

    float GetWeight(string assetBundleName)
    {
        // Names with the island_ prefix weigh 3 and others weigh 1. The weight doubles when the
        // bundle is not cached, unless IslandLoader reports it as packed, so an uncached, unpacked
        // island bundle weighs 6.
        float weigth = assetBundleName.StartsWith("island_") ? 3f : 1f;
        if (!AssetBundleManager.IsCached(assetBundleName))
        {
            weigth *= IslandLoader.IsPackedAssetBundle(assetBundleName) ? 1f : 2f;
        }
        return weigth;
    }
}
