/*
 * Shows a popup of pet skill buttons and lets the player either trigger a pet's skill or open a
 * detail panel where hearts are spent to charge that pet's energy. The static Show loads and
 * instantiates the prefab on first use, then ShowPanel fills the buttons from a pool that Awake
 * starts loading asynchronously, so ShowPanel waits until the pool exists. Static state (the pet
 * list, the pet in use and its spawned model) outlives the popup and is reset when the camera
 * status event reports Play. When hearts run out, the popup and the mode panels are hidden, a
 * quick purchase runs, and everything is shown again once content is enabled.
 */
using System;
using System.Collections;
using DG.Tweening;
using Engine.Utility;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UISkillSelector : MonoBehaviour
{
	/// <summary>
	/// Last pet id list given to Show; kept static so a later Show() with no argument redisplays
	/// the same pets.
	/// </summary>
	private static int[] showingPets;

	private ObjectPool btnPool;

	/// <summary>
	/// Id of the pet whose detail panel is open or being charged; set to zero once its skill
	/// starts.
	/// </summary>
	private int contentShowingId;

	[SerializeField]
	private Text left;

	[SerializeField]
	private Text contentText;

	[SerializeField]
	private Text energyText;

	[SerializeField]
	private Text _unlockTip;

	[SerializeField]
	private Transform petSocket;

	[SerializeField]
	private RectTransform energyVolume;

	[SerializeField]
	private GameObject content;

	[SerializeField]
	private GameObject use;

	[SerializeField]
	private GameObject outline;

	[SerializeField]
	private Button contentBtn;

	[SerializeField]
	private Button btnCloseContent;

	[SerializeField]
	private SkeletonGraphic _chargeSpine;

	/// <summary>
	/// Set when a heart is bought while the camera is in Attack, so the next ShowPanel opens the
	/// detail panel instead of closing it.
	/// </summary>
	private bool _onTradeSuccShowContent;

	private bool _isPlayingEffect;

	private GameObject effect;

	private static GameAssetRequest _request;

	private static GameAssetRequest _requestItem;

	private static GameAssetRequest _requestHitEffect;

	private Popup popUp;

	public static UISkillSelector instance
	{
		get;
		private set;
	}

	public static PetModel petModel
	{
		get;
		private set;
	}

	public static int usingId
	{
		get;
		private set;
	}

	public float showingMp
	{
		get
		{
			// Reads the number back from the label, so it returns the rounded value the setter
			// last wrote, not the unrounded float.
			return Convert.ToSingle(energyText.text.Split('/')[0]);
		}
		set
		{
			PetData data = PetMgr.Instance.GetData(contentShowingId);
			energyText.text = $"{Mathf.RoundToInt(value)}/{data.mpMax}";
			// Bar width goes from 30 to 200 with the mp ratio, e.g. 50 of mpMax 100 gives 115;
			// exactly zero collapses the bar to no size.
			energyVolume.sizeDelta = new Vector2(Mathf.Lerp(30f, 200f, Mathf.Clamp01(value / (float)data.mpMax)), 28f);
			if (value == 0f)
			{
				energyVolume.sizeDelta = Vector2.zero;
			}
		}
	}

	public static bool IsUsingPet(int petId)
	{
		return PetMgr.Instance.CheckID(petId) && usingId == petId;
	}

	public static bool isUsingPet => usingId != 0;

	public static bool active => (UnityEngine.Object)instance != (UnityEngine.Object)null && instance.popUp.visible;

	public static bool isPlayingEffect => (UnityEngine.Object)instance != (UnityEngine.Object)null && instance._isPlayingEffect;

	/// <summary>
	/// Clears the in-use id so Show can reopen, and destroys the spawned pet model if there is one.
	/// </summary>
	public static void CleanUsing()
	{
		usingId = 0;
		if (!(petModel == null))
		{
			UnityEngine.Object.Destroy(petModel.gameObject);
		}
	}

	private void Awake()
	{
		popUp = base.transform.GetComponent<Popup>();
		popUp.isPopup = false;
		content.SetActive(false);
		outline.SetActive(false);
		_chargeSpine.gameObject.SetActive(false);
		_onTradeSuccShowContent = false;
		// Child 1 of content is the panel that SetContent scales in.
		content.transform.GetChild(1).gameObject.SetActive(true);
		contentBtn.onClick.AddListener(OnBtnClick);
		btnCloseContent.onClick.AddListener(CloseContent);
		// This handler is static and is removed only in OnCameraMove, when the camera reaches
		// Play.
		EventCenter.AddListener("CameraStatus", OnCameraMove);
		// btnPool stays null until this coroutine ends; ShowPanel polls for it.
		CoroutineProxy.Start(InitPool());
		EventCenter.AddListener("PetDataChange", OnPetFeed);
		EventCenter.AddListener("TradeGoodsSucc", OnTradeGoodsSucc);
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("PetDataChange", OnPetFeed);
		_request.Unload();
		_requestItem.Unload();
		if ((UnityEngine.Object)effect != (UnityEngine.Object)null)
		{
			UnityEngine.Object.Destroy(effect);
		}
		if (_requestHitEffect != null)
		{
			_requestHitEffect.Unload();
		}
		EventCenter.RemoveListener("TradeGoodsSucc", OnTradeGoodsSucc);
	}

	private void OnTradeGoodsSucc(object obj)
	{
		ShopListItem shopListItem = (ShopListItem)obj;
		// Only a heart bought through the shop during Attack sets the flag.
		if (shopListItem.buyType == ShopType.Prop && shopListItem.PropName.Equals("heart") && Global.Camera.Status == CameraStatus.Attack)
		{
			_onTradeSuccShowContent = true;
		}
	}

	private IEnumerator InitPool()
	{
		_requestItem = GameAssets.LoadAsync<GameObject>("Common/PetSkill/UI_SkillPet");
		yield return _requestItem;
		// Pool starts with two button instances.
		btnPool = new ObjectPool(_requestItem.asset as GameObject, 2, isSelfCreate: true);
	}

	private void OnBtnClick()
	{
		if (Global.userData.Heart.Value <= 0)
		{
			CoroutineProxy.Start(OpenShop());
		}
		else
		{
			PetMgr.Instance.Feed(contentShowingId);
		}
	}

	/// <summary>
	/// Hides this popup and the panels of the current mode, waits 0.5 s, starts the heart purchase,
	/// then waits until content is enabled again before restoring the mode panels and calling
	/// Show() without arguments, which reuses showingPets.
	/// </summary>
	private IEnumerator OpenShop()
	{
		HidePanel();
		switch (Global.Camera.Status)
		{
		case CameraStatus.Attack:
			AttackTargetPanel.Hide();
			AttackSelect.Hide();
			break;
		case CameraStatus.Steal:
			Global.stealController.cashKingPanel.OnSelect();
			StealSelect.Hide();
			break;
		}
		yield return new WaitForSeconds(0.5f);
		QuickBuyProp.Buy("heart", new ReportModules(ReportPrimaryModuleID.pet));
		while (!GameStateMgr.Instance.ContentEnabled)
		{
			yield return 0;
		}
		if (Global.Camera.Status == CameraStatus.Attack)
		{
			CoroutineProxy.Start(AttackTargetPanel.Show(0f, AttackController.Instance.attackInfoData));
			CoroutineProxy.Start(AttackSelect.Show());
		}
		if (Global.Camera.Status == CameraStatus.Steal)
		{
			Global.stealController.cashKingPanel.Show();
			CoroutineProxy.Start(StealSelect.Show());
		}
		CoroutineProxy.Start(Show());
	}

	/// <summary>
	/// Moving the id into usingId makes Show refuse to reopen until it is reset. Pet 6 starts its
	/// skill without waiting and switches the attack bubble, so the effect flag clears at once; pet
	/// 2 waits for ShowTime with input disabled; every other pet waits for its skill to finish.
	/// </summary>
	private IEnumerator UseSkill()
	{
		usingId = contentShowingId;
		contentShowingId = 0;
		Hide();
		_isPlayingEffect = true;
		petModel = UnityEngine.Object.Instantiate(PetMgr.Instance.GetModel(usingId)).GetComponent<PetModel>();
		switch (usingId)
		{
		case 6:
			CoroutineProxy.Start(petModel.UseSkill());
			AttackSelect.Change2GoldBubble();
			break;
		case 2:
			yield return GameStateUtils.DisableInputUntil(petModel.ShowTime());
			break;
		default:
			yield return petModel.UseSkill();
			break;
		}
		_isPlayingEffect = false;
	}

	private void CloseContent()
	{
		content.SetActive(false);
	}

	private void CloseContentImmediately()
	{
		// Restores child 1 so the next SetContent finds it active.
		content.transform.GetChild(1).gameObject.SetActive(true);
		content.SetActive(false);
	}

	private static void OnCameraMove(object obj)
	{
		CameraStatus cameraStatus = (CameraStatus)obj;
		// Returning to Play ends the mode: the listener is dropped and all static selection state
		// and the spawned model are cleared.
		if (cameraStatus == CameraStatus.Play)
		{
			EventCenter.RemoveListener("CameraStatus", OnCameraMove);
			usingId = 0;
			showingPets = null;
			if ((UnityEngine.Object)petModel != (UnityEngine.Object)null)
			{
				UnityEngine.Object.Destroy(petModel.gameObject);
			}
		}
	}

	private void OnPetFeed(object obj)
	{
		Hashtable hashtable = (Hashtable)obj;
		// The event carries the pet id in a hashtable; feeds of other pets are ignored.
		if ((int)hashtable["id"] == contentShowingId)
		{
			left.text = string.Format(Language.GetText("UI.SkillSelector.Left"), Global.userData.Heart.Value);
			GameStateUtils.DisableInputUntil(PlayFeedEffect());
			GetOptionByID(contentShowingId).GetComponent<UISkillPet>().UpdateMp();
		}
	}

	private IEnumerator PlayFeedEffect()
	{
		PetData pet = PetMgr.Instance.GetData(contentShowingId);
		if ((UnityEngine.Object)effect == (UnityEngine.Object)null)
		{
			// Loading starts only when no effect exists yet; the instance is created after the bar
			// animation and reused on later feeds.
			_requestHitEffect = GameAssets.LoadAsync<GameObject>("Pet/UIChargeHit");
		}
		StartCoroutine(PetChargeEffect.ShowOnUsing(outline.transform));
		outline.SetActive(true);
		float leftTime = 0.5f;
		// Gap between the new mp and the shown value, spread over 0.5 s: each frame adds its share
		// of the gap, e.g. gap 30 with a 0.1 s frame adds 6.
		int coinsLeftToShow = (int)(pet.mp - showingMp);
		while (leftTime > 0f)
		{
			showingMp += (float)coinsLeftToShow * (Time.deltaTime / 0.5f);
			yield return null;
			leftTime -= Time.deltaTime;
		}
		// Snaps to the exact value, removing drift from uneven frame times.
		showingMp = pet.mp;
		outline.SetActive(false);
		if (effect == null)
		{
			yield return _requestHitEffect;
			effect = UnityEngine.Object.Instantiate(_requestHitEffect.asset as GameObject);
		}
		effect.transform.position = contentBtn.transform.position;
		effect.SetActive(true);
		_chargeSpine.gameObject.SetActive(true);
		_chargeSpine.play = true;
		_chargeSpine.transform.position = GetOptionByID(contentShowingId).GetChild(0).position;
		yield return new WaitForSeconds(0.5f);
		effect.SetActive(false);
		yield return new WaitForSeconds(1f);
		CloseContent();
		_chargeSpine.gameObject.SetActive(false);
	}

	public static IEnumerator Show(int[] newPets = null)
	{
		// Exits when the pet feature is locked, a skill is in use, or there are no pets given and
		// none remembered.
		if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen(FucName.pet.ToString()) || isUsingPet || ((newPets == null || newPets.Length <= 0) && (showingPets == null || showingPets.Length <= 0)))
		{
			yield break;
		}
		if (instance == null)
		{
			_request = GameAssets.LoadAsync<GameObject>("Common/PetSkill/UI_SkillSelector");
			yield return _request;
			GameObject original = _request.asset as GameObject;
			GameObject gameObject = UnityEngine.Object.Instantiate(original);
			instance = gameObject.GetComponent<UISkillSelector>();
		}
		// Outside the allowed guide state the instance is created but the panel is not shown.
		if (selectorEnabled && (newPets != null || usingId <= 0))
		{
			yield return instance.ShowPanel(newPets);
		}
	}

	private IEnumerator ShowPanel(int[] newPets)
	{
		if (newPets != null)
		{
			showingPets = newPets;
		}
		// With no pets the popup destroys itself instead of showing an empty list.
		if (showingPets == null || showingPets.Length <= 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			yield break;
		}
		while (btnPool == null)
		{
			yield return null;
		}
		CoroutineProxy.Start(popUp.Show());
		if (showingPets != null)
		{
			// Returns all buttons to the pool before refilling, so repeated calls do not stack
			// duplicates.
			btnPool.Recycle();
			int[] array = showingPets;
			foreach (int num in array)
			{
				GameObject gameObject = btnPool.Retrive();
				gameObject.GetComponent<UISkillPet>().SetPet(num, OnOptionClick);
				gameObject.transform.SetParent(petSocket, worldPositionStays: false);
				// Pet 4 triggers its usage guide.
				if (num == 4)
				{
					GuideMgr.Instance.ActiveGuide(GuideID.Usectopus);
				}
			}
		}
		if (_onTradeSuccShowContent)
		{
			SetContent(Vector3.zero);
		}
		else
		{
			CloseContent();
		}
		GuideMgr.Instance.InvokeEvent(GuideEvent.UISkillSelectorShow);
	}

	public static void Hide()
	{
		if (!((UnityEngine.Object)instance == (UnityEngine.Object)null) && selectorEnabled)
		{
			instance.HidePanel();
		}
	}

	public static void Destroy()
	{
		if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
		{
			UnityEngine.Object.Destroy(instance.gameObject);
		}
	}

	/// <summary>
	/// True outside the novice guide, or at guide step 13.
	/// </summary>
	private static bool selectorEnabled => !Global.userData.IsOnNoviceGuide || Global.userData.Guide == 13;

	private void HidePanel()
	{
		CloseContentImmediately();
		CoroutineProxy.Start(popUp.Hide());
		GuideMgr.Instance.RemoveEvent(GuideEvent.UISkillSelectorShow);
	}

	/// <summary>
	/// A pet whose skill is usable starts it, unless the current attack island is empty, which
	/// shows a tip instead; otherwise a click toggles the detail panel.
	/// </summary>
	public void OnOptionClick(UISkillPet pet)
	{
		contentShowingId = pet.id;
		if (PetMgr.Instance.GetData(pet.id).CanUseSkill)
		{
			if (Global.Camera.Status == CameraStatus.Attack && (UnityEngine.Object)AttackController.Instance != (UnityEngine.Object)null && AttackController.Instance.currentIslandData != null && AttackController.Instance.currentIslandData.IsEmpty)
			{
				TopTip.Show(Language.GetText("AttackTarget.targetEmpty"), 2f);
			}
			else
			{
				CoroutineProxy.Start(UseSkill());
			}
		}
		else if (content.activeInHierarchy)
		{
			CloseContent();
		}
		else
		{
			SetContent(pet.transform.position);
		}
	}

	private void SetContent(Vector3 pos)
	{
		_onTradeSuccShowContent = false;
		Transform transform = content.transform.GetChild(1);
		// Vector3.zero keeps the panel's previous position; the post-purchase reopen passes it.
		if (pos != Vector3.zero)
		{
			transform.position = pos + Vector3.left;
		}
		transform.gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		// Killing running tweens first lets repeated clicks restart the scale-in from zero.
		DOTween.Kill(transform);
		transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
		content.SetActive(true);
		contentText.text = $"{Language.GetText($"Pet.name{contentShowingId}")}:{Language.GetText($"Pet.shortSkill{contentShowingId}")}";
		left.text = string.Format(Language.GetText("UI.SkillSelector.Left"), Global.userData.Heart.Value);
		_unlockTip.text = string.Empty;
		PetData data = PetMgr.Instance.GetData(contentShowingId);
		// Unowned pets hide the use button and show the unlock cost instead of the energy value.
		use.SetActive(data.IsOwn);
		if (!data.IsOwn)
		{
			_unlockTip.text = string.Format(Language.GetText("Pet.Use.unlockTip"), data.levelUpConsume, data.name);
		}
		else
		{
			showingMp = data.mp;
		}
	}

	/// <summary>
	/// Only active buttons count, so pooled buttons that are inactive are skipped; returns null
	/// when there is no popup or no match.
	/// </summary>
	public static Transform GetOptionByID(int id)
	{
		if ((UnityEngine.Object)instance == (UnityEngine.Object)null)
		{
			return null;
		}
		UISkillPet[] componentsInChildren = instance.petSocket.GetComponentsInChildren<UISkillPet>();
		foreach (UISkillPet uISkillPet in componentsInChildren)
		{
			if (uISkillPet.gameObject.activeInHierarchy && uISkillPet.id == id)
			{
				return uISkillPet.transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing when no pet model is spawned.
	/// </summary>
	public static void CancelCurSkill()
	{
		if (!(petModel == null))
		{
			petModel.CancelSkill();
		}
	}
}
