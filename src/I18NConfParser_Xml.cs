/*
 * Loads XML text and treats each child of the root element as a record, with that child's
 * attribute names and values as fields. ParseConf builds the document and InflateConf walks it.
 * GetValue reads an attribute's text. Malformed XML makes LoadXml throw out of ParseConf.
 */
using System;
using System.Xml;

public class I18NConfParser_Xml : IDisposable, II18NConfParser {
    private XmlDocument _xmlDocument;

    public II18NConfParser ParseConf(byte[] rawBytes, Action<bool, string, object> onComplete) {
        return ParseConf(I18NTextUtil.ConvertBytesToString(rawBytes), onComplete);
    }

    public II18NConfParser ParseConf(string confText, Action<bool, string, object> onComplete) {
        _xmlDocument = new XmlDocument();
        // A null resolver stops the document from loading external DTDs or entities while parsing.
        _xmlDocument.XmlResolver = null;
        _xmlDocument.LoadXml(confText);
        return this;
    }

    public II18NConfParser InflateConf(Func<Object, string, string> valueRetriever, Action<I18NConfItem> iterator) {
        if (_xmlDocument != null) {
            XmlElement element = _xmlDocument.DocumentElement;
            if (element != null) {
                I18NConfItem item = new I18NConfItem();
                // Only direct children are read, so nested elements below them are ignored.
                XmlNodeList nodeList = element.ChildNodes;
                for (int i = 0; i < nodeList.Count; i++) {
                    item.Clear();
                    XmlNode node = nodeList[i];
                    // Text and comment nodes have no attribute collection and are skipped. An
                    // element with no attributes still sends an empty record.
                    if (node != null && node.Attributes != null) {
                        foreach (XmlAttribute xmlAttr in node.Attributes) {
                            string value = valueRetriever(xmlAttr, xmlAttr.Name);
                            item.AddConf(xmlAttr.Name, value);
                        }
                        // The same item is reused for every node, so the iterator must copy what
                        // it keeps.
                        iterator(item);
                    }
                }
            }
        }
        return this;
    }

    public Func<Object, string, string> GetValueRetriever() {
        return GetValue;
    }

    public string GetValue(Object container, string key) {
        // InnerText gives the attribute's value with entities already resolved.
        XmlAttribute xmlAttr = (XmlAttribute) container;
        return xmlAttr.InnerText;
    }

    public void Dispose() {
        _xmlDocument = null;
    }
}
