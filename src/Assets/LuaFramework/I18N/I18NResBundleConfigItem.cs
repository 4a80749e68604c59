/*
 * Holds the settings for one resource bundle and fills them from a parsed key-value config entry,
 * inferring the retriever and unpacker kinds when they are left as "auto". CreateFromConf first
 * copies the known keys. It also collects every "resourcePath_"-prefixed key into a table of
 * per-key paths. It then derives the retriever type from a scheme prefix on ResourcePath and the
 * unpacker type from its file extension. The derivation runs after all keys are read, so key order
 * in the source config does not affect it.
 */
using System;
using System.Collections.Generic;

public class I18NResBundleConfigItem
{
    public enum BundleLoadPolicy
    {
        Default,
        LoadOnInit,
        Deferred,
        OnUse,
    }

    private string _name;
    private string _resourcePath;
    private string _retrieverType;
    private string _unpackerType;
    private BundleLoadPolicy _loadPolicy;
    private int _priority;//priority = 0 normal package
    private string _patchTo;
    /// <summary>
    /// Maps the suffix after "resourcePath_" to a path; it is filled only by CreateFromConf and
    /// read by GetSubResourcePath.
    /// </summary>
    private Dictionary<string, string> _dicSubResourcePaths;

    /// <summary>
    /// Both types start as "auto" so CreateFromConf derives them unless the config names them; the
    /// load policy starts as LoadOnInit, not Default.
    /// </summary>
    public I18NResBundleConfigItem()
    {
        _retrieverType = "auto";
        _unpackerType = "auto";
        _loadPolicy = BundleLoadPolicy.LoadOnInit;
        _dicSubResourcePaths = new Dictionary<string, string>();
    }

    public string RetrieverType
    {
        get
        {
            return _retrieverType;
        }
        set
        {
            _retrieverType = value;
        }
    }
    public string UnpackerType
    {
        get
        {
            return _unpackerType;
        }
        set
        {
            _unpackerType = value;
        }
    }
    public string ResourcePath
    {
        get
        {
            return _resourcePath;
        }
        set
        {
            _resourcePath = value;
        }
    }
    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public BundleLoadPolicy LoadPolicy
    {
        get
        {
            return _loadPolicy;
        }
        set
        {
            _loadPolicy = value;
        }
    }

    public int Priority
    {
        get
        {
            return _priority;
        }
        set
        {
            _priority = value;
        }
    }

    public bool IsNormalBundle
    {
        get
        {
            // Any nonzero priority, negative values included, counts as not normal.
            return Priority == 0;
        }
    }

    public string PatchTo
    {
        get
        {
            return _patchTo;
        }
        set
        {
            _patchTo = value;
        }
    }

    /// <summary>
    /// Returns null for an unknown key rather than throwing; a null key makes ContainsKey throw
    /// ArgumentNullException.
    /// </summary>
    public string GetSubResourcePath(string key)
    {
        if(_dicSubResourcePaths.ContainsKey(key))
        {
            return _dicSubResourcePaths[key];
        }
        return null;
    }

    public void CreateFromConf(I18NConfItem conf)
    {
        if(conf != null)
        {
            foreach (var item in conf.DicKeyValuePair)
            {
                string keyName = item.Key;
                switch (keyName)
                {
                    case "name":
                        Name = item.Value;
                        break;
                    case "resourcePath":
                        ResourcePath = item.Value;
                        break;
                    case "retrieverType":
                        RetrieverType = item.Value;
                        break;
                    case "unpackerType":
                        UnpackerType = item.Value;
                        break;
                    case "loadPolicy":
                        // Enum.Parse is case-sensitive here and throws on a value that names no
                        // member; the exception leaves CreateFromConf, so the remaining keys and
                        // the auto derivation are skipped.
                        LoadPolicy = (BundleLoadPolicy)Enum.Parse(typeof(BundleLoadPolicy), item.Value);
                        break;
                    case "priority":
                        // A non-numeric value leaves priority at 0, meaning a normal bundle,
                        // because TryParse writes 0 to its out argument on failure.
                        int.TryParse(item.Value, out _priority);
                        break;
                    case "patchTo":
                        PatchTo = item.Value;
                        break;
                }
                // Checked outside the switch because the exact "resourcePath" case does not match
                // prefixed keys; for example "resourcePath_abc" stores its value under "abc".
                if(item.Key.StartsWith("resourcePath_"))
                {
                    string resKey = item.Key.Substring("resourcePath_".Length);
                    _dicSubResourcePaths[resKey] = item.Value;
                }
            }

            if(RetrieverType == "auto")
            {
                bool beKown = false;
                if(!string.IsNullOrEmpty(ResourcePath))
                {
                    string splitStr = "://";
                    string[] paths = ResourcePath.Split(new string[] { splitStr }, StringSplitOptions.None);
                    if(paths.Length > 0)
                    {
                        switch (paths[0])//retriever type
                        {
                            case "http":
                                beKown = true;
                                RetrieverType = "http";
                                break;
                            case "https":
                                beKown = true;
                                // https
                                RetrieverType = "http";
                                break;
                            case "StreamingAssets":
                                beKown = true;
                                RetrieverType = "streaming_assets";
                                ResourcePath = string.Join(splitStr, paths, 1, paths.Length - 1);
                                break;
                            case "Resources":
                                beKown = true;
                                RetrieverType = "resources_folder";
                                ResourcePath = string.Join(splitStr, paths, 1, paths.Length - 1);
                                break;
                        }
                    }
                }
                // A path without "://" leaves paths[0] as the whole path and matches no case, so
                // it falls back to http, as do an empty path and an unknown scheme.
                if (!beKown)
                {
                    RetrieverType = "http";
                }
            }

            // Works on ResourcePath after any scheme prefix was stripped, comparing only the text
            // after the last dot, case-sensitively: "strings.properties" gives stringtable,
            // "ui.assetbundle" gives assetbundle, and a path with no dot or an unknown extension
            // gives zip. Per-platform paths are not considered, so the unpacker comes from
            // ResourcePath even when a sub path is the one downloaded.
            if (UnpackerType == "auto")
            {
                bool beKown = false;
                if( !string.IsNullOrEmpty(ResourcePath))
                {
                    string[] temp = ResourcePath.Split(new string[] { "." }, StringSplitOptions.None);
                    if(temp.Length > 1)
                    {
                        // unpack type
                        switch (temp[temp.Length - 1])
                        {
                            case "zip":
                                beKown = true;
                                UnpackerType = "zip";
                                break;
                            case "txt":
                            case "properties":
                                beKown = true;
                                UnpackerType = "stringtable";
                                break;
                            case "assetbundle":
                                beKown = true;
                                UnpackerType = "assetbundle";
                                break;

                        }
                    }
                }
                if (!beKown)
                {
                    UnpackerType = "zip";
                }
            }
        }
    }

    /// <summary>
    /// The search key is simply the bundle name, which stays null if the config had no "name" key.
    /// </summary>
    public string GetSearchKey()
    {
        return Name;
    }

}
