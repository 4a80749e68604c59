/*
 * Runs a three-island steal sequence. A StealInitialize event loads and instantiates the UI
 * prefabs. A Steal event moves the camera and loads the three islands in parallel, and an island
 * click posts the choice to the server and plays the result before returning to the wheel. The
 * private status property is the shared state machine (Inactive, Prepare, Ready, Stealing, Stole,
 * Backing, then Inactive again), and each change is broadcast through EventCenter. The busy flag
 * lets only one of the concurrent CreatIsland coroutines create or decompress at a time.
 * Deactivate destroys what Initialize created and resets isInitialized, so Initialize must run
 * again before the next steal.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using System;

public class StealController : MonoBehaviour {

	/// <summary>
	/// Every loop in this class indexes 0 to 2, so this array must hold three islands assigned in
	/// the inspector, and Awake reads their transforms immediately.
	/// </summary>
	[SerializeField]
	public Island[] islands = new Island[3];

	private StealUserPanel stealUserPanel;

	private StealIslandLoading islandLoading;

	private GameObject notCashkingEffect;

	private StealAssets assets;

	private GameAssetRequest request;

	/// <summary>
	/// One slot per island, kept so Deactivate can unload each bundle by name and clear the slot.
	/// </summary>
	private AssetBundleOperation[] assetBundleOperations = new AssetBundleOperation[3];

	private StealMoney[] stealMoneys;

	private StealData[] stealDatas;

	/// <summary>
	/// Home local positions are captured in Awake; IslandBack tweens the unselected islands back to
	/// them.
	/// </summary>
	private Vector3[] islandPositions = new Vector3[3];

	private Vector3[] islandDispersePositions = new Vector3[3];

	/// <summary>
	/// A value of -1 means no island is chosen yet. OnSelect only assigns it while it is negative,
	/// and Deactivate resets it.
	/// </summary>
	private int targetIslandIndex = -1;

	private string targetPlatformUid;

	/// <summary>
	/// Blocks a second RequestSteal from submitting while one request is still in flight.
	/// </summary>
	private bool requesting;

	private float islandDisperseTime = 0.75f;

	/// <summary>
	/// Shared lock among SetBusy and the three CreatIsland coroutines. Check-then-set is race-free
	/// because coroutines all run on the main thread.
	/// </summary>
	private bool busy;

	private bool isInitialized;

	/// <summary>
	/// True only while island 0 is the target; LateUpdate then turns island 0 to follow the
	/// camera's yaw.
	/// </summary>
	private bool stealingFirstIsland;

	private StealStatus mStatus;

	/// <summary>
	/// Steal multiplier taken from StealInitialize, 1 for a normal steal. With money 500 and
	/// multiplier 3, the selected island gets 1000 extra and the confirm text shows 1500.
	/// </summary>
	private int _multiple = 1;

	private GameObject _emojiItemGO;

	public CashKingPanel cashKingPanel { get; private set; }

	/// <summary>
	/// The setter only raises "StealStatus" on a real change, so PlayStealUser re-assigning
	/// Stealing after OnSelect does not notify listeners twice.
	/// </summary>
	private StealStatus status
	{
		get
		{
			return mStatus;
		}
		set
		{
			if (value != mStatus)
			{
				mStatus = value;
				EventCenter.Invoke("StealStatus", mStatus);
			}
		}
	}

	/// <summary>
	/// Reads stealDatas[targetIslandIndex], so it is only valid after RequestSteal has filled the
	/// data. It is true when a share config exists, the target was the cash king, the money is
	/// below the config limit, and the manager allows sharing.
	/// </summary>
	private bool EnableSocialShare
	{
		get
		{
			SocailShareData shareData = MonoSingleton<SocialShareMgr>.Instance.GetShareDicData("stealShare");
			return shareData != null && stealDatas[targetIslandIndex].cashKing && stealDatas[targetIslandIndex].money < shareData.moneyLimit && MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("stealShare");
		}
	}

	private void Awake()
	{
		Global.stealController = this;
		Global.stealIslands = islands;
		stealDatas = new StealData[3];
		for (int i = 0; i < 3; i++)
		{
			islandPositions[i] = islands[i].transform.localPosition;
		}
		// Island 0 moves 6 units left, island 1 moves 4 left and 4 back along z, and island 2
		// moves 6 right.
		islandDispersePositions[0] = islandPositions[0] + new Vector3(-6f, 0f, 0f);
		islandDispersePositions[1] = islandPositions[1] + new Vector3(-4f, 0f, -4f);
		islandDispersePositions[2] = islandPositions[2] + new Vector3(6f, 0f, 0f);
	}

	private void Start()
	{
		for (int i = 0; i < 3; i++)
		{
			// Islands start hidden and are only shown once CreatIsland has built them.
			StartCoroutine(islands[i].Hide(false));
		}
	}

	private void Update()
	{
		for (int i = 0; i < 3; i++)
		{
			// The hide effect stays on for every state except Inactive.
			islands[i].hideEffectActive = status != StealStatus.Inactive;
		}
	}

	private void OnEnable()
	{
		EventCenter.AddListener("StealInitialize", new UnityAction<object>(OnInitialize));
		EventCenter.AddListener("Steal", new UnityAction<object>(OnSteal));
		EventCenter.AddListener("IslandButtonClick", new UnityAction<object>(OnSelect));
		EventCenter.AddListener("StealCopyHead", new UnityAction<object>(OnCopyHead));
	}

	private void OnDisable()
	{
		EventCenter.RemoveListener("StealInitialize", new UnityAction<object>(OnInitialize));
		EventCenter.RemoveListener("Steal", new UnityAction<object>(OnSteal));
		EventCenter.RemoveListener("IslandButtonClick", new UnityAction<object>(OnSelect));
		EventCenter.RemoveListener("StealCopyHead", new UnityAction<object>(OnCopyHead));
	}

	private void LateUpdate()
	{
		if (status != StealStatus.Inactive && stealingFirstIsland)
		{
			// Only yaw is copied, so island 0 stays level while facing the camera direction.
			islands[0].transform.eulerAngles = new Vector3(0f, Global.Camera.transform.eulerAngles.y, 0f);
		}
	}

	private void OnDestroy()
	{
		// Releases panels, effects and bundles even if the object is destroyed mid-steal.
		Deactivate();
	}

	private void OnInitialize(object stealCount)
	{
		// The argument must be a boxed int; any other type makes this cast throw.
		_multiple = (int)stealCount;
		StartCoroutine(Initialize());
		UISkillSelector.CleanUsing();
	}

	private IEnumerator Initialize()
	{
		// A non-null request means loading has already started, so a repeated StealInitialize
		// before Deactivate is ignored.
		if (request != null)
		{
			yield break;
		}
		request = GameAssets.LoadAsync<GameObject>("Steal/Steal");
		yield return request;
		// The loaded prefab only holds references to other prefabs. Each one is instantiated
		// separately and its component is cached.
		GameObject go = UnityEngine.Object.Instantiate<GameObject>(request.asset as GameObject);
		assets = go.GetComponent<StealAssets>();
		go = UnityEngine.Object.Instantiate<GameObject>(assets.cashKingPanel);
		cashKingPanel = go.GetComponent<CashKingPanel>();
		go = UnityEngine.Object.Instantiate<GameObject>(assets.userPanel);
		stealUserPanel = go.GetComponent<StealUserPanel>();
		go = UnityEngine.Object.Instantiate<GameObject>(assets.islandLoading);
		islandLoading = go.GetComponent<StealIslandLoading>();
		for (int i = 0; i < 3; i++)
		{
			// Progress indicators stay hidden until CreatIsland has to show loading for a bundle.
			islandLoading.loadings[i].gameObject.SetActive(false);
		}
		stealMoneys = new StealMoney[3];
		for (int j = 0; j < 3; j++)
		{
			// Each money display is parented with worldPositionStays false, so it keeps its prefab
			// local offset relative to its island.
			go = UnityEngine.Object.Instantiate<GameObject>(assets.stealMoney);
			go.transform.SetParent(islands[j].transform, false);
			stealMoneys[j] = go.GetComponent<StealMoney>();
		}
		isInitialized = true;
	}

	private void OnSteal(object args)
	{
		// A steal is rejected unless no steal is running and the camera is in Play or Steal.
		if (status != StealStatus.Inactive || (Global.Camera.Status != CameraStatus.Play && Global.Camera.Status != CameraStatus.Steal))
		{
			Debug.LogError("Steal at error status. StealStatus:" + status + " CameraStatus:" + Global.Camera.Status);
			return;
		}
		StartCoroutine(Steal(args));
	}

	public void OnUseOctopus()
	{
		// Picks island 0 through the normal selection path, so it does nothing unless status is
		// Ready.
		OnSelect(0);
	}

	private void OnSelect(object args)
	{
		if (status != StealStatus.Ready)
		{
			return;
		}
		// The argument must be a boxed int index.
		int index = (int)args;
		status = StealStatus.Stealing;
		// The first choice sticks. After a failed request returns to Ready, a later click reuses
		// the earlier index instead of the new one.
		if (targetIslandIndex < 0)
		{
			targetIslandIndex = index;
		}
		StealSelect.Hide();
		cashKingPanel.OnSelect();
		StartCoroutine(RequestSteal());
		UISkillSelector.Hide();
	}

	private void OnConfirm()
	{
		// Only acts in Stole, so repeated confirm clicks after Backing starts are ignored.
		if (status != StealStatus.Stole)
		{
			return;
		}
		BackToWheel();
	}

	private void BackToWheel()
	{
		status = StealStatus.Backing;
		StartCoroutine(Back());
	}

	private void OnShare()
	{
		if (status != StealStatus.Stole)
		{
			return;
		}
		// Sharing only happens for a cash-king target. Only the Tencent platform passes the steal
		// data along.
		if (stealDatas[targetIslandIndex].cashKing)
		{
			if (Global.platform == Platform.Tencent)
			{
				CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.StealCK, new ShareCallback(TencentCallBack), stealDatas[targetIslandIndex]);
			}
			else
			{
				CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.StealCK, new ShareCallback(TencentCallBack), null);
			}
		}
	}

	private void TencentCallBack(FriendShareResult result)
	{
		if (result.IsSucc)
		{
			TopTip.Show(Language.GetText("Tencent.share.Succ", true), 2f, null);
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("stealShare", 1);
		}
		// The wheel is reached whether or not the share succeeded.
		OnConfirm();
	}

	private void FBCallBack(FriendShareResult result)
	{
		if (result.IsSucc)
		{
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("stealShare", 1);
		}
		OnConfirm();
	}

	private void OnCopyHead(object args)
	{
		StartCoroutine(cashKingPanel.CopyHead(args as GameObject, _multiple));
	}

	private IEnumerator Steal(object args)
	{
		// Waits one frame, then keeps yielding until the separately started Initialize coroutine
		// sets isInitialized.
		yield return 0;
		if (!isInitialized)
		{
			Debug.LogWarning("Steal initialize is too slow.");
		}
		while (!isInitialized)
		{
			yield return 0;
		}
		IslandData[] islandDatas = args as IslandData[];
		// Anything other than exactly three island datas does nothing, and status stays Inactive.
		if (islandDatas != null && islandDatas.Length == 3)
		{
			status = StealStatus.Prepare;
			// Prepare and CreatIslands run concurrently. CreatIslands only opens selection once
			// Prepare has set Ready.
			StartCoroutine(Prepare());
			StartCoroutine(CreatIslands(islandDatas));
			cashKingPanel.OnSteal();
		}
	}

	private IEnumerator SetBusy(float time)
	{
		busy = true;
		yield return new WaitForSeconds(time);
		busy = false;
	}

	private IEnumerator CreatIslands(IslandData[] islandDatas)
	{
		// Holds busy for 3.8 seconds, so no island creation or decompressing load starts during
		// that window.
		StartCoroutine(SetBusy(3.8f));
		Coroutine[] coIslands = new Coroutine[3];
		for (int j = 0; j < 3; j++)
		{
			coIslands[j] = StartCoroutine(CreatIsland(j, islandDatas[j]));
		}
		for (int i = 0; i < 3; i++)
		{
			// Waits for all three islands in order; each coroutine may finish earlier than its
			// turn.
			yield return coIslands[i];
		}
		while (status != StealStatus.Ready)
		{
			yield return 0;
		}
		StartCoroutine(StealSelect.Show());
		CoroutineProxy.Start(UISkillSelector.Show(PetMgr.Instance.StealShows.ToArray()));
		cashKingPanel.OnStealSelectShow();
	}

	private IEnumerator CreatIsland(int index, IslandData islandData)
	{
		islands[index].data = islandData;
		int islandId = islandData.islandId;
		// Already loaded islands skip straight to creation.
		if (!IslandLoader.IsIslandLoaded(islandId))
		{
			string bundle = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
			bool compressedOnReady = Island.IsNeedDecompress(islandId);
			bool showLoadingProgress = IslandLoader.ShouldShowLoading(islandId);
			// Before a compressed bundle loads, the coroutine waits for busy to clear, and also
			// for Ready unless DecompressBeforeReady. It then takes busy itself, so only one
			// decompressing load runs at a time.
			if (compressedOnReady)
			{
				if (Island.DecompressBeforeReady)
				{
					while (busy)
					{
						yield return 0;
					}
				}
				else
				{
					while (busy || status != StealStatus.Ready)
					{
						yield return 0;
					}
				}
				busy = true;
			}
			assetBundleOperations[index] = AssetBundleManager.Load(bundle);
			// Polls every frame. Progress display and retry only happen once status is Ready. A
			// failed operation waits 3 seconds, unloads and reloads, with no retry limit.
			while (!IslandLoader.IsIslandLoaded(islandId))
			{
				if (status == StealStatus.Ready)
				{
					if (showLoadingProgress)
					{
						islandLoading.loadings[index].gameObject.SetActive(true);
						islandLoading.loadings[index].progress = assetBundleOperations[index].progress;
					}
					if (assetBundleOperations[index].isDone && !string.IsNullOrEmpty(assetBundleOperations[index].error))
					{
						yield return new WaitForSeconds(3f);
						AssetBundleManager.Unload(bundle);
						assetBundleOperations[index] = AssetBundleManager.Load(bundle);
					}
				}
				yield return 0;
			}
			islandLoading.loadings[index].gameObject.SetActive(false);
			// busy is released here only if this coroutine took it above.
			if (compressedOnReady)
			{
				busy = false;
			}
		}
		while (busy)
		{
			yield return 0;
		}
		// Creation is serialized, but busy is released before Show, so the next island can be
		// created while this one animates in.
		busy = true;
		yield return islands[index].CreatIsland();
		busy = false;
		yield return islands[index].Show(true);
	}

	private void IslandDisperse()
	{
		for (int i = 0; i < 3; i++)
		{
			if (i == targetIslandIndex)
			{
				continue;
			}
			// Slides the two unselected islands outward over islandDisperseTime while the target
			// stays put.
			islands[i].transform.DOLocalMove(islandDispersePositions[i], islandDisperseTime, false);
		}
	}

	private void IslandBack()
	{
		for (int i = 0; i < 3; i++)
		{
			if (i == targetIslandIndex)
			{
				continue;
			}
			islands[i].transform.DOLocalMove(islandPositions[i], islandDisperseTime, false);
		}
	}

	private IEnumerator Prepare()
	{
		// Hides the main UI and buy button, then waits for the camera move before allowing
		// selection.
		GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Steal);
		EventCenter.Invoke("UIMainBuyActive", false);
		yield return Global.Camera.Play(CameraStatus.Steal);
		status = StealStatus.Ready;
	}

	private IEnumerator RequestSteal()
	{
		if (requesting)
		{
			yield break;
		}
		requesting = true;
		WWWForm data = new WWWForm();
		data.AddField("id", targetIslandIndex);
		// Pet 4 also sends its level alongside the pid field.
		if (UISkillSelector.IsUsingPet(1))
		{
			data.AddField("pid", 1);
		}
		if (UISkillSelector.IsUsingPet(4))
		{
			data.AddField("pid", 4);
			data.AddField("petLv", PetMgr.Instance.GetData(4).level);
		}
		HTTPOperation operation = HTTP.Submit("userweapon/steal/", data, true);
		yield return operation;
		JsonData json = operation.GetJsonData();
		requesting = false;
		// With ret 0, all three stealDatas are filled from the stealInfo array. The cash king and
		// money are then updated, and RecordTask starts the playback. A non-zero ret goes through
		// FatalError back to the wheel.
		if (json != null && json.Keys.Contains("ret"))
		{
			int ret = JsonUtils.GetRequestRet(json);
			if (ret == 0)
			{
				json = json["data"];
				for (int i = 0; i < 3; i++)
				{
					stealDatas[i] = new StealData();
					stealDatas[i].Parse(json["stealInfo"][i]);
				}
				targetPlatformUid = JsonUtils.GetString(json, "siteuid", string.Empty);
				ChangeCashKing(json);
				// The displayed value is resumed later in the playback coroutines, after the
				// camera reaches the selected island.
				Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", 0L);
				RecordTask(json);
			}
			else
			{
				FatalError("Error Callback on Steal. ret:" + ret);
			}
			yield break;
		}
		// With no usable response, the coroutine waits until the cash king panel hides, then
		// restores the selection UI and status Ready so the player can click again.
		NetUtils.BadNetwork();
		while (cashKingPanel.gameObject.activeSelf)
		{
			yield return 0;
		}
		cashKingPanel.Show(0f, 1);
		cashKingPanel.OnStealSelectShow();
		status = StealStatus.Ready;
		StartCoroutine(StealSelect.Show());
		CoroutineProxy.Start(UISkillSelector.Show(null));
	}

	private void ChangeCashKing(JsonData json)
	{
		// The next target is applied only if the player became king or the server flags a change
		// (isChanged == 1).
		if (!JsonUtils.GetBool(json, "king", false) && JsonUtils.GetInt(json, "isChanged", 0) != 1)
		{
			return;
		}
		JsonData nextTarget = JsonUtils.GetJson(json, "nextTarget");
		if (nextTarget != null)
		{
			BasicInfo info = default(BasicInfo);
			info.name = JsonUtils.GetString(nextTarget, "name", string.Empty);
			info.cur_pic = JsonUtils.GetInt(nextTarget, "cur_pic", 0);
			info.fbpic = JsonUtils.GetString(nextTarget, "fbpic", string.Empty);
			info.money = JsonUtils.GetLong(nextTarget, "money", 0L);
			info.union_flag = JsonUtils.GetInt(nextTarget, "icon", 0);
			info.union_name = JsonUtils.GetString(nextTarget, "familyName", string.Empty);
			Global.wheelData.cashKing = info;
			EventCenter.Invoke("CashKingChange", false);
		}
	}

	private void RecordTask(JsonData json)
	{
		if (UISkillSelector.IsUsingPet(4))
		{
			PetMgr.Instance.GetData(PetID.octopus).UseSkill(JsonUtils.GetJson(json, "pet"));
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("octopusSkill", 1);
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("octpusAddMoney", (int)stealDatas[targetIslandIndex].money);
		}
		if (UISkillSelector.IsUsingPet(1))
		{
			// The goldfish playback replaces the normal one. Both start before the mission
			// counters below are recorded.
			StartCoroutine(PlayStealWithGoldFish(json));
			PetMgr.Instance.GetData(1).UseSkill(JsonUtils.GetJson(json, "pet"));
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("goldfishSkill", 1);
		}
		else
		{
			StartCoroutine(PlaySteal(json));
		}
		MonoSingleton<MissionMgr>.Instance.RecordDailyMission("steal", (int)stealDatas[targetIslandIndex].money);
		if (JsonUtils.GetBool(json, "king", false))
		{
			MonoSingleton<MissionMgr>.Instance.RecordMainMission("cashKing", 1L, string.Empty);
			MonoSingleton<MissionMgr>.Instance.RecordDailyMission("cashKing", 1);
		}
	}

	private IEnumerator PlaySteal(JsonData json)
	{
		// The octopus plays its selected animation only when the steal made the player king.
		if (UISkillSelector.petModel != null && UISkillSelector.IsUsingPet(4) && JsonUtils.GetBool(json, "king", false))
		{
			Octopus octopus = UISkillSelector.petModel as Octopus;
			StartCoroutine(octopus.OnSelected());
		}
		yield return PlayStealUser();
		// Set before the camera move, so LateUpdate starts turning island 0 during the move.
		stealingFirstIsland = (targetIslandIndex == 0);
		yield return Global.Camera.Play(CameraStatus.StealSelected);
		StealData data = stealDatas[targetIslandIndex];
		if (data.cashKing)
		{
			yield return new WaitForSeconds(0.25f);
		}
		Global.userData.Money.ResumeValue();
		// The money animation and the following wait take 1 second normally and 2 seconds with a
		// multiplier.
		StartCoroutine(stealMoneys[targetIslandIndex].Play(stealDatas[targetIslandIndex].cashKing, (_multiple <= 1) ? 1f : 2f));
		status = StealStatus.Stole;
		bool policeCard = (JsonUtils.GetInt(json, "police", 0) == 1);
		if (policeCard)
		{
			yield return PlayPoliceCardAni();
		}
		yield return new WaitForSeconds((_multiple <= 1) ? 1f : 2f);
		ShowConfirmPanel(FormatParms(json), policeCard);
		if (UISkillSelector.petModel != null && UISkillSelector.IsUsingPet(4))
		{
			// The octopus model is removed immediately, or after 3.4 seconds when the player
			// became king.
			UnityEngine.Object.Destroy(UISkillSelector.petModel.gameObject, (!JsonUtils.GetBool(json, "king", false)) ? 0f : 3.4f);
		}
	}

	private ConfirmParms FormatParms(JsonData json)
	{
		ConfirmParms parms = new ConfirmParms();
		parms.SetInfoForSteal(json);
		// With social share enabled, confirm opens the share UI and the share button is hidden.
		// Otherwise confirm returns to the wheel and the share button calls OnShare.
		if (EnableSocialShare)
		{
			parms.OnConfirm = new UnityAction(ShowSocialShare);
			parms.showShare = false;
		}
		else
		{
			parms.OnConfirm = new UnityAction(OnConfirm);
			parms.OnShare = new UnityAction(OnShare);
		}
		return parms;
	}

	private void ShowSocialShare()
	{
		MonoSingleton<SocialShareMgr>.Instance.Show("stealShare", new Action<bool>(this.ShareCallback), true);
	}

	private void ShareCallback(bool suc)
	{
		// The share result is ignored; the flow always returns to the wheel.
		BackToWheel();
	}

	private IEnumerator PlayStealWithGoldFish(JsonData json)
	{
		// The goldfish is looked up under the camera, where the goldfish pet model is attached.
		GoldFish goldfish = Global.Camera.GetComponentInChildren<GoldFish>();
		yield return PlayStealUser();
		goldfish.PlaySwimMotion();
		stealingFirstIsland = (targetIslandIndex == 0);
		yield return Global.Camera.Play(CameraStatus.StealSelected);
		goldfish.PlayIdleMotion();
		Global.userData.Money.ResumeValue();
		ConfirmParms parms = FormatParms(json);
		// The goldfish mission counts the bonus plus the base money. For example, an extra of 200
		// on 500 records 700.
		MonoSingleton<MissionMgr>.Instance.RecordDailyMission("goldfishMoney", parms.extraMoney + (int)stealDatas[targetIslandIndex].money);
		stealMoneys[targetIslandIndex].SetExtraMoney(parms.extraMoney);
		// Unlike PlaySteal, this coroutine waits for the money animation and the coin drip before
		// reaching Stole.
		yield return stealMoneys[targetIslandIndex].Play(stealDatas[targetIslandIndex].cashKing, 2f);
		yield return goldfish.DripCoins();
		status = StealStatus.Stole;
		bool policeCard = (JsonUtils.GetInt(json, "police", 0) == 1);
		if (policeCard)
		{
			yield return PlayPoliceCardAni();
		}
		yield return new WaitForSeconds(1f);
		ShowConfirmPanel(parms, policeCard);
	}

	private IEnumerator PlayStealUser()
	{
		// The target effects run in parallel and fire about 3.6 seconds from now, while the other
		// users are shown below.
		StartCoroutine(PlayTargetEffects(3.6f));
		yield return new WaitForSeconds(0.5f);
		status = StealStatus.Stealing;
		stealUserPanel.gameObject.SetActive(true);
		for (int i = 0; i < 3; i++)
		{
			if (i != targetIslandIndex)
			{
				stealUserPanel.users[i].data = stealDatas[i];
			}
			else
			{
				stealUserPanel.selectedUser.data = stealDatas[i];
				// The extra is money times (multiplier - 1). For example, 500 at multiplier 2
				// gives 500 extra, and 0 with no multiplier.
				stealMoneys[targetIslandIndex].SetExtraMoney(stealDatas[i].money * (_multiple - 1));
			}
			stealMoneys[i].SetMoney(stealDatas[i].money);
		}
		// The other two users are revealed 0.2 seconds apart, their money plays, they hide, and
		// the islands disperse.
		for (int j = 0; j < 3; j++)
		{
			if (j != targetIslandIndex)
			{
				stealUserPanel.users[j].Show();
				AudioPlayer.Play("AvatarShow.mp3");
				yield return new WaitForSeconds(0.2f);
			}
		}
		yield return new WaitForSeconds(1f);
		for (int k = 0; k < 3; k++)
		{
			if (k != targetIslandIndex)
			{
				StartCoroutine(stealMoneys[k].Play(false, 2f));
				yield return new WaitForSeconds(0.2f);
			}
		}
		yield return new WaitForSeconds(1f);
		for (int m = 0; m < 3; m++)
		{
			if (m != targetIslandIndex)
			{
				stealUserPanel.users[m].Hide();
			}
		}
		IslandDisperse();
		Global.Camera.SetStealIndex(targetIslandIndex);
		GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Steal);
	}

	private IEnumerator PlayPoliceCardAni()
	{
		yield return new WaitForSeconds(3f);
		yield return FunPropSpine.Play(FunPropType.Police.ToString(), true);
	}

	private string GetPoliceCardContent(JsonData json)
	{
		return string.Empty;
	}

	private IEnumerator PlayTargetEffects(float delay)
	{
		// The start time is recorded so setup time is subtracted from the delay. If
		// CashKingEffect.Initialize takes 1 second with a delay of 3.6, the wait becomes about 2.6
		// seconds.
		float timeAfterStart = Time.time + Time.deltaTime;
		StealData data = stealDatas[targetIslandIndex];
		if (data.cashKing)
		{
			yield return CashKingEffect.Initialize();
			CashKingEffect.instance.attacher.SetHead(data.head, data.platformHeadUrl);
			CashKingEffect.instance.gameObject.SetActive(false);
			yield return new WaitForSeconds(delay - (Time.time + Time.deltaTime - timeAfterStart));
			AudioPlayer.Play("StealTrumpetsPositive.mp3");
			CashKingEffect.instance.gameObject.SetActive(true);
			CashKingEffect.instance.Play((_multiple <= 1) ? 0.3f : 1.4f);
			if (_multiple > 1)
			{
				yield return Yielders.GetWaitForSeconds(1.3f);
				StartCoroutine(BetStealPrizeEff.Show(_multiple));
			}
			yield break;
		}
		notCashkingEffect = UnityEngine.Object.Instantiate<GameObject>(assets.notCashKingEffect);
		notCashkingEffect.gameObject.SetActive(false);
		yield return new WaitForSeconds(delay - (Time.time + Time.deltaTime - timeAfterStart));
		stealUserPanel.selectedUser.Show();
		if (_multiple > 1)
		{
			yield return Yielders.GetWaitForSeconds(1.2f);
			StartCoroutine(BetStealPrizeEff.Show(_multiple));
			// With a multiplier, the effect is raised 1.5 units and shown early with the prize
			// effect.
			notCashkingEffect.transform.position += Vector3.up * 1.5f;
			notCashkingEffect.gameObject.SetActive(true);
		}
		AudioPlayer.Play("StealTrumpetsBroken.mp3");
		yield return new WaitForSeconds(0.5f);
		notCashkingEffect.gameObject.SetActive(true);
		// The emoji is kept in _emojiItemGO so Back can destroy it.
		_emojiItemGO = EmojiHelper.LoadItem(stealUserPanel.selectedUser.transform, Vector3.zero, EmojiStatus.Steal);
	}

	private void ShowConfirmPanel(ConfirmParms parms, bool hasPoliceCard = false)
	{
		string content;
		if (hasPoliceCard)
		{
			content = Language.GetText("Island.stealFail.police", true);
			parms.content = content;
		}
		else
		{
			content = Language.GetText(!stealDatas[targetIslandIndex].cashKing ? "Island.stealFail" : "Island.stealSucc", true);
			if (stealDatas[targetIslandIndex].cashKing)
			{
				parms.shareType = TencentShareType.StealCK;
			}
			else
			{
				parms.showShare = false;
			}
			// {MONEY} is replaced with the base money times the multiplier. For example, 500 at
			// multiplier 2 becomes FormatNum(1000) in "[$...]".
			content = content.Replace("{MONEY}", string.Format("[${0}]", Utils.FormatNum(stealDatas[targetIslandIndex].money * _multiple)));
			if (parms.extraMoney > 0)
			{
				content += string.Format("+[${0}]", Utils.FormatNum(parms.extraMoney));
			}
			parms.content = content;
			// The quiet notice is only sent for a real platform uid (non-empty and not "0") and
			// never during the novice guide.
			if (!string.IsNullOrEmpty(targetPlatformUid) && !targetPlatformUid.Equals("0") && !Global.userData.IsOnNoviceGuide)
			{
				CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("Steal", QuietResultStatus.Send);
				CSharpSingleton<QuietMgr>.Instance.SendQuiet("Steal", targetPlatformUid, (ShareCallback)null, null);
			}
		}
		StartCoroutine(ConfirmPanel.Show(parms));
	}

	private IEnumerator Back()
	{
		// Teardown runs in order: emoji, pet model, effects, UI, a 0.3 second pause, islands back,
		// camera to Steal then Play, and finally Inactive and Deactivate.
		yield return EmojiHelper.DestroyItem(_emojiItemGO);
		PetModel petModel = Global.Camera.GetComponentInChildren<PetModel>();
		if (petModel != null)
		{
			UnityEngine.Object.Destroy(petModel.gameObject);
		}
		if (CashKingEffect.instance != null && stealDatas[targetIslandIndex].cashKing)
		{
			CashKingEffect.instance.Hide();
		}
		StealSelect.Hide();
		UISkillSelector.Hide();
		stealUserPanel.selectedUser.Hide();
		yield return new WaitForSeconds(0.3f);
		IslandBack();
		yield return Global.Camera.Play(CameraStatus.Steal);
		stealingFirstIsland = false;
		GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Steal);
		yield return Global.Camera.Play(CameraStatus.Play);
		EventCenter.Invoke("UIMainBuyActive", true);
		status = StealStatus.Inactive;
		Deactivate();
	}

	private void Deactivate()
	{
		StealSelect.Destroy();
		UISkillSelector.Destroy();
		if (stealUserPanel != null)
		{
			UnityEngine.Object.Destroy(stealUserPanel.gameObject);
		}
		if (cashKingPanel != null)
		{
			UnityEngine.Object.Destroy(cashKingPanel.gameObject);
		}
		if (islandLoading != null)
		{
			UnityEngine.Object.Destroy(islandLoading.gameObject);
		}
		if (notCashkingEffect != null)
		{
			UnityEngine.Object.Destroy(notCashkingEffect);
		}
		if (assets != null)
		{
			UnityEngine.Object.Destroy(assets.gameObject);
		}
		if (CashKingEffect.instance != null)
		{
			UnityEngine.Object.Destroy(CashKingEffect.instance.gameObject);
		}
		isInitialized = false;
		targetIslandIndex = -1;
		targetPlatformUid = string.Empty;
		requesting = false;
		for (int i = 0; i < 3; i++)
		{
			// The Hide coroutine is only started while this GameObject is active, because Unity
			// cannot start coroutines on an inactive object, as can happen during OnDestroy.
			if (gameObject.activeSelf)
			{
				StartCoroutine(islands[i].Hide(false));
			}
			islands[i].data = null;
			stealDatas[i] = null;
			if (stealMoneys != null && stealMoneys[i] != null)
			{
				UnityEngine.Object.Destroy(stealMoneys[i].gameObject);
			}
			if (assetBundleOperations[i] != null)
			{
				// Unloads every island bundle this steal loaded, so the next steal reloads through
				// CreatIsland.
				AssetBundleManager.Unload(assetBundleOperations[i].assetBundleName);
				assetBundleOperations[i] = null;
			}
		}
		if (request != null)
		{
			request.Unload();
		}
		request = null;
	}

	private void FatalError(string message = "")
	{
		Debug.LogError(message);
		// Back is only started if teardown is not already running, which avoids a second
		// concurrent teardown.
		if (status != StealStatus.Backing && status != StealStatus.Inactive)
		{
			StartCoroutine(Back());
		}
	}
}
