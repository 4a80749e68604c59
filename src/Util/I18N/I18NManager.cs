using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using pb;
using ICSharpCode.SharpZipLib.Zip;
//using Debug = Logger.Debug;
//using DebugFlag = Logger.DebugFlag;

public class I18NManager : CSharpSingleton<I18NManager> , IDisposable
{
    #region Initializtion

    private Dictionary<string, I18NLocal> _dicManagedLocal = new Dictionary<string, I18NLocal>();
    private List<I18NLocal> _listManagedLocal = new List<I18NLocal>();
    private pb.I18NVersionLocalConfig _currentLocalConfig = null;
    private I18NLocal _defaultLocal = null;

    private bool _initialized = false;
    private string _initializeError = null;
    public event System.Action<bool> onInitializeComplete;

    public bool Initialized
    {
        get { return _initialized; }
        set
        {
            _initialized = value;
            CallbackInitializeCompelteEvent();
        }
    }

    public string InitializeError
    {
        get { return _initializeError; }
        set { _initializeError = value; }
    }

    #region WaitForInitialized

    public IEnumerator WaitForInitialized()
    {
        while (!Initialized)
        {
            yield return null;
        }
    }

    #endregion

    #region Initialize

    public void Initialize(Action<bool> onInitializeResult, Action<bool> onDefaultLocalLoaded)
    {
        if (!_initialized)
        {
            CSharpSingleton<I18NCoroutineExecutor>.Instance.Start(InitializeInCotoutine(onInitializeResult, onDefaultLocalLoaded));
        }
        else
        {
            if (onDefaultLocalLoaded != null)
            {
                onDefaultLocalLoaded(true);
                onDefaultLocalLoaded = null;
            }
            if (onInitializeResult != null)
            {
                onInitializeResult(string.IsNullOrEmpty(_initializeError));
                onInitializeResult = null;
            }
        }
    }

    public IEnumerator InitializeInCotoutine(Action<bool> onInitializeResult, Action<bool> onDefaultLocalLoaded)
    {
        try
        {
            CSharpSingleton<I18NHttpCache>.Instance.Initizlie();

#if !I18N_DEBUGCHANNEL
            string FolderPath = I18NDirectory.ZipTempFolder;
            if (Directory.Exists(FolderPath))
            {
                Directory.Delete(FolderPath, true);
            }
#endif
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }

        #region RequestConfig

        bool requestSucc = false;
        object configObj = null;

        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(
            "I18NVersionLocal.bytes",
            (obj) =>
            {
                configObj = obj;
                requestSucc = true;
            },
            () =>
            {
                requestSucc = false;
            },
            false);

        #endregion

        if (!requestSucc)
        {
            var initializeError = "ConfigCenter Reqeust Failed";
            Debug.LogError("I18NManager:", initializeError);

            if (onInitializeResult != null)
                onInitializeResult(false);

            this.InitializeError = initializeError;

            this.Initialized = true;

            if (onDefaultLocalLoaded != null)
                onDefaultLocalLoaded(false);
        }
        else
        {
            yield return this.InitializeRootConfig(configObj, onInitializeResult, onDefaultLocalLoaded);
        }
    }

   
    private void CallbackInitializeCompelteEvent()
    {
        if (onInitializeComplete != null)
        {
            onInitializeComplete(string.IsNullOrEmpty(this.InitializeError));
        }
    }

