/*
 * Keeps a per-language translation file under the persistent data path in step with the version
 * the server assigns. Init starts Request, which splits Global.userData.languageConfig into a
 * version, a signed file name and a locale. It checks the version against the app and the loaded
 * text, and when the cached signed name differs it starts SynlanguageNew to download from the
 * CDN's trans folder. The download gets the signed name and version appended as key lines, is
 * written to disk and is applied to Language. ReadLanguageFile serves a cached file only while its
 * version key matches Global.fullVersion; otherwise it deletes the file and parses the bundled
 * resource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;

public class LanguageCacheFile
{
    static readonly bool isDebug = false;
    static readonly string fileNameKey = "Language.fileMD5";
    static readonly string versionKey = "Language.version";

    /// <summary>
    /// The language version with its last dot segment removed, which Request compares with
    /// Global.version.
    /// </summary>
    private string versionCachekey;
    private string languageVersion;

    //当前缓存的文件名
    private string currentfileName;

    /// <summary>
    /// The second and third underscore parts of the config name; stored in downloaded files under
    /// fileNameKey and compared with the cached name to decide whether to download.
    /// </summary>
    private string signedFileName;
    private string downLoadFileName;
    public LanguageCacheFile()
    {
        this.versionCachekey = string.Empty;
        this.languageVersion = string.Empty;
    }
    public IEnumerator SynlanguageNew(string language, int index = 0)
    {
        var content = "";
        var subUrl = Path.Combine(Global.CdnUrl, "trans");
        subUrl = string.Format("{0}/{1}", subUrl, downLoadFileName);
        var www = new WWW(subUrl);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
            content = www.text;
            try
            {
                // Newlines are replaced with a literal backslash-n so each appended value stays on
                // one line of the file.
                content += string.Format("\n{0} = {1}\n", fileNameKey, this.signedFileName.Replace(Environment.NewLine, "\\n"));
                content += string.Format("\n{0} = {1}\n", versionKey, this.languageVersion.Replace(Environment.NewLine, "\\n"));

                string localPath = Path.Combine(Application.persistentDataPath, "Localization");
                localPath = Path.Combine(localPath, language);
                localPath = Path.Combine(localPath, "Language.txt");
                // Written to the same path that ReadLanguageFile and GetCachedFileName read, so
                // the next lookup sees the new signed name and version.
                FileEx.WriteAllText(localPath, content, Encoding.UTF8, true);
                DebugLog("语言文件 （" + language + "):同步完成");
                this.SynchronizationLanguage(content);
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
    }
    public string GetCachedFileName(string languageType)
    {
        string value = string.Empty;
        if (languageType == Language.CurrentLanguage)
        {
            // The current language is already loaded, so its signed name comes from Language
            // rather than from disk.
            value = Language.GetText(fileNameKey, true);
        }
        else
        {
            // Reading may delete an out-of-date cached file as a side effect; a missing or empty
            // key yields an empty string.
            Dictionary<string, string> source = this.ReadLanguageFile(languageType);
            if (!source.TryGetValue(fileNameKey, out value) || string.IsNullOrEmpty(value))
            {
                Debug.LogWarning("The key \"" + fileNameKey + "\"doesn't exist or is empty.");
                value = string.Empty;
            }
        }
        return value;
    }
    private void SynchronizationLanguage(string fileInfo)
    {
        Dictionary<string, string> output = new Dictionary<string, string>();
        TextParser.Parse(fileInfo, ref output);
        Language.UpdateLanguage(output);
    }

    public Dictionary<string, string> ReadLanguageFile(string languageType)
    {
        Dictionary<string, string> text = new Dictionary<string, string>();

        string filePath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath
            , "Localization");
        filePath = Path.Combine(filePath, languageType + "/Language.txt");
        bool isFileExist = true;
        if (File.Exists(filePath))
        {
            var fileInfo = File.ReadAllText(filePath);
            fileInfo = SpecialLanguage.ReplaceTexts(fileInfo);

            TextParser.Parse(fileInfo, ref text);
            Utils.MergeDictionary(text, SpecialLanguage.GetTexts(), true);
            //这个是原始包中的版本号 第一次打包进去 然后 代码逻辑判断进行更新
            string tmpLanguageVsion;
            if (!text.ContainsKey(versionKey))
            {
                tmpLanguageVsion = string.Empty;
            }
            else
            {
                tmpLanguageVsion = text[versionKey];
            }
            string version = Global.fullVersion;
            // A cache written for another full version is discarded, and isFileExist set to true
            // here means the code falls back to the bundled resource below.
            if (tmpLanguageVsion != version)
            {
                isFileExist = true;
                text.Clear();
                File.Delete(filePath);
            }
            else
            {
                // When the version matches, the cached text is kept and the bundled resource is
                // skipped.
                isFileExist = false;
            }
        }

        if (isFileExist)
        {
            // This is also reached when no cached file exists, because isFileExist starts as true.
            TextAsset textAsset = Resources.Load<TextAsset>("Localization/" + languageType + "/Language");
            if (textAsset != null)
            {
                string s = SpecialLanguage.ReplaceTexts(textAsset.text);
                TextParser.Parse(s, ref text);
                Utils.MergeDictionary(text, SpecialLanguage.GetTexts(), true);
            }
            else
            {
                Debug.LogError("读取资源失败.");
            }
            Resources.UnloadAsset(textAsset);
            textAsset = null;
        }

        return text;
    }

    public void CheckPathIsExists(string language)
    {
        string filePath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath
           , "Localization");
        filePath = Path.Combine(filePath, language);
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
            DebugLog(string.Format("[LanguageCacheFile] LanguageCacheFile files[{0}] create", filePath));
        }
    }
    public void DebugLog(string message)
    {
        if (!isDebug) return;
        Debug.Log("[[LanguageCacheFile log]]------" + message);
    }
    public void Init()
    {
        CoroutineProxy.Start(this.Request());
    }
    /// <summary>
    /// 这里获得服务器的语言就是 en-GB or en_GB
    /// </summary>
    /// <param name="language"></param>
    /// <returns></returns>
    public static string GetLanguageTypeByServerMap(string language)
    {
        foreach (var item in SupportedLanguages.ServerMap)
        {
            // Only the map value is lowercased, so a match requires language to already be
            // lowercase; the first matching key is returned, or null if none matches.
            if (item.Value.ToLower() == language)
            {
                return item.Key;
            }
        }
        return null;
    }
    /// <summary>
    /// 更新下载逻辑
    /// </summary>
    /// <returns></returns>
    public IEnumerator Request()
    {
       
        if (Application.isEditor)
        {
            yield break;
        }
        var startTime = Time.time;
        if (string.IsNullOrEmpty(Global.userData.languageConfig))
        {
            yield break;
        }
        this.downLoadFileName = Global.userData.languageConfig;
        // Needs at least three underscore parts, and a third part with at least two hyphen parts,
        // or the indexing throws. Example: A_B_C-D-E gives version A, locale C-D and signed name
        // B_C-D-E.
        var v = this.downLoadFileName.Split('_');
        var t = v[2].Split('-');
        var local = t[0] + "-" + t[1];
        this.languageVersion = v[0];
        var ctt = this.languageVersion.Split('.');
        if (ctt.Length == 0)
        {
            yield break;
        }
        this.versionCachekey = ctt[0];
        for (int i = 1; i < ctt.Length; i++)
        {
            if (i != ctt.Length - 1)
            {
                this.versionCachekey += "." + ctt[i];
            }
        }
        local = GetLanguageTypeByServerMap(local);

        // Continues toward a download only when this trimmed version matches the app version code.
        if (Utils.GetVersionCode(Global.version) != Utils.GetVersionCode(this.versionCachekey))
        {
            yield break;
        }

        // Stops when the offered version is older than the one in the loaded text; equal versions
        // continue.
        if (Utils.GetVersionCode(this.languageVersion) < Utils.GetVersionCode(Language.GetText(versionKey, true)))
        {
            yield break;
        }
        this.signedFileName = string.Format("{0}_{1}", v[1], v[2]);

        string localPath = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath
          , "Localization");
        if (!Directory.Exists(localPath))
        {
            Directory.CreateDirectory(localPath);

            Debug.Log(string.Format("[LanguageCacheFile] LanguageCacheFile files[{0}] create", localPath));
        }
        if (!Application.isEditor)
        {
            this.CheckPathIsExists(Language.CurrentLanguage);
            string file = this.GetCachedFileName(Language.CurrentLanguage);
            // An unchanged signed name means the cache is current, so no download starts.
            if (file != this.signedFileName)
            {
                CoroutineProxy.Start(this.SynlanguageNew(Language.CurrentLanguage, 1));
            }
        }
        if (Debug.enabled)
        {
            Debug.Log("Load LanguageFile success. . Time: " + (Time.time - startTime).ToString("F4"));
        }
    }


}
