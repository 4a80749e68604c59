/*
 * Names the game's config data files as string constants and uses those names as keys for two
 * static tables. s_keyTypeDict pairs each listed file with a generated pb array type.
 * s_packagingKeyList flags the files that CheckNeedPreload reports as needing preload.
 * GetHttpDownloadUrls builds the CDN address of the config record JSON from the one constant that
 * has no ".bytes" suffix. Both tables are filled once, when the class is first used.
 */
using System.Collections.Generic;

public class ConfigKeys
{
    /// <summary>
    /// GetHttpDownloadUrls adds "config/" before this name and ".json" after it, giving
    /// "{CdnUrl}config/gaeBytes.json".
    /// </summary>
    public const string ConfigRecordJson = "gaeBytes";
    public const string IslandConfig = "Planet.bytes";
    public const string EnergyWheelConfig = "TiliWheelShow.bytes";
    public const string AttackWheelConfig = "AttackWheelShow.bytes";
    public const string MoneyWheelConfig = "MoneyWheelShow.bytes";
    public const string FunctionUnlockConfig = "FunctionUnlock.bytes";
    public const string WheelConfig = "ZhuanPanShow1_4_0.bytes";
    /// <summary>
    /// This is paired with the same type as WheelConfig in s_keyTypeDict, so a type alone cannot
    /// tell the two files apart.
    /// </summary>
    public const string CarnivalWheelConfig = "ZhuanPanCarnival.bytes";

    public const string WheelFiles = "WheelFiles.bytes";

    public const string BetMultiple = "BetMultiple.bytes";
    public const string CallbackConfig = "CallBackShow.bytes";
    public const string GoldMineConfig = "Shell.bytes";
    public const string IslandNewsConfig = "IslandNews.bytes";
    public const string ShareBgImageConfig = "ShareBgImage.bytes";
    public const string LoginPageFilesConfig = "LoginPageFiles.bytes";
    public const string IslandCurseConfig = "PlanetCurse.bytes";
    public const string UnionCompetitionMapConfig = "UnionCompetitionMap.bytes";
    public const string ShareDefaultQuietConfig = "ShareDefaultQuiet.bytes";
    public const string ShareReportConfig = "ShareReport.bytes";
    public const string PlatformLanguageConfig = "PlatformLanguage.bytes";
    public const string IslandCoefficient = "Coefficient.bytes";

    //狂欢月卡
    public const string CarnivalCollectCoinsEmitter = "CarnivalGainCoin.bytes";
    public const string CarnivalCollectCoinsItem = "CarnivalGainCoinItem.bytes";
    public const string WheelReportResultConfig = "Spine.bytes";
    //client i18n
    public const string I18NRootConfig = "I18NVersionLocal.bytes";
    /// <summary>
    /// This is listed in s_keyTypeDict and s_packagingKeyList but not in s_preLoadConfigList, so
    /// those tables do not hold the same set of files.
    /// </summary>
    public const string ClientGeneral = "ClientGeneral.bytes";
    //家族等级
    public const string FamilyLevelConfig = "FamilyLevel.bytes";

    //提前预载的配置
    public static List<string> s_preLoadConfigList = new List<string>()
    {
        IslandConfig,
        WheelConfig,
        EnergyWheelConfig,
        MoneyWheelConfig,
        AttackWheelConfig,
        I18NRootConfig,
    };

    /// <summary>
    /// Keys are file names and values are pb array types. A duplicate key in this initializer makes
    /// Add throw while the class is initialized. Reading an unlisted name with the indexer, such as
    /// ConfigRecordJson, throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, System.Type> s_keyTypeDict = new Dictionary<string, System.Type>
    {
        { IslandConfig, typeof(pb.PlanetConfigAry) },
        { ClientGeneral, typeof(pb.ClientGeneralConfigAry) },
        { EnergyWheelConfig, typeof(pb.TiliWheelShowConfigAry) },
        { AttackWheelConfig, typeof(pb.AttackWheelShowConfigAry) },
        { MoneyWheelConfig, typeof(pb.MoneyWheelShowConfigAry) },
        { FunctionUnlockConfig, typeof(pb.FunctionUnlockConfigAry) },

        { WheelConfig, typeof(pb.ZhuanPanShowConfigAry) },
        { CarnivalWheelConfig, typeof(pb.ZhuanPanShowConfigAry) },

        { WheelFiles, typeof(pb.WheelFilesConfigAry) },

        { CallbackConfig, typeof(pb.CallBackShowConfigAry) },
        { GoldMineConfig,typeof(pb.ShellConfigAry)},
        { IslandNewsConfig,typeof(pb.IslandNewsConfigAry)},
        { ShareBgImageConfig,typeof(pb.ShareBgImageConfigAry)},
        { LoginPageFilesConfig,typeof(pb.LoginPageFilesConfigAry)},
        { IslandCurseConfig,typeof(pb.PlanetCurseConfigAry)},
        { UnionCompetitionMapConfig,typeof(pb.UnionCompetitionMapConfigAry)},
        { ShareDefaultQuietConfig,typeof(pb.ShareDefaultQuietConfigAry)},
        { ShareReportConfig,typeof(pb.ShareReportConfigAry)},
        { BetMultiple,typeof(pb.BetMultipleConfigAry)},
        { PlatformLanguageConfig,typeof(pb.PlatformLanguageConfigAry)},
        { IslandCoefficient,typeof(pb.CoefficientConfigAry)},

        { CarnivalCollectCoinsEmitter,typeof(pb.CarnivalGainCoinConfigAry)},
        { CarnivalCollectCoinsItem,typeof(pb.CarnivalGainCoinItemConfigAry)},

        { WheelReportResultConfig,typeof(pb.SpineConfigAry)},
        { I18NRootConfig,typeof(pb.I18NVersionLocalConfigAry)},

        { FamilyLevelConfig,typeof(pb.FamilyLevelConfigAry)},

        
    };

    /// <summary>
    /// Every entry is true, so only a key's presence matters. Listing a key with false would still
    /// make CheckNeedPreload return false.
    /// </summary>
    static Dictionary<string, bool> s_packagingKeyList = new Dictionary<string, bool>()
    {
        { I18NRootConfig,true},
        { IslandConfig,true},
        { EnergyWheelConfig,true},
        { AttackWheelConfig,true},
        { MoneyWheelConfig,true},
        { FunctionUnlockConfig,true},
        { WheelConfig,true},
        { WheelFiles,true},
        { CallbackConfig,true},
        { GoldMineConfig,true},
        { IslandCurseConfig,true},

        { UnionCompetitionMapConfig,true},
        { ClientGeneral,true},

    };
    public static string[] GetHttpDownloadUrls()
    {
        // Global.CdnUrl is inserted with no separator, so it must already end with "/" for the
        // path to join correctly.
        return new string[] { string.Format("{0}config/{1}.json", Global.CdnUrl, ConfigRecordJson) };
    }

    public static bool CheckNeedPreload(string key)
    {
        // A name that is missing from the table falls through to false. For example,
        // FunctionUnlockConfig gives true and CarnivalWheelConfig gives false. A null key throws
        // from ContainsKey.
        if (s_packagingKeyList.ContainsKey(key))
        {
            return s_packagingKeyList[key];
        }
        return false;
    }
}
