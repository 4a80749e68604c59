/*
 * Login choice shown when an iOS guest has no saved account. The guest, WX, QQ and Facebook
 * buttons each close the window and call LoginMgr.LoginByType with the matching LoginType and
 * true. The close button behaves like the guest button, so dismissing the window still logs in as
 * guest. Optional buttons are null-checked on both attach and detach, while the close button is
 * required. Each method defers to its hotfix delegate when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIOSGuestLoginConfirm_NoAccount : UIWin
{
    #region Hotfix
    #pragma warning disable 0414
	/// <summary>
	/// These slots are static and shared by every instance, so setting one changes the behaviour of
	/// all open and future windows of this type.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinDestroy = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonCloseClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonGuestLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonWXLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonQQLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonFacebookLoginClick = null;
    #pragma warning restore 0414
    #endregion

    [SerializeField] private Button _buttonGuestLogin;
    [SerializeField] private Button _buttonWXLogin;
    [SerializeField] private Button _buttonQQLogin;
    [SerializeField] private Button _buttonFacebookLogin;
    [SerializeField] private Button _buttonClose;

    public UIIOSGuestLoginConfirm_NoAccount()
    {
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this);
		}
    }

    protected override void OnAwake()
    {
		if (__Hitfix0_OnAwake != null) {
			__Hitfix0_OnAwake(this);
			return;
		}

        base.OnAwake();

        // The guest, WX, QQ and Facebook buttons may be left unassigned. A missing one is simply
        // not wired, and the same checks guard removal in OnWinDestroy.
        if (_buttonGuestLogin != null)
        {
            _buttonGuestLogin.onClick.AddListener(this.OnButtonGuestLoginClick);
        }
        if (_buttonWXLogin != null)
        {
            _buttonWXLogin.onClick.AddListener(this.OnButtonWXLoginClick);

            // A hidden button keeps its listener; only its visibility depends on PlatformUtil,
            // checked once per Awake.
            _buttonWXLogin.gameObject.SetActive(!PlatformUtil.NeedHideWXLoginButton());
        }
        if (_buttonQQLogin != null)
        {
            _buttonQQLogin.onClick.AddListener(this.OnButtonQQLoginClick);
        }
        if (_buttonFacebookLogin != null)
        {
            _buttonFacebookLogin.onClick.AddListener(this.OnButtonFacebookLoginClick);
        }
        // _buttonClose has no null check, so it must be assigned or OnAwake throws after wiring
        // the others.
        _buttonClose.onClick.AddListener(this.OnButtonCloseClick);
    }

    protected override void OnWinDestroy()
    {
		if (__Hitfix0_OnWinDestroy != null) {
			__Hitfix0_OnWinDestroy(this);
			return;
		}

        base.OnWinDestroy();

        if (_buttonGuestLogin != null)
        {
            _buttonGuestLogin.onClick.RemoveListener(this.OnButtonGuestLoginClick);
        }
        if (_buttonWXLogin != null)
        {
            _buttonWXLogin.onClick.RemoveListener(this.OnButtonWXLoginClick);
        }
        if (_buttonQQLogin != null)
        {
            _buttonQQLogin.onClick.RemoveListener(this.OnButtonQQLoginClick);
        }
        if (_buttonFacebookLogin != null)
        {
            _buttonFacebookLogin.onClick.RemoveListener(this.OnButtonFacebookLoginClick);
        }
        _buttonClose.onClick.RemoveListener(this.OnButtonCloseClick);
    }

    private void OnButtonCloseClick()
    {
		if (__Hitfix0_OnButtonCloseClick != null) {
			__Hitfix0_OnButtonCloseClick(this);
			return;
		}

        // Closing is not a cancel: like the guest button, it starts a guest login.
        this.Close();
        LoginMgr.Instance.LoginByType(LoginType.Guest, true);
    }

    private void OnButtonGuestLoginClick()
    {
		if (__Hitfix0_OnButtonGuestLoginClick != null) {
			__Hitfix0_OnButtonGuestLoginClick(this);
			return;
		}

        this.Close();
        LoginMgr.Instance.LoginByType(LoginType.Guest, true);
    }

    private void OnButtonWXLoginClick()
    {
		if (__Hitfix0_OnButtonWXLoginClick != null) {
			__Hitfix0_OnButtonWXLoginClick(this);
			return;
		}

        // Each login handler closes first and then calls LoginByType with the same true flag; only
        // the LoginType differs.
        this.Close();
        LoginMgr.Instance.LoginByType(LoginType.WX, true);
    }

    private void OnButtonQQLoginClick()
    {
		if (__Hitfix0_OnButtonQQLoginClick != null) {
			__Hitfix0_OnButtonQQLoginClick(this);
			return;
		}

        this.Close();
        LoginMgr.Instance.LoginByType(LoginType.QQ, true);
    }

    private void OnButtonFacebookLoginClick()
    {
		if (__Hitfix0_OnButtonFacebookLoginClick != null) {
			__Hitfix0_OnButtonFacebookLoginClick(this);
			return;
		}

        this.Close();
        LoginMgr.Instance.LoginByType(LoginType.Facebook, true);
    }
}
