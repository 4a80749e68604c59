/*
 * Base resource that holds a file path, the raw bytes, a parsed result and a reference count.
 * Parse reads the file once, on first call, and by default yields the bytes themselves. Subclasses
 * change this by overriding DoParse or LoadFromFile. DestroyRes hands the resource back to its
 * ResBundle, which must be set before it is called.
 */
using System;
using System.IO;
using UnityEngine;

public class I18NResBase : II18NRes
{
    protected string _name;
    protected string _filePath;
    protected byte[] _fileBytes;
    protected object _parsedObject;
    protected bool _fileLoaded;
    protected bool _fileParsed;
    protected int _refCount;

    public string Name
    {
        set
        {
            _name = value;
        }
        get
        {
            return _name;
        }
    }

    public string FilePath
    {
        set
        {
            _filePath = value;
        }
        get
        {
            return _filePath;
        }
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

    /// <summary>
    /// Returns the count after decrementing, so 1 becomes 0.
    /// </summary>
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

    public virtual object Parse()
    {
        if(!_fileParsed)
        {
            // The flag is set before reading, so later calls return the cached result without
            // reading again, even if this read throws.
            _fileParsed = true;
            LoadFromFile(_filePath);
            DoParse();
        }

        return _parsedObject;
    }

    protected virtual void DoParse()
    {
        _parsedObject = _fileBytes;
    }

    public byte[] GetBytes()
    {
        return _fileBytes;
    }

    public virtual void LoadFromFile(string filePath)
    {
        _filePath = filePath;
        // The file is read only while _fileLoaded is false.
        if (!_fileLoaded)
        {
            _fileBytes = File.ReadAllBytes(filePath);
        }
    }

    public virtual void DestroyRes()
    {
        ResBundle.DestroyRes(this);
    }

    public WWW CreateWWW()
    {
        return new WWW(String.Concat("file://", FilePath));
    }
}
