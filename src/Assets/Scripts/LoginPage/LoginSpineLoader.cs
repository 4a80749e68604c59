/*
 * Chooses and loads the login Spine prefab from an asset bundle. `DownloadSpine` fetches a config
 * that lists a file per device and downloads the matching bundle in up to three attempts. On
 * success it records the bundle's name and URL in `PlayerPrefs`. A later `LoadSpine` uses that
 * recorded bundle if it is still cached, otherwise the first packed bundle whose name has the
 * prefix. `UnloadBundle` releases the bundle of the last stored load operation.
 */
using UnityEngine;
using System.Collections;
using pb;

public class LoginSpineLoader
{
    public const string BundleNamePrefix = "login_spine_";

    public GameObject SpinePrefab { get; private set; }

    private string _defaultBundleName;
    private LoginPageFilesConfigAry _configAry;
    /// <summary>
    /// Holds the last `Load` operation from either coroutine; `UnloadBundle` releases it and clears
    /// it.
    /// </summary>
    private AssetBundleOperation _bundleOpertion;

    public LoginSpineLoader()
    {
        // Computed once per instance; it stays null, after an error log, when no packed bundle
        // matches.
        _defaultBundleName = GetDefaultBundleName();
    }

    public IEnumerator LoadSpine()
    {
        var bundleName = GetCurrentBundleName();

        if (!string.IsNullOrEmpty(bundleName))
        {
            const string assetName = "LoginSpine";

            if (AssetBundleManager.SimulateAssetBundleInEditor)
            {
                // Editor simulation loads synchronously without a load operation, so
                // `_bundleOpertion` is not set here.
                SpinePrefab = AssetBundleManager.SimulateLoadAsset<GameObject>(null, bundleName, assetName);
            }
            else
            {
                _bundleOpertion = AssetBundleManager.Load(bundleName);
                yield return _bundleOpertion;

                var bundle = _bundleOpertion.assetBundle;
                // If the bundle failed to load, `SpinePrefab` is left unchanged.
                if (bundle != null)
                {
                    var request = bundle.LoadAssetAsync<GameObject>(assetName);
                    yield return request;

                    SpinePrefab = request.asset as GameObject;
                }
            }
        }
    }

    public IEnumerator DownloadSpine()
    {
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("LoginPageFiles.bytes",
            obj => _configAry = obj as LoginPageFilesConfigAry, null, false);

        // A missing or empty config leaves any recorded bundle keys as they are.
        if (_configAry == null || _configAry.ary.Count == 0)
        {
            yield break;
        }

        var fileName = GetFileNameFromConfig();
        if (string.IsNullOrEmpty(fileName))
        {
            // This device has no entry, so the recorded bundle is dropped and `LoadSpine` falls
            // back to the packed default.
            PlayerPrefs.DeleteKey("Login.SpineBundleName");
            PlayerPrefs.DeleteKey("Login.SpineBundleUrl");
            yield break;
        }

        var url = AssetBundleManager.SetUrlByFileName(fileName);
        // Nothing is downloaded when the URL is empty, equals the packed default name, or is
        // already cached.
        if (string.IsNullOrEmpty(url) || _defaultBundleName == url || AssetBundleManager.IsCached(url))
        {
            yield break;
        }

        // 下载3次
        for (int attempts = 3; attempts > 0; attempts--)
        {
            _bundleOpertion = AssetBundleManager.Load(url);
            yield return _bundleOpertion;

            // Each attempt unloads right away; `LoadSpine` later finds the bundle through the
            // cache check in `GetCurrentBundleName`.
            AssetBundleManager.Unload(url);

            // The keys are written only on success, so after three failed attempts any earlier
            // values remain.
            if (string.IsNullOrEmpty(_bundleOpertion.error))
            {
                PlayerPrefs.SetString("Login.SpineBundleName", url);
                PlayerPrefs.SetString("Login.SpineBundleUrl", AssetBundleManager.loader.GetAssetBundleURL(url));
                break;
            }
        }
    }

    public void UnloadBundle()
    {
        if (_bundleOpertion != null)
        {
            AssetBundleManager.Unload(_bundleOpertion.assetBundleName);
            _bundleOpertion = null;
        }
    }

    private string GetFileNameFromConfig()
    {
        for (int i = 0; i < _configAry.ary.Count; i++)
        {
            // The first entry whose device matches wins.
            if (_configAry.ary[i].device == Global.userData.device)
            {
                return _configAry.ary[i].file;
            }
        }
        return null;
    }

    private string GetCurrentBundleName()
    {
        var bundleName = PlayerPrefs.GetString("Login.SpineBundleName", string.Empty);
        if (!string.IsNullOrEmpty(bundleName))
        {
            var bundleUrl = PlayerPrefs.GetString("Login.SpineBundleUrl", string.Empty);
            if (!string.IsNullOrEmpty(bundleUrl))
            {
                // Registers the stored URL for the name before the cache check; if no URL was
                // stored, the recorded name is used without checking the cache.
                AssetBundleManager.loader.SetURL(bundleName, bundleUrl);
                if (!AssetBundleManager.IsCached(bundleName))
                {
                    // The recorded bundle is no longer cached, so the packed default is used
                    // instead.
                    bundleName = null;
                }
            }
        }

        if (string.IsNullOrEmpty(bundleName))
        {
            bundleName = _defaultBundleName;
        }

        return bundleName;
    }

    private string GetDefaultBundleName()
    {
        string bundleName = null;
        // The first matching name in enumeration order is taken.
        foreach (var item in Config.PackedAssetBundles)
        {
            if (item.StartsWith(BundleNamePrefix))
            {
                bundleName = item;
                break;
            }
        }

        if (string.IsNullOrEmpty(bundleName))
        {
            Debug.LogError("Can't find login spine in Config.PackedAssetBundles.");
        }
        return bundleName;
    }
}
