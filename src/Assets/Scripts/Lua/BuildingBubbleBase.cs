/*
 * A base behaviour for a bubble that pops up over a spot on Global.selfIsland, faces the same way
 * as the camera, and grows or shrinks with a tween. Awake caches components, collapses the scale
 * to zero and deactivates the object. Show places the bubble at the damage offset for its index
 * and tweens it to full size, while Hide tweens it back to zero and then deactivates it.
 * Subclasses hook in through OnAwake, OnBubbleEnable, OnBubbleDisable and the virtual members, and
 * Init must set the index before Show reads it.
 */
using UnityEngine;
using DG.Tweening;

public class BuildingBubbleBase : MonoBehaviour
{
    public const int ButtonCount = 5;

    [SerializeField]
    private Transform _tweenTrans;

    private Transform _cameraTrans;
    protected Transform _transform;
    protected GameObject _gameObject;

    private Tween _tween;
    private Vector3 _tweenScale;
    private float _pinchScale;

    protected int _index;
    protected bool _visible;

    public BuildingBubbleBase()
    {
        _tweenScale = Vector3.one;
        _pinchScale = 1f;
    }

    public virtual bool Visible
    {
        get { return _visible; }
        protected set
        {
            if (_visible == value) return;
            _visible = value;
        }
    }

    private void Awake()
    {
        _transform = transform;
        _gameObject = gameObject;
        _cameraTrans = Global.Camera.transform;
        OnAwake();
        // _tweenScale starts at one, so this assignment passes the equality check and really
        // writes a zero local scale.
        TweenScale = Vector3.zero;
        _gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        OnBubbleEnable();
    }

    private void OnDisable()
    {
        OnBubbleDisable();
    }

    private void LateUpdate()
    {
        // Copying the camera's rotation every frame keeps the bubble turned the same way as the
        // camera.
        if (_transform.eulerAngles != _cameraTrans.eulerAngles)
        {
            _transform.eulerAngles = _cameraTrans.eulerAngles;
        }
    }

    protected virtual void OnAwake()
    {
        
    }

    protected virtual void OnBubbleEnable()
    {

    }

    protected virtual void OnBubbleDisable()
    {

    }

    public void Init(int index)
    {
        _index = index;
    }

    public virtual void Show()
    {
        if (Visible) return;
        Vector3 offset = Island.GetDamageConfig(Global.islandData.islandId, _index);
        _transform.position = Global.selfIsland.transform.TransformPoint(offset) + Vector3.up * 0.3f;

        // Mathf.Lerp clamps its factor to 0..1. An offset.z of -2.5 gives 1.2, while +2.5 gives
        // 1.2 and then 2 - 1.2 = 0.8; beyond 5 in either direction the value stays at 1.4 or 0.6.
        float scale = Mathf.Lerp(1, 1.4f, Mathf.Abs(offset.z / 5));
        if (offset.z > 0)
        {
            scale = 2 - scale;
        }
        PinchScale = scale;

        Visible = true;
        _gameObject.SetActive(true);
        // Killing the running tween stops a pending Hide from firing its OnComplete and
        // deactivating the bubble after this Show.
        if (_tween != null) _tween.Kill();
        _tween = DOTween.To(() => TweenScale, x => TweenScale = x, Vector3.one, 0.3f)
                 .SetEase(Ease.OutQuad);
    }

    public virtual void Hide()
    {
        if (!Visible) return;
        Visible = false;
        if (_tween != null) _tween.Kill();
        _tween = DOTween.To(() => TweenScale, x => TweenScale = x, Vector3.zero, 0.3f)
                 .SetEase(Ease.OutQuad)
                 .OnComplete(() =>
                 {
                     _gameObject.SetActive(false);
                 });
    }

    public virtual void TriggerGuide()
    {

    }

    private Vector3 TweenScale
    {
        get { return _tweenScale; }
        set
        {
            if (_tweenScale == value) return;
            _tweenScale = value;
            // Dividing by the pinch scale means that with a pinch of 1.2 a fully grown bubble
            // shows at about 0.83, and with a pinch of 0.8 it shows at 1.25.
            _tweenTrans.localScale = _tweenScale / _pinchScale;
        }
    }

    private float PinchScale
    {
        get { return _pinchScale; }
        set
        {
            if (_pinchScale == value) return;
            _pinchScale = value;
            _tweenTrans.localScale = _tweenScale / _pinchScale;
        }
    }
    
}
