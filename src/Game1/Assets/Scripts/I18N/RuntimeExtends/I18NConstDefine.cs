/// <summary>
/// Holds compile-time constants for the localization runtime. They cover the keys that select a
/// config parser, a retriever and an unpacker, file-name and extension strings, retry counts and
/// the fallback locale. Being const, each value is copied into the code that uses it when that code
/// is built, so changing one requires rebuilding its users.
/// </summary>
public class I18NConstDefine
{
    public const string VersionRegexPrefix = "RegEx|";
    public const string BundleResourcePathPrefix = "resourcePath_";
    public const bool LoadBundleParallel = false;
    public const int HttpRetryTimes = 3;
    public const int StreamingAssetsRetryTimes = 0;

    public const string MetaInfoFileName = "_package";
    /// <summary>
    /// Concatenated at compile time into the single key "I18NVersionLocal.bytes".
    /// </summary>
    public const string RootConfKey = "I18NVersionLocal" + ".bytes";
    public const string DefaultLocal = "English";

    //文件解析器类型
    public const string I18NConfParserType_Json = "json";
    public const string I18NConfParserType_Xml = "xml";
    public const string I18NConfParserType_Properties = "properties";
    public const string I18NConfParserType_Pbbytes = "pbbytes";

    //检索器类型
    public const string I18NRetrieverType_Auto = "auto";
    public const string I18NRetrieverType_Http = "http";
    public const string I18NRetrieverType_StreamingAssets = "streaming_assets";
    public const string I18NRetrieverType_ResourcesFolder = "resources_folder";

    /// <summary>
    /// An alias of the http key, so the default retriever type is "http".
    /// </summary>
    public const string I18NRetrieverType_Default = I18NRetrieverType_Http;

    //资源解压器类型
    public const string I18NUnpackerType_Auto = "auto";
    public const string I18NUnpackerType_Zip = "zip";
    public const string I18NUnpackerType_StringTable = "stringtable";
    public const string I18NUnpackerType_AssetBundle = "assetbundle";

    public const string I18NUnpackerType_Default = I18NUnpackerType_Zip;

    //一些资源后缀
    public const string FileExtension_Png = "png";
    public const string FileExtension_Jpg = "jpg";
    public const string FileExtension_Txt = "txt";
    public const string FileExtension_Tex = "tex";
    public const string FileExtension_Mp3 = "mp3";
    public const string FileExtension_Ogg = "ogg";
    public const string FileExtension_AssetBundle = "assetbundle";

}
