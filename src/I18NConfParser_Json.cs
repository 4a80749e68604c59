/*
 * Turns JSON text into a sequence of flat records. ParseConf keeps the parsed tree, and
 * InflateConf then walks it, asking the value retriever for each field and passing each finished
 * record to the iterator. GetValueRetriever supplies GetValue, which reads a field as a string.
 * ParseConf must run before InflateConf, or no records are produced.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class I18NConfParser_Json : IDisposable, II18NConfParser {
    private JsonData _jsonData;

    public II18NConfParser ParseConf(byte[] rawBytes, Action<bool, string, object> onComplete) {
        return ParseConf(I18NTextUtil.ConvertBytesToString(rawBytes), onComplete);
    }

    /// <summary>
    /// A successful parse never calls onComplete. A failure clears the tree, logs the error and
    /// reports false with the message, and the parser is still returned.
    /// </summary>
    public II18NConfParser ParseConf(string confText, Action<bool, string, object> onComplete) {
        try {
            _jsonData = JsonMapper.ToObject(confText);
        } catch (Exception ex) {
            _jsonData = null;
            Debug.LogError(ex.Message);
            onComplete(false, ex.Message, null);
        }
        return this;
    }

    /// <summary>
    /// An array root makes each element a record, and an object root makes each property's value a
    /// record. One item is cleared and reused, so the iterator must copy its contents if it keeps
    /// them. Any other root yields nothing.
    /// </summary>
    public II18NConfParser InflateConf(Func<Object, string, string> valueRetriever, Action<I18NConfItem> iterator) {
        if (_jsonData != null) {
            if (_jsonData.IsArray) {
                I18NConfItem item = new I18NConfItem();
                for (int i = 0; i < _jsonData.Count; i++) {
                    item.Clear();
                    JsonData jsonItem = _jsonData[i];
                    ICollection<string> collection = jsonItem.Keys;
                    foreach (string key in collection) {
                        string value = valueRetriever(jsonItem, key);
                        item.AddConf(key, value);
                    }
                    iterator(item);
                }
            } else if (_jsonData.IsObject) {
                ICollection<string> collection = _jsonData.Keys;
                I18NConfItem item = new I18NConfItem();
                foreach (string index in collection) {
                    item.Clear();
                    JsonData jsonItem = JsonUtils.GetJson(_jsonData, index);
                    ICollection<string> subCollection = jsonItem.Keys;
                    foreach (string key in subCollection) {
                        string value = valueRetriever(jsonItem, key);
                        item.AddConf(key, value);
                    }
                    iterator(item);
                }
            }
        }
        return this;
    }

    public Func<Object, string, string> GetValueRetriever() {
        return GetValue;
    }

    /// <summary>
    /// Missing keys read as an empty string through the fallback argument.
    /// </summary>
    public string GetValue(Object container, string key) {
        JsonData jsonItem = (JsonData) container;
        return JsonUtils.GetString(jsonItem, key, string.Empty);
    }

    public void Dispose() {
        _jsonData = null;
    }
}
