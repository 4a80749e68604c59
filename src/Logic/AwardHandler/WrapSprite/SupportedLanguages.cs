/*
 * Lists the language names the game knows and the subset offered on each platform. It maps these
 * names to server locale codes and maps Unity system languages back to them. It also builds a
 * fixed ASCII character string that ignores its language argument.
 */
using System.Collections.Generic;

public static class SupportedLanguages
{
    public const string English = "English";
    public const string Chinese = "Chinese";
    public const string ChineseTraditional = "ChineseTraditional";
    public const string Dutch = "Dutch";
    public const string German = "German";
    public const string French = "French";
    public const string Indonesian = "Indonesian";
    public const string Italian = "Italian";
    public const string Japanese = "Japanese";
    public const string Korean = "Korean";
    /// <summary>
    /// KoreanEA shares the ko-KR server code with Korean and has no SystemMap entry, so that map
    /// never yields it from a device language.
    /// </summary>
    public const string KoreanEA = "KoreanEA";
    public const string Norwegian = "Norwegian";
    public const string Polish = "Polish";
    public const string Portuguese = "Portuguese";
    public const string Russian = "Russian";
    public const string Spanish = "Spanish";
    public const string Swedish = "Swedish";
    public const string Thai = "Thai";
    public const string Turkish = "Turkish";
    public const string Vietnamese = "Vietnamese";

    /// <summary>
    /// Per-platform language offerings read by GetList; each holds one language.
    /// </summary>
    public static string[] BraroliaList = new string[] { English };
    public static string[] OasisList = new string[] { English };
    public static string[] TencentList = new string[] { Chinese };
    /// <summary>
    /// Static initializers run in textual order, so this must stay below the three platform arrays;
    /// moved above them, GetList would return null. Platforms other than the three listed also give
    /// null.
    /// </summary>
    public static string[] List = GetList(Global.platform);
    public static Dictionary<string, string> ServerMap = new Dictionary<string, string>() 
    {
        {English, "en-US"},
        {Chinese, "zh-CN"},
        {ChineseTraditional, "zh-TW"},
        {Dutch, "nl-NL"},
        {German, "de-DE"},
        {French, "fr-FR"},
        {Indonesian, "id-ID"},
        {Italian, "it-IT"},
        {Japanese, "ja-JP"},
        {Korean, "ko-KR"},
        {KoreanEA, "ko-KR"},
        {Norwegian, "no-NO"},
        {Polish, "pl-PL"},
        {Portuguese, "pt-PT"},
        {Russian, "ru-RU"},
        {Spanish, "es-ES"},
        {Swedish, "sv-SE"},
        {Turkish, "tr-TR"},
        {Thai, "th-TH"},
        {Vietnamese, "vi-VN"}
    };

	public static string[] All = new string[] {English, ChineseTraditional, Chinese};

	/// <summary>
	/// Both SystemLanguage.Chinese and ChineseSimplified resolve to Chinese. Device languages
	/// absent here need TryGetValue, since the indexer throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<UnityEngine.SystemLanguage, string> SystemMap = new Dictionary<UnityEngine.SystemLanguage, string>
	{
		{UnityEngine.SystemLanguage.English, English},
		{UnityEngine.SystemLanguage.Chinese, Chinese},
		{UnityEngine.SystemLanguage.ChineseSimplified, Chinese},
		{UnityEngine.SystemLanguage.ChineseTraditional, ChineseTraditional},
		{UnityEngine.SystemLanguage.Dutch, Dutch},
		{UnityEngine.SystemLanguage.German, German},
		{UnityEngine.SystemLanguage.French, French},
		{UnityEngine.SystemLanguage.Indonesian, Indonesian},
		{UnityEngine.SystemLanguage.Italian, Italian},
		{UnityEngine.SystemLanguage.Japanese, Japanese},
		{UnityEngine.SystemLanguage.Korean, Korean},
		{UnityEngine.SystemLanguage.Norwegian, Norwegian},
		{UnityEngine.SystemLanguage.Polish, Polish},
		{UnityEngine.SystemLanguage.Portuguese, Portuguese},
		{UnityEngine.SystemLanguage.Russian, Russian},
		{UnityEngine.SystemLanguage.Spanish, Spanish},
		{UnityEngine.SystemLanguage.Swedish, Swedish},
		{UnityEngine.SystemLanguage.Turkish, Turkish},      
		{UnityEngine.SystemLanguage.Thai, Thai},
		{UnityEngine.SystemLanguage.Vietnamese, Vietnamese}        
	};

	/// <summary>
	/// Returns control characters 0x07 through 0x0D followed by printable ASCII from space to
	/// tilde; the language argument is not used.
	/// </summary>
	public static string GetAllChars(string language)
	{
		string result = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
		// The empty string turns the expression into string concatenation. Without it the chars
		// would add as integers (7+8+…+13 = 70), and the result would start with "70".
		return (char)0x07 + "" + (char)0x08 + (char)0x09 + (char)0x0A + (char)0x0B + (char)0x0C + (char)0x0D + result;
	}

	public static string[] GetList(Platform platform)
	{
		string[] result = null;
		switch (platform)
		{
		case Platform.Brarolia:
			result = BraroliaList;
			break;
		case Platform.Oasis:
			result = OasisList;
			break;
		case Platform.Tencent:
			result = TencentList;
			break;
		}

		return result;
	}
}
