/*
 * Fetches an internationalization resource bundle described by a config item, unpacks it into a
 * queryable bundle, and then answers lookups across every bundle it has unpacked. RetrieveAndParse
 * is a coroutine with a fixed order of steps. It picks a retriever by the config's RetrieverType
 * and downloads raw bytes. It then picks an unpacker by UnpackerType, unpacks the bytes and parses
 * the meta config. Only after all that does it add the bundle to the list that ContainsResource
 * and TQuery walk. Retrievers are kept only until the call reports success, after which every one
 * in the list is disposed. Dispose releases both lists and sets them to null, so no lookup may
 * follow it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class I18NBundleManager : IDisposable
{
    /// <summary>
    /// Null until Init, the config constructor or RetrieveAndParse sets it; while it is null, Name
    /// falls back to an empty string.
    /// </summary>
    private I18NResBundleConfigItem _bundleConfig;
    private List<II18NResourceRetriever> _resourceRetrieverList;
    private List<II18NResourceBundle> _resourceBundleList;

    public I18NBundleManager()
    {
        _resourceRetrieverList = new List<II18NResourceRetriever>();
        _resourceBundleList = new List<II18NResourceBundle>();
    }

    public I18NBundleManager(I18NResBundleConfigItem config)
    {
        _resourceRetrieverList = new List<II18NResourceRetriever>();
        _resourceBundleList = new List<II18NResourceBundle>();
        Init(config);
    }

    public string Name
    {
        get
        {
            return _bundleConfig != null ? _bundleConfig.Name : string.Empty;
        }
    }

    public I18NResBundleConfigItem BundleConfig
    {
        get
        {
            return _bundleConfig;
        }
        set
        {
            _bundleConfig = value;
        }
    }

    public void Init(I18NResBundleConfigItem config)
    {
        _bundleConfig = config;
    }

    /// <summary>
    /// Must be run as a coroutine; onComplete is invoked once on each return path, with (false,
    /// message, null) on failure or (true, null, this) on success.
    /// </summary>
    public IEnumerator RetrieveAndParse(I18NResBundleConfigItem config, Action<bool, string, System.Object> onComplete)
    {
        if (config != null)
        {
            BundleConfig = config;
            II18NResourceRetriever resourceRetriever = I18NResourceRetrieverFactory.GetRetriever(config.RetrieverType);

            if (resourceRetriever == null)
            {
                string log = "RetrieveResBundleAndParse,resourceRetriever config incorrect:" + config.RetrieverType;
                Debug.LogError(log);
                onComplete(false, log, null);
                yield break;
            }
            // A per-platform path, stored under the key returned by Utils.GetPlatformFolder(),
            // wins over the shared ResourcePath; a missing or empty entry falls back to
            // ResourcePath.
            string downloadPath = config.GetSubResourcePath(Utils.GetPlatformFolder());
            if (string.IsNullOrEmpty(downloadPath))
            {
                downloadPath = config.ResourcePath;
            }

            if (string.IsNullOrEmpty(downloadPath))
            {
                string log = "RetrieveResBundleAndParse, bundle path not find in config, please specify one";
                Debug.LogError(log);
                onComplete(false, log, null);
                yield break;
            }

            byte[] resourceRawBytes = null; 
            // The callback keeps only the bytes and ignores the success flag, so a retriever
            // signals failure to this method solely by handing back null.
            yield return resourceRetriever.RetriveResourceByPath(downloadPath, true, (succ, reason, resObj) => {
                    resourceRawBytes = resObj;
                });

            if (resourceRawBytes == null)
            {
                resourceRetriever.Dispose();
                string log = "RetrieveResBundleAndParse:resourceRawBytes = null";
                Debug.LogError(log);
                onComplete(false, log, null);
                yield break;
            }
            // The retriever is held in the list rather than disposed here, and is released in the
            // loop that runs after the success callback.
            _resourceRetrieverList.Add(resourceRetriever);

            II18NResourceBundle resourceBundle = I18NResourceBundleFactory.GetUnpacker(config.UnpackerType);
            if (resourceBundle == null)
            {
                string log = "RetrieveResBundleAndParse,unpacker config incorrect:" + config.UnpackerType;
                Debug.LogError(log);
                onComplete(false, log, null);
                yield break;
            }

            bool beComplete = false;
            // Here only the success flag counts; a bundle whose unpack reports false is disposed
            // and never joins the list.
            yield return resourceBundle.UnpackResourceBundle(resourceRawBytes, (succ, reason, resObj) => {
                beComplete = succ;
            });

            if (beComplete == false)
            {
                resourceBundle.Dispose();
                string log = "RetrieveResBundleAndParse,UnpackResourceBundle Failed:" + config.UnpackerType;
                Debug.LogError(log);
                onComplete(false, log, null);
                yield break;
            }

            // The meta config is parsed before the bundle becomes visible to lookups, because
            // bundles such as the asset bundle type map query keys through GetMetaConf.
            yield return resourceBundle.ParseMetaConf();

            _resourceBundleList.Add(resourceBundle);

            // The caller receives the manager itself as the result object, and the retriever
            // cleanup below runs only after this callback returns.
            onComplete(true, null, this);

            if(_resourceRetrieverList!=null)
            {
                for (int i = 0; i < _resourceRetrieverList.Count; i++)
                {
                    _resourceRetrieverList[i].Dispose();
                }
                _resourceRetrieverList.Clear();
            }
        }
        else
        {
            onComplete(false, "I18NResBundleConfigItem = null", null);
        }
    }

    public bool ContainsResource(string path)
    {
        for(int i =0;i< _resourceBundleList.Count; i++)
        {
            if(_resourceBundleList[i].ContainsResource(path))
            {
                return true;
            }
        }
        return false;
    }

    public void Dispose()
    {
        if(_resourceBundleList != null)
        {
            for (int i = 0; i < _resourceBundleList.Count; i++)
            {
                _resourceBundleList[i].Dispose();
            }
            _resourceBundleList = null;
        }

        if(_resourceRetrieverList != null)
        {
            for (int i = 0; i < _resourceRetrieverList.Count; i++)
            {
                _resourceRetrieverList[i].Dispose();
            }
            _resourceRetrieverList = null;
        }
    }

    public bool TQuery<T>(out System.Object result, string key)
    {
        // Bundles are searched in the order they were added, so the first bundle holding the key
        // answers and later ones are not consulted.
        for (int i = 0; i < _resourceBundleList.Count; i++)
        {
            II18NResourceBundle resourceBundle = _resourceBundleList[i];
            if (resourceBundle.TQuery<T>(out result, key))
            {
                return true;
            }
        }
        // On a miss the out value is default(T) boxed, which is null for reference types.
        result = default(T);
        return false;
    }
}
