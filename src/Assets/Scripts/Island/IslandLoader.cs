/*
 * Makes sure the asset bundle for an island is loaded, holding at most one load operation plus the
 * name of the bundle used before it. When a different island is requested, the bundle of the
 * current operation is not unloaded at once. It becomes the remembered last bundle, and any bundle
 * remembered before it is unloaded first. The coroutine then polls every frame, reports progress
 * when the bundle must be fetched, and restarts a load that ended with an error. The static
 * helpers map an island id to its bundle name through AssetBundleManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class IslandLoader : MonoBehaviour
{
    private AssetBundleOperation _operation;
    private string _lastBundleName = string.Empty;

    public IEnumerator LoadAsset(int islandId, Action<float> onLoading)
    {
        var islandBundleName = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;

        // Switching islands. The previous bundle stays loaded until the next switch or
        // UnloadLastBundle, so the current and one earlier bundle can be held at once.
        if (_operation != null && _operation.assetBundleName != islandBundleName)
        {
            if (!string.IsNullOrEmpty(_lastBundleName))
            {
                UnloadLastBundle();
            }
            _lastBundleName = _operation.assetBundleName;
            _operation = null;
        }

        if (!IsIslandLoaded(islandId))
        {
            // A load already running for the same bundle is reused instead of being started twice.
            if (_operation == null)
            {
                _operation = AssetBundleManager.Load(islandBundleName);
            }

            var shouldShowLoading = IslandLoader.ShouldShowLoading(islandId);

            // There is no timeout: the loop only ends once GetLoaded returns a bundle, so a load
            // that keeps failing is retried for as long as the coroutine runs.
            while (!IsIslandLoaded(islandId))
            {
                if (shouldShowLoading && onLoading != null)
                {
                    onLoading.Invoke(_operation.progress);
                }
                if (_operation.isDone && !string.IsNullOrEmpty(_operation.error))
                {
                    // Waits a second, then unloads the failed bundle and starts a fresh load of
                    // it.
                    yield return new WaitForSeconds(1);
                    AssetBundleManager.Unload(islandBundleName);
                    _operation = AssetBundleManager.Load(islandBundleName);
                }

                yield return null;
            }
        }
    }

    public void UnloadLastBundle()
    {
        if (!string.IsNullOrEmpty(_lastBundleName))
        {
            AssetBundleManager.Unload(_lastBundleName);
            _lastBundleName = string.Empty;
        }
    }

    /// <summary>
    /// Releases both the remembered previous bundle and the bundle of the current operation.
    /// </summary>
    public void Unload()
    {
        UnloadLastBundle();

        if (_operation != null)
        {
            AssetBundleManager.Unload(_operation.assetBundleName);
            _operation = null;
        }
    }

    public static bool ShouldShowLoading(int islandId)
    {
        var islandBundleName = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;

        // True when the bundle is not cached, or when running on iPhone and the bundle is listed
        // in Config.PackedAssetBundles.
        return !AssetBundleManager.IsCached(islandBundleName) || (Application.platform == RuntimePlatform.IPhonePlayer && IsPackedAssetBundle(islandBundleName));
    }

    public static bool IsIslandLoaded(int islandId)
    {
        var assetBundle = GetLoadedIsland(islandId);
        return assetBundle != null;
    }

    public static AssetBundle GetLoadedIsland(int islandId)
    {
        var islandBundleName = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
        var assetBundle = AssetBundleManager.GetLoaded(islandBundleName);
        return assetBundle;
    }

    public static bool IsPackedAssetBundle(string assetBundleName)
    {
        return Array.IndexOf(Config.PackedAssetBundles, assetBundleName) >= 0;
    }
}
