/*
 * Resource that loads an image through WWW and returns it as a texture.
 */
using UnityEngine;

public class I18NResTexture2D : I18NResWWW
{
    public override object DoParseWWWContent(WWW www)
    {
        return www.texture;
    }
}