    private IEnumerator InitializeRootConfig(object obj, Action<bool> onInitializeResult, Action<bool> onDefaultLocalLoaded)
    {
        bool matched = false;

        pb.I18NVersionLocalConfig matchedConfig = null;

        pb.I18NVersionLocalConfigAry configAry = (obj as pb.I18NVersionLocalConfigAry);
        if (configAry != null && configAry.ary.Count > 0)
        {
            for (int i = 0; i < configAry.ary.Count; i++)
            {
                string version = configAry.ary[i].version;
                if (Global.fullVersion.StartsWith(version))
                {
                    matched = true;
                    matchedConfig = configAry.ary[i];
                    break;
                }
                else
                {
                    if (version.StartsWith("RegEx|"))
                    {
                        string regEx = version.Substring("RegEx|".Length);

                        Regex regex = new Regex(regEx);

                        if (!string.IsNullOrEmpty(Global.fullVersion) && regex.Match(Global.fullVersion).Success)
                        {
                            matched = true;
                            matchedConfig = configAry.ary[i];
                            break;
                        }
                    }
                }
            }
        }

        if (matched)
        {
            _currentLocalConfig = matchedConfig;

            #region Load Default Local

            string defaultLocalName = "English";

            bool isLoadSucc = false;
            I18NLocal loadedDefaultLocal = null;

            yield return LoadLocal(defaultLocalName, (succ, reason, localObj) => 
            {
                isLoadSucc = succ;
                loadedDefaultLocal = (I18NLocal)localObj;
            });

            if (isLoadSucc)
            {
                _defaultLocal = loadedDefaultLocal;

                if (onDefaultLocalLoaded != null)
                {
                    onDefaultLocalLoaded(true);
                    onDefaultLocalLoaded = null;
                }
            }

            #endregion

            #region Load Golbal

            if (Language.CurrentLanguage != defaultLocalName)
            {
                loadedDefaultLocal = null;

                yield return LoadLocal(Language.CurrentLanguage, (succ, reason, localObj) =>
                {
                    isLoadSucc = isLoadSucc && succ;
                    loadedDefaultLocal = (I18NLocal)localObj;
                });

                if (isLoadSucc && loadedDefaultLocal != null)
                {
                    _dicManagedLocal[Language.CurrentLanguage] = loadedDefaultLocal;
                    _listManagedLocal.Add(loadedDefaultLocal);
                }
            }

            #endregion

            if (onInitializeResult != null)
            {
                onInitializeResult(isLoadSucc);
            }
        }
        else
        {
            string initializeError = "Can not find config for current version:" + (configAry != null ? ProtocolHelper.ToString(typeof(pb.I18NVersionLocalConfigAry), configAry, 0) : string.Empty);
            Debug.LogError("I18NManager:", initializeError);

            if (onInitializeResult != null)
                onInitializeResult(false);

            this.InitializeError = initializeError;
        }

        this.Initialized = true;

        if (onDefaultLocalLoaded != null)
        {
            onDefaultLocalLoaded(false);
        }
    }

    public IEnumerator LoadBundleInLocal(string bundleName, Action<bool> onLoadResult)
    {
        for (int i = 0; i < _listManagedLocal.Count; i++)
        {
            I18NLocal local = _listManagedLocal[i];

            yield return local.LoadBundleSpecified(bundleName, (succ, reason, localObj) => {
                if(onLoadResult!= null)
                {
                    onLoadResult(succ);
                }
            });
        }
    }

    private IEnumerator LoadLocal(string localName, Action<bool, string, object> onInitializeResult)
    {
        if (_currentLocalConfig == null)
        {
            this.InitializeError = "_currentLocalConfig = null";
            Debug.LogError("LoadLocal:", InitializeError);

            onInitializeResult(false, this.InitializeError, null);
            yield break;
        }

        if (_dicManagedLocal.ContainsKey(localName))
        {
            Debug.LogError("LoadLocal:", "Local Already Loaded:", localName);
            onInitializeResult(true, "Local Already Loaded", _dicManagedLocal[localName]);
            yield break;
        }

        pb.I18NLocalConfig configForLocal = FindI18NLocalConfig(_currentLocalConfig, localName);

        if (configForLocal == null)
        {
            this.InitializeError = "FindI18NLocalConfig() = null";
            Debug.LogError("LoadLocal:", InitializeError);

            onInitializeResult(false, this.InitializeError, null);
            yield break;
        }

        I18NLocal local = new I18NLocal(localName);
        yield return local.RetrieveAndParse(I18NLocalConfig.CopyFromProtobuf(configForLocal),
            delegate(bool succ, string reason, object obj)
            {
                if (!succ)
                {
                    this.InitializeError = reason;
                }
                onInitializeResult(succ, reason, local);
            });
    }

