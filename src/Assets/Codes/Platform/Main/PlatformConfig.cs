/*
 * Holds the platform-side sharing configuration and the encrypted local config storage.
 * FacebookFeedPicName keeps string keys for share and feed types. TencentSocialLanguageItem picks
 * one localized title and description pair at random. Both social data classes start an
 * asynchronous config request when constructed and fill a map from share key to status, which
 * IsQuietOpen then reads; the Tencent variant also merges server language strings into the global
 * Language table. PlatformConfigUtils writes and reads text files, Base64 AES-encrypted by
 * default, and turns their text into LitJson data; ReadConfig chains LoadTextFile, Decrypt and
 * StringToJsonData.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using LitJson;
using System.Security.Cryptography;
using System.IO;

using XLua;

/// <summary>
/// 平台社交信息-Facebook
/// </summary>
public class FacebookFeedPicName
{
    ///普通通知
    public const string Common = "common";
    //偷取
    public const string Steal = "steal";
    //攻击
    public const string Attack = "attack";
    //防御
    public const string Defensed = "defensed";
    //损坏
    public const string Damaged = "damaged";
    //摧毁
    public const string Destroyed = "destroyed";
    //拉警艇
    public const string Wanted = "wanted";
    //一级警艇
    public const string WantedIn = "wantedIn";
    //警艇攻击
    public const string WantedAttack = "wantedShare";
    //超越好友
    public const string ExceedFriend = "exceedFriend";
    public const string olTime = "olTime";
    //转盘抽取
    public const string SpinSent = "SpinSent";
    //召回
    public const string ReCall = "recall";
    //拼图抽取
    public const string PuzzleSent = "PuzzleSent";
    //Dungeon召唤
    public const string DungeonInvite = "dungeonInvite";
    //Dungeon击杀
    public const string DungeonDefeat = "dungeonDefeat";
    //dungeon Rescuing
    public const string MercyAttack = "mercyAttack";
    //Mercy Club
    public const string Mercy = "mercy";
    //Police
    public const string Police = "police";
    //Protect WildLife
    public const string Protect = "protect";
    //探索岛屿
    public const string FindIsland = "findIsland";
    //交朋友
    public const string BeyondFriend = "beyondFriend";
    //angry bird 捞海鲜
    public const string AngryBird = "angryBird";
    //捞收到投降
    public const string Capitulate = "caoutulate";
    //puzzle 好友交换
    public const string PuzzleExchange = "puzzleExchange";
    //angryBird交换
    public const string AngryBirdExchange = "angryBirdExchange";
    //无人岛
    public const string EmptyIsland = "emptyIsland";
    //雷炸求救
    public const string BoomAskHelp = "boomAskHelp";
}

/// <summary>
/// Chooses one localized share title and description for a share type when constructed; the texts
/// are fixed after that, so a new instance is needed for a new random pick.
/// </summary>
public class TencentSocialLanguageItem
{
    public string title;
    public string desc;

    public TencentSocialLanguageItem(string type)
    {
        // The integer Random.Range excludes its upper bound, so with three description entries
        // index is 0, 1 or 2; with zero entries Range(0, 0) returns 0.
        var index = UnityEngine.Random.Range(0, Language.GetArray($"Tencent.{type}.desc").Length);
        // Title and description use the same index so they stay a matching pair, for example
        // tittle1 with desc1; the key spelling "tittle" must match the language table as written.
        title = Language.GetText($"Tencent.{type}.tittle{index}", true);
        desc = Language.GetText($"Tencent.{type}.desc{index}", true);
    }

    public override string ToString()
    {
        // Output starts with the object's default string, which is the type name, and then adds
        // one line each for title and desc.
        var text = new StringBuilder(base.ToString());
        text.AppendLine("title:" + title);
        text.AppendLine("desc:" + desc);
        return text.ToString();
    }
}

/// <summary>
/// Tracks which Facebook share types may be sent quietly, using the ShareDefaultQuiet config
/// delivered by ConfigCenterMgr.
/// </summary>
public class FacebookSocialData
{
    private const string ShareImageVersion = "";//当前版本号

    /// <summary>
    /// Maps a share key to its status from the config; only status 1 counts as open.
    /// </summary>
    private readonly Dictionary<string, int> _quietOpenList;


    public FacebookSocialData()
    {
        _quietOpenList = new Dictionary<string, int>();
        // The request runs as a coroutine, so the map is empty until the callback fires, and until
        // then IsQuietOpen returns true for every type.
        CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("ShareDefaultQuiet.bytes", SetupShareDefaultQuietConfig));
    }

    /// <summary>
    /// 设置配置
    /// </summary>
    /// <param name="configObject"></param>
    public void SetupShareDefaultQuietConfig(object configObject)
    {
        // A null result keeps whatever entries an earlier load stored.
        if (configObject == null) return;

        // Cleared first so a repeated callback replaces the previous set instead of adding to it.
        _quietOpenList.Clear();
        pb.ShareDefaultQuietConfigAry _serverConfig = (pb.ShareDefaultQuietConfigAry)configObject;
        for (int i = 0, iMax = _serverConfig.ary.Count; i < iMax; i++)
        {
            var config = _serverConfig.ary[i];
            // Dictionary.Add throws on a duplicate shareKey, which stops the loop and leaves the
            // map only partly filled.
            _quietOpenList.Add(config.shareKey, config.status);
        }

    }

    /// <summary>
    /// Keys absent from the config are treated as open: status 1 gives true, status 0 or 2 gives
    /// false, and an unknown key gives true.
    /// </summary>
    public bool IsQuietOpen(string type)
    {
        if (_quietOpenList.ContainsKey(type))
        {
            return _quietOpenList[type] == 1;
        }
        else
        {
            return true;
        }
    }
}

public class TencentSocialConfig
{
}

public class TencentSocialData
{
    /// <summary>
    /// Share key to status, filled by SetupShareDefaultQuietConfig and read by IsQuietOpen.
    /// </summary>
    private readonly Dictionary<string, int> _quietOpenList;
    /// <summary>
    /// Language key to text from PlatformLanguage.bytes, merged into Language after every load.
    /// </summary>
    private readonly Dictionary<string, string> _platformLanguages;

    public TencentSocialData()
    {
        _quietOpenList = new Dictionary<string, int>();
        _platformLanguages = new Dictionary<string, string>();

        // Both config requests start at once as separate coroutines, and their callbacks may
        // arrive in either order.
        SetRequestConfig();
    }

    /// <summary>
    /// 配置获取key
    /// </summary>
    void SetRequestConfig()
    {
        CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("ShareDefaultQuiet.bytes", SetupShareDefaultQuietConfig));
        CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("PlatformLanguage.bytes", SetupPlatformLanguageConfig));
    }

    public void SetupPlatformLanguageConfig(object configObject)
    {
        if (configObject == null) return;

        _platformLanguages.Clear();
        // The data is fetched again from ConfigCenterMgr by file name; the passed configObject is
        // checked only for null.
        pb.PlatformLanguageConfigAry _serverConfig = (pb.PlatformLanguageConfigAry)MonoSingleton<ConfigCenterMgr>.Instance.GetConfig("PlatformLanguage.bytes");

        if (_serverConfig.ary.Count > 0)
        {
            var _list = _serverConfig.ary;
            for (int i = 0; i < _list.Count; i++)
            {
                var servcerConfig = _list[i];
                // A duplicate languageKey makes Add throw, so the merge below is skipped for that
                // load.
                _platformLanguages.Add(servcerConfig.languageKey, servcerConfig.languageValue);
            }
        }
        // Runs even when the config list is empty, in which case the merged dictionary has no
        // entries.
        Language.MergeDicitionary(_platformLanguages);
    }


    public void SetupShareDefaultQuietConfig(object configObject)
    {
        if (configObject == null) return;

        _quietOpenList.Clear();
        pb.ShareDefaultQuietConfigAry _serverConfig = (pb.ShareDefaultQuietConfigAry)configObject;
        for (int i = 0, iMax = _serverConfig.ary.Count; i < iMax; i++)
        {
            var config = _serverConfig.ary[i];
            _quietOpenList.Add(config.shareKey, config.status);
        }

    }

    /// <summary>
    /// Same rule as the Facebook version: a missing key counts as open, and a listed key counts as
    /// open only with status 1.
    /// </summary>
    public bool IsQuietOpen(string type)
    {
        if (_quietOpenList.ContainsKey(type))
        {
            return _quietOpenList[type] == 1;
        }
        else
        {
            return true;
        }
    }
}

/// <summary>
/// 平台配置文件缓存读写
/// </summary>
public class PlatformConfigUtils
{
    /// <summary>
    /// Encrypt and Decrypt both take their key from the UTF-8 bytes of this text, so a file can
    /// only be read back while this value stays the same.
    /// </summary>
    private static string crypt = "PLACEHOLDER_KEY_32_BYTES_0000000";

    /// <summary>
    /// File.CreateText replaces any existing file and needs the folder to exist already, which
    /// CreateDirectory can ensure beforehand.
    /// </summary>
    public static void CreateTextFile(string fileName, string strFileData, bool isEncryption = true)
    {
        StreamWriter m_st;

        string m_strSaveData;
        if (isEncryption)
            m_strSaveData = Encrypt(strFileData);
        else
            m_strSaveData = strFileData;
        m_st = File.CreateText(fileName);

        m_st.Write(m_strSaveData);
        m_st.Close();
    }

    /// <summary>
    /// File.OpenText throws if the file is missing; ReadConfig checks File.Exists before it calls
    /// this method.
    /// </summary>
    public static string LoadTextFile(string fileName, bool isEncryption = true)
    {
        StreamReader sr = File.OpenText(fileName);
        string data = sr.ReadToEnd();
        sr.Close();
        if (isEncryption)
        {
            return Decrypt(data);
        }
        else
        {
            return data;
        }

    }

    /// <summary>
    /// RijndaelManaged uses a 128-bit block by default, so this is AES in ECB mode with no IV;
    /// PKCS7 pads to a multiple of 16 bytes, so a 20-byte UTF-8 input gives 32 cipher bytes and 44
    /// Base64 characters.
    /// </summary>
    public static string Encrypt(string toE)
    {
        var key = Encoding.UTF8.GetBytes(crypt);
        var rijndaelManaged = new RijndaelManaged
        {
            Key = key,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7
        };

        var cryptoTransform = rijndaelManaged.CreateEncryptor();
        var plainBytes = Encoding.UTF8.GetBytes(toE);
        var cipherBytes = cryptoTransform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        return Convert.ToBase64String(cipherBytes, 0, cipherBytes.Length);
    }

    /// <summary>
    /// The exact reverse of Encrypt: input that is not Base64 throws FormatException, and a
    /// different key or altered data usually fails the padding check with a CryptographicException.
    /// </summary>
    public static string Decrypt(string toD)
    {
        var key = Encoding.UTF8.GetBytes(crypt);
        var rijndaelManaged = new RijndaelManaged
        {
            Key = key,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7
        };

        var cryptoTransform = rijndaelManaged.CreateDecryptor();
        var encryptedBytes = Convert.FromBase64String(toD);
        var cipherBytes = cryptoTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
        return Encoding.UTF8.GetString(cipherBytes);

    }

    /// <summary>
    /// 字符转JsonData数据
    /// </summary>
    /// <param name="fileText">File text.</param>
    public static JsonData StringToJsonData(string fileText)
    {
        // A parse failure does not reach the caller: the stack trace is logged and an empty
        // JsonData is returned, so callers never get null.
        JsonData tmpJsonData = null;
        try
        {

            tmpJsonData = JsonMapper.ToObject(fileText);
        }
        catch (Exception e)
        {
            tmpJsonData = new JsonData();
            Debug.LogError(e.StackTrace);
        }
        return tmpJsonData;
    }

    /// <summary>
    /// 将JSON转化为字符串
    /// </summary>
    public static string JsonDataToString(JsonData mData)
    {
        return JsonMapper.ToJson(mData);
    }

    /// <summary>
    /// 从文件读取配置
    /// </summary>
    /// <returns></returns>
    public static JsonData ReadConfig(string configPath)
    {
        // An existing file is always decrypted because LoadTextFile is called with its default, so
        // only files saved by CreateTextFile with encryption on can be read here.
        JsonData localJsonData;
        if (File.Exists(configPath))
        {
            var textData = LoadTextFile(configPath);

            localJsonData = StringToJsonData(textData);
        }
        else
        {
            // A missing file gives an empty JsonData rather than null, the same as a parse
            // failure.
            localJsonData = new JsonData();
        }
        return localJsonData;
    }

    public static void CreateDirectory(string configPath)
    {
        // Errors while creating the folder are logged but not rethrown, so a later CreateTextFile
        // on that path can still fail.
        if (!Directory.Exists(configPath))
        {
            try
            {
                Directory.CreateDirectory(configPath);
            }
            catch (Exception e)
            {
                Debug.LogError(e.StackTrace);
            }
        }
    }
}
