/*
 * Drives a water-wave shader that shows super wheel energy. The "RefreshWheelPower" event calls
 * OnRefresh, which may zero the energy, tween the fill and the water height toward the energy
 * fraction, toggle the full-energy effects and play a sound. Each frame, Update either flattens
 * the wave when the feature is off or scrolls it with a speed and width set by how fast the wheel
 * turns. Update writes both values to the material taken in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using pb;

public class WheelWaterWave : MonoBehaviour {


    [SerializeField]
    GameObject[] _superWheelBtnEffect;
    [SerializeField]
    Animator _superWheelBtnAnimator;

    [SerializeField]
    SpriteRenderer _waterRenderer;
    [SerializeField]
    [Range(0, 1.0f)]
    float percent;
    [SerializeField]
    RawImage _waveImg;
    [SerializeField]
    float _playingSpeed = 1f;
    [SerializeField]
    float _idleSpeed = 0.01f;
    [SerializeField]
    float _playingWidth = 0.06f;
    [SerializeField]
    float _idleWidth = 1f;
    [SerializeField]
    float _speedPow = 1f;

    Material mat;


    [SerializeField]
    bool _isTest;

    [SerializeField]
    float minHeight = -0.57f;

    [SerializeField]
    float maxHeight = 0.5f;

    public float _waterHeight;
    /// <summary>
    /// The x component is the scroll offset, held in the range 0 to 1 by the modulo in Update. The
    /// y component is overwritten each frame with _waterHeight.
    /// </summary>
    Vector3 _move;

    /// <summary>
    /// A value of -1 means no full-energy sound is playing. The play callback sets it back to -1.
    /// </summary>
    int _audioId = -1;
    /// <summary>
    /// Energy seen on the last refresh, so the full sound plays only when the value has changed.
    /// </summary>
    int _lastEnergy;

    void Awake () {
        EventCenter.AddListener("RefreshWheelPower", OnRefresh);
    }


    void OnDestroy () {
        EventCenter.RemoveListener("RefreshWheelPower", OnRefresh);
    }

    // Use this for initialization
    void Start () {
        mat = GetComponent<RawImage>().material;
    }
    
    void UpdateWaterHeight () {
        _waterRenderer.material.DOKill(false);
        // Casting before dividing keeps the result fractional. For example, 30 of 60 gives 0.5, so
        // _Percent tweens to 0.5 and the height to Lerp(-0.57, 0.5, 0.5) = -0.035 with the default
        // range.
        float curPercent = (float)Global.wheelData.superWheelData.currentEnergy / (float)Global.wheelData.superWheelData.maxEnergy;
        _waterRenderer.material.DOFloat(curPercent, "_Percent", 1);
        DOTween.To(
            (value) => { _waterHeight = value; },
            _waterHeight,
            Mathf.Lerp(minHeight, maxHeight, curPercent),
            1.0f);
    }

    // Update is called once per frame
    void Update () {
            if (Global.wheelData.superWheelData.IsPlatformOasis) {
                if (!ActivityCenterMgr.Instance.GetActDataByID("superWheel").IsActive) {
                    // With the feature off, the wave is pinned at minHeight with zero width, and
                    // the scroll offset stops advancing.
                    _waterHeight = minHeight;
                    _move.Set(_move.x % 1.0f, _waterHeight, _move.z);
                    mat.SetVector("_Move", _move);
                    mat.SetFloat("_Width", 0);
                    return;
                }
            }
            else {
                if(FucUnlockMgr.Instance != null) {//兼容资源分包
                    if (!FucUnlockMgr.Instance.IsActOpen("superWheel", false)) {
                        _waterHeight = minHeight;
                        _move.Set(_move.x % 1.0f, _waterHeight, _move.z);
                        mat.SetVector("_Move", _move);
                        mat.SetFloat("_Width", 0);
                        return;
                    }
                }
            }
        ManageStopAudio();
        float normalSpeed = Wheel.Instance.GetRotateScript().GetNormalizeSpeed();
        // Speed lerps from _idleSpeed to _playingSpeed by normalSpeed raised to _speedPow. With
        // the defaults, a wheel speed of 0 scrolls 0.01 per second and a speed of 1 scrolls 1 per
        // second.
        _move += Vector3.right * Time.deltaTime * Mathf.Lerp(_idleSpeed, _playingSpeed, Mathf.Pow(normalSpeed, _speedPow));
        _move.Set(_move.x % 1.0f, _waterHeight, _move.z);
        mat.SetVector("_Move", _move);
        // Width is the inverse of the configured widths scaled by CountWidthRate. At a rate of 1
        // with the defaults, it runs from 1 when idle to about 16.7 at full speed.
        mat.SetFloat("_Width", Mathf.Lerp(1.0f / (_idleWidth * CountWidthRate()), 1.0f / (_playingWidth * CountWidthRate()), Mathf.Pow(normalSpeed, _speedPow)));
    }

    void OnRefresh (object parms) {
        // The energy is zeroed before UpdateWaterHeight runs, so the tween drains the water toward
        // minHeight in the same refresh.
        if (Global.wheelData.superWheelData.IsPlatformOasis 
            &&ActivityCenterMgr.Instance.isDataBack 
            &&!ActivityCenterMgr.Instance.GetActDataByID("superWheel").IsActive
            && Global.wheelData.superWheelData.currentEnergy>0) {
            //架下设定为0
            Global.wheelData.superWheelData.currentEnergy = 0;
            TopTip.Show(Language.GetText("E.E_ACTION_OFF_ONLINE", true), 2f, null);
        }

        UpdateWaterHeight ();
        ActiveFullEffect ();
        PlayFullAudio ();
    }

    void PlayFullAudio () {
        if (Global.wheelData.superWheelData.FullEnergy && _lastEnergy != Global.wheelData.superWheelData.currentEnergy) {
            AudioParms parms = new AudioParms ("SuperWheel_FullEffect.mp3");
            _audioId = AudioPlayer.Instance.Play (parms, (value) => { _audioId = -1; });
        }
        _lastEnergy = Global.wheelData.superWheelData.currentEnergy;
    }

    void ManageStopAudio () {
        if ((_audioId>0&&Global.Camera.Status != CameraStatus.Play) || (PopupMgr.Instance.PopupActive || Wheel.OnSuperWheel)) {
            AudioPlayer.Instance.Stop (_audioId);
        }
    }

    float CountWidthRate () {
        float baseHalf = Global.wheelData.superWheelData.maxEnergy / 2;
        // Measures the distance from half energy as a fraction of half. For example, with a
        // maximum of 100, energy 50 gives a rate of 1, and energy 0 or 100 gives 0.7.
        float difPct = Mathf.Abs (Global.wheelData.superWheelData.currentEnergy - baseHalf) / baseHalf;
        return 1 - difPct * 0.3f;
    }

    void ActiveFullEffect () {
        for (int i = 0; i < _superWheelBtnEffect.Length; i++) {
            _superWheelBtnEffect[i].SetActive (Global.wheelData.superWheelData.FullEnergy);
        }
        _superWheelBtnAnimator.Play (0);
        _superWheelBtnAnimator.enabled = Global.wheelData.superWheelData.FullEnergy;
    }
}
