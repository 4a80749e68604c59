/*
 * Keeps game config data in step with a server record. That record is JSON mapping each config key
 * to a current file name, fetched from HTTP URLs or a local file. A binary-serialized local record
 * maps each key to the file name held on disk. Decoded protobuf objects are cached per key.
 * OnAwake loads the local record, and InitAndPreLoad must then fetch the server record before any
 * config can count as loaded, after which it loads each preload key. Every load first tries local
 * bytes, then the CDN, and writes the local record back to disk.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Telveren.Utils.IO;
using LitJson;
using ProtoBuf;
using ProtoBuf.Meta;
using Telveren;

public class ConfigCenterMgr : MonoSingleton<ConfigCenterMgr>
{
	#region Inner Define
	private const string ServerRecordVersionKey = "ServerRecordVersionKey";
	private const string ConfigFolderName = "ConfigCenter";
	private const string ConfigInfoFileName = "ConfigInfo.bytes";

	/// <summary>
	/// BinaryFormatter asks this binder for each type name in the stream. Only ConfigInfo, string
	/// and System.Collections.Generic types whose generic arguments pass the same test are
	/// returned; anything else throws SerializationException, which DeserializeConfigInfoDict
	/// catches.
	/// </summary>
	private sealed class ConfigInfoBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(ConfigInfo).FullName)
			{
				return typeof(ConfigInfo);
			}
			if (typeName == typeof(string).FullName)
			{
				return typeof(string);
			}
			if (typeName.StartsWith("System.Collections.Generic.", StringComparison.Ordinal))
			{
				// The bare name is tried first, then the name qualified with the stream's assembly
				// name, for types that Type.GetType cannot find from the name alone.
				Type type = Type.GetType(typeName, false) ?? Type.GetType(typeName + ", " + assemblyName, false);
				if (type != null && IsAllowedType(type))
				{
					return type;
				}
			}
			throw new SerializationException("Unexpected type in config record: " + typeName);
		}

		/// <summary>
		/// Checks recursively, arrays by their element type. Dictionary&lt;string, ConfigInfo&gt;
		/// passes because both arguments pass, while Dictionary&lt;string, int&gt; fails on int.
		/// </summary>
		private static bool IsAllowedType(Type type)
		{
			if (type.IsArray)
			{
				return IsAllowedType(type.GetElementType());
			}
			if (type == typeof(ConfigInfo) || type == typeof(string))
			{
				return true;
			}
			if (type.Namespace != "System.Collections.Generic")
			{
				return false;
			}
			foreach (Type argument in type.GetGenericArguments())
			{
				if (!IsAllowedType(argument))
				{
					return false;
				}
			}
			return true;
		}
	}
    #endregion

    #region Property
    private string PackageVersion { get { return Global.fullVersion; } }
    public static string RecordJsonFileName { get { return "gaeBytes.json"; } }
    /// <summary>
    /// Config key to the file name the server currently publishes; filled by SetupServerRecord.
    /// </summary>
    private Dictionary<string, string> _serverRecordDict = new Dictionary<string, string>();
    /// <summary>
    /// Config key to the file name whose bytes are stored on disk; saved to ConfigInfo.bytes.
    /// </summary>
    private Dictionary<string, ConfigInfo> _localRecordDict = new Dictionary<string, ConfigInfo>();
    private Dictionary<string, object> _configDict = new Dictionary<string, object>();
    /// <summary>
    /// Per-key flag for a LoadConfig in progress, so a second caller waits instead of starting a
    /// duplicate download.
    /// </summary>
    private Dictionary<string, bool> _isLoadingDict = new Dictionary<string, bool>();
    private bool _isSetupServerRecordSuccess = false;
	public bool IsPreLoadSuccess { get; private set; }
	public string PreLoadFailConfigKey { get; private set; }
	#endregion

	#region Init
	protected override void OnAwake()
	{
		base.OnAwake();
		LoadLocalRecord();
	}

	/// <summary>
	/// The local record is emptied too, so every key reads as not loaded until it is loaded and
	/// recorded again.
	/// </summary>
	public override void ClearDataAndStatus()
	{
		base.ClearDataAndStatus();
        _serverRecordDict.Clear();
        _localRecordDict.Clear();
        _configDict.Clear();
        _isLoadingDict.Clear();
		PreLoadFailConfigKey = string.Empty;
    }
    #endregion

    #region Server Record

    /// <summary>
    /// The persistent copy wins over the bundled Resources copy. If neither exists, the dictionary
    /// created by the field initializer stays as it is.
    /// </summary>
    private void LoadLocalRecord()
	{
        byte[] recordBytes = null;
        string recordPath = GetConfigPersistentPath(ConfigInfoFileName);
        if (File.Exists(recordPath))
        {
            recordBytes = File.ReadAllBytes(recordPath);
        }
        else
        {
			TextAsset asset = Resources.Load<TextAsset>(GetConfigResourcePath(ConfigInfoFileName, true, true));
            if (null != asset && null != asset.bytes)
            {
                recordBytes = asset.bytes;
            }
        }

        if (recordBytes == null)
        {
            return;
        }
		_localRecordDict = DeserializeConfigInfoDict(recordBytes);
    }

    private IEnumerator SetupServerRecord(string recordFileName)
	{
        // http
        string url;
        WWW www = null;
        JsonData jsonData = null;
        string[] httpUrls = ConfigKeys.GetHttpDownloadUrls();
        for (int i = 0; i < httpUrls.Length; i++)
        {
            url = httpUrls[i];
            // The fourth argument grows with the attempt index: 5, 10, then 15 for every later
            // URL.
            yield return DownloadHelper.Instance.DownloadWWW(url, x => www = x, true, Math.Min((i + 1) * 5, 15), 2);
            if (null != www)
            {
                jsonData = LoadServerRecordFromWWW(url, www, recordFileName);
                // Stops at the first non-null response even if its JSON fails to parse; the local
                // fallback below then covers that case.
                break;
            }
        }

        // local
        if (null == jsonData)
        {
            jsonData = LoadServerRecordFromLocal();
        }

        // dictionary
        if (null != jsonData)
        {
            // Keys are merged with overwrite, so keys from an earlier setup stay unless the new
            // JSON replaces them.
            foreach (string key in jsonData.Keys)
            {
                _serverRecordDict[key] = jsonData[key].ToString();
            }
        }
	}

	/// <summary>
	/// A key missing from the local record yields a ConfigInfo with an empty file name, not null.
	/// </summary>
	private ConfigInfo GetRecordConfigInfo(string configKey)
	{
		if (!_localRecordDict.ContainsKey(configKey))
		{
			return new ConfigInfo(string.Empty);
		}
        return _localRecordDict[configKey];
	}

	/// <summary>
	/// The success flag is set only when the text parses; an empty or missing file returns null.
	/// </summary>
	private JsonData LoadServerRecordFromLocal()
	{
        string recordContent = ReadFileText(RecordJsonFileName);
        if (!string.IsNullOrEmpty(recordContent))
        {
            try
            {
                JsonData jsonData = JsonMapper.ToObject(recordContent);
                Debug.Log("[ConfigCenterMgr] Read record json from file, json count = " + jsonData.Count);
                _isSetupServerRecordSuccess = true;
                return jsonData;
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
        return null;
	}

	private JsonData LoadServerRecordFromWWW(string url, WWW www, string recordFileName)
	{
		JsonData serverRecordJsonData;
        try
        {
            serverRecordJsonData = JsonMapper.ToObject(www.text);
            Debug.Log("[ConfigCenterMgr] Download record json from url = " + url + " json count = " + serverRecordJsonData.Count);

            // record http success
            _isSetupServerRecordSuccess = true;
            // Records the record file name from the login data under "gaeBytes", so it is saved
            // with the other entries.
            _localRecordDict["gaeBytes"] = new ConfigInfo(recordFileName);
            return serverRecordJsonData;
        }
        catch(Exception e)
        {
            Debug.LogError(e.StackTrace);
            return null;
        }
	}
    #endregion

    #region InitAndPreLoad
    public IEnumerator InitAndPreLoad(JsonData loginJson)
	{
        IsPreLoadSuccess = false;
        Global.CdnUrl = JsonUtils.GetString(loginJson, "CDN_ROOT", string.Empty);
        string recordFileName = JsonUtils.GetString(loginJson, "gaeBytes", string.Empty);
        yield return SetupServerRecord(recordFileName);
        if (!_isSetupServerRecordSuccess)
        {
            Debug.LogError("Get ServerRecordList failed. Init CdnConfigFileDownLoader failed.");
            // The local record is not saved on this path.
            PreLoadFailConfigKey = "gaeBytes";
            yield break;
        }

		// Stored under its own key so the package version is written out with the record.
		_localRecordDict[ServerRecordVersionKey] = new ConfigInfo(PackageVersion);
        for (int i = 0, j = ConfigKeys.s_preLoadConfigList.Count; i < j; i++)
        {
			// needSaveConfigInfoFile is false here so the record file is written once, after every
			// preload key has succeeded.
			yield return LoadConfig(ConfigKeys.s_preLoadConfigList[i], false);
			// Stops at the first key that fails and reports it; earlier keys stay loaded but the
			// record is not saved.
			if (!IsConfigLoaded(ConfigKeys.s_preLoadConfigList[i]))
			{
				PreLoadFailConfigKey = ConfigKeys.s_preLoadConfigList[i];
				yield break;
			}
        }
        SaveConfigInfoToFile();
		IsPreLoadSuccess = true;
	}

	/// <summary>
	/// A key is loaded only when the server and local file names match and a non-null object is
	/// cached. If the server lists "a_v3" and the local record holds "a_v2", this returns false
	/// even with an object cached, which makes LoadConfig fetch the new file.
	/// </summary>
	public bool IsConfigLoaded(string configKey)
	{
        if (!_serverRecordDict.ContainsKey(configKey) || !_localRecordDict.ContainsKey(configKey))
        {
            return false;
        }

        var serverInfo = _serverRecordDict[configKey];
        var localInfo = _localRecordDict[configKey];
        if (!serverInfo.Equals(localInfo.fileName))
        {
            return false;
        }
        return _configDict.ContainsKey(configKey) && null != _configDict[configKey];
	}

    /// <summary>
    /// Returns null when not loaded and starts a background load, so callers must ask again later.
    /// </summary>
    public object GetConfig(string configKey)
    {
        if (IsConfigLoaded(configKey))
        {
            return _configDict[configKey];
        }
        StartCoroutine(LoadConfig(configKey));
        return null;
    }

    /// <summary>
    /// When not loaded, the handler is not called now or after the background load; only a tip is
    /// shown.
    /// </summary>
    public void UseConfigImmediately(string configKey, Action<object> handler)
    {
	    if (IsConfigLoaded(configKey))
	    {
            handler(_configDict[configKey]);
            return;
        }
        TopTip.Show(Language.GetText("Common.LoadConfigFail"));
        StartCoroutine(LoadConfig(configKey));
    }

    public IEnumerator RequestConfig(string configKey, Action<object> handler, Action onLoadConfigFail = null, bool showLoading = false)
    {
        if (IsConfigLoaded(configKey))
        {
            if (null != handler)
            {
                handler(_configDict[configKey]);
            }
            yield break;
        }

        if (showLoading)
        {
            // Either way the coroutine waits for LoadConfig to finish before checking the result
            // below.
            yield return GameStateUtils.ActiveLoadingUntil(LoadConfig(configKey));
        }
		else
		{
			yield return CoroutineProxy.Start(LoadConfig(configKey));
		}

        if (!IsConfigLoaded(configKey))
        {
            Debug.LogError("[ConfigCenterMgr] Load config fail for configKey : " + configKey);
            if (null != onLoadConfigFail)
            {
                onLoadConfigFail();
			}
			else
			{
				TopTip.Show(Language.GetText("Common.LoadConfigFail"));
			}
        }
	    else
	    {
            if (null != handler)
            {
                handler(_configDict[configKey]);
            }
		}
	}

    /// <summary>
    /// Unknown keys are ignored until the server record lists them.
    /// </summary>
    private IEnumerator LoadConfig(string configKey, bool needSaveConfigInfoFile = true)
    {
        if (!_serverRecordDict.ContainsKey(configKey))
        {
            Debug.LogError("[ConfigCenterMgr] No server text for configKey : " + configKey);
            yield break;
        }

        // Check isLoading
        if (_isLoadingDict.ContainsKey(configKey) && _isLoadingDict[configKey])
        {
            while (_isLoadingDict[configKey])
            {
                yield return null;
            }
            yield break;
        }
        _isLoadingDict[configKey] = true;

        // Check last file exist or need update
        var fileName = _serverRecordDict[configKey];
        // Local bytes are read only when the local record already names the file the server
        // publishes; otherwise the download path runs.
        if (_localRecordDict.ContainsKey(configKey)
            && _localRecordDict[configKey].fileName.Equals(fileName)
            && LoadFromLocal(configKey))
        {
            _isLoadingDict[configKey] = false;
            yield break;
        }

        // Download by http url
        yield return DownloadConfig(configKey, fileName, needSaveConfigInfoFile);
        // Cleared after the download whether or not it succeeded, so a later call can try again.
        _isLoadingDict[configKey] = false;
    }

    /// <summary>
    /// Load config from local file
    /// </summary>
    /// <param name="configKey"></param>
    /// <returns> Is load config success </returns>
    private bool LoadFromLocal(string configKey)
    {
        byte[] decodeBytes = null;
        string persistentPath = GetConfigPersistentPath(configKey);
        if (File.Exists(persistentPath))
        {
            decodeBytes = File.ReadAllBytes(persistentPath);
            Debug.Log(string.Format("[ConfigCenterMgr] Read file[{0}] from PersistentDataPath[{1}].", configKey, persistentPath));
        }
        if (decodeBytes == null)
        {
            // The key is lowercased for the Resources lookup, while the persistent file keeps the
            // key's original case.
            string resKey = GetConfigResourcePath(configKey.ToLower(), true, true);
            TextAsset asset = Resources.Load<TextAsset>(resKey);
            if (null != asset && null != asset.bytes)
            {
                decodeBytes = asset.bytes;
                Debug.Log(string.Format("[ConfigCenterMgr] Read file[{0}] from Resources[{1}].", configKey, resKey));
            }
        }

        if (null != decodeBytes)
        {
            ProtobufDecode(configKey, decodeBytes);
        }
        return IsConfigLoaded(configKey);
    }

    private IEnumerator DownloadConfig(string configKey, string fileName, bool needSaveConfigInfoFile, int retryTimes = 2)
    {
        string prefixUrl;
        for (int i = 0; i < retryTimes; i++)
        {
            // No separator is inserted, so Global.CdnUrl must end with one before "config/".
            prefixUrl = string.Format("{0}config/{1}", Global.CdnUrl, fileName);
            bool isDownloadReady = false;
            yield return DownloadHelper.Instance.DownloadDataIEnum(prefixUrl, downloadBytes =>
            {
                // download success
                if (downloadBytes != null)
                {
                    Debug.Log("[ConfigCenterMgr] Download config file success, url = " + prefixUrl + " download byte count = " + downloadBytes.Length);
					ProtobufDecode(configKey, downloadBytes);
					if (!_configDict.ContainsKey(configKey))
					{
						// A decode failure leaves isDownloadReady false, so the loop makes another
						// attempt; bytes are saved only after they decode.
						return;
					}
                    SaveConfigToFile(configKey, fileName, downloadBytes);
					if (needSaveConfigInfoFile)
					{
						SaveConfigInfoToFile();
					}
                    isDownloadReady = true;
                }

            }, 7 + i * 2);
            if (isDownloadReady)
            {
                break;
            }
        }
    }

	private void SaveConfigToFile(string configKey, string fileName, byte[] configBytes)
    {
        // The file is named after the config key, not the server file name; the record below ties
        // the two together.
        string filePath = GetConfigPersistentPath(configKey);
        FileEx.WriteAllBytes(filePath, configBytes);
        Debug.Log(string.Format("[ConfigCenterMgr] Config file has saved to {0}", filePath));

        // save local server latest record
        _localRecordDict[configKey] = new ConfigInfo(fileName);
    }

    private void SaveConfigInfoToFile()
    {
        DoSaveRecordDictToFile(_localRecordDict);
    }

    /// <summary>
    /// With saveToResourceFolder the file goes under Assets/Resources of the current directory
    /// rather than the persistent folder. An empty serialization writes nothing.
    /// </summary>
    public static void DoSaveRecordDictToFile(Dictionary<string, ConfigInfo> recordDict, bool saveToResourceFolder = false)
    {
        byte[] bytes = SerializeConfigInfoDict(recordDict);
        if (bytes.Length <= 0)
        {
            return;
        }
        var path = saveToResourceFolder ? GetConfigResourcePath(ConfigInfoFileName) : GetConfigPersistentPath(ConfigInfoFileName);
        FileEx.WriteAllBytes(path, bytes);
        Debug.Log(string.Format("[ConfigCenterMgr] Save Config info file to {0}", path));
    }

    /// <summary>
    /// The target type comes from ConfigKeys.s_keyTypeDict; a key missing there throws inside the
    /// try and is handled like bad bytes.
    /// </summary>
    private void ProtobufDecode(string configKey, byte[] configBytes)
    {
        try
        {
            _configDict[configKey] = RuntimeTypeModel.Default.Deserialize(new MemoryStream(configBytes), null, ConfigKeys.s_keyTypeDict[configKey]);
        }
        catch(Exception e)
        {
            // Removing the entry keeps an older object from surviving a failed decode, so
            // IsConfigLoaded reports false.
            _configDict.Remove(configKey);
            Debug.LogError("[ConfigCenterMgr] Change config stream to object fail with configKey = " + configKey + ", Exception = " + e);
        }
    }

    /// <summary>
    /// Returns an empty dictionary on null bytes or any deserialization failure, so callers never
    /// get null.
    /// </summary>
    private Dictionary<string, ConfigInfo> DeserializeConfigInfoDict(byte[] bytes)
    {
        Dictionary<string, ConfigInfo> dictionary = new Dictionary<string, ConfigInfo>();
        if (bytes == null)
        {
            return dictionary;
        }
        MemoryStream stream = new MemoryStream(bytes);
        stream.Position = 0;
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new ConfigInfoBinder();
        try
        {
            dictionary = (Dictionary<string, ConfigInfo>)bf.Deserialize(stream);
        }
        catch (Exception ex)
        {
            Debug.LogError("[ConfigCenterMgr] Deserialize local record fail, with exception : " + ex.Message);
        }
        return dictionary;
    }

    /// <summary>
    /// Convert Dictonary to Bytes
    /// </summary>
    private static byte[] SerializeConfigInfoDict(Dictionary<string, ConfigInfo> dict)
    {
        MemoryStream stream = new MemoryStream();
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(stream, dict);

        // convert memoryStream to byte[]
        byte[] bytes = new byte[stream.Length];
        // Serialize leaves the position at the end, so the stream is rewound before copying out
        // its bytes.
        stream.Position = 0;
        stream.Read(bytes, 0, (int)bytes.Length);

        return bytes;
    }

    /// <summary>
    /// Creates the ConfigCenter folder as a side effect of every path lookup, so writers need no
    /// directory check.
    /// </summary>
    private static string GetConfigPersistentPath(string fileName)
    {
        string dir = Path.Combine(Application.persistentDataPath, ConfigFolderName);
        FileEx.EnsureDirectoryExist(dir);
        return Path.Combine(dir, fileName);
	}

    /// <summary>
    /// GetConfigResourcePath("ConfigInfo.bytes", true, true) gives "ConfigCenter/ConfigInfo", the
    /// form Resources.Load expects. The default arguments give an absolute path under
    /// Assets/Resources, with backslashes turned into slashes.
    /// </summary>
    private static string GetConfigResourcePath(string fileName, bool onlyRelativePath = false, bool withoutExtension = false)
    {
        string resKey = string.Format("{0}/{1}", ConfigFolderName, !withoutExtension ? fileName : Path.GetFileNameWithoutExtension(fileName));
        return !onlyRelativePath ? string.Format("{0}/Assets/Resources/{1}", Environment.CurrentDirectory.Replace("\\", "/"), resKey) : resKey;
    }

    public static void WriteFileText(string text, string fileName, bool saveToResourceFolder = false)
    {
        var path = saveToResourceFolder ? GetConfigResourcePath(fileName) : GetConfigPersistentPath(fileName);
        FileEx.WriteAllText(path, text, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// An empty persistent file also falls through to the Resources copy. If neither has text, an
    /// empty string is returned.
    /// </summary>
    private string ReadFileText(string fileName)
    {
        // persistent path
        string persistentPath = GetConfigPersistentPath(fileName);
        string read = string.Empty;
        if (File.Exists(persistentPath))
        {
            read = File.ReadAllText(persistentPath);
            Debug.Log(string.Format("[ConfigCenterMgr] Read file[{0}] from PersistentDataPath.", fileName));
        }
        // resource path
        if (string.IsNullOrEmpty(read))
        {
            TextAsset asset = Resources.Load<TextAsset>(GetConfigResourcePath(fileName, true, true));
            if (asset != null && !string.IsNullOrEmpty(asset.text))
            {
                read = asset.text;
            }
            Debug.Log(string.Format("[ConfigCenterMgr] Read file[{0}] from Resources.", fileName));
        }
        return read;
	}
	#endregion
}
