/*
 * Drives the super wheel's visual and audio presentation from events. It listens for normal-wheel
 * animation stages, super-wheel status changes, remaining-spin updates and camera status. In
 * response it toggles groups of effect objects, fades the canvas group, plays clips and tweens the
 * background music volume. Awake hides everything and subscribes, and OnDestroy removes the same
 * four handlers. The show effect prefab is loaded when the normal wheel hides and is destroyed and
 * released when a spin finishes, with request_ShowEffect carrying the load between those two
 * points.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class SuperWheelEffect : MonoBehaviour
{
    public GameObject loopEffect;
    public GameObject showEffect;
    public GameObject[] showEffect_List;
    public GameObject[] hideEffect_List;
    public GameObject[] rotateEffect_List;
    public GameObject[] prizeEffect_List;
    public GameObject numberEffect;
    public Text remainCount;

    public CanvasGroup canvasGroup;
    [SerializeField]
    private CanvasGroup textCanvas;
    public Text Text_addEnergy;
    public WheelDynamicTexts wheelTexts;

    /// <summary>
    /// Holds the async load started in LoadShowEffect so UnloadShowEffectAsset can release the same
    /// asset later.
    /// </summary>
    private GameAssetRequest request_ShowEffect;
    /// <summary>
    /// Zero means the loop clip has not been started yet; after the first start it keeps the
    /// playback id, so later calls pause or resume that playback instead of starting a new one.
    /// </summary>
    private int Audio_loop_Id;
    private int playAudioTimes;
    private float _volume;
    /// <summary>
    /// Last shown remaining spin count; zero counts as nothing shown yet, so the first update does
    /// not replay numberEffect.
    /// </summary>
    private int mCount;
    void Awake()
    {
        textCanvasAlpha(0);
        if (Text_addEnergy != null)
        {
            Wheel.Instance.wheelEffect.Text_addEnergySuperWheel = Text_addEnergy;
        }
        //隐藏特效
        ShowEffectActive(false);
        loopEffect.SetActive(false);
        HideEffectActive(false);
        PrizeEffectActive(false);
        RotateEffectActive(false);
        numberEffect.SetActive(false);
        canvasGroup.alpha = 0;
        // The canvas starts transparent and inactive; ShowFinish or HideImmediate reactivate it
        // and fade it in over 0.3 seconds.
        canvasGroup.gameObject.SetActive(false);
        if (wheelTexts != null)
        {
            wheelTexts.Init(Global.superWheelConfigs.GetItems());
        }
        EventCenter.AddListener(EventName.WheelAniStatusChangeForSuperWheel, ChangeEffect_OnWheelAni);
        EventCenter.AddListener(EventName.SuperWheelAniStatusChange, ChangeEffect_OnSuperWheelAni);
        EventCenter.AddListener(EventName.SuperWheelEnergyChange, WheelEnergyUpdate);
        EventCenter.AddListener(EventName.CameraStatus, OnCameraStatusChange);
    }

    void OnEnable()
    {
        // Syncs the label with the stored remaining spin count whenever the object becomes
        // enabled, replaying the number effect if it differs from a previously shown nonzero
        // value.
        WheelEnergyUpdate(Global.wheelData.superWheelData.remainSpinCount);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener(EventName.WheelAniStatusChangeForSuperWheel, ChangeEffect_OnWheelAni);
        EventCenter.RemoveListener(EventName.SuperWheelAniStatusChange, ChangeEffect_OnSuperWheelAni);
        EventCenter.RemoveListener(EventName.SuperWheelEnergyChange, WheelEnergyUpdate);
        EventCenter.RemoveListener(EventName.CameraStatus, OnCameraStatusChange);
    }

    void OnCameraStatusChange(object status)
    {
        var cameraStatus = (CameraStatus)(int)status;
        // Loop effect and loop audio follow the camera: they are on only while the camera is in
        // Play state and paused otherwise.
        loopEffect.SetActive(cameraStatus == CameraStatus.Play);
        LoopAudio_Switch(cameraStatus == CameraStatus.Play);
    }

    void LoopAudio_Switch(bool play)
    {
        if (play)
        {
            // The first start builds the looping clip name from the wheel type, e.g. type money
            // gives "Superwheel_money_loop.mp3".
            if (Audio_loop_Id == 0)
            {
                var audioParams = new AudioParms("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_loop.mp3");
                audioParams.loop = true;
                Audio_loop_Id = AudioPlayer.Instance.Play(audioParams);
            }
            else
                AudioPlayer.Instance.UnPause(Audio_loop_Id);
        }
        else
        {
            // Nothing to pause if the loop has never started.
            if (Audio_loop_Id == 0)
                return;
            AudioPlayer.Instance.Pause(Audio_loop_Id);
        }
    }

    void ChangeEffect_OnWheelAni(object type)
    {
        switch ((WheelAnimator.WheelAniTypeForSuperWheel)(int)type)
        {
            case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
                // Ducks music from full to 40% over one second while the normal wheel hides; input
                // on the SuperWheel channel stays off until the super wheel reports ShowFinish.
                BackgroundMusicChange(1f, 0.4f);
                GameStateMgr.Instance.InputEnabled.SetValue(false, GameStateChannel.SuperWheel);
                // The show effect prefab is loaded and parented under showEffect here, before the
                // super wheel's Show status arrives.
                CoroutineProxy.Start(LoadShowEffect());

                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.HideUI:
                AudioPlayer.Play("Superwheel_on_normalwheelhide.mp3");
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate:
                // Skips the show sequence: show effects stay off while the loop effect, loop audio
                // and canvas come on at once.
                textCanvasAlpha(1);
                ShowEffectActive(false);
                loopEffect.SetActive(true);
                LoopAudio_Switch(true);
                canvasGroup.gameObject.SetActive(true);
                canvasGroup.DOFade(1, 0.3f);
                break;
            case WheelAnimator.WheelAniTypeForSuperWheel.Show:
                AudioPlayer.Play("Superwheel_on_normalwheelshow.mp3");
                BackgroundMusicChange(0.4f, 1f);
                break;
        }
    }

    void ChangeEffect_OnSuperWheelAni(object type)
    {
        switch ((SuperWheelAniStatus)(int)type)
        {
            case SuperWheelAniStatus.Show:
                ShowEffectActive(true);
                loopEffect.SetActive(true);
                HideEffectActive(false);
                CountPlayWordAudio();
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_show_effect.mp3");
                textCanvasAlpha(1);
                break;
            case SuperWheelAniStatus.HideEvnt:
                BackgroundMusicChange(1f, 0.4f);
                ShowEffectActive(false);
                loopEffect.SetActive(false);
                HideEffectActive(true);
                // The loop audio is stopped here, while the effects swap to the hide set and the
                // canvas fades out over 0.3 seconds.
                AudioPlayer.Instance.Stop(Audio_loop_Id);
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_hide.mp3");
                canvasGroup.DOFade(0, .3f);
                break;
            case SuperWheelAniStatus.Rotate:
                RotateEffectActive(true);
                break;
            case SuperWheelAniStatus.ShowFinish:
                // Re-enables the input that was disabled on the SuperWheel channel when the normal
                // wheel began hiding.
                GameStateMgr.Instance.InputEnabled.SetValue(true, GameStateChannel.SuperWheel);
                BackgroundMusicChange(0.4f, 1f);
                AudioPlayer.Play("Superwheel_on_showfinish.mp3");
                LoopAudio_Switch(true);
                canvasGroup.gameObject.SetActive(true);
                canvasGroup.DOFade(1, .3f);
                break;
            case SuperWheelAniStatus.RotateFinish:
                // The show effect instance is destroyed and its asset released once a spin
                // finishes.
                UnloadShowEffectAsset();
                RotateEffectActive(false);
                // Turning the prize effects off before on makes them restart from activation even
                // if they are still active from the previous spin.
                PrizeEffectActive(false);
                PrizeEffectActive(true);
                AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_rotateFinish.mp3");
                break;
        }
    }

    void CountPlayWordAudio()
    {
        //记录已经播放的次数
        playAudioTimes = PlayerPrefs.GetInt("superWheelAudioPlayTimes");
        if (playAudioTimes >= 3)
            return;
        PlayerPrefs.SetInt("superWheelAudioPlayTimes", ++playAudioTimes);
        AudioPlayer.Play("Superwheel_" + Global.wheelData.superWheelData.wheelType + "_show_word.mp3");
    }

    void textCanvasAlpha(float alpha)
    {
        if (textCanvas == null) return;
        textCanvas.alpha = alpha;
    }

    void BackgroundMusicChange(float start, float end)
    {
        float _endVol = end;
        // Jumps the music volume to start times the music setting, then tweens it to end times the
        // setting over one second; with Settings.music 0.8 and arguments (1, 0.4) it goes from 0.8
        // to 0.32.
        _bgVolume = Settings.music * start;
        DOTween.To(() => _bgVolume, x => _bgVolume = x, Settings.music * _endVol, 1);
    }

    /// <summary>
    /// Every write, including each tween step, is pushed straight to the audio player's music
    /// volume.
    /// </summary>
    private float _bgVolume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            AudioPlayer.Instance.ChangeMusicVolume(value);
        }
    }

    void ShowEffectActive(bool active)
    {
        for (int i = 0; i < showEffect_List.Length; i++)
        {
            showEffect_List[i].SetActive(active);
        }
    }

    void PrizeEffectActive(bool active)
    {
        for (int i = 0; i < prizeEffect_List.Length; i++)
        {
            prizeEffect_List[i].SetActive(active);
        }
    }

    void RotateEffectActive(bool active)
    {
        for (int i = 0; i < rotateEffect_List.Length; i++)
        {
            rotateEffect_List[i].SetActive(active);
        }
    }

    void HideEffectActive(bool active)
    {
        for (int i = 0; i < hideEffect_List.Length; i++)
        {
            hideEffect_List[i].SetActive(active);
        }
    }

    IEnumerator LoadShowEffect()
    {
        // The prefab path depends on the wheel type, e.g. "SuperWheel/Super_money/ShowEffect" for
        // type money.
        request_ShowEffect = GameAssets.LoadAsync<GameObject>("SuperWheel/" + "Super_" + Global.wheelData.superWheelData.wheelType + "/ShowEffect");
        yield return request_ShowEffect;
        GameObject effect = Object.Instantiate(request_ShowEffect.asset as GameObject);
        // Passing false keeps the prefab's local transform relative to showEffect instead of
        // preserving its world position.
        effect.transform.SetParent(showEffect.transform, false);
        effect.SetActive(true);
    }

    void WheelEnergyUpdate(object count)
    {
        // Replays numberEffect by toggling it off and on only when the count changes from a
        // previously shown nonzero value; e.g. 5 then 4 replays, while 0 then 4 or 4 then 4 does
        // not.
        if (mCount != (int) count && mCount != 0)
        {
            numberEffect.SetActive(false);
            numberEffect.SetActive(true);
        }
        mCount = (int) count ;
        remainCount.text =mCount.ToString();
    }

    void UnloadShowEffectAsset()
    {
        if (showEffect.transform.childCount != 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is reached by index.
            for (int i = 0; i < showEffect.transform.childCount; i++)
            {
                Destroy(showEffect.transform.GetChild(i).gameObject);
            }

            request_ShowEffect.Unload();
        }
    }
}
