/*
 * Decodes protobuf bytes into a message of the type given at construction. It then uses reflection
 * to turn that message into records. The root message must expose a property named "ary" holding a
 * list. Each element becomes a record, with its public property names as keys and their values
 * turned into strings. Text input is treated as Base64 and decoded to bytes first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

public class I18NConfParser_Protobuf : IDisposable, II18NConfParser {
    private Type _decoderType;
    private IExtensible _decodedMessage;

    public I18NConfParser_Protobuf(Type decoderType) {
        _decoderType = decoderType;
    }

    public II18NConfParser ParseConf(byte[] rawBytes, Action<bool, string, object> onComplete) {
        // Deserialize is given the stored type because the bytes carry no type information, and
        // onComplete is not called.
        _decodedMessage = (IExtensible) RuntimeTypeModel.Default.Deserialize(new MemoryStream(rawBytes), null, _decoderType);
        return this;
    }

    public II18NConfParser ParseConf(string confText, Action<bool, string, object> onComplete) {
        // Convert.FromBase64String throws FormatException on text that is not valid Base64.
        byte[] rawBytes = Convert.FromBase64String(confText);
        return ParseConf(rawBytes, onComplete);
    }

    /// <summary>
    /// One record object is cleared and reused for every list element, so the iterator must copy
    /// anything it keeps. Problems with the root shape are logged and yield no records.
    /// </summary>
    public II18NConfParser InflateConf(Func<Object, string, string> valueRetriever, Action<I18NConfItem> iterator) {
        if (_decodedMessage != null) {
            PropertyInfo pi = _decoderType.GetProperty("ary");
            if (pi != null) {
                object item = pi.GetValue(_decodedMessage, null);
                if (item is IList) {
                    I18NConfItem confItem = new I18NConfItem();
                    IList arys = (IList) item;
                    for (int i = 0; i < arys.Count; i++) {
                        confItem.Clear();
                        object ary = arys[i];
                        Type aryClz = ary.GetType();
                        // Every public property becomes a key, including any from the element type
                        // that are not message fields.
                        PropertyInfo[] aryProps = aryClz.GetProperties();
                        foreach (PropertyInfo aryProp in aryProps) {
                            object prop = aryProp.GetValue(ary, null);
                            string value = valueRetriever(prop, aryProp.Name);
                            confItem.AddConf(aryProp.Name, value);
                        }
                        iterator(confItem);
                    }
                } else {
                    Debug.LogError(new object[] { "I18NConfParser_Protobuf:", "root message's 'ary' field must be 'repeated'" });
                }
            } else {
                Debug.LogError(new object[] { "I18NConfParser_Protobuf:", "root message must have a 'ary' field" });
            }
        }
        return this;
    }

    public Func<Object, string, string> GetValueRetriever() {
        return GetValue;
    }

    /// <summary>
    /// The key is ignored, and the value is whatever the property's object gives from ToString.
    /// </summary>
    public string GetValue(Object container, string key) {
        return container.ToString();
    }

    public void Dispose() {
        _decoderType = null;
        _decodedMessage = null;
    }
}
