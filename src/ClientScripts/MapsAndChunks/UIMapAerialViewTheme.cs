/*
 * UIMapAerialViewThemeRes holds a theme's island and cloud objects and tags their names with a
 * theme id. UIMapAerialViewTouch turns LeanTouch solo-drag, multi-drag and pinch events into a
 * pending scale and anchored position for one RectTransform, clamped so the target stays over the
 * screen. The touch callbacks only store these pending values and set _targetSetted. DoOnUpdate,
 * called each LateUpdate, applies them with DOTween. Initialize must run before any touch arrives,
 * and Destroy must run to detach from the static LeanTouch events.
 */
using System;
using UnityEngine;
using Lean;
using UnityEngine.UI;
using DG.Tweening;

#region UIMapAerialViewThemeRes

public class UIMapAerialViewThemeRes : MonoBehaviour
{
    [SerializeField] private GameObject _islands;
    [SerializeField] private GameObject _cloud;
    [SerializeField] private GameObject _cloudDisperseRoot;

    public GameObject Islands
    {
        get { return _islands; }
        set { _islands = value; }
    }

    public GameObject Cloud
    {
        get { return _cloud; }
        set { _cloud = value; }
    }

    public GameObject CloudDisperseRoot
    {
        get { return _cloudDisperseRoot; }
        set { _cloudDisperseRoot = value; }
    }

    /// <summary>
    /// Objects that are null are skipped. For example, a themeId of 3 renames the objects
    /// "IslandGroup#3" and "DynamicCloud#3". CloudDisperseRoot is left unnamed.
    /// </summary>
    public void Initialize(int themeId)
    {
        if (_islands != null)
        {
            _islands.name = "IslandGroup#" + themeId;
        }

        if (_cloud != null)
        {
            _cloud.name = "DynamicCloud#" + themeId;
        }
    }
}

#endregion

#region UIMapAerialViewTouch

public class UIMapAerialViewTouch
{
    #region 委托

    public delegate void ScaleValueChangedEventCallback(Vector2 currentScaleValue);

    #endregion

    #region Privates

    /// <summary>
    /// Screen-pixel distance sampled by SetupTargetToScreenRatio to measure how parent-space units
    /// relate to pixels.
    /// </summary>
    private const int ScreenTestLength = 100;
    private const float TweenDuration = 0.15f;
    private RectTransform _operateTarget;
    private Vector2 _targetSize;
    /// <summary>
    /// Parent-local units per screen pixel on each axis, used to turn finger movement into
    /// anchored-position offsets.
    /// </summary>
    private Vector2 _targetToScreenRatio;
    private Camera _uiCamera;
    private float _scaleMin;
    private float _scaleMax;

    // For pinch scaling
    private bool _pinchScaleSetted;
    /// <summary>
    /// Point in the target's own local space that lay under the fingers' center when the pinch
    /// began.
    /// </summary>
    private Vector2 _vecPinchScaleAnchorTargetPos;
    private Vector2 _vecPinchScaleAnchorScreenPos;
    private Vector2 _vecPinchScaleStart;
    /// <summary>
    /// Product of every pinchScale received since the pinch began; it is reset to one at the start
    /// of each pinch.
    /// </summary>
    private Vector2 _vecPinchScaleAccValue;
    private Vector2 _vecPinchScaleOriginCenterPos;
    private Vector2 _vecPinchScaleMultiDragDeltaAccValue;

    // For solo drag scaling
    private bool _soloDragSetted;
    /// <summary>
    /// Anchored position and finger-center screen position captured at the start of a solo drag;
    /// later deltas are measured from these.
    /// </summary>
    private Vector2 _vecSoloDragAnchorPos;
    private Vector2 _vecSoloDragScreenPos;
    private Vector2 _vecSoloDragAccValue;
    private Vector2 _vecSoloDragSourceScale;