    private pb.I18NLocalConfig FindI18NLocalConfig(pb.I18NVersionLocalConfig localConfig, string localName)
    {
        for (int i = 0; i < localConfig.ary.Count; i++)
        {
            if (localConfig.ary[i].name == localName)
            {
                return localConfig.ary[i];
            }
        }
        return null;
    }

    #endregion

    #region Switch

    public void SwitchLocal(string localName, Action<bool, string, object> onSwitchResult)
    {
        CSharpSingleton<I18NCoroutineExecutor>.Instance.Start(SwitchLocalInCoroutine(localName, onSwitchResult));
    }

    public IEnumerator SwitchLocalInCoroutine(string localName, Action<bool, string, object> onSwitchResult)
    {
        for (int i = 0; i < _listManagedLocal.Count; i++)
        {
            if (_listManagedLocal[i].Name == localName)
            {
                Debug.LogError("SwitchLocalInCoroutine:Local already loaded:", localName);
                onSwitchResult(false, null, null);
                yield break;
            }
        }

        DisposeCurrentLocal();
        yield return LoadLocal(localName, (succ, reason, localObj) =>
        {
            I18NLocal loadedLocal = localObj as I18NLocal;
            if (succ && loadedLocal != null)
            {
                _dicManagedLocal[localName] = loadedLocal;
                _listManagedLocal.Add(loadedLocal);
            }
            onSwitchResult(succ, reason, localObj);
        });
    }

    private void DisposeCurrentLocal()
    {
        for (int i = 0; i < _listManagedLocal.Count; i++)
            _listManagedLocal[i].Dispose();
        _listManagedLocal.Clear();
        _dicManagedLocal.Clear();
    }

    #endregion

    public bool Contains(string key, string type, string category = null, string localName = null)
    {
        if (!Initialized)
        {
            if(Debug.enabled)
                Debug.Log("I18NManager:", "has not initialized while detect contains:", key, "@", type, (category != null ? "." + category : string.Empty));
            return false;
        }

        if (!string.IsNullOrEmpty(localName))
        {
            return _dicManagedLocal.ContainsKey(localName) && _dicManagedLocal[localName].Contains(key, type, category);
        }
        else
        {
            for (int i = _listManagedLocal.Count - 1; i >= 0; i--)
            {
                I18NLocal local = _listManagedLocal[i];
                if (local.Contains(key, type, category))
                {
                    return true;
                }
            }

            if (_defaultLocal != null && _defaultLocal.Contains(key, type, category))
            {
                return true;
            }
        }

        return false;
    }

    public T TQuery<T>(string key, string type, string category = null, string localName = null, bool outputLogOnQueryFail = true)
    {
        if (!Initialized)
        {
            if (Debug.enabled)
                Debug.Log("I18NManager:", "has not initialized while query:", key, "@", type, (category != null ? "." + category : string.Empty));
            return default(T);
        }

        T result;

        if (!string.IsNullOrEmpty(localName))
        {
            I18NLocal local;
            if (_dicManagedLocal.TryGetValue(localName, out local))
            {
                local.TQuery<T>(out result, key, type, category);
                return result;
            }
            else
            {
                Debug.LogError("I18NManager:", "Local does not exist:", localName);
                return default(T);
            }
        }
        else
        {
            for (int i = _listManagedLocal.Count - 1; i >= 0; i--)
            {
                I18NLocal local = _listManagedLocal[i];
                if(local.TQuery<T>(out result, key, type, category))
                {
                    return result;
                }
            }

            if (_defaultLocal != null && _defaultLocal.TQuery<T>(out result, key, type, category))
            {
                return result;
            }
        }

        if(outputLogOnQueryFail)
            Debug.Log("I18NManager:", "does not find value for:", key);

        return default(T);
    }

    public void ReturnBackRes(object resObj)
    {
        if (resObj != null)
        {
            CSharpSingleton<I18NRefCounter>.Instance.ReturnBackI18NRes(resObj);
        }
    }

