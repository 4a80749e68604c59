/*
 * Plays, pools and caches game audio through one lazily created singleton that lives across scene
 * loads. Clips come from an audio AssetBundle in streaming assets, or from localized audio, and
 * are kept in a name-keyed dictionary. Play registers a PlayingAudio under a new id and starts a
 * coroutine that resolves the clip, waits out any delay and then takes a pooled AudioSource. A
 * once-per-second coroutine stops finished non-looping entries and evicts long, idle clips from
 * memory. Stop is the single exit path: it fires the callback, returns the source to the pool and
 * may mark the clip for eviction.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class AudioPlayer : MonoBehaviour {
    public const string AudioAssetBundleName = "lz4_audios";
    public const float SmallAudioLength = 1.7f;

    /// <summary>
    /// Assigned only by the Instance getter, never in Awake.
    /// </summary>
    private static AudioPlayer _instance;

    private float musicVolumeRate = 0.75f;
    private int sourcePoolSize = 8;
    private float musicGuideVolumeRate = 0.3f;
    private int maxCacheCount = 15;
    private float minCacheTime = 30;

    private WaitForSeconds updateInterval = new WaitForSeconds(1f);

    private string[] preloadList = { "UIClick.mp3", "UIClickOn.mp3", "PanelShow.mp3", "PanelHide.mp3", "BackgroundMusic.ogg" };

    /// <summary>
    /// Active playbacks keyed by id, from Play until Stop removes them.
    /// </summary>
    private Dictionary<int, PlayingAudio> audios = new Dictionary<int, PlayingAudio>();
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Clip name to the Time.time when its last playback stopped; only these names are candidates
    /// for eviction.
    /// </summary>
    private Dictionary<string, float> cachedAudios = new Dictionary<string, float>();
    private Stack<AudioSource> sourcePool = new Stack<AudioSource>();

    private AssetBundle _audioAssetBundle;

    public static AudioPlayer Instance
    {
        get
        {
            // AddComponent runs Awake straight away while _instance is still null, so the new
            // component passes the duplicate check.
            if (null == _instance)
            {
                var go = new GameObject(typeof(AudioPlayer).Name);
                _instance = go.AddComponent<AudioPlayer>();

                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (null != _instance)
        {
            Debug.LogError("Duplicated AudioPlayer!");

            // Removes only this component, not its GameObject.
            Destroy(this);

            return;
        }

        LoadAssetBundle();

        StartCoroutine(OnUpdate());
    }

    private void OnDestroy()
    {
        if (null != _audioAssetBundle)
        {
            // Passing true also unloads the assets already loaded from the bundle.
            _audioAssetBundle.Unload(true);
        }

        _audioAssetBundle = null;
    }

    private void LoadAssetBundle()
    {
        // Builds the path streaming assets / Config.AssetBundlePath / platform folder /
        // lz4_audios.
        var path = string.Format("{0}/{1}/{2}", Path.Combine(Utils.GetStreamingAssetsPath(), Config.AssetBundlePath), Utils.GetPlatformFolder(), AudioAssetBundleName);
        // In the editor a missing bundle is skipped quietly; every later load call then returns
        // early because IsAudioABLoaded is false.
        if (Application.isEditor && !File.Exists(path))
        { return; }

        _audioAssetBundle = AssetBundle.LoadFromFile(path);
        if (null == _audioAssetBundle)
        { Debug.LogError("load audio assetbundle failed, path=" + path); }

        if (Debug.enabled && null != _audioAssetBundle)
        { Debug.Log("load audio ab success, path=:" + path); }
    }

    private bool IsAudioABLoaded() { return null != _audioAssetBundle; }

    public void Preload()
    {
        foreach (var name in preloadList)
        {
            PreLoadAudio(name);
        }
    }

    /// <summary>
    /// Loads synchronously, unlike LoadAudioAsync; names already in clips are skipped.
    /// </summary>
    private void PreLoadAudio(string name)
    {
        if (IsLoaded(name) || !IsAudioABLoaded()) { return; }

        AudioClip clip = _audioAssetBundle.LoadAsset<AudioClip>(name);

        if (null == clip)
        {
            Debug.LogError("load audio from assetbundle failed, name=" + name);
            return;
        }

        clips[name] = clip;
    }

    public void DownMusic(float miniVolume = 1)
    {
        // For example, with Settings.music 1 and miniVolume 1 the target is 1 × 0.75 × 0.3 =
        // 0.225, faded over 0.2 s by DOTween.
        var volume = Settings.music * musicVolumeRate * musicGuideVolumeRate * miniVolume;
        foreach (var audio in audios.Values)
        {
            if (audio.type != AudioType.Music || audio.source == null) { continue; }

            audio.source.DOFade(volume, 0.2f);
        }
    }

    public void UpMusic()
    {
        var volume = Settings.music * musicVolumeRate;
        foreach (var audio in audios.Values)
        {
            if (audio.type != AudioType.Music || audio.source == null) { continue; }

            audio.source.DOFade(volume, 0.2f);
        }
    }

    IEnumerator OnUpdate()
    {
        var stopKeys = new List<int>();
        while (true)
        {
            stopKeys.Clear();
            foreach (var kv in audios)
            {
                var audio = kv.Value;
                // Paused and looping entries are kept; an entry without a source is still loading
                // or waiting out its delay.
                if (!audio.isPause && audio.source != null && !audio.source.isPlaying && !audio.source.loop)
                { stopKeys.Add(kv.Key); }
            }
            // Stops are gathered first because Stop removes from audios, which cannot change while
            // it is being enumerated.
            for (int i = 0; i < stopKeys.Count; ++i)
            { Stop(stopKeys[i]); }

            // Eviction only starts above 15 tracked names and takes the one with the oldest stop
            // time, and only if it stopped more than 30 s ago. At most one clip is freed per tick.
            if (cachedAudios.Count > maxCacheCount)
            {
                var minTime = Time.time;
                var pairKey = string.Empty;
                foreach (var pair in cachedAudios)
                {
                    if(pair.Value < minTime)
                    {
                        minTime = cachedAudios[pair.Key];
                        pairKey = pair.Key;
                    }
                }

                if (Time.time - minTime > minCacheTime)
                {
                    Unload(pairKey);
                    cachedAudios.Remove(pairKey);
                }
            }

            yield return updateInterval;
        }
    }

    public int PlayGuide(string name, UnityAction<bool> callBack = null, float delay = 0)
    {
        return Play(new AudioParms(name).Delay(delay), callBack);
    }

    static public int Play(string name)
    {
        return Instance.PlayByName(name);
    }

    public int PlayByName(string name)
    {
        return Play(new AudioParms(name));
    }

    public int Play(AudioParms parms, UnityAction<bool> callBack = null)
    {
        // Returns 0, an id no entry ever has, so Stop, Pause and UnPause ignore it.
        if (string.IsNullOrEmpty(parms.name)) { return 0; }

        var audio = new PlayingAudio(parms, callBack);
        audios.Add(audio.id, audio);

        OnPlayAudio(audio);

        StartCoroutine(PlayInternal(audio, parms));

        return audio.id;
    }

    IEnumerator PlayInternal(PlayingAudio audio, AudioParms parms)
    {
        AudioClip clip = null;
        // Lookup order is the loaded clips, then localized audio, then the bundle. A localized
        // clip is not stored in clips.
        if (!clips.TryGetValue(parms.name, out clip))
        {
            clip = I18NManager.Instance.QueryLocalizedAudio(parms.name);
            if (null == clip)
            {
                yield return LoadAudio(audio.name);

                // An async load that found no asset stores nothing, so the entry is stopped here.
                if (!clips.ContainsKey(parms.name)) { Stop(audio.id); yield break; }

                clip = clips[parms.name];

                if (null == clip)
                {
                    Stop(audio.id);
                    yield break;
                }
            }
        }

        if (parms.delay > 0 )
        { yield return new WaitForSeconds(parms.delay); }

        // Stop may have removed the entry during the delay; the check is repeated after the
        // load-state wait for the same reason.
        if (!audios.ContainsKey(audio.id)) { yield break; }

        var volume = AudioType.Sound == parms.type ? Settings.sound : Settings.music * musicVolumeRate;

        if (null == clip)
        {
            Debug.LogError("Audio clip is not been loaded:" + parms.name);
            Stop(audio.id);
            yield break;
        }
        
        // Waits frame by frame until the clip's audio data is ready before playing.
        while(clip.loadState != AudioDataLoadState.Loaded)
        { yield return null; }

        if (!audios.ContainsKey(audio.id)) { yield break; }

        var source = RetriveSource();

        source.clip = clip;
        source.loop = parms.loop;
        source.volume = volume;
        source.enabled = true;
        source.Play();

        audio.source = source;
    }

    /// <summary>
    /// Public wrapper so other coroutines can yield on a load.
    /// </summary>
    public IEnumerator LoadAudio(string name)
    {
        yield return LoadAudioAsync(name);
    }

    IEnumerator LoadAudioAsync(string name)
    {
        if (IsLoaded(name) || !IsAudioABLoaded()) { yield break; }

        var req = _audioAssetBundle.LoadAssetAsync<AudioClip>(name);
        yield return req;

        if (null != req.asset)
        { clips[name] = req.asset as AudioClip; }
    }

    public void Stop(int id)
    {
        if (id <= 0) { return; }

        PlayingAudio audio;
        if (audios.TryGetValue(id, out audio))
        {
            // The callback always gets true, whether playback finished or was stopped early.
            if (null != audio.finishCallBack)
            { audio.finishCallBack(true); }

            RecycleSource(audio.source);

            // Removal must come before OnStopAudio, which returns early if any entry in audios
            // still uses the name; otherwise the entry would find itself.
            audios.Remove(id);

            OnStopAudio(audio);
        }
    }

    public bool Pause(int id)
    {
        if (id <= 0) { return false; }

        PlayingAudio audio;
        if (audios.TryGetValue(id, out audio))
        {
            if (audio.source != null)
            {
                audio.source.Pause();
                // Sets the flag so OnUpdate does not treat the silent source as finished.
                audio.isPause = true;
                return true;
            }
        }
        return false;
    }

    public bool UnPause(int id)
    {
        if (id <= 0) { return false; }

        PlayingAudio audio;
        if (audios.TryGetValue(id, out audio))
        {
            if (audio.source != null)
            {
                audio.source.UnPause();
                audio.isPause = false;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 停止播放除背景音乐外的所有音频
    /// </summary>
    public void StopAll()
    {
        var removeList = new List<int>();
        foreach (var key in audios.Keys)
        {
            // Kept by clip name, not by type, so other music entries are stopped too.
            if(audios[key].name != "BackgroundMusic.ogg")
            {
                removeList.Add(key);
            }
        }
        foreach (var key in removeList)
        { Stop(key); }
    }

    /// <summary>
    /// 卸载除预加载外的所有音频
    /// </summary>
    public void UnloadAll()
    {
        // Preloaded clips stay in memory; all other clips are dropped from clips.
        cachedAudios.Clear();

        List<string> removeList = new List<string>();
        foreach(var name in clips.Keys)
        {
            if(Array.IndexOf(preloadList, name) >= 0) { continue; }

            removeList.Add(name);
        }
        foreach(var name in removeList)
        { Unload(name); }
    }

    private void Unload(string name)
    {
        AudioClip clip;
        if (clips.TryGetValue(name, out clip))
        {
            clips.Remove(name);
            Resources.UnloadAsset(clip);
        }
    }

    private bool IsLoaded(string name) { return clips.ContainsKey(name); }

    /// <summary>
    /// A name that is playing again leaves the eviction list, so it cannot be unloaded while in
    /// use.
    /// </summary>
    void OnPlayAudio(PlayingAudio audio)
    {
        if (cachedAudios.ContainsKey(audio.name))
        {
            cachedAudios.Remove(audio.name);
        }
    }

    void OnStopAudio(PlayingAudio audio)
    {
        if (AudioType.Music == audio.type)
        {
            return;
        }

        if (Array.IndexOf(preloadList, audio.name) >= 0)
        { return; }

        AudioClip value = null;
        // Music, preloaded clips, clips not in the dictionary and clips of at most 1.7 s are never
        // queued for eviction.
        if (!clips.TryGetValue(audio.name, out value) || value != null && value.length <= SmallAudioLength)
        { return; }

        foreach (var pair in audios)
        {
            if (pair.Value.name == audio.name)
            {
                return;
            }
        }

        // Stores the stop time that OnUpdate later compares with minCacheTime.
        this.cachedAudios[audio.name] = Time.time;
    }

    AudioSource RetriveSource()
    {
        AudioSource source;
        if (sourcePool.Count > 0)
        { source = sourcePool.Pop(); }
        else
        {
            // Every source is a component on this GameObject and starts disabled until
            // PlayInternal sets it up.
            source = gameObject.AddComponent<AudioSource>();
            source.enabled = false;
        }
        return source;
    }

    void RecycleSource(AudioSource source)
    {
        if (null == source) { return; }

        // The pool holds at most 8 sources; any extra one is destroyed.
        if (sourcePool.Count >= sourcePoolSize)
        { Destroy(source); }
        else
        {
            source.enabled = false;
            source.clip = null;
            sourcePool.Push(source);
        }
    }

    public void ChangeSoundVolume(float volume)
    {
        foreach (var audio in audios.Values)
        {
            if (audio.type != AudioType.Sound || audio.source == null) { continue; }

            audio.source.volume = volume;
        }
    }

    public void ChangeMusicVolume(float musicVolume)
    {
        // The sound-volume setter applies its value directly, but music is scaled by 0.75 here,
        // matching PlayInternal.
        var volume = musicVolume * musicVolumeRate;
        foreach (var audio in audios.Values)
        {
            if (audio.type != AudioType.Music || audio.source == null) { continue; }

            audio.source.volume = volume;
        }
    }

    /// <summary>
    /// Returns the volume of the last music entry enumerated, or 0 when no music source exists.
    /// </summary>
    public float GetMusicVolume()
    {
        float soundValue = 0;
        foreach (var audio in audios.Values)
        {
            if (audio.type != AudioType.Music || null == audio.source) { continue; }

            soundValue = audio.source.volume;
        }
        return soundValue;
    }

    public float GetAudioClipDuration(string name)
    {
        // Only covers clips in the dictionary; localized clips give 0.
        if (!clips.ContainsKey(name)) { return 0; }

        return clips[name].length;
    }

    class PlayingAudio
    {
        public PlayingAudio(AudioParms parms, UnityAction<bool> callBack = null)
        {
            this.type = parms.type;
            this.name = parms.name;
            this.finishCallBack = callBack;
            // Ids come from a static counter shared by all entries, so the first is 1 and none is
            // 0 or negative.
            this.id = ++increment;
        }

        public int id { get; set; }
        public string name { get; set; }
        public bool isPause { get; set; }
        public AudioSource source { get; set; }
        public AudioType type { get; set; }
        public UnityAction<bool> finishCallBack { get; set; }

        static int increment = 0;
    }

    class CachedAudio
    {
        public float audioName { get; set; }
        public float stopTime { get; set; }
    }
}