    // For UpdateLoop
    private Vector3 _currentTargetScale;
    /// <summary>
    /// Pending scale and position written by the touch callbacks; _targetSetted marks them as not
    /// yet applied.
    /// </summary>
    private Vector3 _currentAnchoredPosition;
    private bool _targetSetted;
    private float _lastUpdateTime = -1;

    #endregion

    #region Publics

    /// <summary>
    /// When this is false, drag and pinch input is ignored, but lifting a finger still clears the
    /// gesture state.
    /// </summary>
    public bool TouchEnable { get; set; } = true;

    public event ScaleValueChangedEventCallback OnScaleValueChanged;

    // 对外通知用户的当前手势状态
    public event Action<bool> OnTouchStateChanged;

    #endregion

    #region Funcs

    /// <summary>
    /// Projects screen points (0,0) and (100,100) into parent space and divides their difference by
    /// 100. For example, if the two points land 200 units apart on x, the x ratio is 2. This runs
    /// only in Initialize.
    /// </summary>
    private void SetupTargetToScreenRatio()
    {
        Vector2 origin = _operateTarget.parent.InverseTransformPoint(_uiCamera.ScreenToWorldPoint(Vector3.zero));
        Vector2 originPlus100 = _operateTarget.parent.InverseTransformPoint(_uiCamera.ScreenToWorldPoint(new Vector3(ScreenTestLength,ScreenTestLength,0)));
        _targetToScreenRatio.x = (originPlus100 - origin).x / ScreenTestLength;
        _targetToScreenRatio.y = (originPlus100 - origin).y / ScreenTestLength;
    }

    // Call this to init the component
    public void Initialize(Camera renderCamera, RectTransform operateTarget, Vector2 targetSize, float scaleMin, float scaleMax)
    {
        _targetSize = targetSize;
        _scaleMin = scaleMin;
        _scaleMax = scaleMax;

        _operateTarget = operateTarget;
        _uiCamera = renderCamera;

        SetupTargetToScreenRatio();

        RemoveLeanTouchListener();
        AddLeanTouchListener();
    }

    /// <summary>
    /// LeanTouch events are static, so without this call they would keep invoking this instance.
    /// </summary>
    public void Destroy()
    {
        RemoveLeanTouchListener();
    }

