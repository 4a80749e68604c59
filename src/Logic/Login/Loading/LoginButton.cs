/*
 * Two login button sets: one with Facebook and guest buttons, and one with WeChat, QQ and iOS
 * guest buttons. Each finds its buttons in InitUI and wires handlers in Init. A per-instance
 * _clickEnable flag blocks further clicks while a guest confirmation window is open, and that
 * window's close callback restores it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginButtonFacebook : LoginButtonBase
{
    Button _facebookButton;
    Button _guestButton;
    bool _clickEnable = true;

    protected override void InitUI()
    {
        // Cleared so that only this set's buttons are greyed and cleaned up by the base.
        _buttonList.Clear();
        _facebookButton = FindButton("FacebookButton");
        _guestButton = FindButton("GuestButton");
    }

    public override void Init()
    {
        _facebookButton.onClick.AddListener(OnLogin);
        _guestButton.onClick.AddListener(OnGuestLogin);
    }

    void OnLogin()
    {
        if (!_clickEnable)
        {
            return;
        }
        LoginMgr.Instance.HandleFbLogin(FbLoginPanel.FBLoginType.loginByClick, true);
    }

    void OnGuestLogin()
    {
        if (!_clickEnable)
        {
            return;
        }

        // A saved platform other than -1 selects the confirmation window for an existing account;
        // otherwise the no-account window opens.
        if (GuestDataStoreHelper.GetSavedPlatform() != -1)
        {
            // Disabled before opening so that repeated taps cannot open another window; the other
            // login buttons are also blocked until it closes.
            _clickEnable = false;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestLoginConfirm_ValidAccount, OnLoginConfirmPanelClose));
        }
        else
        {
            _clickEnable = false;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestLoginConfirm_NoAccount, OnLoginConfirmPanelClose));
        }
    }

    void OnLoginConfirmPanelClose(object param)
    {
        _clickEnable = true;
    }
}

public class LoginButtonTencent : LoginButtonBase
{
    Button _wxButton;
    Button _qqButton;
    Button _iosGuestButton;
    bool _clickEnable = true;

    protected override void InitUI()
    {
        _buttonList.Clear();
        _wxButton = FindButton("WXButton/WXButton");
        _qqButton = FindButton("QQButton/QQButton");
        _iosGuestButton = FindButton("iOSGuestButton/GuestButton");
    }

    protected override void OnOpen()
    {
        // The iOS guest button is hidden on Android only.
        if (Application.platform == RuntimePlatform.Android && _iosGuestButton != null)
        {
            _iosGuestButton.gameObject.SetActive(false);
        }

        if (PlatformUtil.NeedHideWXLoginButton())
        {
            _wxButton.gameObject.SetActive(false);
            
            // With WeChat hidden, QQ's parent moves to local x 0 and keeps its y and z.
            Vector3 localPos = _qqButton.transform.parent.localPosition;
            _qqButton.transform.parent.localPosition = new Vector3(0, localPos.y, localPos.z);
        }
    }

    public override void Init()
    {
        _qqButton.onClick.AddListener(OnQQLogin);
        _wxButton.onClick.AddListener(OnWXLogin);
        // Init must follow InitUI, since these fields stay null until Awake has run.
        _iosGuestButton.onClick.AddListener(OnGuestLogin);
    }

    void OnQQLogin()
    {
        if (!_clickEnable)
        {
            return;
        }
        LoginMgr.Instance.LoginByType(LOGIN_TYPE.QQ, true);
    }

    void OnWXLogin()
    {
        if (!_clickEnable)
        {
            return;
        }
        LoginMgr.Instance.LoginByType(LOGIN_TYPE.WX, true);
    }

    void OnGuestLogin()
    {

        if (!_clickEnable)
        {
            return;
        }

        if (GuestDataStoreHelper.GetSavedPlatform() != -1)
        {
            // Same gating as the Facebook set: the flag goes off, then the saved platform chooses
            // one of two confirmation windows.
            _clickEnable = false;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestLoginConfirm_ValidAccount, OnLoginConfirmPanelClose));
        }
        else
        {
            _clickEnable = false;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestLoginConfirm_NoAccount, OnLoginConfirmPanelClose));
        }
    }

    void OnLoginConfirmPanelClose(object param)
    {
        _clickEnable = true;
    }
}
