/*
 * Holds one configuration record as string keys mapped to string values, which parsers fill, clear
 * between records and reuse.
 */
using System.Collections.Generic;

public class I18NConfItem {
    private Dictionary<string, string> _dicKeyValuePair;

    public I18NConfItem() {
        _dicKeyValuePair = new Dictionary<string, string>();
    }

    public Dictionary<string, string> DicKeyValuePair {
        get { return _dicKeyValuePair; }
        set { _dicKeyValuePair = value; }
    }

    /// <summary>
    /// Dictionary.Add throws on a key already present, so one record cannot repeat a key.
    /// </summary>
    public void AddConf(string key, string value) {
        DicKeyValuePair.Add(key, value);
    }

    public void RemoveConf(string key, string value) {
        DicKeyValuePair.Remove(key);
    }

    public void Clear() {
        DicKeyValuePair.Clear();
    }
}