    private void AddLeanTouchListener()
    {
        LeanTouch.OnSoloDrag += OnFingerSoloDrag;
        LeanTouch.OnMultiDrag += OnFingerMultiDrag;
        LeanTouch.OnPinch += OnFingerPinch;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void RemoveLeanTouchListener()
    {
        LeanTouch.OnSoloDrag -= OnFingerSoloDrag;
        LeanTouch.OnMultiDrag -= OnFingerMultiDrag;
        LeanTouch.OnPinch -= OnFingerPinch;
        LeanTouch.OnFingerUp -= OnFingerUp;
    }

    /// <summary>
    /// Clearing both flags makes the next pinch or drag capture fresh starting values.
    /// </summary>
    private void OnFingerUp(LeanFinger obj)
    {
        _pinchScaleSetted = false;
        _soloDragSetted = false;

        DispatchTouchStateChangedEvent();
    }

    private void DispatchTouchStateChangedEvent()
    {
        if (OnTouchStateChanged != null)
        {
            OnTouchStateChanged(IsTouching());
        }
    }

    public bool IsTouching()
    {
        return _pinchScaleSetted || _soloDragSetted;
    }

    // Call this per LateUpdate()
    public void DoOnUpdate()
    {
        // Runs only when a callback has stored new values. DOKill cancels the previous tweens
        // before the new scale tween starts.
        if (_targetSetted && (Time.time - _lastUpdateTime > 0.075f))
        {
            _targetSetted = false;

            _operateTarget.DOKill();
            _operateTarget.DOScale(_currentTargetScale, TweenDuration);

            if (_soloDragSetted)
            {
                if(LeanTouch.Fingers.Count > 0)
                {
                    // While dragging, the position jumps directly to finger 0's offset from the
                    // drag start instead of tweening. It is clamped using the current localScale.
                    Vector2 deltaVec = LeanTouch.Fingers[0].ScreenPosition - _vecSoloDragScreenPos;
                    _operateTarget.anchoredPosition = ClampPos(_vecSoloDragAnchorPos + new Vector2(deltaVec.x * _targetToScreenRatio.x, deltaVec.y * _targetToScreenRatio.y), _operateTarget.localScale);
                }
            }
            else
            {
                _operateTarget.DOAnchorPos(_currentAnchoredPosition, TweenDuration);
            }
        }
    }

    /// <summary>
    /// The first call of a pinch only records the starting state and cancels any solo drag. Its
    /// pinchScale is not applied; scaling starts with the second call.
    /// </summary>
    private void OnFingerPinch(float pinchScale)
    {
        if (!TouchEnable)
        {
            return;
        }

        _soloDragSetted = false;

        if (!_pinchScaleSetted)
        {
            _pinchScaleSetted = true;

            _vecPinchScaleAnchorScreenPos = LeanTouch.GetCenterOfFingers();
            var anchorWorldPos = _uiCamera.ScreenToWorldPoint(_vecPinchScaleAnchorScreenPos);
            _vecPinchScaleAnchorTargetPos = _operateTarget.InverseTransformPoint(anchorWorldPos);

            _vecPinchScaleStart = _operateTarget.localScale;
            _vecPinchScaleOriginCenterPos = _operateTarget.anchoredPosition;

            _vecPinchScaleAccValue = Vector2.one;
            _vecPinchScaleMultiDragDeltaAccValue = Vector2.zero;

            _operateTarget.DOKill();

            DispatchTouchStateChangedEvent();
        }
        else
        {
            // Factors accumulate by multiplication. For example, 1.1 then 1.2 gives 1.32, so a
            // start scale of 1 becomes 1.32 before clamping.
            _vecPinchScaleAccValue = Vector2.Scale(_vecPinchScaleAccValue, new Vector2(pinchScale, pinchScale));
            // Movement of the fingers' center since the pinch began, converted to parent units, is
            // added as a pan.
            Vector2 multiDragDelta = LeanTouch.GetCenterOfFingers() - _vecPinchScaleAnchorScreenPos;
            _vecPinchScaleMultiDragDeltaAccValue.x = multiDragDelta.x * _targetToScreenRatio.x;
            _vecPinchScaleMultiDragDeltaAccValue.y = multiDragDelta.y * _targetToScreenRatio.y;

            Vector3 multiDragScale = new Vector3();
            multiDragScale.x = Mathf.Clamp(_vecPinchScaleStart.x * _vecPinchScaleAccValue.x, _scaleMin, _scaleMax);
            multiDragScale.y = Mathf.Clamp(_vecPinchScaleStart.y * _vecPinchScaleAccValue.y, _scaleMin, _scaleMax);
            // 安全值控制
            multiDragScale.z = 1f;

            Vector2 multiDragPosCorrect = new Vector2();
            // Scaling by a change Δs moves a local point by Δs times its coordinate, so this
            // amount is subtracted to keep the anchor under the fingers. For example, with an
            // anchor at x=100 and scale going from 1 to 1.5, the position shifts by -50.
            multiDragPosCorrect.x = (multiDragScale.x - _vecPinchScaleStart.x) * _vecPinchScaleAnchorTargetPos.x;
            multiDragPosCorrect.y = (multiDragScale.y - _vecPinchScaleStart.y) * _vecPinchScaleAnchorTargetPos.y;

            Vector2 multiDragPos = new Vector2();
            multiDragPos.x = _vecPinchScaleOriginCenterPos.x - multiDragPosCorrect.x + _vecPinchScaleMultiDragDeltaAccValue.x;
            multiDragPos.y = _vecPinchScaleOriginCenterPos.y - multiDragPosCorrect.y + _vecPinchScaleMultiDragDeltaAccValue.y;

            multiDragPos = ClampPos(multiDragPos, multiDragScale);

            _currentTargetScale = multiDragScale;
            _currentAnchoredPosition = multiDragPos;
            _targetSetted = true;

            if (OnScaleValueChanged != null)
            {
                // Raised only from pinching, and always with the clamped scale.
                OnScaleValueChanged(multiDragScale);
            }
        }
    }

    /// <summary>
    /// Limits each axis to plus or minus (half the scaled target size minus half the screen in
    /// parent units). For example, a target 2000 wide at scale 1, a screen 1000 pixels wide and a
    /// ratio of 1 give a range for x of [-500, 500].
    /// </summary>
    public Vector2 ClampPos(Vector3 anchoredPositionTarget, Vector3 targetScale)
    {
        return new Vector2(Mathf.Clamp(
            anchoredPositionTarget.x,
            Screen.width * 0.5f * _targetToScreenRatio.x - _targetSize.x * 0.5f * targetScale.x,
            -Screen.width * 0.5f * _targetToScreenRatio.x + _targetSize.x * 0.5f * targetScale.x),
            Mathf.Clamp(anchoredPositionTarget.y,
            Screen.height * 0.5f * _targetToScreenRatio.y - _targetSize.y * 0.5f * targetScale.y,
            -Screen.height * 0.5f * _targetToScreenRatio.y + _targetSize.y * 0.5f * targetScale.y)
            );
    }

    /// <summary>
    /// Clamps using the current scale, then tweens localPosition linearly. The Tweener is returned
    /// so callers can chain or kill it.
    /// </summary>
    public Tweener MoveToTarget(Vector2 targetLocalPos, float duration)
    {
        Vector2 fixedTargetPos = ClampPos(targetLocalPos, _operateTarget.localScale);
        return _operateTarget.DOLocalMove(fixedTargetPos, duration).SetEase(Ease.Linear);
    }

    public void MoveToTargetDirectly(Vector2 targetLocalPos)
    {
        Vector2 fixedTargetPos = ClampPos(targetLocalPos, _operateTarget.localScale);
        _operateTarget.localPosition = fixedTargetPos;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Ignored while a pinch is active. Each call kills running tweens. The first call records the
    /// start position and scale and seeds the accumulator. Later calls add the delta and store the
    /// start position plus the accumulated offset, keeping the scale from the start of the drag.
    /// </summary>
    private void OnFingerSoloDrag(Vector2 soloDragDelta)
    {
        if (!TouchEnable)
        {
            return;
        }

        if (!_pinchScaleSetted)
        {
            _operateTarget.DOKill();

            if (!_soloDragSetted)
            {
                _soloDragSetted = true;

                _vecSoloDragAnchorPos = _operateTarget.anchoredPosition;
                _vecSoloDragScreenPos = LeanTouch.GetCenterOfFingers();
                _vecSoloDragSourceScale = _operateTarget.localScale;
                _vecSoloDragAccValue = soloDragDelta;

                DispatchTouchStateChangedEvent();
            }
            else
            {
                _vecSoloDragAccValue += soloDragDelta;

                _currentTargetScale = _vecSoloDragSourceScale;
                _currentAnchoredPosition = ClampPos(_vecSoloDragAnchorPos + new Vector2(_vecSoloDragAccValue.x * _targetToScreenRatio.x, _vecSoloDragAccValue.y * _targetToScreenRatio.y), _operateTarget.localScale);
                _targetSetted = true;
            }
        }
    }

    /// <summary>
    /// Multi-finger drags are handled as solo drags, so they pan only until a pinch takes over.
    /// </summary>
    private void OnFingerMultiDrag(Vector2 multiDragDelta)
    {
        OnFingerSoloDrag(multiDragDelta);
    }

    #endregion
}

#endregion
