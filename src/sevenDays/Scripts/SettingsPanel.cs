/*
 * Settings window built on UIWin. On awake it loads the saved music and sound levels into the
 * sliders, attaches a handler to each button, and shows or hides buttons by platform, guest
 * status, the gift-code flag and store-review mode. The slider handlers write back to the static
 * Settings values and treat zero as off. Sub-windows open through UIManager coroutines. About and
 * bonus exchange keep this panel visible behind a fading mask, while help and feedback hide the
 * container. Each of these passes a close callback that undoes its matching step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsPanel : UIWin
{
	public GameObject container;
	public Button closeButton;
	public Button disconnetButton;
	public Button facebookButton;
	public Slider musicSlider;
	public Slider soundSlider;
	public GameObject chatSwitcher;
	public Button thumbUpButton;
	public Button helpButton;
	public Button notificationButton;
	public Button feedbackButton;
	public Button bonusExchangeButton;
	public Button aboutButton;
	public RectTransform buttons;
	public GameObject feedbackNotice;
	public FadeImage mask;
	public Button TencentPrivateButton;
	public Button TencentLicenseButton;
	public Button TencentServiceButton;
	private Vector2 anchorNick;
	private Vector2 anchorUID;
	
	protected override void OnAwake()
	{
		base.OnAwake();
		this.mask.gameObject.SetActive(false);
		this.SetMusicAndSound();
		this.AddBtnListener();
		this.SetBtnActive();
		// Guests see the bind button and not the disconnect button; signed-in accounts see the
		// reverse.
		bool flag = LoginPlatformManager.Instance.CurrentLoginPlatform.IsGuest();
		if (this.disconnetButton != null)
		{
			this.disconnetButton.gameObject.SetActive(!flag);
		}
		if (this.facebookButton != null)
		{
			this.facebookButton.gameObject.SetActive(flag);
		}
	}
	
	private void SetMusicAndSound()
	{
		this.musicSlider.value = Settings.music;
		this.soundSlider.value = Settings.sound;
	}
	
	private void AddBtnListener()
	{
		this.closeButton.onClick.AddListener(new UnityAction(this.OnCloseClickCallBack));
		this.disconnetButton.onClick.AddListener(new UnityAction(this.OnDisconnet));
		this.facebookButton.onClick.AddListener(new UnityAction(this.OnFacebookButtonClick));
		this.thumbUpButton.onClick.AddListener(new UnityAction(this.OnThumbUp));
		this.helpButton.onClick.AddListener(new UnityAction(this.OnHelp));
		this.notificationButton.onClick.AddListener(new UnityAction(this.OnNotification));
		this.bonusExchangeButton.onClick.AddListener(new UnityAction(this.OnBonusExchange));
		this.aboutButton.onClick.AddListener(new UnityAction(this.OnAbout));
		this.feedbackButton.onClick.AddListener(new UnityAction(this.OnFeedback));
		// The three link buttons each open a fixed page through the current login platform;
		// SetBtnActive hides them unless Global.platform matches the platform it checks for.
		this.TencentPrivateButton.onClick.AddListener(delegate()
		{
			LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://www.publisher.example/en-us/zc/privacypolicy.shtml");
		});
		this.TencentLicenseButton.onClick.AddListener(delegate()
		{
			LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://game.publisher.example/contract.shtml");
		});
		this.TencentServiceButton.onClick.AddListener(delegate()
		{
			LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("http://www.publisher.example/en-us/zc/termsofservice.shtml");
		});
	}
	
	private void OnFacebookButtonClick()
	{
		LoginMgr.Instance.ReloginWithGuestDataBind(1);
	}
	
	private void SetBtnActive()
	{
		// Only on the matched platform do the three link buttons stay visible.
		if (Global.platform == Platform.Tencent)
		{
			this.thumbUpButton.gameObject.SetActive(false);
		}
		else
		{
			this.TencentPrivateButton.gameObject.SetActive(false);
			this.TencentLicenseButton.gameObject.SetActive(false);
			this.TencentServiceButton.gameObject.SetActive(false);
			this.thumbUpButton.gameObject.SetActive(false);
		}
		if (!Global.userData.showGiftCode)
		{
			this.bonusExchangeButton.gameObject.SetActive(false);
			// With the gift-code button hidden, Vector2.up * 50 is subtracted from the anchored
			// position, moving the button group 50 units down.
			this.buttons.anchoredPosition -= Vector2.up * 50f;
		}
		// In store-verify mode the feedback and help entries are hidden.
		if (Global.IsAppStoreVerify)
		{
			this.feedbackButton.gameObject.SetActive(false);
			this.helpButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns false for non-guests, and also for a guest flagged by Global.isTencentGuest while
	/// store verification is on; every other guest gets true.
	/// </summary>
	private bool IsNeedShowConnect()
	{
		if (!Global.isGuest)
		{
			return false;
		}
		if (Global.IsAppStoreVerify && Global.isTencentGuest)
		{
			return false;
		}
		return true;
	}
	
	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		// The feedback badge is re-synced with the static FeedbackPanel.FeedbackNoticeVisible flag
		// each time the panel opens.
		this.feedbackNotice.SetActive(FeedbackPanel.FeedbackNoticeVisible);
		EventCenter.Invoke("UpdateNoticeNum", null);
	}
	
	public void OnCloseClickCallBack()
	{
		this.Close();
	}
	
	public void OnMusicChange()
	{
		// A slider at exactly 0 marks the channel off, and any value above 0 turns it back on, so
		// the off state follows the slider.
		Settings.musicOff = (this.musicSlider.value == 0f);
		Settings.music = this.musicSlider.value;
	}
	
	public void OnSoundChange()
	{
		Settings.soundOff = (this.soundSlider.value == 0f);
		Settings.sound = this.soundSlider.value;
	}
	
	private void OnMusicOff()
	{
		// Toggles mute. When turning back on with a stored level below 0.1, the level resets to
		// 0.8 so the channel is audible again; for example, music at 0.05 becomes 0.8. The slider
		// then moves to the stored level.
		Settings.musicOff = !Settings.musicOff;
		if (!Settings.musicOff && Settings.music < 0.1f)
		{
			Settings.music = 0.8f;
		}
		this.musicSlider.value = Settings.music;
	}
	
	private void OnSoundOff()
	{
		// Same toggle as OnMusicOff, applied to the sound channel.
		Settings.soundOff = !Settings.soundOff;
		if (!Settings.soundOff && Settings.sound < 0.1f)
		{
			Settings.sound = 0.8f;
		}
		this.soundSlider.value = Settings.sound;
	}
	
	private void OnThumbUp()
	{
		Utils.ToThumbUp();
	}
	
	private void OnConnectFB()
	{
		EventCenter.Invoke("BindAccount", 1);
	}
	
	private void OnDisconnet()
	{
		// Login type 1 is logged out of the current platform first; every login type then gets the
		// quit panel with the settings source.
		if (Global.loginType == 1)
		{
			LoginPlatformManager.Instance.CurrentLoginPlatform.Logout();
		}
		MonoSingleton<GameGeneralMiniLogicMgr>.Instance.ShowQuitPanel(QuitSource.Setting);
	}
	
	private void OnBonusExchange()
	{
		// Mask mode: this panel stays visible behind a fading mask, and CloseAboutPanel is passed
		// to OpenWin as the callback that fades it out again.
		this.OnChildShow(true);
		base.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.BonusExchangePanel, new Action<object>(this.CloseAboutPanel), null));
	}
	
	private void OnFeedback()
	{
		// On the matched platform with its customer-service entrance open, feedback goes to the
		// platform's own flow and the local badge is left as it is.
		if (Global.platform == Platform.Tencent && Global.OpenCustomerServiceEntrance)
		{
			FeedBackController.TencentFeedback();
		}
		else
		{
			EventCenter.Invoke("UpdateNoticeNum", null);
			this.OnChildShow(false);
			base.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.FeedbackPanel, new Action<object>(this.CloseHelpPanel), null));
			// Opening the feedback window clears the static badge flag and hides the badge at
			// once.
			FeedbackPanel.FeedbackNoticeVisible = false;
			this.feedbackNotice.SetActive(FeedbackPanel.FeedbackNoticeVisible);
		}
	}
	
	private void OnAbout()
	{
		this.OnChildShow(true);
		base.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AboutPanel, new Action<object>(this.CloseAboutPanel), null));
	}
	
	/// <summary>
	/// Shared close callback for the mask-mode windows, about and bonus exchange.
	/// </summary>
	private void CloseAboutPanel(object obj)
	{
		this.OnChildHide(true);
	}
	
	private void OnHelp()
	{
		this.OnChildShow(false);
		base.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.HelpPanel, new Action<object>(this.CloseHelpPanel), null));
	}
	
	/// <summary>
	/// Shared close callback for the container-hiding windows, help and feedback.
	/// </summary>
	private void CloseHelpPanel(object obj)
	{
		this.OnChildHide(false);
	}
	
	private void OnNotification()
	{
		// Opened with no callback, so this panel is neither masked nor hidden.
		base.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.NotificationPanel, null, null));
	}
	
	public void OnChildShow(bool showMask)
	{
		// true fades the mask in over this panel, and false hides the whole container. OnChildHide
		// with the same flag undoes it, so callers must pair the same value.
		if (showMask)
		{
			this.mask.FadeIn();
		}
		else
		{
			this.container.SetActive(false);
		}
	}
	
	public void OnChildHide(bool hideMask)
	{
		if (hideMask)
		{
			this.mask.FadeOut();
		}
		else
		{
			this.container.SetActive(true);
		}
	}
}
