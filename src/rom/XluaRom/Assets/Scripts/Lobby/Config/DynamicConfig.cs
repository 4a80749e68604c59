/*
 * Keeps client settings as strings keyed by DynamicConfigKeys names and serves them through typed
 * getters. LoadConfig, a coroutine, requests ClientGeneral.bytes, copies its pairs into the shared
 * dictionary and then calls SetupConfig, which pushes some values into statics and fires
 * OnSetupDynamicConfig. Keys the file lacks fall back to hard-coded defaults, which GetString
 * caches.
 */
using pb;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DynamicConfig
{
    /// <summary>
    /// Keys are enum names, so file keys must match DynamicConfigKeys spellings exactly; loaded
    /// values overwrite any defaults cached earlier.
    /// </summary>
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

        // Any key without a case lands here; the empty result makes GetInt and GetLong return 0.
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
            // Caching the default means the error log above fires at most once per key and lets
            // GetBool see the key later.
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
        // On failure iResult is left at 0, so a value such as "12a" logs an error and returns 0.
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
        // Reads the dictionary only, never GetDefaultValue: a key neither loaded nor cached by an
        // earlier GetString call returns defaultValue.
        if(s_configDict.ContainsKey(sKey)==false)
        {   
            return defaultValue;
        }
        // Only exactly "1" is true; "0", "true" or "" all give false.
        return  s_configDict[sKey].Equals("1");
    }

    public static IEnumerator LoadConfig()
    {
        ClientGeneralConfigAry ary = null;
        // ary is set only in this callback, so if it never runs or receives another type, ary
        // stays null.
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(
            "ClientGeneral.bytes",
            obj =>
            {
                ary = obj as ClientGeneralConfigAry;
            }, null, false);

        // With no data the dictionary is left unchanged and SetupConfig still runs on defaults.
        if (ary != null)
        {
            foreach (ClientGeneralConfig cfg in ary.ary)
            {
                // Entries with empty keys are skipped; a repeated key keeps its last value.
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

        // Fired after the statics above are set, so listeners see the new values.
        EventCenter.Invoke("OnSetupDynamicConfig", null);
    }
}
