/*
 * Loads a JSON config file into Data through the Request coroutine, so callers must wait for it to
 * finish before reading Data. A copy saved in persistentDataPath/Config comes first and the
 * bundled Resources copy second. A copy is accepted only if its stored file-name key equals
 * signedFileName; otherwise the file is downloaded, with up to two attempts. Downloaded data is
 * stamped with version, file name and update time and then written back to the cache; in the
 * editor it is also written into Assets/Resources/Config.
 */
using System.Collections;
using System.Text;
using System.IO;
using UnityEngine;
using LitJson;

public class CacheFile
{
    public const string VersionKey = "version";
    public const string FileNameKey = "CacheFile_fileName";
    public const string UpdateTimeKey = "CacheFile_updateTime";

    private JsonData _data;
    public JsonData Data
    {
        get
        {
            return _data;
        }
        private set
        {
            _data = value;
        }
    }
    [XLua.Hotfix]
    public IEnumerator Request(string fileName, string signedFileName, string url = "")
    {
        // An empty url falls back to the CDN config folder plus the signed file name.
        url = !string.IsNullOrEmpty(url) ? url : Global.CdnUrl + "config/" + signedFileName;
        
        // 優先讀取已快取檔案
        string configPath = Path.Combine(Application.persistentDataPath, "Config");
        FileEx.EnsureDirectoryExist(configPath);
        configPath = Path.Combine(configPath, fileName);
        
        string configText = string.Empty;
        if (File.Exists(configPath))
        {
            configText = File.ReadAllText(configPath);
            if (Debug.enabled)
            {
                Debug.Log(string.Format("[CacheFile] Read file[{0}] from PersistentDataPath.", fileName));
            }
        }

        // 其次讀取本地端資源
        if (string.IsNullOrEmpty(configText))
        {
            // Resources paths carry no extension, so it is stripped from the name.
            var textAsset = Resources.Load<TextAsset>("Config/" + Path.GetFileNameWithoutExtension(fileName));
            if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
            {
                configText = textAsset.text;
            }
            if (Debug.enabled)
            {
                Debug.Log(string.Format("[CacheFile] Read file[{0}] from Resources.", fileName));
            }
        }

        if (!string.IsNullOrEmpty(configText))
        {
            try
            {
                // On a parse error only the stack trace is logged and Data keeps whatever it held
                // before.
                Data = JsonMapper.ToObject(configText);
            }
            catch(System.Exception ex)
            {
                Debug.LogError(ex.StackTrace);
            }

            if (Data != null)
            {
                // The signed name works as the version check: a cache written for "a_v1.json"
                // while "a_v2.json" is requested is dropped and downloaded again.
                var cachedFileName = JsonUtils.GetString(Data, FileNameKey, string.Empty);
                // 如果檔名不符，則重新下載檔案
                if (cachedFileName != signedFileName)
                {
                    if (Debug.enabled)
                    {
                        Debug.Log(string.Format("[CacheFile] File[{0}] is out of date.", cachedFileName));
                    }

                    Data = null;
                }
                else
                {
                    // A matching local copy ends the coroutine here, without a download or
                    // rewrite, in the editor as well.
                    yield break;
                }
            }
        }
        
        // 如果沒有任何資料時，或為編輯器重新連線下載檔案
        if (Data == null || Application.isEditor)
        {
            // Two attempts; afterwards Data stays null if both fail.
            yield return TryDownload(url, 2);
        }

        if (Data != null)
        {
            // These stamps make the saved file pass the name check on the next Request.
            Data[VersionKey] = Global.fullVersion;
            Data[FileNameKey] = signedFileName;
            Data[UpdateTimeKey] = Utils.ConvertUTCDateTimeInt(System.DateTime.UtcNow);
            FileEx.WriteAllText(configPath, JsonMapper.ToJson(Data), Encoding.UTF8, true);
            if (Debug.enabled)
            {
                Debug.Log(string.Format("[CacheFile] Config file has saved to {0}", configPath));
            }

            if (Application.isEditor)
            {
                string configPath2 = System.Environment.CurrentDirectory.Replace("\\", "/") + "/Assets/Resources/Config/" + fileName;
                FileEx.WriteAllText(configPath2, JsonMapper.ToJson(Data), Encoding.UTF8, true);
            }
        }
        else
        {
            Debug.LogError(string.Format("[CacheFile] Load config file {0} error!", fileName));
        }
    }
    [XLua.Hotfix]
    private IEnumerator TryDownload(string url, int retryTimes)
    {
        // Each attempt polls once per frame; an HTTP error or a parse error costs one attempt, and
        // success sets Data and returns.
        while (retryTimes > 0)
        {
            var www = new WWW(url);
            var time = Time.time;

            while (!www.isDone)
            {
                // A timeout ends the whole download, not just this attempt, so no retry follows.
                if ((Time.time - time) < Config.LoadBundleConfigTimeout)
                {
                    yield return 0;
                    continue;
                }

                Debug.LogError("Load Config Timeout:" + url);
                yield break;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("download config file fail,url=", url, ", error=", www.error);                
            }
            else
            {
                try
                {
                    Data = JsonMapper.ToObject(www.text);
                    yield break;
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex.StackTrace);
                }
            }

            --retryTimes;
        }
    }
}
