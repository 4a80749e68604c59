/*
 * Runs the saving-pot window, which shows the gold waiting to be claimed, a bar filling toward the
 * current level's storage cap, and the claim and level-up controls. The window shows or hides
 * itself through SetVisible whenever the camera status or the extra-UI visibility flag changes;
 * OnEnable subscribes to these and OnDisable unsubscribes. While shown and once "Shell.bytes" is
 * loaded, Update refreshes the gold text, bar and button states. Claim and LevelUp run coroutines
 * under DisableInputUntil. The onClaim and onRequestLevelUp flags they raise freeze the bar and
 * grey the buttons until the tween or request ends.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISavingPot : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; the static button getters read through it, so they throw a
	/// NullReferenceException if called before any instance has awoken.
	/// </summary>
	public static UISavingPot Instance;

	public Popup popup;

	public GameObject maxGoldContainer;

	public RectTransform CoinRect;

	public RectTransform scheduleMaskRect;

	public GameObject loading;

	public Button claim;

	public Language claimText;

	public Button levelUpgrade;

	public Button levelUpgrade_ensure;

	public Button closeEnsureBtn;

	public Button sharkAssistBtn;

	public Language levelUpgradeText;

	public Text nextLevelCost;

	public Text btnLevelUpText1;

	public Text btnLevelUpText2;

	public Popup levelDetail;

	public Text GoldCanClaim;

	public Text curLevel;

	public Text maxLevel;

	public Text curOutput;

	public Text nextOutput;

	public Text outputOneday;

	public Text curMaxGold;

	public Text nextMaxGold;

	public Text maxGold;

	public GameObject StarAni;

	[HideInInspector]
	public bool onClaim;

	[HideInInspector]
	public bool onRequestLevelUp;

	private RectTransform _scheduleLength;

	private float _maxLength;

	public bool IsShow;

	/// <summary>
	/// Money must be strictly greater than this before the claim button enables, e.g. 100 keeps it
	/// disabled and 101 enables it.
	/// </summary>
	private int _fewestGoldCanClaim = 100;

	/// <summary>
	/// Base bar width: the small-amount branch of SetScheduleLength grows up to it, and the normal
	/// branch starts from it.
	/// </summary>
	private float _fewestLength = 11f;

	/// <summary>
	/// Caches the encoded flag sum from LevelUpBtnTextStatusChange; -1 matches no sum, so the first
	/// call always applies its state.
	/// </summary>
	private int _levelupPredicate = -1;

	private Vector2 scheduleLengthSize;

	/// <summary>
	/// Gold value on display; the starting -1 makes the first GoldTextChange write the text
	/// whenever Money is not -1.
	/// </summary>
	private float _moneyValue = -1f;

	public static Button CloseEnsurePanelBtn
	{
		get
		{
			return Instance.closeEnsureBtn;
		}
	}

	public static Button ClaimBtn
	{
		get
		{
			return Instance.claim;
		}
	}

	public static Button UpgradeLevelBtn
	{
		get
		{
			return Instance.levelUpgrade;
		}
	}

	public static Button UpgradeEnsureBtn
	{
		get
		{
			return Instance.levelUpgrade_ensure;
		}
	}

	public bool PopVisible
	{
		get
		{
			return !(this.popup == null) && this.popup.gameObject.activeSelf;
		}
	}

	private void Awake()
	{
		UISavingPot.Instance = this;
		this.levelDetail.isPopup = false;
		this.ActiveLoading(false);
		this.SetClaimBtnStatus();
		this._scheduleLength = this.scheduleMaskRect.GetComponent<RectTransform>();
		// The bar's full width is taken from the layout at Awake and serves as the width at a full
		// pot.
		this._maxLength = this._scheduleLength.sizeDelta.x;
		this.StarAni.transform.position = this.levelUpgrade.transform.position;
		this.sharkAssistBtn.onClick.AddListener(new UnityAction(this.ShowSharkAssitPanel));
	}

	private void Start()
	{
		this.popup.isPopup = false;
		UnityEngine.Object.Instantiate<GameObject>(Global.assets.loadingPrefab).transform.SetParent(this.loading.transform, false);
	}

	private void OnEnable()
	{
		this.GoldCanClaim.text = Mathf.Floor(SavingPotMgr.Data.Money).ToString("c0");
		this.SetScheduleLength();
		GameState visibleState = GameStateMgr.Instance.UIExtraVisible;
		// Delegate.Remove in OnDisable matches a new delegate with the same target and method, so
		// the pairing unsubscribes correctly.
		visibleState.OnValueChanged = (Action<bool>)Delegate.Combine(visibleState.OnValueChanged, new Action<bool>(this.OnVisibleChanged));
		EventCenter.AddListener("CameraStatus", new UnityAction<object>(this.OnCameraStateChanged));
		// Applied at once so the window matches the current camera and visibility state without
		// waiting for an event.
		this.SetVisible();
	}

	private void OnDisable()
	{
		GameState visibleState = GameStateMgr.Instance.UIExtraVisible;
		visibleState.OnValueChanged = (Action<bool>)Delegate.Remove(visibleState.OnValueChanged, new Action<bool>(this.OnVisibleChanged));
		EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(this.OnCameraStateChanged));
	}

	private void OnVisibleChanged(bool value)
	{
		this.SetVisible();
	}

	private void OnCameraStateChanged(object args)
	{
		this.SetVisible();
	}

	private void SetVisible()
	{
		bool flag = Global.Camera.Status == CameraStatus.SavingPot && GameStateMgr.Instance.UIExtraVisible;
		// Acts only on a change against IsShow, so repeated events never show or hide the window
		// twice.
		if (flag != this.IsShow)
		{
			if (flag)
			{
				this.Show();
			}
			else
			{
				this.Hide();
			}
		}
	}

	private void Update()
	{
		// Runs on every 30th frame, e.g. twice a second at 60 fps, and only while shown with the
		// config loaded.
		if (Time.frameCount % 30 == 0 && this.IsShow && ConfigCenterMgr.Instance.IsConfigLoaded("Shell.bytes"))
		{
			this.GoldTextChange();
			this.GoldScheduleChange();
			this.ClaimTextStatusChange();
			this.LevelUpBtnTextStatusChange();
		}
	}

	private void ClaimTextStatusChange()
	{
		// Re-applies the status only when the wanted state differs from the button's current
		// enabled flag.
		if (this.ClaimBtnEnable != this.claim.enabled)
		{
			this.SetClaimBtnStatus();
		}
	}

	private bool ClaimBtnEnable
	{
		get
		{
			return SavingPotMgr.Data.Money > (long)this._fewestGoldCanClaim && !this.onClaim;
		}
	}

	private void SetClaimBtnStatus()
	{
		this.claim.enabled = this.ClaimBtnEnable;
		Utils.SetImageGreyStatus(this.claim.gameObject, this.ClaimBtnEnable);
	}

	private void LevelUpBtnTextStatusChange()
	{
		bool flag = SavingPotMgr.Data.Level == SavingPotMgr.Data.MaxLevel;
		// Packs three flags into one number: 1 when money exceeds the cost, 2 at max level, 5
		// while a request is pending. The possible sums (0, 1, 2, 3, 5, 6, 7, 8) are distinct, so
		// any single flag change triggers a refresh.
		int num = ((Global.userData.Money.Value <= SavingPotMgr.Data.GetLevelUpCost()) ? 0 : 1) + ((!flag) ? 0 : 2) + ((!this.onRequestLevelUp) ? 0 : 5);
		if (num != this._levelupPredicate)
		{
			this._levelupPredicate = num;
			// The cost label is hidden at max level, and both upgrade buttons turn grey at max
			// level or while a request is pending.
			this.nextLevelCost.gameObject.SetActive(!flag);
			bool status = !this.onRequestLevelUp && !flag;
			Utils.SetImageGreyStatus(this.levelUpgrade.gameObject, status);
			Utils.SetImageGreyStatus(this.levelUpgrade_ensure.gameObject, status);
		}
	}

	private void GoldScheduleChange()
	{
		// During the claim animation a tween owns the bar width, so the periodic update leaves it
		// alone.
		if (this.onClaim)
		{
			return;
		}
		this.SetScheduleLength();
	}

	private void SetScheduleLength()
	{
		uint num = (uint)SavingPotMgr.Data.Level;
		long maxStorageGold = SavingPotMgr.Data.GetMaxStorageGold(num);
		// A level with zero daily output whose stored money is above its cap keeps its current bar
		// width.
		if (SavingPotMgr.Data.GetOutputPerDay(num) > 0L || SavingPotMgr.Data.Money <= maxStorageGold)
		{
			// Below cap/2000 the width rises linearly from 0.1 to about _fewestLength. For
			// example, with cap 2,000,000 and money 500 the width is 0.1 + 500*2000/2,000,000*11 =
			// 5.6. Otherwise it runs from _fewestLength up to _maxLength at money == cap.
			if ((float)SavingPotMgr.Data.Money < (float)maxStorageGold / 2000f)
			{
				this.scheduleLengthSize.Set(0.1f + (float)SavingPotMgr.Data.Money * 2000f / (float)maxStorageGold * this._fewestLength, this._scheduleLength.sizeDelta.y);
			}
			else
			{
				this.scheduleLengthSize.Set(this._fewestLength + (this._maxLength - this._fewestLength) * (float)SavingPotMgr.Data.Money / (float)maxStorageGold, this._scheduleLength.sizeDelta.y);
			}
			this._scheduleLength.sizeDelta = this.scheduleLengthSize;
		}
	}

	private void Show()
	{
		// Texts are filled before IsShow is set and before the popup animates in.
		this.ViewUpdate();
		this.IsShow = true;
		BackInfo backInfo = new BackInfo(base.name);
		// Back navigation through the window stack ends in Exit, which calls SavingPotMgr.Exit.
		backInfo.close = new UnityAction(this.Exit);
		EventCenter.Invoke("WindowChange", backInfo);
		CoroutineProxy.Start(this.popup.Show());
	}

	public void Hide()
	{
		this.IsShow = false;
		BackInfo backInfo = new BackInfo(base.name);
		EventCenter.Invoke("CloseWindow", backInfo);
		CoroutineProxy.Start(this.popup.Hide());
	}

	private void ShowSharkAssitPanel()
	{
		base.StartCoroutine(UIManager.Instance.OpenWin(WinID.UIAssistant, null, UIAssistant.Scene.mapGold));
	}

	public void HideLevelDetail()
	{
		base.StartCoroutine(this.levelDetail.Hide());
	}

	/// <summary>
	/// Works in two steps: the first call only opens the level detail panel, and a call while that
	/// panel is open performs the upgrade.
	/// </summary>
	public void LevelUp()
	{
		if (SavingPotMgr.Data.Level == SavingPotMgr.Data.MaxLevel)
		{
			TopTip.Show(Language.GetText("UI.MapGold.levelMax", true), 2f, null);
			return;
		}
		if (!ConfigCenterMgr.Instance.IsConfigLoaded("Shell.bytes"))
		{
			TopTip.Show(Language.GetText("Common.LoadConfigFail", true), 2f, null);
			return;
		}
		if (!this.levelDetail.gameObject.activeSelf)
		{
			base.StartCoroutine(this.levelDetail.Show());
			return;
		}
		GameStateUtils.DisableInputUntil(this.OnLevelUp());
	}

	private IEnumerator OnLevelUp()
	{
		long money = SavingPotMgr.Data.GetLevelUpCost();
		// When short of money, the quick-pay amount is set to the full cost, the money shop opens,
		// and this popup hides with IsShow cleared.
		if (Global.userData.Money.Value < money)
		{
			CSharpSingleton<ShortCutManager>.Instance.SetQuickPayMoney(money);
			CSharpSingleton<ShortCutManager>.Instance.Show(ShopType.Money, new ReportModules(ReportPrimaryModuleID.mineShell));
			yield return this.popup.Hide();
			this.IsShow = false;
		}
		else
		{
			// Success is judged by comparing the level before and after the request;
			// onRequestLevelUp greys the upgrade buttons meanwhile.
			int preLevel = SavingPotMgr.Data.Level;
			this.onRequestLevelUp = true;
			this.ActiveLoading(true);
			yield return SavingPotMgr.Data.RequestLevelup();
			this.ActiveLoading(false);
			this.onRequestLevelUp = false;
			if (preLevel < SavingPotMgr.Data.Level)
			{
				this.ViewUpdate();
				this.HideLevelDetail();
				// The pauses let the detail panel close before the miners' level-up animation
				// plays and finishes.
				yield return new WaitForSeconds(0.3f);
				MonoSingleton<SavingPotObject>.Instance.PlayMinersLevelUp();
				yield return new WaitForSeconds(1f);
			}
		}
		yield break;
	}

	private void ActiveLoading(bool active)
	{
		// Moving the spinner to last sibling draws it over the other children.
		this.loading.transform.SetAsLastSibling();
		this.loading.SetActive(active);
	}

	private void ViewUpdate()
	{
		// Reparses the Shell config on every call, then reads the current and next level (level +
		// 1) values from it.
		SavingPotMgr.Data.ParseConfig((pb.ShellConfigAry)ConfigCenterMgr.Instance.GetConfig("Shell.bytes"));
		uint level = (uint)SavingPotMgr.Data.Level;
		long maxStorageGold = SavingPotMgr.Data.GetMaxStorageGold(level);
		long maxStorageGold2 = SavingPotMgr.Data.GetMaxStorageGold(level + 1u);
		long levelUpCost = SavingPotMgr.Data.GetLevelUpCost();
		this.GoldTextChange();
		this.GoldScheduleChange();
		this.ClaimTextStatusChange();
		this.LevelUpBtnTextStatusChange();
		this.SetFontSize(maxStorageGold2);
		this.outputOneday.text = string.Format(Language.GetText("UI.MapGold.outputOneday", true), Utils.FormatNum(SavingPotMgr.Data.GetOutputPerDay(level)));
		this.maxGold.text = string.Format(Language.GetText("UI.MapGold.maxGold", true), Utils.FormatNum(maxStorageGold));
		// A zero cost shows the free label in place of the cost text.
		this.nextLevelCost.text = string.Format((levelUpCost == 0L) ? Language.GetText("UI.MapGold.Free", true) : Language.GetText("UI.MapGold.nextLevelCost", true), Utils.FormatNum(levelUpCost));
		this.curLevel.text = level.ToString();
		// This label shows the next level number, not MaxLevel.
		this.maxLevel.text = (level + 1u).ToString();
		this.curMaxGold.text = Language.GetText("UI.MapGold.maxGoldDesc", true) + this.maxGold.text;
		this.nextMaxGold.text = string.Format(Language.GetText("UI.MapGold.maxGold", true), Utils.FormatNum(maxStorageGold2));
		this.curOutput.text = Language.GetText("UI.MapGold.outputDesc", true) + this.outputOneday.text;
		this.nextOutput.text = string.Format(Language.GetText("UI.MapGold.outputOneday", true), Utils.FormatNum(SavingPotMgr.Data.GetOutputPerDay(level + 1u)));
		// The next-cap container appears only when the next level's cap is larger than the current
		// one.
		this.maxGoldContainer.SetActive(maxStorageGold < maxStorageGold2);
	}

	public void Claim()
	{
		if (UINoEarningEntrance.isNoEarning)
		{
			UINoEarningEntrance.ShowTip();
			return;
		}
		GameStateUtils.DisableInputUntil(this.OnClaim());
	}

	private IEnumerator OnClaim()
	{
		// ClaimAni is handed to the manager as a callback, and the animation runs whenever
		// ClaimRequest invokes it.
		yield return SavingPotMgr.Data.ClaimRequest(new UnityAction(this.ClaimAni));
		yield break;
	}

	private void ClaimAni()
	{
		// Needs a ParticleSystem on the claim button's second child.
		this.claim.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
		EventCenter.Invoke("GoldClaim", this.CoinRect);
		this.onClaim = true;
		// For one second the bar shrinks linearly to 0.1 while _moneyValue tweens toward the new
		// Money. GoldTextChange shows the tweened value until OnComplete clears onClaim.
		Vector2 endValue = this._scheduleLength.sizeDelta;
		endValue.x = 0.1f;
		this._scheduleLength.DOSizeDelta(endValue, 1f, false).SetEase(Ease.Linear);
		DOTween.To(() => this._moneyValue, delegate(float x)
		{
			this._moneyValue = x;
		}, (float)SavingPotMgr.Data.Money, 1f).OnComplete(delegate
		{
			this.onClaim = false;
		});
	}

	private void GoldTextChange()
	{
		if (this.onClaim)
		{
			this.GoldCanClaim.text = Mathf.Floor(this._moneyValue).ToString("c0");
			return;
		}
		// The digging sound plays only when Money has changed since the last call.
		if (this._moneyValue == (float)SavingPotMgr.Data.Money)
		{
			return;
		}
		this._moneyValue = (float)SavingPotMgr.Data.Money;
		AudioPlayer.Play("Digging.mp3");
		this.GoldCanClaim.text = Mathf.Floor(this._moneyValue).ToString("c0");
	}

	public void Exit()
	{
		SavingPotMgr.Exit();
	}

	public static void SetLevelBtnText(bool isGuiding)
	{
		if (Instance != null)
		{
			Text text = Instance.btnLevelUpText1;
			// Both button labels receive the same text: the buy label while guiding, the level-up
			// label otherwise.
			string label = Instance.btnLevelUpText2.text = ((!isGuiding) ? Language.GetText("UI.MapGold.levelup", true) : Language.GetText("UI.MapGold.buy", true));
			text.text = label;
		}
	}

	private void SetFontSize(long money)
	{
		// The size depends on the next level's cap: at 400,000 or more the four detail texts use
		// size 22, below that 27.
		if (money >= 400000L)
		{
			this.curOutput.fontSize = 22;
			this.nextOutput.fontSize = 22;
			this.curMaxGold.fontSize = 22;
			this.nextMaxGold.fontSize = 22;
		}
		else
		{
			this.curOutput.fontSize = 27;
			this.nextOutput.fontSize = 27;
			this.curMaxGold.fontSize = 27;
			this.nextMaxGold.fontSize = 27;
		}
	}
}
