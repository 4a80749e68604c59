/*
 * Resource that loads an image through WWW and wraps the whole texture in a sprite pivoted at its
 * centre.
 */
using UnityEngine;

public class I18NResSprite : I18NResWWW
{
    public override object DoParseWWWContent(WWW www)
    {
        var texture = www.texture;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
