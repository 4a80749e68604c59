/*
 * Toggles between an outer and an inner list of activity buttons using a spinning switch button. A
 * click runs SwitchInnerOuterList while input is disabled: it starts the button spin and the
 * red-point scale, hides one list's buttons, reveals the other's, and flips _isOpen only after
 * both list coroutines finish. So while a switch runs, _isOpen still describes the state being
 * left. Init sets the starting state (outer list visible, inner hidden), and
 * HideInnerActListOnDisable returns to the outer list if the inner one is open.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ActivityListSwitch : MonoBehaviour
{
    /// <summary>
    /// Sets how long the switch button spins and the total time that the inner list's staggered
    /// waits share.
    /// </summary>
    private const float MaxShowListTime = 0.5f;
    
    [SerializeField]
    private RectTransform _outerActRectTrans;

    [SerializeField]
    private RectTransform _innerActRectTrans;

    [SerializeField]
    private Transform _redPointTrans;

    [SerializeField]
    private GameObject _iconHide;
    
    [SerializeField]
    private Button _actSwitchBtn;
    
    [SerializeField]
    private Text _actSwitchBtnText;
    
    private Transform _trans;

    private Transform _btnTrans;

    /// <summary>
    /// True while the inner list is shown; it changes only at the very end of a switch.
    /// </summary>
    private bool _isOpen;

    /// <summary>
    /// Cached so that RotateSwitchSelf animates the red point only when the last UpdateRedPoint
    /// found it visible.
    /// </summary>
    private bool _redPointShow;

    public bool IsOpen { get { return _isOpen; } }
    

    void Awake()
    {
        _trans = transform;
        _btnTrans = _actSwitchBtn.transform;
        _redPointTrans.gameObject.SetActive(false);
        _actSwitchBtn.onClick.AddListener(SwitchBtnClick);
    }

    public void Init()
    {
        _outerActRectTrans.gameObject.SetActive(true);
        _innerActRectTrans.gameObject.SetActive(false);
        _actSwitchBtnText.gameObject.SetActive(!Global.IsInternationalVersion);
        UpdateRedPoint();
    }

    public void UpdateRedPoint()
    {
        _redPointShow = ActivityCenterMgr.Instance.IsEntryRedPoint(ActivityType.InnerActList);
        _redPointTrans.gameObject.SetActive(_redPointShow);
    }
    
    void SwitchBtnClick()
    {
        AudioPlayer.Play("ClickList.mp3");
        // The whole switch coroutine is passed in, so input stays disabled for the full
        // hide-then-show sequence and not just the first step.
        GameStateUtils.DisableInputUntil(SwitchInnerOuterList());
    }
    
    private IEnumerator SwitchInnerOuterList()
    {
        // The spin is started, not awaited, so it runs alongside the list coroutines below.
        RotateSwitchSelf();
        // Closing hides the inner buttons before the outer ones return; opening does the reverse,
        // so the two lists never show at once.
        if (_isOpen)
        {
            yield return ShowInnerActList(false);
            yield return ShowOuterActList(true);
        }
        else
        {
            yield return ShowOuterActList(false);
            yield return ShowInnerActList(true);
        }
        // Flipped last, so RotateSwitchSelf and the branch above both read the state from before
        // the switch.
        _isOpen = !_isOpen;
    }

    private void RotateSwitchSelf()
    {
        // Opening and closing spin a full turn in opposite directions; FastBeyond360 lets the
        // 360-degree change play as a whole turn rather than collapse to no rotation.
        var eulerAngles = !_isOpen
            ? _btnTrans.localEulerAngles - Vector3.forward * 360
            : _btnTrans.localEulerAngles + Vector3.forward * 360;
        // Linear ease when opening, OutBack when closing. On completion both the button and this
        // object snap back to identity, so repeated switches never pile up angles.
        _btnTrans.DOLocalRotate(eulerAngles, MaxShowListTime, RotateMode.FastBeyond360)
            .SetEase(!_isOpen ? Ease.Linear : Ease.OutBack)
            .OnComplete (()=> 
            {
                _btnTrans.localRotation = Quaternion.identity;
                _trans.localRotation = Quaternion.identity;
            });
        if (_redPointShow)
        {
            // Uses the pre-switch state: the red point shrinks to zero in 0.3 s when opening and
            // grows back to full size when closing.
            _redPointTrans.DOScale(!_isOpen ? Vector3.zero : Vector3.one, 0.3f);
        }
        // Also uses the pre-switch state: the icon turns on when switching back to the outer list
        // and off when opening the inner one.
        _iconHide.SetActive(_isOpen);
    }

    private IEnumerator ShowOuterActList(bool isShow)
    {
        // Showing waits 0.05 s between outer buttons; hiding tells each button to hide with no
        // wait. With no children the container is neither activated nor deactivated.
        var fChildCount = _outerActRectTrans.childCount;
        for (int i = 0; i < fChildCount; i++)
        {
            var outerActBuoton = _outerActRectTrans.GetChild(i).GetComponent<ActButtonBase>();
            if (isShow)
            {
                _outerActRectTrans.gameObject.SetActive(true);
                outerActBuoton.ShowHideByType(ActBtnShowHideType.OuterBtnShow);
                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                outerActBuoton.ShowHideByType(ActBtnShowHideType.OuterBtnHide);
                _outerActRectTrans.gameObject.SetActive(false);
            }  
        }
    }
    private IEnumerator ShowInnerActList(bool isShow)
    {
        var fChildCount = _innerActRectTrans.childCount;
        // The 0.5 s budget is split evenly, then 0.035 s is taken off each wait: with 5 buttons
        // each wait is 0.1 − 0.035 = 0.065 s. With no children the division gives infinity, but no
        // wait runs.
        var tShowTime = MaxShowListTime / fChildCount;
        if (isShow)
        {
            _innerActRectTrans.gameObject.SetActive(true);
            for (int i = 0; i < fChildCount; i++)
            {
                var innerActBuoton = _innerActRectTrans.GetChild(i).GetComponent<ActButtonBase>();
                innerActBuoton.ShowHideByType(ActBtnShowHideType.InnerBtnShow);

                yield return new WaitForSeconds(tShowTime - 0.035f);
            }
        }
        else//离开时做倒序
        {
            for (int i = fChildCount - 1; i >= 0; i--)
            {
                var innerActBuoton = _innerActRectTrans.GetChild(i).GetComponent<ActButtonBase>();
                innerActBuoton.ShowHideByType(ActBtnShowHideType.InnerBtnHide);

                yield return new WaitForSeconds(tShowTime - 0.035f);
            }
        }
    }

    /// <summary>
    /// Runs the switch back without the click sound or the input lock used by a button click.
    /// </summary>
    public void HideInnerActListOnDisable()
    {
        if (_isOpen)
        {
            StartCoroutine(SwitchInnerOuterList());
        }
    }

    public void GetFlyIntoImg()
    {
        // Rotation is reset first so that the tween starts from identity.
        _btnTrans.localRotation = Quaternion.identity;
        var eulerAngles = _btnTrans.localEulerAngles - Vector3.forward * 720;
        // The scale dips to 0.8 over 0.2 s and returns to 1 over 0.4 s, which matches the 0.6 s
        // rotation tween. After that, both transforms snap back to identity.
        _btnTrans.DOScale(0.8f, 0.2f).SetEase(Ease.OutCirc)
            .OnComplete(() => { _btnTrans.DOScale(1f, 0.4f).SetEase(Ease.OutBack); });
        _btnTrans.DOLocalRotate(eulerAngles, 0.6f, RotateMode.Fast).SetEase(Ease.OutBack)
            .OnComplete(()=> 
            {
                _btnTrans.localRotation = Quaternion.identity;
                _trans.localRotation = Quaternion.identity;
            });
    }
}
