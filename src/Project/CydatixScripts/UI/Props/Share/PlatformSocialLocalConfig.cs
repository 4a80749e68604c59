/*
 * Keeps per-user, per-day counters in JSON files under a fixed folder in the persistent data path.
 * The base class reads the file, takes the object stored under the current uid, and resets that
 * object whenever its stamp (today's short date joined to the uid) differs. Every change writes
 * the whole file back. ShareLocalConfigData counts shares per type in memory, loading them once at
 * construction. QuietLocalConfigData instead rereads and rewrites its file on every check,
 * counting quiet messages per type and per recipient openid against the limits in
 * QuietMessageLimit.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
/// <summary>
/// 本地限制基类
/// </summary>
public class SocialLocalConfigBase
{
    private JsonData _fileData;
    private JsonData _configData;
    private string _configfolderPath;
    private string _configpath;
    private string _folderName;
    protected string _fileName;
    private string _sighTime;
    public SocialLocalConfigBase(string fileName)
    {
        _fileName = string.Empty;
        _folderName = "Tencent";
        _sighTime = "time";

        _fileName = fileName;
        _configfolderPath = Path.Combine(Application.persistentDataPath, _folderName);
        _configpath = Path.Combine(_configfolderPath, _fileName);
    }
    /// <summary>
    /// 读取本地配置
    /// </summary>
    protected void ReadConfigData()
    {
        PlatformConfigUtils.CreateDirectory(_configfolderPath);
        _fileData = PlatformConfigUtils.ReadConfig(_configpath);
        // The file holds one object per uid, so several accounts on one device keep separate
        // counts.
        _configData = JsonUtils.GetJson(_fileData, Global.userData.uid.ToString());
        //第二天清理
        string sign = JsonUtils.GetString(_configData, _sighTime, string.Empty);
        // The stamp is the short date text followed by the uid, so it stops matching at the first
        // read on a new day, and the old counters are dropped.
        string value = System.DateTime.Now.ToShortDateString() + Global.userData.uid;
        if (sign != value)
        {
            _configData = new JsonData();
            _configData[_sighTime] = value;
        }
        // The file is written even when nothing changed, so the file and this uid's entry both
        // exist after the first read.
        WriteConfigData();
    }
    /// <summary>
    /// 获取本地配置
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected int GetConfigValue(string key)
    {
        // A missing key reads as 0, which is the starting count for each type.
        return JsonUtils.GetInt(_configData, key, 0);
    }
    /// <summary>
    /// 保存本地配置
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    protected void SetConfigValue(string key, string value)
    {
        _configData[key] = value;
        WriteConfigData();
    }
    /// <summary>
    /// 写本地配置
    /// </summary>
    protected void WriteConfigData()
    {
        // This user's object is put back into the file object and the whole file is rewritten,
        // which leaves other uids' entries intact.
        _fileData[Global.userData.uid.ToString()] = _configData;
        PlatformConfigUtils.CreateTextFile(_configpath, PlatformConfigUtils.JsonDataToString(_fileData));
    }
}
/// <summary>
/// 分享限制配置
/// </summary>
public class ShareLocalConfigData : SocialLocalConfigBase
{
    public ShareLocalConfigData() : base("sharemessage.txt")
    {
        // Reading here loads or resets today's counts before any lookup, and it relies on
        // Global.userData already holding the uid.
        ReadConfigData();
    }

    /// <summary>
    /// 获取分享次数
    /// </summary>
    /// <param name="shareType"></param>
    /// <returns></returns>
    public int GetShareLimitCount(TencentShareType shareType)
    {
        return GetConfigValue(shareType.ToString());
    }

    /// <summary>
    /// 增加分享次数
    /// </summary>
    /// <param name="shareType"></param>
    public void AddShareLimitCount(TencentShareType shareType)
    {
        int limitCount = GetConfigValue(shareType.ToString());
        limitCount++;
        // The count is stored as a string, and each increment rewrites the file.
        SetConfigValue(shareType.ToString(), limitCount.ToString());
    }
}
/// <summary>
/// 密语限制配置
/// </summary>
public class QuietLocalConfigData : SocialLocalConfigBase
{
    /// <summary>
    /// 发送密语限制
    /// </summary>
    Dictionary<string, int> QuietMessageLimit = new Dictionary<string, int>();
    private string sighFileName = "time";
    public QuietLocalConfigData() : base("quietmessage.txt")
    {
        ReadConfigData();
    }

    private string GetQuietConfigPath()
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, "Tencent"), _fileName);
    }

    /// <summary>
    /// An empty type gives an empty list, and a type with no limit returns the input list itself,
    /// which may be null. Otherwise each openid is checked by CanSendQuietMessage, which also
    /// records a send for every openid it allows.
    /// </summary>
    public List<string> GetCanSendQuietMessageList(string quietType, List<string> openidList)
    {
        if (string.IsNullOrEmpty(quietType))
        {
            return new List<string>();
        }
        if (!(QuietMessageLimit.ContainsKey(quietType)))
        {
            return openidList;
        }
        if (openidList==null)
        {
            return null;
        }
        List<string> openIds = new List<string>();
        for (int i = 0; i < openidList.Count; i++)
        {
            var openid = openidList[i];
            if (CanSendQuietMessage(quietType, openid))
            {
                openIds.Add(openid);
            }
        }
        return openIds;
    }
    public bool CanSendQuietMessage(string quietType, string openId)
    {
        // The file is reread on every call, so counts written by earlier calls are always current.
        JsonData jsonData = PlatformConfigUtils.ReadConfig(GetQuietConfigPath());
        if (jsonData == null)
        {
            jsonData = new JsonData();
        }
        if (!(QuietMessageLimit.ContainsKey(quietType)))
        {
            return true;
        }
        if (string.IsNullOrEmpty(openId))
        {
            return false;
        }
        bool canSendMessage = false;
        JsonData typeData = null;
        JsonData userData = JsonUtils.GetJson(jsonData, Global.userData.uid.ToString());
        //第二天清理
        string sign = JsonUtils.GetString(userData, sighFileName, string.Empty);
        string value = System.DateTime.Now.ToShortDateString() + Global.userData.uid;
        // A missing or outdated day stamp starts a fresh user object, which drops every type's
        // counts from earlier days.
        if (sign != value)
        {
            typeData = new JsonData();
            userData = new JsonData();
            canSendMessage = true;
            userData[sighFileName] = value;
        }
        else
        {
            userData = JsonUtils.GetJson(jsonData, Global.userData.uid.ToString());
            if (userData != null)
            {
                typeData = JsonUtils.GetJson(userData, quietType);
            }
            else
            {
                typeData = new JsonData();
                userData = new JsonData();
                canSendMessage = true;
            }
        }

        int count = JsonUtils.GetInt(typeData, openId, 0);
        if (typeData != null)
        {
            if (QuietMessageLimit.ContainsKey(quietType))
            {
                // For example, a limit of 2 and a stored count of 1 allow the send and store 2,
                // and the next call sees 2 and refuses.
                canSendMessage = (count < QuietMessageLimit[quietType]) ? true : false;
            }
            else
            {
                canSendMessage = true;
            }
        }
        else
        {
            typeData = new JsonData();
            canSendMessage = true;
        }

        // Only allowed sends raise the count, but the file is written either way so that a new
        // day's stamp is kept.
        if (canSendMessage)
        {
            count++;
            typeData[openId] = count;
        }
        userData[quietType] = typeData;
        jsonData[Global.userData.uid.ToString()] = userData;
        PlatformConfigUtils.CreateTextFile(GetQuietConfigPath(), PlatformConfigUtils.JsonDataToString(jsonData));
        return canSendMessage;
    }
}
