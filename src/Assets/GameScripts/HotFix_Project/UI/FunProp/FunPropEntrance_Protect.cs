/*
 * Acts as the Protect entrance. Besides the base behaviour, it listens for "FriendAskProtect"
 * while enabled and pops up an "SOS" child for three seconds. The child then shrinks to zero with
 * a DOTween scale tween and is hidden. A click in any state, including Unavailable, starts
 * FunPropMgr's protect friend-list request as a coroutine on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FunPropEntrance_Protect : FunPropEntrance
{
    private GameObject _sosGO;
    private Coroutine _sosCoroutine;
    /// <summary>
    /// Captured in OnAwake and restored before each show, because the shrink tween leaves the scale
    /// at zero.
    /// </summary>
    private Vector3 _sosScale;

    protected override void OnAwake()
    {
        base.OnAwake();
        _sosGO = _transform.Find("SOS").gameObject;
        _sosScale = _sosGO.transform.localScale;

        Type = FunPropType.Protect;
    }

    private void OnEnable()
    {
        // The listener is added here and removed in OnDisable, so it is registered only while the
        // component is enabled.
        EventCenter.AddListener("FriendAskProtect", OnFriendAskProtect);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("FriendAskProtect", OnFriendAskProtect);
        // If the three-second wait was still running, the coroutine stops and SOS is hidden at
        // once.
        if (_sosCoroutine != null)
        {
            StopCoroutine(_sosCoroutine);
            _sosCoroutine = null;
            HideSOS();
        }
    }

    void OnFriendAskProtect(object args)
    {
        _sosCoroutine = StartCoroutine(ShowSOS());
    }

    IEnumerator ShowSOS()
    {
        _sosGO.transform.localScale = _sosScale;
        _sosGO.SetActive(true);
        yield return new WaitForSeconds(3);
        // The tween shrinks to zero over 0.1 seconds, and its completion callback deactivates the
        // object.
        _sosGO.transform.DOScale(0, 0.1f).SetEase(Ease.OutBack).OnComplete(HideSOS);
    }

    private void HideSOS()
    {
        _sosGO.SetActive(false);
    }

    protected override void SetStatus_NotInUse()
    {
        base.SetStatus_NotInUse();
    }
    protected override void SetStatus_Using()
    {
        base.SetStatus_Using();
    }
    protected override void SetStatus_BeUsed()
    {
        base.SetStatus_BeUsed();
    }
    protected override void SetStatus_Unavailable()
    {
        base.SetStatus_Unavailable();
    }

    protected override void OnClick_NotInUse()
    {
        base.OnClick_NotInUse();
        OpenFriendList();
    }
    protected override void OnClick_Using()
    {
        base.OnClick_Using();
        OpenFriendList();
    }
    protected override void OnClick_BeUsed()
    {
        base.OnClick_BeUsed();
        OpenFriendList();
    }
    protected override void OnClick_Unavailable()
    {
        base.OnClick_Unavailable();
        OpenFriendList();
    }

    private void OpenFriendList()
    {
        // The request runs as a coroutine on this component, so Unity stops it if this object is
        // deactivated or destroyed.
        StartCoroutine(MonoSingleton<FunPropMgr>.Instance.RequestProtectPropFriendList(true));
    }
}
