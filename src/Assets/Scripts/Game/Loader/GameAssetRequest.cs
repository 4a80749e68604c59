/*
 * Wraps the asynchronous load of one asset from an asset bundle as an IEnumerator that a coroutine
 * can yield on. The constructor splits the path into a bundle name and an asset name, then asks
 * AssetBundleManager to load the bundle unless bundles are simulated in the editor. Each MoveNext
 * polls until the bundle is loaded and the shared loading limit allows it, then starts
 * LoadAssetAsync and finishes when that completes. Reload and Unload keep a reference count and
 * stamp the release time, and Destroy unloads the bundle once no request is pending.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class GameAssetRequest : IEnumerator
{
    /// <summary>
    /// With a limit of one, a new async asset load starts only when LoadingCount reads zero.
    /// </summary>
    const int MaxLoadingCount = 1;
    public const string Directory = "assets/";

    UnityEngine.Object _asset;
    Type _type;
    AssetBundleRequest _request;

    /// <summary>
    /// Shared by every request; s_busyTime holds the Time.time at which the count last became 1.
    /// </summary>
    static int s_loadingCount;
    static float s_busyTime = 0;

    string _path;
    string _assetBundleName;
    string _assetName;
    /// <summary>
    /// -1 means still referenced; Unload sets the release time, and MoveNext treats any positive
    /// value as unloaded.
    /// </summary>
    float _unloadTime = -1;
    /// <summary>
    /// Starts at 1 for the creator of the request.
    /// </summary>
    int _referencedCount = 1;

    public GameAssetRequest(string path, Type type)
    {
        _path = path;
        _type = type;
        // On a path without a slash ParsePath returns false and leaves both names null.
        ParsePath(_path, ref _assetName, ref _assetBundleName);
        if (!AssetBundleManager.SimulateAssetBundleInEditor)
        {
            AssetBundleManager.Load(_assetBundleName);
        }
    }

    public bool MoveNext()
    {
        if (_unloadTime > 0)
        {
            Debug.LogError("The request has been unload.");
            return false;
        }

        // The asset is complete
        if (_asset != null)
        {
            return false;
        }

        if (_request != null)
        {
            // Keeping the asset and dropping the request lets isDone report true and lets Destroy
            // proceed.
            if (_request.isDone)
            {
                _asset = _request.asset;
                _request = null;
                return false;
            }
            return true;
        }

        // While the bundle is not yet loaded or the limit is reached, nothing starts and the
        // coroutine keeps waiting.
        if (LoadingCount < MaxLoadingCount)
        {
            AssetBundle bundle = AssetBundleManager.GetLoaded(_assetBundleName);
            if (bundle != null)
            {
                _request = bundle.LoadAssetAsync(_assetName, _type);
            }
        }
        return true;
    }

    static int LoadingCount
    {
        get
        {
            // Example: the count became 1 at time 10.0; a read at 11.5 finds more than one second
            // gone and lowers it to 0 through the setter.
            if (s_loadingCount == 1 && Time.time - s_busyTime > 1) LoadingCount--;
            return s_loadingCount;
        }
        set
        {
            // Skipping equal values means s_busyTime is stamped only when the count changes to 1.
            if (s_loadingCount == value)
            {
                return;
            }
            s_loadingCount = value;

            if (s_loadingCount == 1)
            {
                s_busyTime = Time.time;
            }
        }
    }

    public UnityEngine.Object asset
    {
        get
        {
            return _asset;
        }
    }

    public string path
    {
        get
        {
            return _path;
        }
    }

    public void Reload()
    {
        _referencedCount++;
        _unloadTime = -1;
    }

    public void Unload()
    {
        // The last release stamps the unload time; at a count of 0 further Unload calls do
        // nothing.
        if (_referencedCount == 1)
        {
            _referencedCount = 0;
            _unloadTime = Time.time;
        }
        else if (_referencedCount > 1)
        {
            --_referencedCount;
        }
    }

    public float unloadTime
    {
        get
        {
            return _unloadTime;
        }
    }

    public bool isDone
    {
        get
        {
            return _asset != null;
        }
    }

    public bool Destroy()
    {
        // Refuses while an async load is in flight, so the caller can try again after it
        // completes.
        if (_request != null)
        {
            return false;
        }

        _asset = null;
        _request = null;
        if (!AssetBundleManager.SimulateAssetBundleInEditor)
        {
            AssetBundleManager.Unload(_assetBundleName);
        }
        return true;
    }

    #region IEnumerator
    public object Current
    {
        get
        {
            // A null Current makes a coroutine yielding this request resume next frame and call
            // MoveNext again.
            return null;
        }
    }

    public void Reset() { }

    #endregion

    /// <summary>
    /// Example: "UI/Icons/star" gives asset "star" and bundle "assets/ui/icons";
    /// "Common/Fonts/Main/arial" cuts at the first slash, giving bundle "assets/common".
    /// </summary>
    public static bool ParsePath(string path, ref string assetName, ref string assetBundleName)
    {
        int split = path.LastIndexOf('/');
        if (split < 0)
        {
            Debug.LogError("[GameAssetRequest] Invild path:" + path);
            return false;
        }

        assetName = path.Substring(split + 1);
        if (path.StartsWith("Common"))
        {
            split = path.IndexOf('/');
        }
        assetBundleName = (Directory + path.Substring(0, split)).ToLower();
        return true;
    }
}
