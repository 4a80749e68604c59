/*
 * Resource type that loads a file through WWW as a non-3D, non-streamed audio clip with its audio
 * type left unknown.
 */
using UnityEngine;

public class I18NResAudio : I18NResWWW
{
    public override object DoParseWWWContent(WWW www)
    {
        return www.GetAudioClip(false, false, UnityEngine.AudioType.UNKNOWN);
    }
}
