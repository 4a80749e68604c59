/*
 * Resource that loads an image through WWW and returns it as a non-readable texture, whose pixels
 * cannot be read from script.
 */
using UnityEngine;

public class I18NResTexture2DNonReadable : I18NResWWW
{
    public override object DoParseWWWContent(WWW www)
    {
        return www.textureNonReadable;
    }
}
