/*
 * Reads key=value text through TextParser into a dictionary. Each value is then split into a
 * record of name:value fields.
 */
using System;
using System.Collections.Generic;

public class I18NConfParser_Properties : IDisposable, II18NConfParser {
    private Dictionary<string, string> _dicProperties;

    public I18NConfParser_Properties() {
        _dicProperties = new Dictionary<string, string>();
    }
    
    public II18NConfParser ParseConf(byte[] rawBytes, Action<bool, string, object> onComplete) {
        return ParseConf(I18NTextUtil.ConvertBytesToString(rawBytes), onComplete);
    }

    /// <summary>
    /// onComplete is not called here.
    /// </summary>
    public II18NConfParser ParseConf(string confText, Action<bool, string, object> onComplete) {
        TextParser.Parse(confText, ref _dicProperties, false);
        return this;
    }

    /// <summary>
    /// Each value is split on ';' into fields, and each field is split on ':'; a field with no ':'
    /// is skipped. For example, "name:Hi;desc:a:b" gives name=Hi and desc=a:b.
    /// </summary>
    public II18NConfParser InflateConf(Func<Object, string, string> valueRetriever, Action<I18NConfItem> iterator) {
        I18NConfItem item = new I18NConfItem();
        foreach (var pair in _dicProperties) {
            item.Clear();
            string[] valueItem = pair.Value.Split(';');
            foreach (string itemStr in valueItem) {
                string[] kvItem = itemStr.Split(':');
                if (kvItem.Length >= 2) {
                    string value = valueRetriever(kvItem, kvItem[0]);
                    item.AddConf(kvItem[0], value);
                }
            }
            iterator(item);
        }
        return this;
    }

    public Func<Object, string, string> GetValueRetriever() {
        return GetValue;
    }

    /// <summary>
    /// The container is the field's split parts, not a whole value. Any parts after the first are
    /// rejoined with ':', so ["desc","a","b"] gives "a:b", while a lone part gives an empty string.
    /// </summary>
    public string GetValue(Object container, string key) {
        string[] valueStrs = (string[]) container;
        if (valueStrs.Length == 2) {
            return valueStrs[1];
        } else if (valueStrs.Length > 2) {
            return string.Join(":", valueStrs, 1, valueStrs.Length - 1);
        }
        return string.Empty;
    }

    public void Dispose() {
        if (_dicProperties != null) {
            _dicProperties.Clear();
            _dicProperties = null;
        }
    }
}
