/*
 * Localizes a UI Text component and keeps the static string table that every instance shares. On
 * Awake each instance calls Initialize, which runs once per language. It picks the current
 * language and loads Language.txt from persistent data unless that file's version is older than
 * the game's. Otherwise it reads the bundled Resources asset, then builds the font tables from the
 * Config.Font entries and fills the effect colour map. The instance then applies its font, its
 * shadow or outline, its wrap mode and the text for its key. GetText, GetArray and ContainsKey
 * query the I18NManager singleton first and the static dictionary second.
 */
#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//using I18N;
using XLuaTest;

#endregion

[RequireComponent(typeof(Text))]
[AddComponentMenu("Brarolia/Language")]
public class Language : MonoBehaviour
{
    /// <summary>
    /// String values accepted in the style field of each Config.Font entry; note that AlwaysBlod
    /// holds "AlwaysBold", so that spelling is what the config must contain, and SetFont logs an
    /// error for any other value.
    /// </summary>
    private static class FontSytleType
    {
        /// <summary>
        /// 不改变
        /// </summary>
        public const string DoNotChange = "DoNotChange";

        /// <summary>
        /// 总是Normal
        /// </summary>
        public const string AlwaysNormal = "AlwaysNormal";

        /// <summary>
        /// 总是Blod
        /// </summary>
        public const string AlwaysBlod = "AlwaysBold";
    }

    /// <summary>
    /// Each value is an index into the parallel arrays ParseFonts builds, so DefaultFont to
    /// InputFont select entries 0 to 3; DoNotChange is 10 and is only skipped as out of range when
    /// Config.Font has ten entries or fewer.
    /// </summary>
    public enum FontType
    {
        DefaultFont,
        LightFont,
        NumberFont,
        InputFont,
        DoNotChange = 10,
    }

    /// <summary>
    /// SetEffectType splits on the numeric value: below 100 configures a Shadow, 100 and above an
    /// Outline; OutlineGreen to OutlineBlue follow on as 102 to 104, and the two Custom members
    /// take the instance color instead of an effectMap entry.
    /// </summary>
    public enum TextEffectType
    {
        None = 0,
        ShadowBlue = 51,
        ShadowYellow = 52,
        ShadowRed = 54,
        ShadowCustom = 99,
        OutlineBrown = 101,
        OutlineGreen,
        OutlineOrange,
        OutlineBlue,
        OutlineRed = 106,
        OutlineWhite = 109,
        OutlineCustom = 10000,
    }
    /// <summary>
    /// Filled by ParseFonts, all four arrays have the same length and are indexed by (int)FontType;
    /// a null font entry means the Text keeps its current font.
    /// </summary>
    public static UnityEngine.Font[] fonts;
    private static string[] styleTypes;
    private static float[] outlineRates;
    private static float[] lineSpacingRates;
    
    /// <summary>
    /// A null or empty value makes the CurrentLanguage getter resolve the language again.
    /// </summary>
    static string mCurrentLanauage;
    /// <summary>
    /// 默认字体的名字，即如果字体设置为当前配置，则不再单独加载字体
    /// </summary>
    public static string defaultFontName = "Arial";
    /// <summary>
    /// Fonts loaded from Resources, keyed by name and kept across re-initialisation so each name is
    /// loaded once; a failed load is stored as null and not retried, and defaultFontName is never
    /// added.
    /// </summary>
    private static Dictionary<string, UnityEngine.Font> loadedFont = new Dictionary<string, UnityEngine.Font>();

    /// <summary>
    /// The key in dictionary.
    /// </summary>
    public string key;

    /// <summary>
    /// Font type
    /// </summary>
    public FontType font;

    /// <summary>
    /// Text effect type
    /// </summary>
    public TextEffectType effect;

    /// <summary>
    /// Customize effect color.
    /// </summary>
    public Color color = Color.black;

    /// <summary>
    /// 允许换行
    /// </summary>
    public bool wrap;

    /// <summary>
    /// Localized text.
    /// </summary>
    Text text;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Returns at once if already initialised; it has to run before SetFont, which reads the
        // font tables it builds.
        Initialize();
        // Cached before SetFont and SetEffectType because both use it, and SetEffectType returns
        // early while it is null.
        text = gameObject.GetComponent<Text>();

        SetFont(font);
        SetEffectType(effect);

        if (key != null)
        {
            // Trimmed so a key with surrounding spaces still matches its dictionary entry.
            key = key.Trim();
        }

