/*
 * Plays a configured sound while its object is enabled. Awake builds the audio parameters once
 * from the inspector fields, OnEnable starts playback only if a name is set and the game is
 * Playing, and OnDisable stops the sound it started.
 */
using UnityEngine;

public class PlayAudioOnAwake : MonoBehaviour
{
    public string audioName = string.Empty;

    public AudioType type;

    public float duration;

    public float delay;

    public bool loop;

    AudioParms _parms;

    /// <summary>
    /// -1 means no sound was started, so OnDisable has nothing to stop.
    /// </summary>
    int _audioId = -1;

    void Awake()
    {
        _parms = new AudioParms(audioName);
        _parms.Type(type).Duration(duration).Delay(delay);
        if (loop) _parms.Loop();
    }

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(_parms.name) && Global.gameStatus == GameStatus.Playing)
            _audioId = AudioPlayer.Instance.Play(_parms);
    }

    void OnDisable()
    {
        if (_audioId != -1)
            AudioPlayer.Instance.Stop(_audioId);
    }
}
