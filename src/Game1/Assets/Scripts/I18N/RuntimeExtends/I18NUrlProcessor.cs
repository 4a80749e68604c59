/*
 * Expands placeholder tokens in a URL template into the CDN root, the platform folder, a random
 * integer and today's local date. Each Replace substitutes every occurrence of its token, and the
 * tokens are applied in a fixed order.
 */
using UnityEngine;
/// <summary>
/// 用来解决不同平台的URL
/// </summary>
public class I18NUrlProcessor
{
    public static string PlaceHolder_Platform = "{Platform}";
    public static string PlaceHolder_RandomValue = "{RandomValue}";
    public static string PlaceHolder_Date = "{Date}";
    public static string PlaceHolder_CdnRoot = "{CdnRoot}";
    
    public static string ReplaceWildcard(string rawString)
    {
        rawString = rawString.Replace(PlaceHolder_CdnRoot, Global.CdnUrl);
        rawString = rawString.Replace(PlaceHolder_Platform, Utils.GetPlatformFolder());
        // Random.value lies in [0,1], so the number falls between 0 and 10000000. For example,
        // 0.42 gives "4200000".
        rawString = rawString.Replace(PlaceHolder_RandomValue, ((int)(UnityEngine.Random.value * 10000000)).ToString());
        // Formats the local date as eight digits: year, then month, then day.
        rawString = rawString.Replace(PlaceHolder_Date, System.DateTime.Now.ToString("yyyyMMdd"));
        return rawString;
    }
}