        // A wrapping text breaks lines horizontally; a keyed text without wrap overflows in both
        // directions, and an unkeyed, non-wrapping text keeps whatever modes it had.
        if (wrap)
        {
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Overflow;
        }
        else if (!string.IsNullOrEmpty(key))
        {
            text.horizontalOverflow = HorizontalWrapMode.Overflow;
            text.verticalOverflow = VerticalWrapMode.Overflow;
        }
        if (!string.IsNullOrEmpty(key))
        {
            string s = GetText(key);
            // A string wrapped in a size tag also sets fontSize from exactly the two characters
            // after "<size=", e.g. "<size=28>Hi</size>" gives 28; the whole string, tags included,
            // is still assigned below.
            if (s.StartsWith("<size=") && s.EndsWith("</size>"))
            {
                int textSize = System.Convert.ToInt32(s.Substring("<size=".Length, 2));
                text.fontSize = textSize;
            }
            text.text = s;
        }
    }

    /// <summary>
    /// Sets the type of the effect.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetEffectType(TextEffectType type)
    {
        // Stored before the null check, so a call made before Awake still takes effect when Awake
        // reapplies effect.
        effect = type;

        if (text == null)
        {
            return;
        }

        // The outline rate comes from the current font's config entry; a font index outside the
        // tables, such as DoNotChange, keeps 1.
        float rate = 1f;
        int index = (int)font;
        if (index < fonts.Length && index >= 0)
        {
            rate = outlineRates[index];
        }

        if (effect != TextEffectType.None)
        {
            Color effectColor;
            if (effect == TextEffectType.OutlineCustom || effect == TextEffectType.ShadowCustom)
            {
                effectColor = color;
            }
            else
            {
                // A type missing from effectMap leaves effectColor at the default Color with all
                // four components zero.
                effectMap.TryGetValue(effect, out effectColor);
            }
            int effectIndex = (int)effect;
            // Values under 100 are shadows. GetComponent<Shadow> also returns an Outline, since
            // Outline derives from Shadow, so an existing Outline would be reconfigured here.
            if (effectIndex < 100)
            {
                Vector2 shadowDistance = GetShadowDistance(text.fontSize);
                Shadow shadow = gameObject.GetComponent<Shadow>();
                shadow = shadow == null ? gameObject.AddComponent<Shadow>() : shadow;
                shadow.effectColor = effectColor;
                shadow.effectDistance = shadowDistance;
            }
            else
            {
                Vector2 outlineDistance = GetOutlineDistance(text.fontSize, rate);
                Outline outline = gameObject.GetComponent<Outline>();
                outline = outline == null ? gameObject.AddComponent<Outline>() : outline;
                outline.effectColor = effectColor;
                outline.effectDistance = outlineDistance;
            }
        }
    }

    /// <summary>
    /// Applies line spacing, font and style from the config entry for the type; an index outside
    /// the tables changes nothing except the stored font field. Line spacing is multiplied into the
    /// current value, so each call scales it again.
    /// </summary>
    public void SetFont(FontType type)
    {
        font = type;
        int index = (int)font;
        if (index < fonts.Length && index >= 0)
        {
            text.lineSpacing *= lineSpacingRates[index];
            // A null slot means the default font or a font that failed to load; the Text's current
            // font is kept.
            if (fonts[index] != null)
            {
                text.font = fonts[index];
            }

            string fontStyle = styleTypes[index];
            switch (fontStyle)
            {
                case FontSytleType.AlwaysNormal:
                    text.fontStyle = FontStyle.Normal;
                    return;
                case FontSytleType.AlwaysBlod:
                    text.fontStyle = FontStyle.Bold;
                    return;
                case FontSytleType.DoNotChange:
                    return;
            }
            // Reached only when the style string matches none of the three constants.
            Debug.LogError(string.Format("[Language] Config.Font{0} is not correct.", index));
        }
    }

    /// <summary>
    /// Key-to-text table shared by all instances: filled by Initialize, merged into by
    /// MergeDicitionary, and replaced by UpdateLanguage and the CurrentLanguage setter.
    /// </summary>
    static Dictionary<string, string> dictionary = new Dictionary<string, string>();
    /// <summary>
    /// Preset colours per effect, filled by CreatEffectMap; the Custom types have no entry.
    /// </summary>
    static Dictionary<TextEffectType, Color> effectMap = new Dictionary<TextEffectType, Color>();

    /// <summary>
    /// 判断是否初始化
    /// </summary>
    static bool isInitialized = false;

    /// <summary>
    /// 获取或设置当前是否已初始化
    /// </summary>
    public static bool IsInitialized
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public static void Initialize()
    {
        // The CurrentLanguage setter clears this flag, so the next call reloads for the new
        // language.
        if (IsInitialized) return;


        if (Debug.enabled)
            Debug.Log("[Localization]：当前语言为:" + CurrentLanguage);

        // Set before loading, so an exception later in the load still leaves the class marked
        // initialised.
        IsInitialized = true;
        // Builds persistentDataPath/Localization/<language>/Language.txt.
        string dir = System.IO.Path.Combine(Application.persistentDataPath, "Localization");
        dir = System.IO.Path.Combine(dir, CurrentLanguage);
        dir = System.IO.Path.Combine(dir, "Language.txt");
        bool needRead = true;


        // A downloaded file is kept only if its Language.version entry is not older than
        // Global.fullVersion; an older file is deleted, the dictionary is cleared and the bundled
        // asset is read instead.
        if (System.IO.File.Exists(dir))
        {

            string text = System.IO.File.ReadAllText(dir);
            // Special replacements run on the raw text before parsing, and
            // SpecialLanguage.GetTexts is merged over the parsed entries afterwards.
            text = SpecialLanguage.ReplaceTexts(text);
            TextParser.Parse(text, ref dictionary);//插入dictionary
            Utils.MergeDictionary<string, string>(dictionary, SpecialLanguage.GetTexts(), true);
            string dictionaryVersionKey = string.Empty;
            if (dictionary.ContainsKey(versionKey))
                dictionaryVersionKey = dictionary[versionKey];
            else
                dictionaryVersionKey = string.Empty;

            string versionKey1 = Global.fullVersion;
            if (Utils.GetVersionCode(dictionaryVersionKey) < Utils.GetVersionCode(versionKey1))
            {
                needRead = true;
                //强制删除文件，保证下载文件空间
                System.IO.File.Delete(dir);
                dictionary.Clear();
            }
            else
                needRead = false;
        }

        if (needRead)
        {
            // Fallback path: Resources/Localization/<language>/Language.
            TextAsset asset = Resources.Load<TextAsset>(string.Format("Localization/{0}/Language", CurrentLanguage));
            if (asset != null)
            {
                string text = SpecialLanguage.ReplaceTexts(asset.text);
                TextParser.Parse(text, ref dictionary);
                Utils.MergeDictionary<string, string>(dictionary, SpecialLanguage.GetTexts(), true);
            }
            else
            {
                Debug.LogError("[Language] Read file failed.");
            }
            Resources.UnloadAsset(asset);
            asset = null;
        }

        // Runs after the dictionary is loaded because the font configs are read from the
        // Config.Font0, Config.Font1, … entries.
        ParseFonts();
        CreatEffectMap();
    }

    /// <summary>
    /// Parse the font configs.
    /// </summary>
    private static void ParseFonts()
    {
        // Each element is a JSON object with name, style, outline and lineSpacing fields; the
        // array can come from the I18NManager rather than the dictionary.
        string[] fontConfigs = GetArray("Config.Font");
        int length = fontConfigs.Length;
        fonts = new UnityEngine.Font[length];
        styleTypes = new string[length];
        outlineRates = new float[length];
        lineSpacingRates = new float[length];
        for (int i = 0; i < length; i++)
        {
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(fontConfigs[i]);
            string fontName = JsonUtils.GetString(data, "name");

            if (loadedFont.ContainsKey(fontName))
            {
                fonts[i] = loadedFont[fontName];
            }
            else
            {
                // The default font is never loaded; its slot stays null, so SetFont keeps the
                // Text's existing font.
                if (fontName == defaultFontName)
                {
                    fonts[i] = null;
                }
                else
                {
                     // The load result is cached even when null, so a missing font is logged once
                     // per name.
                     fonts[i] = loadedFont[fontName] = Resources.Load<UnityEngine.Font>("Fonts/" + fontName);
                    if (fonts[i] == null)
                    {
                        Debug.LogError(string.Format("[Language] Font[{0}] doesn't exist.", fontName));
                    }
                }
            }
            styleTypes[i] = JsonUtils.GetString(data, "style");
            outlineRates[i] = JsonUtils.GetFloat(data, "outline");
            lineSpacingRates[i] = JsonUtils.GetFloat(data, "lineSpacing");
        }
    }

    /// <summary>
    /// 获取或设置当前语言
    /// </summary>
    public static string CurrentLanguage
    {
        // Resolution order: cached value, then the saved User.Language preference, then the system
        // language mapped through SupportedLanguages.SystemMap and checked against
        // SupportedLanguages.List.
        get
        {
            if (string.IsNullOrEmpty(mCurrentLanauage))
            {
                mCurrentLanauage = PlayerPrefs.GetString("User.Language", string.Empty);
                if (string.IsNullOrEmpty(mCurrentLanauage))
                {
                    var systemLanguage = Application.systemLanguage;
                    // When Unity reports Unknown, the native query supplies the system language.
                    if (systemLanguage == SystemLanguage.Unknown)
                        systemLanguage = NativeInterface.GetSystemLanguage();

                    if (!SupportedLanguages.SystemMap.TryGetValue(systemLanguage, out mCurrentLanauage) ||
                        Array.IndexOf(SupportedLanguages.List, mCurrentLanauage) < 0)
                    {
                        // For an unsupported Chinese system language, the variants are tried in
                        // the order Chinese, ChineseSimplified, ChineseTraditional, and the first
                        // one that maps to a supported language is cached and returned; e.g.
                        // ChineseTraditional can resolve to the Chinese mapping.
                        var chineseLanguages = new[] { SystemLanguage.Chinese, SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional };
                        if (Array.IndexOf(chineseLanguages, systemLanguage) >= 0)
                        {
                            foreach (var language in chineseLanguages)
                            {
                                if (SupportedLanguages.SystemMap.TryGetValue(language, out mCurrentLanauage) &&
                                    Array.IndexOf(SupportedLanguages.List, mCurrentLanauage) >= 0)
                                {
                                    return mCurrentLanauage;
                                }
                            }
                        }

                        // Any other unsupported case falls back to English if it is in the list,
                        // otherwise to the first supported language.
                        if (Array.IndexOf(SupportedLanguages.List, "English") >= 0)
                        {
                            mCurrentLanauage = "English";
                        }
                        else
                        {
                            mCurrentLanauage = SupportedLanguages.List[0];
                        }
                    }
                }
            }
            return mCurrentLanauage;
        }
        set
        {
            // Swaps in an empty table and clears the initialised flag so the next Initialize
            // reloads, then saves the choice; components that have already woken keep their
            // current text.
            mCurrentLanauage = value;
            IsInitialized = false;
            dictionary = new Dictionary<string, string>();
            PlayerPrefs.SetString("User.Language", mCurrentLanauage);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获取词条，不存在该词条则返回NULL
    /// </summary>
    public static string GetText(string key, bool replaceWildcard = true)
    {
        // A non-empty I18NManager result wins, and the static dictionary is consulted only
        // otherwise.
        string result = CSharpSingleton<I18NManager>.Instance.QueryLanguageText(key, null);
        if (!string.IsNullOrEmpty(result))
        {

            // [WX/QQ] is replaced only on the Tencent platform. [Platform.Abbreviation] becomes
            // the Common.Platform.Abbreviation.* text for the current login platform, or empty
            // when its type is -1; that nested lookup passes false, so it does not expand
            // wildcards again.
            if (replaceWildcard)
            {
                if (Global.platform == Platform.Tencent)
                {
                    result = result.Replace("[WX/QQ]", (Global.loginType != LoginType.WX) ? "QQ" : "微信");
                }

                result = result.Replace("[Platform.Abbreviation]",
                    LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType != -1
                        ? GetText("Common.Platform.Abbreviation." +
                                  LoginType.GetAbbreviationKeyInLanguage(
                                      LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType), false) : "");
            }

            return result;
        }

        // A missing or empty key logs a warning and yields an empty string, not null.
        if (!dictionary.TryGetValue(key, out result) || string.IsNullOrEmpty(result))
        {

            Debug.LogWarning("[Language]The key \"" + key + "\"doesn't exist or is empty.");
            result = string.Empty;
        }
        if (replaceWildcard)
        {
            if (Global.platform == Platform.Tencent)
            {
                result = result.Replace("[WX/QQ]", (Global.loginType != LoginType.WX) ? "QQ" : "微信");
            }
            result = result.Replace("[Platform.Abbreviation]", LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType != -1 ? GetText("Common.Platform.Abbreviation." + LoginType.GetAbbreviationKeyInLanguage(LoginPlatformManager.Instance.CurrentLoginPlatform.LoginPlatformType), false) : "");
        }
        return result;
    }

    /// <summary>
    /// Checks both sources first, so a present key returns true even if its text is empty.
    /// </summary>
    public static bool TryGetText(string key, out string text)
    {
        if (ContainsKey(key))
        {
            text = GetText(key);
            return true;
        }
        text = null;
        return false;
    }

    /// <summary>
    /// 获取词条组, 默认从 0 开始, 如果 value 为空则表示词条组不存在
    /// </summary>
    public static string[] GetArray(string key)
    {
        {
            // A non-null I18NManager array is returned as is; otherwise keys key0, key1, … are
            // read until the first missing index, e.g. Config.Font0 and Config.Font1 present with
            // Config.Font2 absent gives two elements.
            string[] textArr = CSharpSingleton<I18NManager>.Instance.QueryLanguageTextArray(key, null);
            if (textArr != null)
                return textArr;
        }

        var list = new List<string>();
        int num = 0;
        string currentKey = key + num;
        while (ContainsKey(currentKey))
        {
            list.Add(GetText(currentKey));
            ++num;
            currentKey = key + num;
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns whether a key exists in the dictionary.
    /// </summary>
    public static bool ContainsKey(string key)
    {
        // True if either the static dictionary or the I18NManager, queried with "Language", has
        // the key.
        return dictionary.ContainsKey(key) || CSharpSingleton<I18NManager>.Instance.Contains(key, "Language");

    }

    /// <summary>
    /// Update the dictionary with new values.
    /// </summary>
    public static void UpdateLanguage(Dictionary<string, string> language)
    {
        // Adopts the caller's dictionary object as the shared table; fonts and the effect map are
        // not rebuilt.
        dictionary = language;
        Utils.MergeDictionary(dictionary, SpecialLanguage.GetTexts(), true);
    }

    /// <summary>
    /// 向文本字典中添加词条
    /// </summary>
    public static void MergeDicitionary(Dictionary<string, string> language)
    {
        Utils.MergeDictionary(dictionary, language, true);
    }

    /// <summary>
    /// 获取指定字号下的描边间距
    /// </summary>
    /// <param name="fontSize">字号</param>
    /// <param name="rate">描边系数</param>
    /// <returns>描边间距</returns>
    static Vector2 GetOutlineDistance(int fontSize, float rate)
    {
        // The base of fontSize/20 is clamped to 1.5..4 and scaled by rate: size 40 gives 2, so
        // with rate 1.5 the outline is (3, 3); every size up to 30 gives 1.5 before the rate.
        return (Vector2.one * Mathf.Clamp(fontSize / 20f, 1.5f, 4.0f)) * rate;
    }

    /// <summary>
    /// 获取指定字号下的阴影位置偏移
    /// </summary>
    /// <param name="fontSize">字号</param>
    /// <returns>阴影位置</returns>
    static Vector2 GetShadowDistance(int fontSize)
    {
        // Down-left offset (-1, -1.5) scaled by fontSize/32 clamped to 0.5..1.5: size 24 gives
        // 0.75, i.e. (-0.75, -1.125); size 48 and above gives (-1.5, -2.25).
        return (new Vector2(-1.0f, -1.5f) * Mathf.Clamp(fontSize / 32f, 0.5f, 1.5f));
    }

    /// <summary>
    /// Creat effect color and outline map.
    /// </summary>
    private static void CreatEffectMap()
    {
        // Assignments overwrite by key, so running this on every re-initialisation leaves the same
        // entries.
        effectMap[TextEffectType.ShadowBlue] = new Color32(0, 52, 96, 154);
        effectMap[TextEffectType.ShadowYellow] = new Color32(174, 97, 1, 154);
        effectMap[TextEffectType.ShadowRed] = new Color32(162, 69, 76, 154);
        effectMap[TextEffectType.OutlineBrown] = new Color32(185, 81, 0, 255);
        effectMap[TextEffectType.OutlineGreen] = new Color32(51, 151, 7, 255);
        effectMap[TextEffectType.OutlineOrange] = new Color32(226, 89, 6, 255);
        effectMap[TextEffectType.OutlineBlue] = new Color32(45, 92, 158, 255);
        effectMap[TextEffectType.OutlineRed] = new Color32(219, 64, 61, 255);
        effectMap[TextEffectType.OutlineWhite] = new Color32(255, 255, 255, 255);
    }

    /// <summary>
    /// Dictionary key holding the downloaded file's version, which Initialize compares with
    /// Global.fullVersion.
    /// </summary>
    private static string versionKey = "Language.version";
}
