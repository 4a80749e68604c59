using pb;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 需与服务端ClientGeneral.bytes的key保持一致
/// </summary>
public enum DynamicConfigKeys
{
    /// <summary>
    /// 掉线后重新登录时限（秒值）
    /// </summary>
    ReloginTime,

    /// <summary>
    /// 界面数据更新时间间隔（秒值）
    /// </summary>
    UpdateTime,

    /// <summary>
    /// 安卓邀请页跳转链接
    /// </summary>
    AndroidInviteTargetUrl,

    /// <summary>
    /// IOS邀请页跳转链接
    /// </summary>
    IosInviteTargetUrl,

    /// <summary>
    /// 弹弓观察者模式最大礼物半径，单位像素
    /// </summary>
    SlingshotGiftRadius,

    /// <summary>
    /// 弹弓观察者模式最大巨龙半径，单位像素
    /// </summary>
    SlingshotDragonRadius,

    /// <summary>
    /// AssetBundle进度条超时限制，单位秒
    /// </summary>
    AssetBundleProgressTimeout,

    /// <summary>
    /// 轮盘自动转动解锁的岛屿Id
    /// </summary>
    WheelAutoPlayUnlockIslandId,

    /// <summary>
    /// unity缓存最大存储值
    /// </summary>
    MaximumAvailableDiskSpace,

    /// <summary>
    /// 联盟竞赛TCP服务器IP地址
    /// </summary>
    UnionCompetitionTcpServerAddr,

    /// <summary>
    /// 联盟竞赛TCP服务器端口号
    /// </summary>
    UnionCompetitionTcpServerPort,

    /// <summary>
    /// 联盟竞赛UDP服务器IP地址
    /// </summary>
    UnionCompetitionUdpServerAddr,

    /// <summary>
    /// 联盟竞赛UDP服务器端口号
    /// </summary>
    UnionCompetitionUdpServerPort,

    /// <summary>
    /// 微信QQ好友邀请奖励开关
    /// </summary>
    CronySyncWXandQQ,
    /// <summary>
    /// 微信群组邀请奖励开关
    /// </summary>
    WXGroupSwitch,
    /// <summary>
    /// QQ群组邀请奖励开关
    /// </summary>
    QQGroupSwitch,
    /// <summary>
    /// 邀请玩家奖励开关
    /// </summary>
    InviteRewardSwitch,
}

/// <summary>
/// 游戏动态配置读取类
/// </summary>
public static class DynamicConfig
{
    private static Dictionary<string, string> s_configDict = new Dictionary<string, string>();

    /// <summary>
    /// 需与ClientGeneral.bytes的key保持一致string
    /// </summary>
    static string GetDefaultValue(DynamicConfigKeys key)
    {
        switch (key)
        {
            case DynamicConfigKeys.ReloginTime: return "1800";
            case DynamicConfigKeys.UpdateTime: return "181";
            case DynamicConfigKeys.AndroidInviteTargetUrl: return string.Empty;
            case DynamicConfigKeys.IosInviteTargetUrl: return string.Empty;
            case DynamicConfigKeys.SlingshotGiftRadius: return "52";
            case DynamicConfigKeys.SlingshotDragonRadius: return "45";
            case DynamicConfigKeys.AssetBundleProgressTimeout: return "5";
            case DynamicConfigKeys.WheelAutoPlayUnlockIslandId: return "3";
            case DynamicConfigKeys.MaximumAvailableDiskSpace: return "209715200";

            //需与服务端配置值保持一致
            case DynamicConfigKeys.UnionCompetitionTcpServerAddr: return "203.0.113.10";
            case DynamicConfigKeys.UnionCompetitionTcpServerPort: return "3301";
            case DynamicConfigKeys.UnionCompetitionUdpServerAddr: return "203.0.113.10";
            case DynamicConfigKeys.UnionCompetitionUdpServerPort: return "3302";
            case DynamicConfigKeys.CronySyncWXandQQ : return "0";
            case DynamicConfigKeys.WXGroupSwitch : return "0";
            case DynamicConfigKeys.QQGroupSwitch : return "0";
            case DynamicConfigKeys.InviteRewardSwitch : return "1"; 
        }

        Debug.LogError("[DynamicConfig] No default value for key: " + key);
        return string.Empty;
    }

    /// <summary>
    /// 获取配置（string）
    /// </summary>
    public static string GetString(DynamicConfigKeys key)
    {
        string sKey = key.ToString();
        string result;
        if (!s_configDict.TryGetValue(sKey, out result))
        {
            result = GetDefaultValue(key);
            s_configDict[sKey] = result;
        }
        return result;
    }

    /// <summary>
    /// 获取配置（int）
    /// </summary>
    public static int GetInt(DynamicConfigKeys key)
    {
        string sValue = GetString(key);
        if (string.IsNullOrEmpty(sValue))
        {
            return 0;
        }
        int iResult;
        if (!int.TryParse(sValue, out iResult))
        {
            Debug.LogError("[DynamicConfig] Parse int failed. Key: " + key);
        }
        return iResult;
    }

    /// <summary>
    /// 获取配置（long）
    /// </summary>
    public static long GetLong(DynamicConfigKeys key)
    {
        string sValue = GetString(key);
        if (string.IsNullOrEmpty(sValue))
        {
            return 0;
        }
        long lResult;
        if (!long.TryParse(sValue, out lResult))
        {
            Debug.LogError("[DynamicConfig] Parse long failed. Key: " + key);
        }
        return lResult;
    }

    /// <summary>
    /// 获取配置（bool）
    /// </summary>
    public static bool GetBool(DynamicConfigKeys key, bool defaultValue = true)
    {   
        string sKey = key.ToString();
        if(s_configDict.ContainsKey(sKey)==false)
        {   
            return defaultValue;
        }
        return  s_configDict[sKey].Equals("1");
    }

    public static IEnumerator LoadConfig()
    {
        ClientGeneralConfigAry ary = null;
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(
            "ClientGeneral.bytes",
            obj =>
            {
                ary = obj as ClientGeneralConfigAry;
            }, null, false);

        if (ary != null)
        {
            foreach (ClientGeneralConfig cfg in ary.ary)
            {
                if (!string.IsNullOrEmpty(cfg.key))
                {
                    s_configDict[cfg.key] = cfg.value;
                }
            }
        }

        SetupConfig();
    }

    private static void SetupConfig()
    {
        Caching.maximumAvailableDiskSpace = GetLong(DynamicConfigKeys.MaximumAvailableDiskSpace);
        AssetBundleLoader.ProgressTimeout = GetInt(DynamicConfigKeys.AssetBundleProgressTimeout);
        WheelAutoPlay.UnlockIslandId = GetInt(DynamicConfigKeys.WheelAutoPlayUnlockIslandId);

        EventCenter.Invoke("OnSetupDynamicConfig", null);
    }
}
