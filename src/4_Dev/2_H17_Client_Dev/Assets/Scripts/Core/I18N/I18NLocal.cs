/*
 * Manages one locale's localized resources. RetrieveAndParse fetches a meta config through a
 * retriever chosen by the config and parses it into _localBundleConf. It then loads the
 * load-on-init bundles, then the patch bundles, and reports completion; deferred bundles load
 * after that on the shared coroutine executor. Normal bundles are kept in a list and in a
 * name-keyed dictionary, and patch bundles in a list sorted by priority. Queries turn type and
 * category into a bundle key, search matching patch bundles first and then the normal bundle; a
 * missing normal bundle is loaded asynchronously while the query returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class I18NLocal :IDisposable
{
    private string _localName;
    private I18NLocalConfig _localConf;

    /// <summary>
    /// Only retrievers whose config was parsed successfully are added here; they stay alive until
    /// Dispose.
    /// </summary>
    private List<II18NResourceRetriever> _resourceRetrieverList = new List<II18NResourceRetriever>();
    /// <summary>
    /// The list and the dictionary hold the same manager instances; the dictionary gives lookup by
    /// bundle name and is used to reject duplicate names.
    /// </summary>
    private List<I18NBundleManager> _listBundleManager = new List<I18NBundleManager>();
    private Dictionary<string, I18NBundleManager> _dicBundleManager = new Dictionary<string, I18NBundleManager>();

    //热更包
    private List<I18NBundleManager> _listPatchBundleManager = new List<I18NBundleManager>();

    /// <summary>
    /// Coroutines added here are stopped in Dispose.
    /// </summary>
    private List<Coroutine> _listRunningCoroutines = new List<Coroutine>();

    private I18NLocalBundleConf _localBundleConf = new I18NLocalBundleConf();

    public I18NLocal()
    {
    }

    public I18NLocal(string localName)
    {
        _localName = localName;
    }

    public string Name
    {
        get
        {

            return _localName;
        }
        set
        {
            _localName = value;
        }
    }

    public I18NLocalConfig LocalConf
    {
        get
        {

            return _localConf;
        }

        set
        {
            _localConf = value;
        }
    }					

    /// <summary>
    /// 从hot中更新config数据后
    /// parse config数据
    /// </summary>
    public IEnumerator RetrieveAndParse(I18NLocalConfig config, Action<bool, string, object> onComplete)
    {
        // A null config reports failure immediately with a fixed message and loads nothing.
        if (config != null)
        {
            LocalConf = config;

            var resourceRetriever = I18NResourceRetrieverFactory.GetRetriever(config.RetrieverType);
            if (resourceRetriever == null)
            {
                string errStr = "RetrieveAndParse,resourceRetriever config incorrect:" + config.RetrieverType;
                Debug.LogError(errStr);
                onComplete(false, errStr, null);
                yield break;
            }

            string resPath = config.ResourcePath;

            byte[] resourceRawBytes = null;
            // The callback ignores the success flag; success is judged only by whether bytes were
            // delivered.
            Action<bool, string, byte[]> cb = (succ, reason, resObj) => { resourceRawBytes = resObj; };
            yield return resourceRetriever.RetriveResourceByPath(resPath, false, cb);
            if (resourceRawBytes == null)
            {
                resourceRetriever.Dispose();
                string errStr = "RetrieveAndParse:resourceRawBytes = null";
                Debug.LogError(errStr);
                onComplete(false, errStr, null);
                yield break;
            }
            else
            {
                // Takes the text after the last dot and cuts any query string. For example,
                // "conf/zh.json?v=3" gives "json?v=3", then "json". With no dot, LastIndexOf
                // returns -1, so the whole path is used.
                string extension = resPath.Substring(resPath.LastIndexOf(".", StringComparison.Ordinal)+1);
                if (extension.IndexOf("?", StringComparison.Ordinal) >= 0)
                {
                    extension = extension.Substring(0,extension.IndexOf("?", StringComparison.Ordinal));
                }

                bool isSupport = I18NConfParserFactory.CheckIfSupportType(extension);
                if (!isSupport)
                {
                    resourceRetriever.Dispose();
                    string errStr = "RetrieveAndParse:extension not support:" + extension;
                    Debug.LogError(errStr);
                    onComplete(false, errStr, null);
                    yield break;
                }

                // The retriever is kept only on this path; every failure path above disposes it
                // instead.
                _resourceRetrieverList.Add(resourceRetriever);
                _localBundleConf.ParseMetaInfoConfig(extension, resourceRawBytes);

                //======加载本地bundle============
                bool allSucc = true;
                // allSucc latches: once any bundle reports false it stays false, and later true
                // results cannot reset it.
                yield return LoadDefaultBundles((bool succ, string reason, object resObj)=>{ allSucc = allSucc ? succ : false; });

                //加载补丁
                yield return LoadPatchBundles((bool succ, string reason, object resObj) => { allSucc = allSucc ? succ : false; });
                // Completion is reported before deferred bundles start, so callers cannot rely on
                // deferred bundles being loaded yet.
                onComplete(allSucc, null, this);

                //加载后置Bundle
                _listRunningCoroutines.Add(CSharpSingleton<I18NCoroutineExecutor>.Instance.Start(LoadDeferredBundles(
                    (bool succ, string reason, object obj) => { }
                )));
            }
        }
        else
        {
            onComplete(false,"I18NLocal:Local Config = null", null);
        }
    }

    /// <summary>
    /// 加载热更包
    /// </summary>
    public IEnumerator LoadPatchBundles(Action<bool, string, object> onComplete)
    {
        // Collects every patch entry from the parsed config before loading any of them.
        var needLoadBundleList = new List<I18NResBundleConfigItem>();
        _localBundleConf.LoopPatchBundleEntries((item)=> {
            needLoadBundleList.Add(item);
        });
        yield return LoadBundlesParallel(needLoadBundleList, (bool succ, string reason, object obj) => {
            // Only results that carry a bundle manager are kept; failed loads are silently
            // skipped.
            I18NBundleManager mgr = obj as I18NBundleManager;
            if (mgr != null)
            {
                _listPatchBundleManager.Add(mgr);
            }
        });
        // Sorts by descending priority, for example 1, 5, 3 becomes 5, 3, 1. This lets queries try
        // the highest-priority patch first.
        _listPatchBundleManager.Sort((mgr1, mgr2) => { return mgr2.BundleConfig.Priority - mgr1.BundleConfig.Priority; });
        yield break;
    }

    public IEnumerator LoadDefaultBundles(Action<bool, string, object> onComplete)
    {
        // Bundles whose policy is LoadOnInit; they are awaited before RetrieveAndParse reports
        // completion.
        yield return LoadSpecPolicyBundles(I18NResBundleConfigItem.BundleLoadPolicy.LoadOnInit, onComplete);
    }

    public IEnumerator LoadDeferredBundles(Action<bool, string, object> onComplete)
    {
        // Bundles with the Deferred policy, started after completion has been reported.
        yield return LoadSpecPolicyBundles(I18NResBundleConfigItem.BundleLoadPolicy.Deferred, onComplete);
    }

    public IEnumerator LoadBundleSpecified(string bundleName, Action<bool, string, object> onComplete)
    {
        I18NResBundleConfigItem needLoadBundleConf = null;
        // The loop never stops early, so if several entries share the name, the last one wins.
        _localBundleConf.LoopNormalBundleEntries((item) =>
        {
            if(item.Name == bundleName)
            {
                needLoadBundleConf = item;
            }
        });
        // An unknown name reports failure without attempting a load.
        if(needLoadBundleConf == null)
        {
            Debug.LogError("I18NLocal:","LoadBundleSpecified,","BundleConfig Not Found:", bundleName);
            onComplete(false, null, null);
            yield break;
        }
        yield return LoadBundle(needLoadBundleConf, onComplete);

    }

    public IEnumerator LoadSpecPolicyBundles(I18NResBundleConfigItem.BundleLoadPolicy policy,Action<bool, string, object> onComplete)
    {
        var needLoadBundleList = FilterSpecPolicyBundleEntries(policy);
        bool succ = true;
        // Each bundle's result is stored through PushToNormalPackage, and any single failure makes
        // the overall result false.
        yield return LoadBundlesParallel(needLoadBundleList, (bool innerSucc, string reason, object obj) =>
        {
            PushToNormalPackage(innerSucc, reason, obj);
            if (!innerSucc)
            {
                succ = false;
            }
        }
        );
        // Called once after all bundles finish, carrying only the aggregate flag.
        onComplete(succ,null,null);
    }

    public IEnumerator LoadBundlesParallel(List<I18NResBundleConfigItem> needLoadBundleList, Action<bool, string, object> onComplete)
    {

        // Despite the name, bundles load one after another, because each yield return waits for
        // one bundle before the next starts.
        for (int i = 0; i < needLoadBundleList.Count; i++)
        {
            yield return LoadBundle(needLoadBundleList[i], onComplete);
        }
    }

    public IEnumerator LoadBundle(I18NResBundleConfigItem configItem, Action<bool, string, object> onComplete)
    {
        // A fresh manager is created per load; its result reaches the caller through onComplete.
        var mgr = new I18NBundleManager(configItem);
        yield return mgr.RetrieveAndParse(configItem, onComplete);
    }

    private void PushToNormalPackage(bool succ, string reason, object obj)
    {
        I18NBundleManager mgr = obj as I18NBundleManager;
        if (mgr != null)
        {
            // On a duplicate name the first manager stays registered and the newly loaded one is
            // disposed. This also covers two asynchronous loads of the same bundle started from
            // TQuery.
            if (_dicBundleManager.ContainsKey(mgr.Name))
            {
                mgr.Dispose();
                return;
            }
            _listBundleManager.Add(mgr);
            _dicBundleManager.Add(mgr.Name, mgr);
        }
    }

    private List<I18NResBundleConfigItem> FilterSpecPolicyBundleEntries(I18NResBundleConfigItem.BundleLoadPolicy policy)
    {
        List<I18NResBundleConfigItem> needLoadBundleList = new List<I18NResBundleConfigItem>();
        _localBundleConf.LoopNormalBundleEntries((item) =>
        {
            if (item.LoadPolicy == policy)
            {
                needLoadBundleList.Add(item);
            }
        });
        return needLoadBundleList;
    }

    #region 结束释放
    public void Dispose()
    {
        // Stops the tracked coroutines first, so deferred loads cannot push managers while
        // teardown runs.
        for (int i = 0; i < _listRunningCoroutines.Count; i++)
        {
            CSharpSingleton<I18NCoroutineExecutor>.Instance.Stop(_listRunningCoroutines[i]);
        }
        _listRunningCoroutines.Clear();

        // Normal managers are disposed and the references dropped; the dictionary is then cleared
        // because it holds the same instances.
        if (_listBundleManager != null)
        {
            for (int i = 0; i < _listBundleManager.Count; i++)
            {
                _listBundleManager[i].Dispose();
            }
            _listBundleManager = null;
        }

        if (_dicBundleManager != null)
        {
            _dicBundleManager.Clear();
            _dicBundleManager = null;
        }

        if (_resourceRetrieverList != null)
        {
            for (int i = 0; i < _resourceRetrieverList.Count; i++)
            {
                _resourceRetrieverList[i].Dispose();
            }
            _resourceRetrieverList = null;
        }
    }

    #endregion



    private string TryGetBundleKey(string type, string category = null)
    {
        // Builds "type.category", for example "ui" and "main" give "ui.main". An empty or null
        // category leaves just "ui". Wildcards are then replaced by I18NUrlProcessor.
        string key = type;
        if (!String.IsNullOrEmpty(category))
        {
            key += "." + category;
        }

        //替换通配符
        key = I18NUrlProcessor.ReplaceWildcard(key);

        // A key that is empty after wildcard replacement is logged and returned as null.
        if (String.IsNullOrEmpty(key))
        {
            Debug.LogError("I18NLocal:", "res key invalid(null)");
            return null;
        }

        return key;
    }

    public bool Contains(string key, string type, string category = null)
    {
        // Uses the same lookup order as TQuery: matching patch bundles in priority order, then the
        // normal bundle. Unlike TQuery, it never triggers a load.
        string bundleName = TryGetBundleKey(type, category);

        //先在热更包里找
        for (int i = 0; i < _listPatchBundleManager.Count; i++)
        {
            var bundleManager = _listPatchBundleManager[i];
            if (bundleManager != null)
            {
                if (bundleManager.BundleConfig != null && bundleManager.BundleConfig.PatchTo == bundleName)
                {
                    if (bundleManager.ContainsResource(key))
                    {
                        return true;
                    }
                }
            }

        }

        //再在原包里找
        if (_dicBundleManager.ContainsKey(bundleName))
        {
            var mgr = _dicBundleManager[bundleName];
            if (mgr.ContainsResource(key))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when a patch or the normal bundle supplies the value. Otherwise it sets
    /// result to default(T) and may start loading the bundle.
    /// </summary>
    public bool TQuery<T>(out T result, string key, string type , string category = null)
    {
        string bundleName = TryGetBundleKey(type, category);

        // An invalid bundle key returns false without searching any bundle.
        if (string.IsNullOrEmpty(bundleName))
        {
            result = default(T);
            return false;
        }
        //先在热更包里找
        for (int i = 0; i < _listPatchBundleManager.Count; i++)
        {
            var bundleManager = _listPatchBundleManager[i];
            if (bundleManager != null)
            {
                if (bundleManager.BundleConfig != null && bundleManager.BundleConfig.PatchTo == bundleName)
                {
                    object resObj;
                    if (bundleManager.TQuery<T>(out resObj, key) && resObj != null)
                    {
                        //补丁替换的是string，这里就产生bug了，只能这样绕
                        //然而对于非string类型，还是难以区分是null还是default
                        if (!((T)resObj).Equals(default(T)))
                        {
                            // The first matching patch in priority order wins; lower-priority
                            // patches and the normal bundle are not consulted.
                            result = (T)resObj;
                            return true;
                        }
                    }
                }
            }

        }

        //再在原包里找
        if (_dicBundleManager.ContainsKey(bundleName))
        {
            // Once the normal bundle is loaded, its answer is final: its success flag and value
            // are returned as-is, with no further fallback.
            var mgr = _dicBundleManager[bundleName];
            object resObj;
            bool succ = mgr.TQuery<T>(out resObj, key);
            result = (T)resObj;
            return succ;
        }

        Debug.LogWarning("I18NLocal:", "bundle not loaded:", bundleName);
        //异步加载,如果配置里有这个包的话
        var bundleConf = _localBundleConf.GetBundleEntry(bundleName);
        if (bundleConf != null)
        {
            CSharpSingleton<I18NCoroutineExecutor>.Instance.Start(
                LoadBundle(bundleConf,
                    PushToNormalPackage
                )
            );

        }
        else
        {
            Debug.LogError("I18NLocal:", "bundle conf not find:", bundleName);

        }

        // Reached both when a load was started and when no config entry exists.
        result = default(T);
        return false;


    }


    /// <summary>
    /// Typed wrappers over TQuery; each shares its key, type and category rules and its lookup
    /// order.
    /// </summary>
    public bool QueryText(out string result, string key, string type, string category=null)
    {
        return TQuery<string>(out result, key, type, category);
    }

    public bool QuerySprite(out Sprite result, string key, string type, string category = null)
    {
        return TQuery<Sprite>(out result, key, type, category);

    }

    public bool QueryAudio(out AudioClip result, string key, string type, string category = null)
    {
        return TQuery<AudioClip>(out result, key, type, category);
    }

    public bool QueryTexture2D(out Texture2D result, string key, string type, string category = null)
    {
        return TQuery<Texture2D>(out result, key, type, category);
    }

    public bool QueryGameObject(out GameObject result, string key, string type, string category = null)
    {
        return TQuery<GameObject>(out result, key, type, category);
    }
}
