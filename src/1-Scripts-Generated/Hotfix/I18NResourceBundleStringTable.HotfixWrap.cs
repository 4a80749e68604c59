/*
 * Holds a key-to-text table parsed from bundle bytes and answers lookups from it.
 * UnpackResourceBundle fills the table before any lookup. After Dispose the table is null, so
 * later lookups throw NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class I18NResourceBundleStringTable : IDisposable, II18NResourceBundle
{
    private Dictionary<string, string> _textMapper = new Dictionary<string, string>();

    public void Dispose()
    {
        if (_textMapper != null)
        {
            _textMapper.Clear();
            _textMapper = null;
        }
    }

    public IEnumerator UnpackResourceBundle(byte[] resourceBytes, Action<bool, string, object> onComplete)
    {
        string text = I18NTextUtil.ConvertBytesToString(resourceBytes);
        // The table is passed by ref, so the parser may replace it.
        TextParser.Parse(text, ref _textMapper, false);
        onComplete(true, null, this);
        yield break;
    }

    public bool ContainsResource(string path)
    {
        return _textMapper.ContainsKey(path);
    }

    public IEnumerator TryGetResource(string path, Action<bool, string, object> onComplete)
    {
        if (_textMapper.ContainsKey(path))
        {
            onComplete(true, null, _textMapper[path]);
        }
        else
        {
            // On a miss, the missing key is passed back as the result.
            onComplete(false, "Can not find key :", path);
        }
        yield break;
    }

    /// <summary>
    /// T is unused; on a miss, result is string.Empty, not null.
    /// </summary>
    public bool TQuery<T>(out object result, string key)
    {
        if (_textMapper.ContainsKey(key))
        {
            result = _textMapper[key];
            return true;
        }
        result = string.Empty;
        return false;
    }

    public IEnumerator ParseMetaConf()
    {
        yield break;
    }

    public void DestroyRes(II18NRes cachedObject)
    {
    }
}
