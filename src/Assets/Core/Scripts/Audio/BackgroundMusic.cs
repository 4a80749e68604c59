/*
 * Chooses the looping background music in response to EventCenter events, starting the main theme
 * 4 seconds after Start. FadeInOutMusic loads the clips, tweens the music volume to 0 over 0.75 s
 * and back to the settings level over 1.5 s, and switches the clip near the quiet point,
 * optionally playing a lead-in clip first. _audioName and _audioId hold the current track, so
 * SwitchMusic stops the previous one and ignores a repeated name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BackgroundMusic : MonoBehaviour
{
    private string _audioName;
    private int _audioId;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(4f);
        SwitchMusic("BackgroundMusic.ogg");
    }

    private void OnEnable()
    {
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
        EventCenter.AddListener("EnterDungeonBattle", OnEnterDungeonBattle);
        EventCenter.AddListener("ExitDungeonBattle", OnExitDungeonBattle);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
        EventCenter.RemoveListener("EnterDungeonBattle", OnEnterDungeonBattle);
        EventCenter.RemoveListener("ExitDungeonBattle", OnExitDungeonBattle);
    }

    private void OnCameraChanged(object args)
    {
        // args arrives boxed as an int and is cast through int to the enum; statuses not listed
        // leave the music unchanged.
        CameraStatus status = (CameraStatus)(int)args;
        switch (status)
        {
            case CameraStatus.ToAttack:
                StartCoroutine(FadeInOutMusic("AttackBackgroundMusic.ogg", "AttackBackgroundMusicPre.ogg"));
                break;
            case CameraStatus.ToBoom:
            case CameraStatus.ToHelp:
                StartCoroutine(FadeInOutMusic("AttackBackgroundMusic.ogg"));
                break;
            case CameraStatus.ToSteal:
                StartCoroutine(FadeInOutMusic("StealBackgroundMusic.ogg"));
                break;
            case CameraStatus.Play:
                StartCoroutine(FadeInOutMusic("BackgroundMusic.ogg"));
                break;
        }
    }

    private void OnEnterDungeonBattle(object args)
    {
        StartCoroutine(FadeInOutMusic("DungeonBackgroundMusic.mp3"));
    }

    private void OnExitDungeonBattle(object args)
    {
        StartCoroutine(FadeInOutMusic("BackgroundMusic.ogg"));
    }

    private IEnumerator FadeInOutMusic(string audioName, string preAudioName = null)
    {
        if (audioName == _audioName)
        {
            yield break;
        }

        // Both clips are loaded before fading so the switch is not delayed by loading.
        yield return AudioPlayer.Instance.LoadAudio(audioName);
        if (!string.IsNullOrEmpty(preAudioName))
        {
            yield return AudioPlayer.Instance.LoadAudio(preAudioName);
        }

        float volume = Settings.music;
        
        // The local volume is shared by getter and setter, so the fade-in tween starts from the 0
        // the fade-out left.
        var getter = new DG.Tweening.Core.DOGetter<float>(() => volume);
        var setter = new DG.Tweening.Core.DOSetter<float>((value) => {
            volume = value;
            AudioPlayer.Instance.ChangeMusicVolume(value);
        });
        DOTween.Sequence().Append(DOTween.To(getter, setter, 0f, 0.75f)).
            Append(DOTween.To(getter, setter, Settings.music, 1.5f));

        // The wait matches the fade-out so the new clip starts at silence; with a lead-in of 2 s
        // the lead-in starts at once, the coroutine waits 2 s, and delay becomes -1.25, leaving no
        // further wait before the main clip.
        float delay = 0.75f;
        if (!string.IsNullOrEmpty(preAudioName))
        {
            // The lead-in goes through SwitchMusic, so it also plays with Loop until the main clip
            // replaces it.
            SwitchMusic(preAudioName);
            float preDelay = AudioPlayer.Instance.GetAudioClipDuration(preAudioName);

            delay -= preDelay;
            yield return new WaitForSeconds(preDelay);
        }
        yield return new WaitForSeconds(delay);

        SwitchMusic(audioName);
    }

    private void SwitchMusic(string audioName)
    {
        if (audioName == _audioName)
        {
            return;
        }
        _audioName = audioName;
        AudioPlayer.Instance.Stop(_audioId);
        _audioId = AudioPlayer.Instance.Play(new AudioParms(_audioName)
                                          .Type(AudioType.Music)
                                          .Loop());
    }
}
