/// <summary>
/// Names resource kinds as string constants, with subtype names for some of them. Several subtypes
/// share the value "Localized", so a subtype string means something only together with its main
/// type. Comparisons against these constants are exact, case-sensitive string matches.
/// </summary>
public class I18NGameResType {
    public const string Language = "Language";
    public const string SubType_Language_Special = "Special";
    public const string CdnImageUrl = "CdnImageUrl";
    public const string GeneralConfigUrl = "GeneralConfigUrl";
    public const string Audio = "Audio";
    public const string SubType_Audio_Localized = "Localized";
    public const string Sprite = "Sprite";
    public const string SubType_Sprite_Localized = "Localized";
    public const string SubType_Sprite_Platform = "Platform";
    public const string Texture2D = "Texture2D";
    public const string SubType_Texture2D_Localized = "Localized";
    public const string Font = "Font";
    public const string SubType_Font_Localized = "Localized";
    public const string GameObject = "GameObject";
    public const string SubType_GameObject_Localized = "Localized";
    public const string AssetBundle = "AssetBundle";
    public const string SubType_AssetBundle_PlatformSpecific = "PlatformSpecific";

}
