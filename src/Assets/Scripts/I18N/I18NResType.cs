/// <summary>
/// String names of the resource types. They are the switch labels of I18NResFactory.CreateRes and
/// the values of its extension map, so their spelling and case must match exactly.
/// </summary>
public class I18NResType
{
    public const string Audio = "audio";
    public const string Bytes = "bytes";
    public const string Sprite = "sprite";
    public const string Text = "text";
    public const string Texture2D = "texture2D";
    public const string Texture2DNonReadable = "texture2DNonReadable";
    public const string AssetBundle = "assetBundle";
}