    #endregion

    #region UQuery

    public string QueryText(string key, string type, string category = null, string localName = null)
    {
        return TQuery<string>(key, type, category, localName, false);
    }

    public string[] QueryTextArray(string key, string type, string category = null, string localName = null)
    {
        List<string> texts = null;
        int i = 0;
        string text;
        string currentKey = key + i;
        bool foundAtLest = false;

        while ((text = TQuery<string>(currentKey, type, category, localName, false)) != null)
        {
            foundAtLest = true;

            if (texts == null)
                texts = new List<string>();

            texts.Add(text);

            currentKey = key + (++i);
        }

        return foundAtLest ? texts.ToArray() : null;
    }

    public Sprite QuerySprite(string key, string type, string category = null, string localName = null)
    {
        return TQuery<Sprite>(key, type, category, localName);
    }

    public AudioClip QueryAudio(string key, string type, string category = null, string localName = null, bool outputLogOnQueryFail = true)
    {
        return TQuery<AudioClip>(key, type, category, localName, outputLogOnQueryFail);
    }

    public Texture2D QueryTexture2D(string key, string type, string category = null, string localName = null)
    {
        return TQuery<Texture2D>(key, type, category, localName);
    }

    public Font QueryFont(string key, string type, string category = null, string localName = null)
    {
        return TQuery<Font>(key, type, category, localName);
    }

    public GameObject QueryGameObject(string key, string type, string category = null, string localName = null)
    {
        return TQuery<GameObject>(key, type, category, localName);
    }

    public AssetBundle QueryAssetBundle(string key, string type, string category = null, string localName = null)
    {
        return TQuery<AssetBundle>(key, type, category, localName);
    }

    #region Language

    public string QueryLanguageText(string key, string category = null, string localName = null)
    {
        return QueryText(key, "Language", category, localName);
    }

    public string[] QueryLanguageTextArray(string key, string category = null, string localName = null)
    {
        return QueryTextArray(key, "Language", category, localName);
    }

    #endregion

    #region CdnImageUrl

    public string QueryCdnImageUrl(string key, string category = null, string localName = null)
    {
        return QueryText(key, "CdnImageUrl", category, localName);
    }

    public string[] QueryCdnImageUrlArray(string key, string category = null, string localName = null)
    {
        return QueryTextArray(key, "CdnImageUrl", category, localName);
    }

    #endregion

    public string QueryGeneralConfigUrl(string key, string category = null, string localName = null)
    {
        return QueryText(key, "GeneralConfigUrl", category, localName);
    }


    #region Localized

    public Sprite QueryLocalizedSprite(string key, string localName = null)
    {
        return QuerySprite(key, "Sprite", "Localized", localName);
    }

    public Texture2D QueryLocalizedTexture2D(string key, string localName = null)
    {
        return QueryTexture2D(key, "Texture2D", "Localized", localName);
    }

    public Font QueryLocalizedFont(string key, string localName = null)
    {
        return QueryFont(key, "Font", "Localized", localName);
    }

    public AudioClip QueryLocalizedAudio(string key, string localName = null, bool outputLogOnQueryFail = false)
    {
        return QueryAudio(key, "Audio", "Localized", localName, outputLogOnQueryFail);
    }

    public GameObject QueryLocalizedGameObject(string key, string localName = null)
    {
        return QueryGameObject(key, "GameObject", "Localized", localName);
    }

    #endregion

    #region PlatformSpecific

    public AssetBundle QueryPlatformSpecificAssetBundle(string key, string localName = null)
    {
        return QueryAssetBundle(I18NUrlProcessor.PlaceHolder_Platform + "_" + key, "AssetBundle", "PlatformSpecific", localName);
    }

    #endregion

    #endregion

    #region Dispose

    public void Dispose()
    {
        DisposeCurrentLocal();

        _currentLocalConfig = null;

        if (_defaultLocal != null)
        {
            _defaultLocal.Dispose();
            _defaultLocal = null;
        }
    }

    #endregion
}
