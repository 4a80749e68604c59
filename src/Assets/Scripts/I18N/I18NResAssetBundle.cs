/*
 * Resource type that loads a file through WWW and yields its asset bundle.
 */
using UnityEngine;

public class I18NResAssetBundle : I18NResWWW
{
    public override object DoParseWWWContent(WWW www)
    {
        return www.assetBundle;
    }
}
