/*
 * Places a pointing finger or long-press marker over a guide target and points a highlight mask at
 * it. Show methods fetch the target from GuideMgr, choose the marker and schedule a show time.
 * Each Update makes the marker visible once that time passes and no super wheel is open. Hide
 * pushes the time back to float.MaxValue. A visibility change reassigns target, which clears the
 * cached position so the marker is placed again.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class GuideFinger : MonoBehaviour
{
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private HighLightMask _highlightMask;
    [SerializeField]
    private Transform _longPressContent;

    /// <summary>
    /// float.MaxValue means hidden. Update compares Time.time against it, so nothing shows until a
    /// Show call lowers it.
    /// </summary>
    private float _showTime = float.MaxValue;
    private bool _visible;
    private GuideTarget _target;
    private Vector3 _targetPosition;
    private float _ingerScale = 1.5f;
    private bool _isFinger = true;

    private void Awake()
    {
        _content.gameObject.SetActive(false);
        _longPressContent.gameObject.SetActive(false);
        // A far-off sentinel, so the cache check in RepositionTransform treats the target as moved
        // and places the marker.
        _targetPosition = -1000 * Vector3.one;
    }

    private void Update()
    {
        visible = Time.time > _showTime&&!Wheel.OnSuperWheel;
        Reposition();
    }

    private void Reposition()
    {
        if (_isFinger)
        {
            RepositionTransform(_content);
        }
        else
        {
            RepositionTransform(_longPressContent);
        }
    }
    public void ShowHighlightMask(bool isShow)
    {
        _highlightMask.enabled = isShow;
           
    }
    private void ShowContent(bool isFinger, bool isVisible)
    {
        _content.gameObject.SetActive(!isFinger ? false : isVisible);

        _longPressContent.gameObject.SetActive(isFinger ? false : isVisible);

    }

    private void RepositionTransform(Transform _repositionTransform)
    {
        // Only the active marker is moved, and only when the target's world position differs from
        // the one cached at the last move.
        if (_target != null && _target.transform != null && _repositionTransform.gameObject.activeSelf)
        {
            if (_targetPosition != _target.transform.position)
            {
                // 如果是UI对象
                var useScreenSpace = false;
                RectTransform rectTransform = _target.transform as RectTransform;
                Camera targetCamera = null;
                if (rectTransform != null)
                {
                    // 获取target对应Canvas
                    Canvas target4Canvas = rectTransform.GetComponentInParent<Canvas>();
                    if (target4Canvas != null)
                    {
                        // Overlay canvases already put UI at screen pixels, so the world point is
                        // used as is. Camera and world-space canvases need a camera to project it.
                        if (target4Canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                        {
                            // 如果UI对象是overlay模式
                            useScreenSpace = true;
                        }
                        else if (target4Canvas.renderMode == RenderMode.ScreenSpaceCamera)
                        {
                            targetCamera = target4Canvas.worldCamera;
                        }
                        else if (target4Canvas.renderMode == RenderMode.WorldSpace)
                        {
                            // 如果UI对象是WorldSpace模式下的
                            targetCamera = Global.Camera.CameraComponent;
                        }
                    }

                    var localPosition = rectTransform.TransformPoint((Vector3)rectTransform.rect.center + (Vector3)_target.screenOffset);
                    // If no Canvas is found above the target, targetCamera stays null and the
                    // world point is used without projection.
                    var resultPosition = useScreenSpace || targetCamera == null ? localPosition : targetCamera.WorldToScreenPoint(localPosition);
                    _repositionTransform.position = resultPosition;
                }
                else
                {
                    // 对象本身的偏移
                    var localPosition = _target.transform.localPosition + (Vector3)_target.screenOffset;
                    // localPosition在父物体下的偏移
                    var worldPosition = _target.transform.parent != null ? _target.transform.parent.TransformPoint(localPosition) : localPosition;
                    // worldPosition在屏幕上的偏移
                    var screenPosition = Global.Camera.CameraComponent.WorldToScreenPoint(worldPosition);
                    _repositionTransform.position = screenPosition;
                }
                _repositionTransform.localScale = Vector3.one * _ingerScale;
                _targetPosition = _target.transform.position;
            }
        }
    }

    public void ShowFinger(GuideTargetID fingerKey, float showDelay = 0)
    {
        var target = GuideMgr.Instance.GetTarget(fingerKey);

        _isFinger = true;

        this._target = target;
        _highlightMask.SetTarget(target.rectTransform);

        // The marker appears on the first Update after Time.time passes this value. With showDelay
        // 0.5 at time 10, it shows after 10.5.
        _showTime = Time.time + showDelay;

    }
    public void ShowFingerSyn(GuideTargetID fingerKey, float showDelay = 0)
    {
        _isFinger = true;


        var target = GuideMgr.Instance.GetTarget(fingerKey);
        this._target = target;
        _highlightMask.SetTarget(target.rectTransform);
        _showTime = Time.time + showDelay;
    }

    public void ShowLongPress(GuideTargetID fingerKey, float showDelay = 0)
    {
        var target = GuideMgr.Instance.GetTarget(fingerKey);
        _isFinger = false;


        this._target = target;
        _highlightMask.SetTarget(target.rectTransform);

        _showTime = Time.time + showDelay;
    }

    private void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name,0.5f);
    }

    public void Hide()
    {
        _showTime = float.MaxValue;
    }

    public bool hidden
    {
        get
        {
            // True only before any Show call or after Hide. It is false while a show is still
            // pending in its delay.
            return _showTime == float.MaxValue;
        }
    }

    private bool visible
    {
        get
        {
            return _visible;
        }

        set
        {
            if (_visible == value)
            {
                return;
            }
            _visible = value;

            // ShowContent then sets both markers so only the one matching _isFinger stays active,
            // which turns _content back off for a long press.
            _content.gameObject.SetActive(_visible);
            ShowContent(_isFinger,_visible);
            // Reassigning the same target clears the cached position, so a newly shown marker is
            // placed at once rather than when the target next moves.
            target = _target;
        }
    }

    public GuideTarget target
    {
        get
        {
            return _target;
        }

        set
        {
            // Unity's bool check on a destroyed component is false, so a set after destruction
            // does nothing.
            if (!this)
            {
                return;
            }
            _target = value;
            _targetPosition = -1000 * Vector3.one;
            Reposition();
        }
    }
}
