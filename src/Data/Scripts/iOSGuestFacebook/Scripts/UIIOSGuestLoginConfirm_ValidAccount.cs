/*
 * Login choice shown when an iOS guest has a saved account. It displays that account's shortened
 * nick, star count and platform name from GuestDataStoreHelper. It offers either a guest login or
 * a login with the saved platform. All texts are filled once in OnAwake, so they reflect the saved
 * data at that moment. Close only dismisses the window, unlike the no-account window, where
 * closing logs in as guest.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIOSGuestLoginConfirm_ValidAccount : UIWin
{
    #region Hotfix
    #pragma warning disable 0414
	private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinDestroy = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonCloseClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonGuestLoginClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonUseLastAccountClick = null;
    #pragma warning restore 0414
    #endregion

    [SerializeField] private Button _buttonUseGuest;
    [SerializeField] private Button _buttonUseLastAccount;
    [SerializeField] private Button _buttonClose;
    [SerializeField] private Text _textTitle;
    [SerializeField] private Text _textUserNick;
    [SerializeField] private Text _textUserStar;

    public UIIOSGuestLoginConfirm_ValidAccount()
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

        _buttonUseGuest.onClick.AddListener(this.OnButtonGuestLoginClick);
        _buttonUseLastAccount.onClick.AddListener(this.OnButtonUseLastAccountClick);
        _buttonClose.onClick.AddListener(this.OnButtonCloseClick);

        // ShortenNick is given a limit of 6 for the saved nick, and the star count is shown in its
        // plain ToString form.
        _textUserNick.text = Utils.ShortenNick(GuestDataStoreHelper.GetSavedUserNick(), 6);
        _textUserStar.text = GuestDataStoreHelper.GetSavedUserStar().ToString();
        // Only the title is optional; the other texts and buttons are used without null checks.
        if (_textTitle != null)
        {
            string title = Language.GetText("iOSGuestTencent.ValidAccountPanel.Title", true);
            // The placeholder is replaced with a localized abbreviation whose key is built from
            // the saved platform. For example, a key part X gives Common.Platform.Abbreviation.X.
            title = title.Replace("[Custom.Platform.Abbreviation]", Language.GetText("Common.Platform.Abbreviation." + LoginType.GetAbbreviationKeyInLanguage(GuestDataStoreHelper.GetSavedPlatform()), false));
            _textTitle.text = title;
        }
    }

    protected override void OnWinDestroy()
    {
		if (__Hitfix0_OnWinDestroy != null) {
			__Hitfix0_OnWinDestroy(this);
			return;
		}

        base.OnWinDestroy();
        
        _buttonUseGuest.onClick.RemoveListener(this.OnButtonGuestLoginClick);
        _buttonUseLastAccount.onClick.RemoveListener(this.OnButtonUseLastAccountClick);
        _buttonClose.onClick.RemoveListener(this.OnButtonCloseClick);
    }

    private void OnButtonCloseClick()
    {
		if (__Hitfix0_OnButtonCloseClick != null) {
			__Hitfix0_OnButtonCloseClick(this);
			return;
		}

        this.Close();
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

    private void OnButtonUseLastAccountClick()
    {
		if (__Hitfix0_OnButtonUseLastAccountClick != null) {
			__Hitfix0_OnButtonUseLastAccountClick(this);
			return;
		}

        this.Close();
        // This uses the same saved platform that named the title, so the button logs in with the
        // platform the player was shown.
        LoginMgr.Instance.LoginByType(GuestDataStoreHelper.GetSavedPlatform(), true);
    }
}
