/*
 * A spinnable ring that picks the bet multiple from its Y rotation. Each frame, Update reads a
 * press on the ring's collider, turns horizontal touch drag into spin speed, and after release
 * keeps turning until the angle lands on a whole step of UnitAngle. The step reached then decides
 * the outcome through the RotateStatus field: apply the multiple, swing toward the unlock tip, or
 * tween back to zero on the super wheel. Event listeners and the static accessors all act on the
 * single instance stored in s_instance.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using System.Collections.Generic;

public class BetRotateModel : MonoBehaviour
{
    public MeshRenderer Ring;

    /// <summary>
    /// Unlocked multiple whose texture is on the ring; it starts at 0, so the first LoadRingTexture
    /// applies a texture unless UnlockedMultiple is also 0.
    /// </summary>
    private int _currentTextureMultiple;

    private bool _enableHandle;
    private RaycastHit _objHit;
    private bool _clickHanding;
    private bool _isOnUnlockTip;
    private float _currentSpeed;
    private int _stampCount;
    private float _stampForce;
    private RotateStatus _status;
    private Vector3 _startLocalEulerAngle;
    private Camera _camera;
    private Transform _transform;
    private const string Prefix_VipShowDate = "VipShowDate";

    private static BetRotateModel s_instance;

    [SerializeField] private Text _energyText;
    [SerializeField] private float _rotateSpeed;
    [SerializeField] private float _force;
    [SerializeField] private float _forcePow;
    [SerializeField] private float _unlockForce;
    private static Vector2 _resolution;
    private int _lastMultiple;

    private Dictionary<int, string> _unlockTipMap;

    /// <summary>
    /// These values are only defaults; Unity's serialized inspector values replace the serialized
    /// fields after construction.
    /// </summary>
    public BetRotateModel()
    {
        _enableHandle = true;
        _stampCount = 4;
        _rotateSpeed = 1f;
        _force = 1f;
        _unlockForce = 20f;
        _unlockTipMap = new Dictionary<int, string>()
        {
            {BetData.VipUnlockedMultiple,"Bet.unlock.3.tip"}
        };
    }

    private void Awake()
    {
        // The latest instance to wake wins, and every static member reads it.
        s_instance = this;
        _energyText.text = BetData.SavedMultiple.ToString();
        _resolution = Utils.GetResolution();
        _transform = transform;
        _startLocalEulerAngle = _transform.localEulerAngles;
        _status = RotateStatus.Idle;
        _camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // The ring texture is localized, so loading waits for I18NManager to finish initializing
        // if it has not yet.
        if (CSharpSingleton<I18NManager>.Instance.Initialized)
        {
            StartCoroutine(LoadRingTexture());
        }
        else
        {
            CSharpSingleton<I18NManager>.Instance.onInitializeComplete +=(sucess)=>{ StartCoroutine(LoadRingTexture()); };
        }
        EventCenter.AddListener("WheelMultipleChange", OnMultipleChange);
        EventCenter.AddListener("NewIsland", OnNewIsland);
        EventCenter.AddListener("VIPDaysIncrease", OnGetVip);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("WheelMultipleChange", OnMultipleChange);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        EventCenter.RemoveListener("VIPDaysIncrease", OnGetVip);
    }

    private void OnNewIsland(object args)
    {
        if (BetData.UnlockNewMultipleOnCurrentIsland)
        {
            // The unlock window is queued until the camera is in Play status.
            GoUnlock(BetData.UnlockedMultiple, () => Global.Camera.Status == CameraStatus.Play);
        }
    }

    public static IEnumerator TryLoadNewTexture()
    {
        if (s_instance != null)
        {
            yield return s_instance.LoadRingTexture();
        }
    }

    void GoUnlock(int multiple, System.Func<bool> predicte)
    {
        // Declared first so the delegate can capture the variable and complete the task once the
        // window's callback runs.
        GameTask task = null;
        task = new GameTask(delegate
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBetUnlockMultiple,
                delegate (object obj) { task.Complete(); },multiple));
        }, predicte);
        task.Invoke();
    }

    private void OnGetVip(object shopItem)
    {
        if (IsMaxMultipleChange) StartCoroutine(LoadRingTexture());

        // No unlock window opens if the current multiple already equals the VIP multiple.
        if (BetData.Multiple != BetData.VipUnlockedMultiple)
        {
            GoUnlock(BetData.VipUnlockedMultiple, () => Global.Camera.Status == CameraStatus.Play);
        }
    }

    private void OnMultipleChange(object parms = null)
    {
        var multiple = (int) parms;
        _isOnUnlockTip = false;
        // Snaps to the step for the multiple, keeping the current side of the ring: multiple 3
        // with 4 stamps gives (3-1)*90 = 180, negated when Y is already past 180.
        _transform.localEulerAngles = new Vector3(_startLocalEulerAngle.x, (IsMoreThan180 ? -1 : 1) * (multiple - 1) * UnitAngle, _startLocalEulerAngle.z);
        _energyText.text = multiple.ToString();
    }

    public IEnumerator LoadRingTexture()
    {
        // Swaps the texture only when the unlocked multiple differs from the cached one, so
        // repeated calls are cheap.
        if (IsMaxMultipleChange)
        {
            _currentTextureMultiple = BetData.UnlockedMultiple;
            Ring.material.mainTexture =
                CSharpSingleton<I18NManager>.Instance.QueryLocalizedTexture2D("bet_" + BetData.UnlockedMultiple) as
                    Texture2D;

        }
        yield break;
    }

    private bool IsMaxMultipleChange
    {
        get { return _currentTextureMultiple != BetData.UnlockedMultiple; }
    }

    private bool ClickEnable()
    {
        bool enable = true;
        // The Bet guide overrides every other block, so the ring stays usable during that
        // tutorial.
        enable = (_enableHandle && GameStateMgr.Instance.WheelButonEnabled && !Wheel.Instance.IsPlaying)
                 || GuideMgr.Instance.IsGuideingById(GuideID.Bet);
        return enable;
    }


    private bool Clicked()
    {
        // A press counts only if the ray from the pointer hits this ring's own transform within
        // 100 units.
        return Input.GetMouseButtonDown(0) &&
               Physics.Raycast(_camera.ScreenPointToRay(Input.mousePosition), out _objHit, 100) &&
               _objHit.collider.transform == _transform;
    }

    private void Update()
    {
        // While a reset or unlock tween runs with handling off, Update does nothing so it does not
        // fight the tween.
        if (!_enableHandle && _status == RotateStatus.Idle)
            return;
        _clickHanding = DetectHanding();
        _currentSpeed = CountSpeed();
        if (_clickHanding)
        {
            var multiple = CountMultiple();
            // The rotate sound plays only when the dragged angle crosses into a different
            // multiple.
            if (_lastMultiple != multiple)
            {
                PlayRotateAudio();
            }

            _transform.Rotate(Vector3.back, Time.deltaTime * _currentSpeed);
            // Outside the unlocked range the label shows 1 instead of a locked multiple.
            _energyText.text = IsValidAngle ? multiple.ToString() : "1";
            _status = RotateStatus.Handing;
            _lastMultiple = multiple;
        }

        if (!_clickHanding)
        {
            var euler = _transform.localEulerAngles;

            // More than 0.1 degrees off a step boundary means the ring is between steps, so the
            // curve force keeps pushing it until it lands.
            if (euler.y % UnitAngle > 0.1f)
            {
                _currentSpeed += CountForce();
                _transform.Rotate(Vector3.back, Time.deltaTime * _currentSpeed);
                _energyText.text = IsValidAngle ? CountMultiple().ToString() : "1";
                _status = RotateStatus.Rotating;
                if (!IsValidAngle && !OnResetCase)
                {
                    _status = RotateStatus.GoUnlockTip;
                }

                if (OnResetCase)
                {
                    _status = RotateStatus.Reset;
                }
            }
        }

        if (!_clickHanding)
        {
            // Only a landing inside the unlocked range ends here; an invalid landing already set
            // GoUnlockTip while it was still rotating.
            if (_transform.localEulerAngles.y % UnitAngle <= 0.1f && _status != RotateStatus.Idle)
            {
                if (IsValidAngle)
                {
                    if (OnResetCase)
                    {
                        _status = RotateStatus.Reset;
                    }
                    else
                    {
                        _status = RotateStatus.Stop;
                    }
                }
            }
        }

        // Stop, GoUnlockTip and Reset are one-shot states: each runs its action once and returns
        // to Idle.
        if (_status == RotateStatus.Stop)
        {
            ChangeMultiple();
            _status = RotateStatus.Idle;
        }

        if (_status == RotateStatus.GoUnlockTip)
        {
            PlayUnlockTip();
            _status = RotateStatus.Idle;
        }

        if (_status == RotateStatus.Reset)
        {
            PlayReset();
            _status = RotateStatus.Idle;
        }
    }

    private void PlayRotateAudio()
    {
        AudioPlayer.Play("BetRotate.mp3");
    }

    private void PlayReset()
    {
        // Handling stays off until ResetAni's tween completes.
        _enableHandle = false;
        ResetAni();
        ResetTip();
    }

    void ResetTip()
    {
        if (Wheel.OnSuperWheel)
        {
            TopTip.Show(Language.GetText("Bet.forbidOnSuperwheel", true), 2f, null);
        }
    }

    private void ResetAni()
    {
        // Rotating back to Y = 0 makes CountMultiple return 1 in the completion callback.
        _transform.DOLocalRotate(
                new Vector3(_transform.localEulerAngles.x, 0, _transform.localEulerAngles.z),
                1).SetEase(Ease.OutBack)
            .OnComplete
            (
                delegate
                {
                    ChangeMultiple();
                    _enableHandle = true;
                }
            );
    }

    private void PlayUnlockTip()
    {
        // Each invalid landing flips between the unlock-tip position and the last unlocked step.
        _isOnUnlockTip = !_isOnUnlockTip;
        _enableHandle = false;

        UnlockTipAni();
    }

    void UnlockTipAni()
    {
        var mIsOnUnlockTip = _isOnUnlockTip;
        var targetAngle =
            !_isOnUnlockTip
                ? (IsMoreThan180 ? -1 : 1) * (BetData.UnlockedMultiple - 1) * UnitAngle
                : 180;
        
        var tweener = _transform.DOLocalRotate(
                new Vector3(_transform.localEulerAngles.x, targetAngle, _transform.localEulerAngles.z),
                1).SetEase(Ease.OutBack)
            .OnComplete
            (
                delegate
                {
                    _enableHandle = true;
                    string desc;

                    // The tip text is looked up for the next multiple, UnlockedMultiple + 1, and
                    // finding one also offers the VIP window.
                    if (_isOnUnlockTip && _unlockTipMap.TryGetValue(BetData.UnlockedMultiple + 1, out desc))
                    {
                        ChangeMultiple(!_isOnUnlockTip ? BetData.UnlockedMultiple : 1, Language.GetText(desc, true));
                        ShowVipBuy();
                    }
                    else
                    {
                        ChangeMultiple(!_isOnUnlockTip ? BetData.UnlockedMultiple : 1, string.Empty);
                    }

                    // Restores the toggle value captured before the tween, since OnMultipleChange
                    // may have cleared it meanwhile.
                    _isOnUnlockTip = mIsOnUnlockTip;
                    // Sets the exact target angle after the OutBack overshoot, so the 0.1-degree
                    // alignment check in Update passes.
                    _transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, targetAngle,
                        _transform.localEulerAngles.z);
                }
            );
        // Input stays blocked for the tween's length.
        GameStateUtils.DisableInputUntil(tweener);
    }

    void ShowVipBuy()
    {
        // The VIP window opens at most once per calendar day, stored as a yyyyMMdd string, and
        // never during a guide.
        if (!UserPrefs.GetString(Prefix_VipShowDate, string.Empty).Equals(Utils.GetDate("yyyyMMdd")) 
            && !GuideMgr.Instance.IsGuideing)
        {
            var mUiManager = MonoSingleton<UIManager>.Instance;
            var resParams = new UIVIP.Params(true);
            StartCoroutine(mUiManager.OpenWin(WinID.UIVIP, null, resParams));
            UserPrefs.SetString(Prefix_VipShowDate, Utils.GetDate("yyyyMMdd"));
        }
    }

    private bool DetectHanding()
    {
        // A valid press latches dragging on; after that, only a mouse-up or losing ClickEnable
        // releases it, and Update stores the result back into _clickHanding.
        if (Clicked() && ClickEnable())
        {
            _clickHanding = true;
        }

        if (Input.GetMouseButtonUp(0) || !ClickEnable())
        {
            return false;
        }
        else
        {
            return _clickHanding;
        }
    }

    private float CountSpeed()
    {
        // The press frame zeroes speed so momentum from an earlier spin stops at once.
        if (Input.GetMouseButtonDown(0) && _clickHanding)
        {
            _currentSpeed = 0;
            return _currentSpeed;
        }
        else if (!_clickHanding)
        {
            return CountNoHandingSpeed();
        }
        else
        {
            return CountHandingSpeed();
        }
    }

    void ChangeMultiple(int setMultiple = 0, string desc = "")
    {
        var multiple = setMultiple != 0 ? setMultiple : CountMultiple();
        _energyText.text = multiple.ToString();
        if (string.IsNullOrEmpty(desc))
        {
            UIBet.ChangeMultiple(multiple);
        }
        else
        {
            UIBet.ChangeMultiple(multiple, desc);
        }
    }

    private float UnitAngle
    {
        get { return 360f / _stampCount; }
    }

    private bool IsMoreThan180
    {
        get { return _transform.localEulerAngles.y > 180; }
    }

    private float CountNoHandingSpeed()
    {
        if (IsValidAngle)
        {
            // After release, speed decays toward zero; outside the unlocked range it decays
            // _unlockForce times faster (20 by default).
            return Mathf.Lerp(_currentSpeed, 0, _force * Time.deltaTime);
        }
        else
        {
            return Mathf.Lerp(_currentSpeed, 0, _force * _unlockForce * Time.deltaTime);
        }
    }

    private float CountHandingSpeed()
    {
        var adapter = 1f;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adapter = 0.25f;
        }

        if (Input.touchCount > 0)
        {
            // Horizontal touch delta divided by deltaTime gives degrees per second, which Update
            // multiplies back by deltaTime; iPhone drags are scaled to a quarter. Mouse drags with
            // no touch give 0.
            return Input.GetTouch(0).deltaPosition.x * _rotateSpeed * adapter / Time.deltaTime;
        }
        else
        {
            return 0;
        }
    }

    private bool IsValidAngle
    {
        get
        {
            var euler = _transform.localEulerAngles;
            // With UnlockedMultiple 2 and UnitAngle 90, Y below 112.5 or above 247.5 is valid.
            // This allows a quarter step of slack on both sides of the symmetric unlocked range,
            // and every angle is valid once all multiples are unlocked.
            if (euler.y < (BetData.UnlockedMultiple - 1) * UnitAngle + 0.25f * UnitAngle ||
                _transform.localEulerAngles.y >
                360 - (BetData.UnlockedMultiple - 1) * UnitAngle - 0.25f * UnitAngle || IsUnlockAll)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    private bool OnResetCase
    {
        get { return Wheel.OnSuperWheel; }
    }

    private bool IsUnlockAll
    {
        get { return BetData.UnlockedMultiple == BetData.GetMaxMultiple; }
    }

    /// <summary>
    /// 转轮是否正在转动
    /// </summary>
    /// <value><c>true</c> if this instance is rotating; otherwise, <c>false</c>.</value>
    public static bool IsForceRotating
    {
        get
        {
            if (s_instance == null)
            {
                return false;
            }

            return s_instance._status == RotateStatus.Rotating;
        }
    }

    private int CountMultiple()
    {
        // Folds Y into [0, 180] so both directions map to the same multiples: Y = 270 gives 180 -
        // 90 = 90.
        var localAngle = 180 - Mathf.Abs(180 - _transform.localEulerAngles.y);

        var minMultiple = 1;
        // Whole steps turned. With UnitAngle 90, a folded angle of 100 gives floor(100/90) = 1.
        var anglePow = Mathf.FloorToInt(localAngle / UnitAngle) % BetData.GetMaxMultiple;
        int anglePhase;
        // The betRotate curve's sign at the fraction into the step decides rounding: positive
        // stays on this step and otherwise advances one. At 100 degrees the fraction is 10/90.
        if (CurveRecord.GetCurve("betRotate").Evaluate((localAngle % UnitAngle) / UnitAngle) > 0)
        {
            anglePhase = 0;
        }
        else
        {
            anglePhase = 1;
        }

        // The result wraps within the max multiple and is never below 1.
        return Mathf.Max(minMultiple + (anglePow + anglePhase) % BetData.GetMaxMultiple, 1);
    }

    //v=f(x)  x∈[0,1] 
    //f=v  x为转了一下的角度比例
    private float CountForce()
    {
        // Fraction of the current step already turned, in [0, 1); its curve value scaled by
        // _forcePow becomes the added speed.
        float x = (_transform.localEulerAngles.y % UnitAngle) / UnitAngle;
        return _forcePow * CurveRecord.GetCurve("betRotate").Evaluate(x);
    }

    public static bool EnableSwipe
    {
        get
        {
            // Swipes count only when the pointer is above the bottom 15% of the screen and the
            // ring is not being dragged.
            return Input.mousePosition.y > _resolution.y * 0.15f &&
                   (s_instance != null && !s_instance._clickHanding);
        }
    }

    public static MeshRenderer GetRingMesh()
    {
        if (s_instance == null)
        {
            Debug.LogError("Wheel Is Not Instantiate");
            return new MeshRenderer();
        }

        return s_instance.Ring;
    }

    public static void EnableHandle(bool enable)
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance._enableHandle = enable;
    }

    #region 状态机

    /// <summary>
    /// Update reads and writes this field each frame. Handing and Rotating describe motion, while
    /// Stop, GoUnlockTip and Reset are handled once and then return to Idle.
    /// </summary>
    private enum RotateStatus
    {
        Idle,
        Handing,
        Rotating,
        Stop,
        GoUnlockTip,
        Reset,
    }

    #endregion
}
