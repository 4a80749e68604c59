/*
 * Confirmation window for moving guest data, opened by the binding panel with an int open
 * parameter that OnOpen stores in _loginType. OnAwake attaches the No, Yes and close handlers and
 * fills the message text, and OnWinDestroy detaches the same three. Each handler only closes the
 * window unless its hotfix delegate replaces it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIOSGuestAccountDataTransfer : UIWin
{
    #region Hotfix
    #pragma warning disable 0414
	private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinDestroy = null;
	/// <summary>
	/// OnOpen's slot is a Delegate0 because it also passes openParams along.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnOpen = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonCloseClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonNoClick = null;
	private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnButtonYesClick = null;
    #pragma warning restore 0414
    #endregion

    [SerializeField] private Button _buttonNo;
    [SerializeField] private Button _buttonYes;
    [SerializeField] private Text _textMessage1;
    [SerializeField] private Button _buttonClose;

    /// <summary>
    /// Set in OnOpen from the open parameter, which is 3 or 4 from the binding panel's QQ and WX
    /// buttons.
    /// </summary>
    private int _loginType;

    public UIIOSGuestAccountDataTransfer()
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

        // All three buttons and _textMessage1 must be assigned, because none is null-checked
        // before use here or in OnWinDestroy.
        _buttonNo.onClick.AddListener(this.OnButtonNoClick);
        _buttonYes.onClick.AddListener(this.OnButtonYesClick);
        _buttonClose.onClick.AddListener(this.OnButtonCloseClick);

        // Two full-width spaces indent the first line of the localized message.
        _textMessage1.text = "　　" + Language.GetText("iOSGuestTencent.DataTransferPanel.TextMessage1", true);
    }

    protected override void OnWinDestroy()
    {
		if (__Hitfix0_OnWinDestroy != null) {
			__Hitfix0_OnWinDestroy(this);
			return;
		}

        base.OnWinDestroy();

        _buttonNo.onClick.RemoveListener(this.OnButtonNoClick);
        _buttonYes.onClick.RemoveListener(this.OnButtonYesClick);
        _buttonClose.onClick.RemoveListener(this.OnButtonCloseClick);
    }

    protected override void OnOpen(object openParams)
    {
		if (__Hitfix0_OnOpen != null) {
			__Hitfix0_OnOpen(this, openParams);
			return;
		}

        // This is an unboxing cast, so a null or non-int openParams throws here.
        _loginType = (int)openParams;
    }

    private void OnButtonCloseClick()
    {
		if (__Hitfix0_OnButtonCloseClick != null) {
			__Hitfix0_OnButtonCloseClick(this);
			return;
		}

		this.Close ();

    }

    private void OnButtonNoClick()
    {
		if (__Hitfix0_OnButtonNoClick != null) {
			__Hitfix0_OnButtonNoClick(this);
			return;
		}

		this.Close ();
    }

    private void OnButtonYesClick()
    {
		if (__Hitfix0_OnButtonYesClick != null) {
			__Hitfix0_OnButtonYesClick(this);
			return;
		}

		this.Close ();
    }

}
