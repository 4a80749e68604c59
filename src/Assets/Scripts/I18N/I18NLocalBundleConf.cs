/*
 * Parses bundle configuration, from bytes or text, with a parser picked by type name, and sorts
 * each resulting item into a keyed table of normal bundles or a list of patch bundles. Callers can
 * then look items up by key or iterate over either group or both. Parsing can be called more than
 * once and entries accumulate across calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class I18NLocalBundleConf
{
    readonly private Dictionary<string, I18NResBundleConfigItem> _dicBundleEntries;
    readonly private List<I18NResBundleConfigItem> _listPatchBundleEntries;

    public I18NLocalBundleConf()
    {
        _dicBundleEntries = new Dictionary<string, I18NResBundleConfigItem>();
        _listPatchBundleEntries = new List<I18NResBundleConfigItem>();
    }

    /// <summary>
    /// Gets a parser for the type and message class pb.I18NBundleConfig. The lambda runs the parse
    /// step and hands back the parser, whose InflateConf then calls back once per item. If there is
    /// no parser, the error is logged and nothing is added.
    /// </summary>
    void DoParseConf(string type, Func<II18NConfParser, II18NConfParser> parseAction)
    {
        var confParser = I18NConfParserFactory.GetParser(type, typeof(pb.I18NBundleConfig)) as II18NConfParser;

        if (confParser != null)
        {
            parseAction(confParser).InflateConf(confParser.GetValueRetriever(), (confItem) =>
            {
                var configItem = new I18NResBundleConfigItem();
                configItem.CreateFromConf(confItem);

                if (configItem.IsNormalBundle)
                {
                    var key = configItem.GetSearchKey();

                    // On a duplicate key the first entry is kept and later ones are logged and
                    // dropped. Patch entries are never checked for duplicates.
                    if (_dicBundleEntries.ContainsKey(key))
                    {
                        Debug.LogError("ParseMetaInfoConfig:", "Bundle Config Has Duplicate Key:", key);
                    }
                    else
                    {
                        _dicBundleEntries[configItem.GetSearchKey()] = configItem;
                    }
                }
                else
                    _listPatchBundleEntries.Add(configItem);
            });
        }
        else
        {
            Debug.LogError("ParseMetaInfoConfig:", "Parser Type Invalid:", type);
        }
    }

    public void ParseMetaInfoConfig(string type, byte[] rawBytes)
    {
        DoParseConf(type, (confParser) => confParser.ParseConf(rawBytes, null));
    }

    public void ParseMetaInfoConfig(string type, string confText)
    {
        DoParseConf(type, (confParser) => confParser.ParseConf(confText, null));
    }


    /// <summary>
    /// Returns null when the key is absent, so callers must check for null.
    /// </summary>
    public I18NResBundleConfigItem GetBundleEntry(string key)
    {
        I18NResBundleConfigItem configItem;

        if (_dicBundleEntries.TryGetValue(key, out configItem))
        {
            return configItem;
        }

        return null;
    }

    public void LoopPatchBundleEntries(Action<I18NResBundleConfigItem> iterator)
    {
        for (int i = 0; i < _listPatchBundleEntries.Count; i++)
        {
            iterator(_listPatchBundleEntries[i]);
        }
    }

    public void LoopNormalBundleEntries(Action<I18NResBundleConfigItem> iterator)
    {
        // Dictionary enumeration order is not guaranteed, while patch entries come out in the
        // order they were added.
        foreach (var item in _dicBundleEntries)
        {
            iterator(item.Value);
        }
    }

    /// <summary>
    /// Normal entries are visited first, then patch entries.
    /// </summary>
    public void LoopAllBundleEntries(Action<I18NResBundleConfigItem> iterator)
    {
        LoopNormalBundleEntries(iterator);
        LoopPatchBundleEntries(iterator);
    }
}
