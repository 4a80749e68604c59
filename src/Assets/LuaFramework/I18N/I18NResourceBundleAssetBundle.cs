/*
 * Unpacks a Unity asset bundle from raw bytes and serves typed assets out of it, using a
 * per-bundle cache and a shared reference counter. UnpackResourceBundle must finish before any
 * query, since every lookup goes through the loaded bundle. Keys are first mapped through
 * GetMetaConf to an asset path, then loaded once and cached by that path. Each later query of the
 * same path bumps the entry's RefCount and registers the returned object with I18NRefCounter by
 * its hash code. DestroyRes drops a cache entry, and Dispose destroys all entries before unloading
 * the bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;

public class I18NResourceBundleAssetBundle : I18NResourceBundleBase
{
    private AssetBundleCreateRequest _assetBundleCreateRequest;
    private AssetBundle _assetBundle;
    private Dictionary<string, I18NResInAssetBundle> _dicResCache;

    public I18NResourceBundleAssetBundle()
    {
        _dicResCache = new Dictionary<string, I18NResInAssetBundle>();
    }

    public override IEnumerator UnpackResourceBundle(byte[] resourceBytes, Action<bool, string, System.Object> onComplete)
    {
        // Yielding the request suspends the coroutine until Unity finishes loading; assetBundle is
        // null if the bytes do not form a valid bundle.
        _assetBundleCreateRequest = AssetBundle.LoadFromMemoryAsync(resourceBytes);
        yield return  _assetBundleCreateRequest;

        _assetBundle = _assetBundleCreateRequest.assetBundle;
        if (_assetBundle != null)
        {
            onComplete(true, null, this);
        }
        else
        {
            onComplete(false, "_assetBundleCreateRequest.assetBundle != null", null);
        }
    }

    public override bool TQuery<T>(out System.Object result, string key)
    {
        if(!ContainsResource(key))
        {
            result = default(T);
            return false;
        }

        // When a meta entry exists, it turns the caller's key into the asset path used both as the
        // cache key and for LoadAsset.
        var metaInfo = GetMetaConf(key);
        if(metaInfo != null)
        {
            key = metaInfo.Path;
        }
        //从缓存列表中查找 
        I18NResInAssetBundle resCache;
        if (_dicResCache.TryGetValue(key, out resCache))
        {
            // A cache hit returns true even if Parse yields null, unlike the load path below.
            resCache.RefCount++;
            result = resCache.Parse();
            if(result != null)
            {
                CSharpSingleton<I18NRefCounter>.Instance.AddI18NRes(result.GetHashCode(), resCache);
            }
            return true;
        }

        try
        {
            UnityEngine.Object obj = _assetBundle.LoadAsset( key, typeof(T));
            // The cast throws if the loaded object is not a T; the catch then logs the error and
            // leaves result null, so the method returns false.
            result = (T)(System.Object)obj;
            I18NResInAssetBundle resInAssetBundle = new I18NResInAssetBundle();
            // The new entry starts at a RefCount of 1, which counts this first caller.
            resInAssetBundle.RefCount = 1;
            resInAssetBundle.Name = key;
            resInAssetBundle.ResBundle = this;
            resInAssetBundle.CachedObject = result;
            _dicResCache[resInAssetBundle.Name] = resInAssetBundle;
            if(result!=null)
            {
                CSharpSingleton<I18NRefCounter>.Instance.AddI18NRes(result.GetHashCode(), resInAssetBundle);
            }
        }catch(System.Exception ex)
        {
            result = null;
            Debug.LogError(ex.Message);
        }

        // For a reference type T this is only a null check; the Equals(default(T)) part matters
        // only for value types.
        return result != null && !result.Equals(default(T));
    }

    public override void GetResourceTextByPath(string path, Action<bool, string, System.Object> onComplete)
    {
        GetResourceBytesByPath(path, (succ, reason, resultObj) =>
        {
            if (succ)
            {
                onComplete(true, reason, System.Text.Encoding.UTF8.GetString((byte[])resultObj));
            }
            else
            {
                onComplete(false, reason, resultObj);
            }
        });
    }

    public override bool ContainsResource(string path)
    {
        if (_assetBundle != null)
        {
            var metaInfo = GetMetaConf(path);
            if (metaInfo != null)
            {
                path = metaInfo.Path;
            }
            return _assetBundle.Contains(path);
        }
        return false;
    }

    public override void GetResourceBytesByPath(string path, Action<bool, string, System.Object> onComplete)
    {
        if (_assetBundle != null)
        {
            // Loads by the path exactly as given, without the meta mapping that ContainsResource
            // applies; only TextAsset content yields bytes.
            TextAsset textAsset = _assetBundle.LoadAsset<TextAsset>(path);
            if(textAsset!=null)
            {
                onComplete(true, null, textAsset.bytes);
                return;
            }
        }
        onComplete(false, "not support", null);
    }

    protected override void GetRawResource(string path, Action<bool, string, System.Object> onComplete)
    {
        if (ContainsResource(path))
        {
            GetResourceBytesByPath(path, onComplete);
            return;
        }
        onComplete(false, "not support", null);
    }

    public override void DestroyRes(II18NRes cachedObject)
    {
        if(cachedObject != null && _dicResCache.ContainsKey(cachedObject.Name))
        {
            _dicResCache.Remove(cachedObject.Name);
        }
    }

    public override void Dispose()
    {
        foreach (var item  in _dicResCache)
        {
            item.Value.DestroyRes();
        }
        _dicResCache.Clear();

        if(_assetBundle != null)
        {
            // Unload(true) also destroys every object already loaded from the bundle, so cached
            // objects handed out earlier stop being usable.
            _assetBundle.Unload(true);
            _assetBundle = null;
        }
        _assetBundleCreateRequest = null;
    }
}
