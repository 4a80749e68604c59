/*
 * Fills the player profile window with identity, stars, ranks, union status, pet icons and login
 * privilege entries. Opening shows local data with zero ranks at once. GetProfileData then posts a
 * request; on success its callback stores the reply in static jsonData and raises static
 * refreshData. The next Update clears the flag and runs DataHandler, which rebuilds the view from
 * that reply.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class UIProfile : UIWin {
	public Image[] pets;
	private GameObject itemPrefab;
	public GameObject _BottomContainer;
	public HeadImage HeadImage;
	private HeadImage HeadItem;
	/// <summary>
	/// Read by UIProfilePetItem to pick its tip; SetPet sets it to false once any shown slot's pet
	/// is in petList.
	/// </summary>
	public static bool isAllHide = true;
	private static JsonData jsonData;
	[SerializeField]
	private NickAndIconsUtil vipName;
	[SerializeField]
	private GameObject wcEnter;
	[SerializeField]
	private GameObject qqEnter;
	[SerializeField]
	private GameObject iOSGuestTencentEnter;
	public Text UidLabel;
	public Text WorldRankLabel = null;
	public Text LocalRankLabel = null;
	public Text FriendRankLabel = null;
	public Text StarLabel = null;
	public Text UnionNameLabel = null;
	public Text UnionMemberLabel = null;
	public Text PowerRankLabel = null;
	public Text ContriRankLabel = null;
	public Text MineShellProduct = null;
	public Text UserName = null;
	public Button JoinUnionButton = null;
	public GameObject NonUnion = null;
	public GameObject JoinedUnion = null;
	public GameObject UnLockUnion = null;
	public GameObject NoOpenUnion = null;
	public Text OpenUnionTimeText = null;
	public Image FlagImage = null;
	/// <summary>
	/// Sets one-time state: union panels, all three privilege entries off until SetEnterIcon, the
	/// real-name entry only on Tencent, and pet slots drawn while petList is still empty.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();

		JoinUnionButton.onClick.AddListener(OnJoinUnion);

        ShowUnion();

        wcEnter.SetActive(false);
        qqEnter.SetActive(false);
        iOSGuestTencentEnter.SetActive(false);
        realNameAuthGo.SetActive(Global.platform == Platform.Tencent);

		SetPet();
	}

	public GameObject wheelSkinNoticeGO;
	public GameObject realNameAuthGo;
	/// <summary>
	/// Added here and removed in OnWinDisable, so only an enabled window reacts to UpdateNoticeNum.
	/// </summary>
	protected override void OnWinEnable()
	{
		base.OnWinEnable();

		EventCenter.AddListener("UpdateNoticeNum", RefreshNotice);
	}
	protected override void OnWinDisable()
	{
		base.OnWinDisable();
		EventCenter.RemoveListener("UpdateNoticeNum", RefreshNotice);
	}

	private void RefreshNotice(object args = null)
	{
		wheelSkinNoticeGO.SetActive(MonoSingleton<WheelSkinMgr>.Instance.HasNewSkin());
	}

	/// <summary>
	/// Does nothing while the union feature is closed; otherwise enters the union with argument 0
	/// and closes this window.
	/// </summary>
	private void OnJoinUnion()
	{
		if (!UnionDefine.IsUnionOpen)
		{
			return;
		}

		CoroutineProxy.Start(UnionManager.Instance.EnterUnion(0));
		hide();
	}

	/// <summary>
	/// Set by the network callback and consumed in Update, so the rebuild runs on a later frame,
	/// not inside the callback.
	/// </summary>
	static bool refreshData;
	void Update()
	{
		if (refreshData)
		{
			refreshData = false;
            DataHandler();
		}
	}

	void ShowProfile()
	{
		SetNick();

		UidLabel.text = string.Format("(UID：{0})", Global.userData.uid);
		StarLabel.text = Global.userData.stars.ToString();
		WorldRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.world"), 0);
		LocalRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.local"), 0);
		FriendRankLabel.text = string.Format("{0}{1}", Language.GetText("UI.info.friend"), 0);

		HeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
	}

	void SetNick()
	{
		NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(Global.userData.nick, 6);
		nickInfo.SetVipStatus(Global.userData.Vip.Status, true, true);
		nickInfo.SetPrivilege(Global.userData.qqPrivilege, true);
		// Only a WX login with privilegeEnter above 0 gets the enter-privilege icon in the nick;
		// SetEnterIcon shows the WX button in the opposite case.
		if(Global.loginType == (int)LoginType.WX && Global.userData.privilegeEnter > 0)
		{
			nickInfo.SetEnterPrivilege(PrivilegeEnter.wc, false);
		}
        nickInfo.onVipIconClick = hide;
		vipName.Init(nickInfo);
	}

	/// <summary>
	/// For consistent values exactly one panel is active: NoOpenUnion when closed, else UnLockUnion
	/// when locked, else JoinedUnion or NonUnion by membership.
	/// </summary>
	void ShowUnion()
	{
		UnLockUnion.SetActive(!UnionManager.Instance.IsUnLock() && UnionDefine.IsUnionOpen);
		JoinedUnion.SetActive(UnionManager.Instance.IsJoinUnion && UnionManager.Instance.IsUnLock() && UnionDefine.IsUnionOpen);
		NonUnion.SetActive(!UnionManager.Instance.IsJoinUnion && UnionManager.Instance.IsUnLock() && UnionDefine.IsUnionOpen);
		NoOpenUnion.SetActive(!UnionDefine.IsUnionOpen);
		if (!UnionDefine.IsUnionOpen)
		{
			OpenUnionTimeText.text = UnionManager.Instance.UUtils.GetStartTimeDay().ToString();
		}

		if (!UnionManager.Instance.IsJoinUnion)
			return;

		UnionInfoData data = UnionData.Instance.MyData;
		UnionNameLabel.text = string.Format(Language.GetText("UI.Profile.UnionName"), data.Name);
		UnionMemberLabel.text = string.Format(Language.GetText("UI.Profile.UnionPosition"), UnionData.Instance.SelfData.PositionName());
		FlagImage.sprite = Global.GetUnionFlag(UnionData.Instance.MyData.Flag);

		PowerRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionPowerRank"), 0);
        ContriRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionContriRank"), 0);
	}

	/// <summary>
	/// Local data is shown before the request so the window is not empty meanwhile; the badge is
	/// refreshed here because the listener only catches later changes.
	/// </summary>
	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);

		ShowProfile();

		GetProfileData();

		RefreshNotice();
	}

	/// <summary>
	/// On a nonzero ret jsonData is still replaced but refreshData stays unset, so the placeholders
	/// from ShowProfile remain.
	/// </summary>
	public static void GetProfileData()
	{
		WWWForm form = new WWWForm();
		form.AddField("familyId", UnionData.Instance.UnionId);
		Coroutine p = HTTP.Submit("profile/get", form, (json, protoData) => {
			UIProfile.jsonData = json;
			int ret = JsonUtils.GetRequestRet(jsonData);
            if (ret == 0)
            {
                refreshData = true;
            }
        });
		GameStateUtils.ActiveLoadingUntil(p);

	}

	public void hide()
	{
		Close();
	}

	void DataHandler()
	{
		base.gameObject.SetActive(true);
		SetNick();
		ViewUpdate();
		HeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
		SetEnterIcon();
	}

	void ViewUpdate()
	{
		UserName.text = Utils.ShortenNick(Global.userData.nick, 6);
		UidLabel.text = string.Format("(UID：{0})", Global.userData.uid);
		StarLabel.text = Global.userData.stars.ToString();

		// The suffix from the first '/' of the localized text is appended to mine output: "x/500"
		// gives "/500", so output 12 shows "12/500". The text must contain '/', since IndexOf
		// returning -1 makes Substring throw.
		string tmpStr = Language.GetText("Map.DailyMoneyForm");
		string _MaxNum = tmpStr.Substring(tmpStr.IndexOf('/'));
		// Every reply replaces jsonData, so ret is checked again; on failure ranks fall back to
		// the GetRank(-1) text and mine output shows 0.
		if (JsonUtils.GetRequestRet(jsonData) == 0)
		{
			JsonData rank = JsonUtils.GetJson(jsonData, "rank");
			JsonData mineshell = JsonUtils.GetJson(jsonData, "mineshell");
			JsonData[] pets = JsonUtils.GetArray(jsonData, "pet");

			int worldRank = JsonUtils.GetInt(rank, "world", 0);
			int localRank = JsonUtils.GetInt(rank, "local", 0);
			int friendRank = JsonUtils.GetInt(rank, "friend", 0);

			WorldRankLabel.text = Language.GetText("UI.info.world") + GetRank(worldRank);
			LocalRankLabel.text = Language.GetText("UI.info.local") + GetRank(localRank);
			FriendRankLabel.text = Language.GetText("UI.info.friend") + GetRank(friendRank);
			MineShellProduct.text = Language.GetText("UI.info.minerProductLabel") +
				string.Format("{0}{1}", JsonUtils.GetInt(mineshell, "product", 0), _MaxNum);
			ContriRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionContriRank"),GetRank(JsonUtils.GetInt(jsonData, "ctbRank")));
			PowerRankLabel.text = string.Format(Language.GetText("UI.Profile.UnionPowerRank"),GetRank(JsonUtils.GetInt(jsonData, "starRank")));
			ShowPets(pets);
		}
		else
		{
			WorldRankLabel.text = Language.GetText("UI.info.world") + GetRank(-1);
			LocalRankLabel.text = Language.GetText("UI.info.local") + GetRank(-1);
			FriendRankLabel.text = Language.GetText("UI.info.friend") + GetRank(-1);
			MineShellProduct.text = "0";
		}
	}

	/// <summary>
	/// Leaves all three entries off when share entries are hidden; otherwise at most one is turned
	/// on, by login type.
	/// </summary>
	void SetEnterIcon()
	{
        if (Global.IsHideShareEntry)
        {
            return;
        }

		switch (Global.loginType)
        {
        case (int)LoginType.iOSGuestTencent:
            iOSGuestTencentEnter.SetActive(true);
            break;
        case (int)LoginType.WX:
            wcEnter.SetActive(Global.userData.privilegeEnter <= 0);
            break;
        case (int)LoginType.QQ:
            // Shown for privilegeEnter 0 or above; the grey-status call receives true only when it
            // equals 1.
            qqEnter.SetActive(Global.userData.privilegeEnter >= 0);
            Utils.SetImageGreyStatus(qqEnter, Global.userData.privilegeEnter == 1);
            break;
        default:
            break;
        }
	}

	public void OnQQEnterClick()
	{
		CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIBenefitQQ, null));
	}

	public void OnWCEnterClick()
	{
		CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIBenefitWC, null));
	}

	/// <summary>
	/// Adds each reply pet id to petList without duplicates and redraws; ids from earlier replies
	/// stay, and a missing petId reads as 0.
	/// </summary>
	private void ShowPets(JsonData[] petData)
	{
		foreach(var pet in petData)
		{
			int petId = JsonUtils.GetInt(pet, "petId", 0);
			if(!petList.Contains(petId))
			{
				petList.Add(petId);
			}
		}
		SetPet();
	}

	List<int> petList = new List<int>();

	/// <summary>
	/// Slot i shows PetMgr's i-th id; extra slots are hidden, so 5 ids and 8 images leave slots 5
	/// to 7 off. isShow records whether petList holds the id and drives the grey-status call.
	/// </summary>
	private void SetPet()
	{
		List<int> allPets = PetMgr.Instance.GetAllIDs();
		int count = allPets.Count;
		for(int i = 0; i < pets.Length; i++)
		{
			if(i >= count)
			{
				pets[i].gameObject.SetActive(false);
				continue;
			}

			int petId = allPets[i];
			pets[i].gameObject.SetActive(true);
			pets[i].sprite = Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)(petId));
			var all = pets[i].GetComponent<UIProfilePetItem>();
			all.isShow = petList.Contains(petId);
			Utils.SetImageGreyStatus(pets[i], all.isShow);
			if(all.isShow)
			{
				isAllHide = false;
			}
		}
	}

	/// <summary>
	/// -1 and ranks above 1000 both show the TopGlobal1 text, so 1000 prints "1000" but 1001 does
	/// not.
	/// </summary>
	private string GetRank(int rank)
	{
		string result = string.Empty;
		if(rank == -1)
		{
			result = Language.GetText("Leaderboard.TopGlobal1");
		}
		else if(rank > 1000)
		{
			result = Language.GetText("Leaderboard.TopGlobal1");
		}
		else
		{
			result = rank.ToString();
		}
		return result;
	}

	public void ConnectFB()
	{
		EventCenter.Invoke("BindAccount", 1);
	}

	public void InviteFriends()
	{
		StartCoroutine(_InviteFriends());
	}

	/// <summary>
	/// Closes the window first, then opens the invite UI half a second later.
	/// </summary>
	IEnumerator _InviteFriends()
	{
		hide();
		yield return new WaitForSeconds(0.5f);
		PlatformSocialMgr.Instance.OpenInviteUI();
	}

	/// <summary>
	/// 点击换肤入口
	/// </summary>
	public void SwitchSkin()
	{
		StartCoroutine(MonoSingleton<WheelSkinMgr>.Instance.OpenChangeSkinWin());
	}
}
