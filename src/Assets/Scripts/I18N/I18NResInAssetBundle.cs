/// <summary>
/// Resource whose content is an object already loaded from an asset bundle and stored in
/// CachedObject by the caller. Parse just returns that object, GetBytes returns null and
/// LoadFromFile does nothing. It keeps its own reference count, and DestroyRes returns it to its
/// bundle only when ResBundle is set.
/// </summary>
public class I18NResInAssetBundle : II18NRes
{
    protected int _refCount;

    public string Name
    {
        set;
        get;
    }

    public string FilePath
    {
        set;
        get;
    }

    public int RefCount
    {
        set
        {
            _refCount = value;
        }
        get
        {
            return _refCount;
        }
    }

    public int DecreaseRefCount()
    {
        _refCount--;
        return _refCount;
    }

    II18NResourceBundle _resBundle;
    public II18NResourceBundle ResBundle
    {
        set
        {
            _resBundle = value;
        }
        get
        {
            return _resBundle;
        }
    }


    object _cachedObject;
    public object CachedObject
    {
        set
        {
            _cachedObject = value;
        }
        get
        {
            return _cachedObject;
        }
    }

    public object Parse()
    {
        return CachedObject;
    }

    public byte[] GetBytes()
    {
        return null;
    }

    public void LoadFromFile(string filePath)
    {

    }

    public void DestroyRes()
    {
        if(ResBundle != null)
        {
            ResBundle.DestroyRes(this);
        }
    }
}
