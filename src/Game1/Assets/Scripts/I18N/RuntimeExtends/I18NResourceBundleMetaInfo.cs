/*
 * Loads a package's meta-info config into two lookup tables of I18NResourceBundleMetaInfoItem, one
 * keyed by resource name and one by in-package path. Raw bytes are decoded as UTF-8 and handed to
 * the parser registered for the given type. Every inflated config item is offered to both tables.
 * Lookups return null or false for unknown keys. Dispose empties the tables but leaves the object
 * usable for another parse.
 */
using System;
using System.Collections.Generic;

public class I18NResourceBundleMetaInfo : IDisposable
{
    /// <summary>
    /// Keyed by GetSearchKey, which is the item's name.
    /// </summary>
    readonly Dictionary<string, I18NResourceBundleMetaInfoItem> _dicMetaInfoEntries;
    /// <summary>
    /// Keyed by the item's path value from the config.
    /// </summary>
    readonly Dictionary<string, I18NResourceBundleMetaInfoItem> _dicMetaInfoEntriesByPath;

    public I18NResourceBundleMetaInfo()
    {
        this._dicMetaInfoEntries = new Dictionary<string, I18NResourceBundleMetaInfoItem>();
        this._dicMetaInfoEntriesByPath = new Dictionary<string, I18NResourceBundleMetaInfoItem>();
    }

    public void ParseMetaInfoConfig(string type, byte[] rawBytes)
    {
        string confText = I18NTextUtil.ConvertBytesToString(rawBytes);
        this.ParseMetaInfoConfig(type, confText);
    }

    public void ParseMetaInfoConfig(string type, string confText)
    {
        var confParser = I18NConfParserFactory.GetParser(type);
        if (confParser != null)
        {
            confParser.ParseConf(confText).InflateConf(confParser.GetValueRetriever(), conf =>
            {
                I18NResourceBundleMetaInfoItem item = new I18NResourceBundleMetaInfoItem();
                item.CreateFromConf(conf);
                var searchKey = item.GetSearchKey();
                // The first item wins on a duplicate name. With two items named "title", the later
                // one is left out of this table, though its path may still be added below.
                if (!this._dicMetaInfoEntries.ContainsKey(searchKey))
                {
                    this._dicMetaInfoEntries.Add(searchKey, item);
                }
                if (!this._dicMetaInfoEntriesByPath.ContainsKey(item.Path))
                {
                    this._dicMetaInfoEntriesByPath.Add(item.Path, item);
                }
            });
        }
        else
        {
            // An unknown parser type logs an error and leaves both tables unchanged.
            Debug.LogError(new object[] { "ParseMetaInfoConfig:", "Parser Type Invalid:", type });
        }
    }

    public bool ContainsResouce(string key)
    {
        return _dicMetaInfoEntries.ContainsKey(key);
    }
    public I18NResourceBundleMetaInfoItem GetResouceEntry(string key)
    {
        I18NResourceBundleMetaInfoItem item;
        if (_dicMetaInfoEntries.TryGetValue(key, out item))
        {
            return item;
        }
        return null;
    }

    public I18NResourceBundleMetaInfoItem GetResouceEntryByPath(string path)
    {
        I18NResourceBundleMetaInfoItem item;
        if (this._dicMetaInfoEntriesByPath.TryGetValue(path, out item))
        {
            return item;
        }
        return null;
    }

    #region IDispose
    public void Dispose()
    {
        if (this._dicMetaInfoEntries != null)
        {
            _dicMetaInfoEntries.Clear();
        }
        if (this._dicMetaInfoEntriesByPath != null)
        {
            _dicMetaInfoEntriesByPath.Clear();
        }
    }
    #endregion
}
