// Stand-in for the Unity engine: AudioSource and AudioListener keep their settings and play on the game clock; no sound is made.
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float started, pausedAt = -1;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        float Length => clip != null ? clip.length : 0;
        float Elapsed => ((pausedAt >= 0 ? pausedAt : Time.time) - started) * pitch;
        public bool isPlaying => playing && pausedAt < 0 && (loop || Elapsed < Length);
        public float time
        {
            get => !playing ? 0 : loop && Length > 0 ? Elapsed % Length : System.Math.Min(Elapsed, Length);
            set => started = (pausedAt >= 0 ? pausedAt : Time.time) - value / pitch;
        }
        public void Play() { playing = clip != null; pausedAt = -1; started = Time.time; }
        public void Stop() { playing = false; pausedAt = -1; }
        public void Pause() { if (playing && pausedAt < 0) pausedAt = Time.time; }
        public void UnPause() { if (pausedAt >= 0) { started += Time.time - pausedAt; pausedAt = -1; } }
        /// <summary>
        /// Both PlayOneShot overloads do nothing here; Unity plays the given clip once through this
        /// source without changing clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }
}
