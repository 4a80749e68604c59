/*
 * Default behaviour for resource bundles: unpacking reports success with the bundle itself,
 * lookups by path report "not support", and no path counts as contained. TryGetResource chains
 * ContainsResource into GetResourceBytesByPath, and ParseMetaConf passes the "meta.json" bytes
 * from GetRawResource to the meta info object made in the constructor. The coroutines call their
 * callbacks only when first advanced, then end. Subclasses must supply TQuery.
 */
using System;
using System.Collections;

public abstract class I18NResourceBundleBase : IDisposable, II18NResourceBundle
{
    protected I18NResourceBundleMetaInfo _meteInfo;

    protected I18NResourceBundleBase()
    {
        _meteInfo = new I18NResourceBundleMetaInfo();
    }

    public abstract bool TQuery<T>(out object result, string key);

    public virtual void Dispose()
    {
    }

    public virtual IEnumerator UnpackResourceBundle(byte[] resourceBytes, Action<bool, string, object> onComplete)
    {
        onComplete(true, null, this);
        yield break;
    }

    public virtual void GetResourceTextByPath(string path, Action<bool, string, object> onComplete)
    {
        onComplete(false, "not support", null);
    }

    public virtual void GetResourceBytesByPath(string path, Action<bool, string, object> onComplete)
    {
        onComplete(false, "not support", null);
    }

    public virtual bool ContainsResource(string path)
    {
        return false;
    }

    public virtual IEnumerator TryGetResource(string path, Action<bool, string, object> onComplete)
    {
        // With the base ContainsResource, this branch always reports failure with a null reason.
        bool contains = ContainsResource(path);
        if (!contains)
        {
            onComplete(false, null, null);
        }
        else
        {
            GetResourceBytesByPath(path, onComplete);
        }
        yield break;
    }

    public virtual IEnumerator ParseMetaConf()
    {
        // The base GetRawResource never invokes the callback, so meta info stays empty unless a
        // subclass overrides it; a non-byte[] result would throw on the cast.
        GetRawResource("meta.json", (succ, reason, res) =>
        {
            if (succ)
            {
                _meteInfo.ParseMetaInfoConfig("json", (byte[])res);
            }
        });
        yield break;
    }

    public virtual I18NResourceBundleMetaInfoItem GetMetaConf(string key)
    {
        if (_meteInfo != null)
        {
            return _meteInfo.GetResouceEntry(key);
        }
        return null;
    }

    public virtual void DestroyRes(II18NRes cachedObject)
    {
    }

    protected virtual void GetRawResource(string path, Action<bool, string, object> onComplete)
    {
    }
}
