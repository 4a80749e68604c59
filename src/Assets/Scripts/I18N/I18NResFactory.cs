/*
 * Maps resource type names to resource classes, and file extensions to type names. A caller can
 * turn a path such as "ui/flag.PNG" into the sprite type and then create an I18NResSprite with
 * CreateRes.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class I18NResFactory
{
    /// <summary>
    /// Keys are lowercase and have no dot. No extension maps to Bytes or Texture2DNonReadable, so
    /// those types can be created only by name.
    /// </summary>
    static Dictionary<string, string> _dicSupportedExtensionMap = new Dictionary<string, string>()
    {
        {"png", I18NResType.Sprite },
        {"jpg", I18NResType.Sprite },
        {"txt", I18NResType.Text},
        {"tex", I18NResType.Texture2D},
        {"mp3", I18NResType.Audio},
        {"ogg", I18NResType.Audio},
        {"assetbundle", I18NResType.AssetBundle},
    };

    /// <summary>
    /// The type name must match an I18NResType constant exactly, including case. Any other name
    /// returns null.
    /// </summary>
    public static object CreateRes(string resType)
    {
        switch (resType)
        {
            case I18NResType.Audio:
                return new I18NResAudio();

            case I18NResType.Bytes:
                return new I18NResBytes();

            case I18NResType.Sprite:
                return new I18NResSprite();

            case I18NResType.Text:
                return new I18NResTextChunk();

            case I18NResType.Texture2D:
                return new I18NResTexture2D();

            case I18NResType.Texture2DNonReadable:
                return new I18NResTexture2DNonReadable();

            case I18NResType.AssetBundle:
                return new I18NResAssetBundle();

        }

        return null;
    }

    /// <summary>
    /// The callback receives the extension and the type name, and returning true stops the loop.
    /// Iteration follows dictionary enumeration order.
    /// </summary>
    public static void LoopSupportedExtensionDo(Func<string, string, bool> callback)
    {
        var itr = _dicSupportedExtensionMap.GetEnumerator();

        while (itr.MoveNext())
        {
            var item = itr.Current;
            if (callback(item.Key, item.Value))
            {
                break;
            }
        }
    }

    public static string DetectResTypeByExtensionName(string resPath)
    {
        // For example, "ui/Flag.PNG" gives ".PNG", which becomes "png" and then sprite. A path
        // without an extension gives an empty string, which is not in the map and so returns null.
        // A null path returns null.
        var ext = Path.GetExtension(resPath)?.ToLower().TrimStart('.');

        if (ext != null)
        {
            if (_dicSupportedExtensionMap.ContainsKey(ext))
            {
                return _dicSupportedExtensionMap[ext];
            }
        }

        return null;
    }
}
