/*
 * Builds the on-device folders the localization system writes to, both under
 * Application.persistentDataPath/i18n: one for unpacked zip contents and one for the http download
 * cache. Each property recomputes its path on every read.
 */
using System.IO;
using UnityEngine;
/// <summary>
/// 资源目录相关的函数都在这
/// </summary>
public static class I18NDirectory
{
    /// <summary>
    /// 资源的根目录那和unity的staringAssets不同
    /// </summary>
    public const string RootFolder = "i18n";

    /// <summary>
    /// 解压zip包的临时文件夹
    /// </summary>
    /// <returns></returns>
    public static string ZipTempFolder
    {
        get
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, I18NDirectory.RootFolder), "ziptemp");
        }
    }

    /// <summary>
    /// Http的资源存放目录
    /// </summary>
    public static string HttpCacheFolder
    {
        get
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, I18NDirectory.RootFolder), "httpcache");

        }
    }
    
}
