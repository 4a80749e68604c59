/*
 * Shows the choices offered to an iOS guest account for binding to another login. The QQ and WX
 * buttons open the data-transfer window with an int parameter, while the Facebook button closes
 * this window and starts a relogin through LoginMgr. OnAwake wires the four buttons and
 * OnWinDestroy removes the same handlers, so the two lists must stay in step. Every method first
 * hands off to its static hotfix delegate when one is set, skipping the C# body.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIOSGuestAccountBinding : UIWin
{
    #region Hotfix
    #pragma warning disable 0414
	/// <summary>
	/// When assigned, each slot replaces the matching method: it is called with this, and the
	/// method returns at once. The Delegate0 slot also receives the callback argument.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinDestroy = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonCloseClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonQQLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonWXLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonFacebookLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnDataTransferConfirmed = null;
    #pragma warning restore 0414
    #endregion

    [SerializeField] private Button _buttonQQLogin;
    [SerializeField] private Button _buttonWXLogin;
    [SerializeField] private Button _buttonFacebookLogin;
    [SerializeField] private Button _buttonClose;

    public UIIOSGuestAccountBinding()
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

        MapUtil.AddButtonClickListenerSafe(_buttonQQLogin, this.OnButtonQQLoginClick);
        MapUtil.AddButtonClickListenerSafe(_buttonWXLogin, this.OnButtonWXLoginClick);
        MapUtil.AddButtonClickListenerSafe(_buttonFacebookLogin, this.OnButtonFacebookLoginClick);
        MapUtil.AddButtonClickListenerSafe(_buttonClose, this.OnButtonCloseClick);

        // WX visibility is decided once here from PlatformUtil. The button keeps its listener even
        // when hidden.
        if (_buttonWXLogin != null)
        {
            _buttonWXLogin.gameObject.SetActive(!PlatformUtil.NeedHideWXLoginButton());
        }
    }

    protected override void OnWinDestroy()
    {
		if (__Hitfix0_OnWinDestroy != null) {
			__Hitfix0_OnWinDestroy(this);
			return;
		}

        base.OnWinDestroy();


        MapUtil.RemoveButtonClickListenerSafe(_buttonQQLogin, this.OnButtonQQLoginClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonWXLogin, this.OnButtonWXLoginClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonFacebookLogin, this.OnButtonFacebookLoginClick);
        MapUtil.RemoveButtonClickListenerSafe(_buttonClose, this.OnButtonCloseClick);
    }


    private void OnButtonCloseClick()
    {
		if (__Hitfix0_OnButtonCloseClick != null) {
			__Hitfix0_OnButtonCloseClick(this);
			return;
		}

        this.Close();
    }

    private void OnButtonQQLoginClick()
    {
		if (__Hitfix0_OnButtonQQLoginClick != null) {
			__Hitfix0_OnButtonQQLoginClick(this);
			return;
		}

		// OnDataTransferConfirmed is handed over as the callback. The trailing 3 is the open
		// parameter, which the transfer window's OnOpen unboxes as int; it is the only difference
		// from the WX path, which passes 4.
		CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountDataTransfer, this.OnDataTransferConfirmed, 3));
    }

    private void OnButtonWXLoginClick()
    {
		if (__Hitfix0_OnButtonWXLoginClick != null) {
			__Hitfix0_OnButtonWXLoginClick(this);
			return;
		}

		CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountDataTransfer, this.OnDataTransferConfirmed, 4));
    }

    private void OnButtonFacebookLoginClick()
    {
		if (__Hitfix0_OnButtonFacebookLoginClick != null) {
			__Hitfix0_OnButtonFacebookLoginClick(this);
			return;
		}

        // The window closes before the relogin is requested, in the same order as the other
        // close-then-login handlers.
        this.Close();
        LoginMgr.Instance.ReloginWithGuestDataBind(1);
    }

    /// <summary>
    /// Whatever value the callback receives, param is not read; the binding panel just closes.
    /// </summary>
    private void OnDataTransferConfirmed(object param)
    {
		if (__Hitfix0_OnDataTransferConfirmed != null) {
			__Hitfix0_OnDataTransferConfirmed(this, param);
			return;
		}

		this.Close ();
    }
}
