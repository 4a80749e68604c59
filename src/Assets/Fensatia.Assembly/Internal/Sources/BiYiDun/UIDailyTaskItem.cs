/*
 * Shows one daily task row and handles its button. Init fills in the reward preview, the localized
 * title and description, a cur/max progress label and bar, and either an action button or a done
 * marker. While the row is enabled, a coroutine checks the mission manager's multiple-reward flag
 * once a second and shows or hides the multiplier badge when the flag changes. A click either
 * claims the reward through the mission manager, which calls Init again with the same data, or
 * closes the task center window and routes by task id to a screen or feature. Init must run before
 * OnBtnClick, because the click handler reads the stored data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// daily任務item
/// </summary>
public class UIDailyTaskItem : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// 進度條
	/// </summary>
	[SerializeField] private RectTransform schedule;

	/// <summary>
	/// 標題
	/// </summary>
	[SerializeField] private Text title;

	/// <summary>
	/// 描述
	/// </summary>
	[SerializeField] private Text desc;

	/// <summary>
	/// 進度數字
	/// </summary>
	[SerializeField] private Text proportion;

	/// <summary>
	/// 按鈕文字
	/// </summary>
	[SerializeField] private Text btnText;

	/// <summary>
	/// 多倍数字
	/// </summary>
	[SerializeField] private Text _multipleNumText;

	/// <summary>
	/// 獎勵
	/// </summary>
	[SerializeField] private RewardPreviewItem reward;

	/// <summary>
	/// 按鈕文字Language
	/// </summary>
	[SerializeField] private Language btnLanguage;

	/// <summary>
	/// 按鈕
	/// </summary>
	[SerializeField] private GameObject btn;

	/// <summary>
	/// 已完成
	/// </summary>
	[SerializeField] private GameObject done;

	/// <summary>
	/// 显示多倍的 GameObject
	/// </summary>
	[SerializeField] private GameObject _multipleGO;

	/// <summary>
	/// 綠色按鈕
	/// </summary>
	[SerializeField] private Sprite btnGreen;

	/// <summary>
	/// 黃色按鈕
	/// </summary>
	[SerializeField] private Sprite btnYellow;

	#endregion

	/// <summary>
	/// 數據
	/// </summary>
	private DailyTaskData data;

	/// <summary>
	/// 是否正在多倍奖励中
	/// </summary>
	private bool _isInMultipleReward;

	private void OnEnable()
	{
		// The badge is applied right away so it is correct on the first frame, before the polling
		// loop's first check. Unity stops a GameObject's coroutines when it is deactivated, so the
		// loop is started again on every enable.
		SetMultipleInfo();
		StartCoroutine(SetupMultiple());
	}

	IEnumerator SetupMultiple()
	{
		// One WaitForSeconds instance is reused, so the loop does not allocate a new one on each
		// pass.
		WaitForSeconds delay = new WaitForSeconds(1f);
		// This loop never exits by itself. It ends only when the coroutine is stopped, for example
		// when the object is disabled.
		while (true)
		{
			// The row refreshes only when the flag differs from the cached value. A change to
			// multipleNum alone is shown only at the next flag change or the next enable.
			if (_isInMultipleReward != MonoSingleton<MissionMgr>.Instance.multipleInfo.IsInMultipleReward)
			{
				SetMultipleInfo();
			}
			yield return delay;
		}
	}

	void SetMultipleInfo()
	{
		_isInMultipleReward = MonoSingleton<MissionMgr>.Instance.multipleInfo.IsInMultipleReward;
		_multipleGO.SetActive(_isInMultipleReward);
		// For example, a multipleNum of 3 displays as "x3".
		_multipleNumText.text = string.Format("x{0}", MonoSingleton<MissionMgr>.Instance.multipleInfo.multipleNum);
	}

	/// <summary>
	/// 設置每日任務
	/// </summary>
	public void Init(DailyTaskData data)
	{
		this.data = data;
		//獎勵
		var rewardData = data.rewards;
		// The preview takes a list, so the single reward slot is wrapped in a one-item list.
		rewardData.ShowForRewardPreviewItem(new List<RewardPreviewItem> { reward });
		//標題
		title.text = Language.GetText(string.Format("UI.DailyTask.title.{0}", data.id), true);
		//描述
		desc.text = string.Format(Language.GetText(string.Format("UI.DailyTask.desc.{0}", data.id), true), Utils.ShortenMoney(data.max, false));
		// For the gameCenter task under an iOS guest Tencent login, the templated description is
		// replaced by fixed text.
		if (data.id.Equals("gameCenter") && Global.loginType == (int)LoginType.iOSGuestTencent)
		{
			desc.text = Language.GetText("UI.DailyTask.desc.IOSGuestTencent", true);
		}
		//進度
		proportion.text = string.Format("{0}/{1}", Utils.ShortenMoney(data.cur, false), Utils.ShortenMoney(data.max, false));
		if (data.cur > 0)
		{
			// Mathf.Lerp clamps schedule to the range 0 to 1, so the width stays between 13 and
			// 220. For example, a schedule of 0.5 gives 13 + 0.5 × 207 = 116.5. With no progress,
			// the width is 0, so the bar is hidden instead of showing a 13-unit stub.
			schedule.sizeDelta = new Vector2(Mathf.Lerp(13, 220, data.schedule), 13);
		}
		else
		{
			schedule.sizeDelta = new Vector2(0, 13);
		}
		//按鈕
		switch (data.id)
		{
			case "friend_call":
			case "vip":
			case "invite":
				btn.SetActive(data.cur < data.max);
				break;
		}
		// The button shows whenever hasReward is false. Its visibility then decides whether the
		// done marker appears.
		btn.SetActive(!data.hasReward);
		if (!btn.activeSelf)
		{
			done.SetActive(true);
		}
		else
		{
			done.SetActive(false);
			// A finished task gets the yellow claim style and the claim text. An unfinished one
			// gets the green style and the go text.
			btn.GetComponent<Image>().sprite = data.isDone ? btnYellow : btnGreen;
			btnLanguage.SetEffectType(data.isDone ? Language.TextEffectType.OutlineOrange : Language.TextEffectType.OutlineGreen);
			btnText.text = data.isDone ? Language.GetText("UI.DailyTask.claim", true) : Language.GetText("UI.DailyTask.btnGo", true);
		}
	}

	/// <summary>
	/// 按鈕回調
	/// </summary>
	public void OnBtnClick()
	{
		// isDone means the reward can be claimed. The claim coroutine runs on this component, and
		// its callback calls Init with the same data object to redraw the row.
		if (data.isDone)
		{
			//領獎勵
			StartCoroutine(MonoSingleton<MissionMgr>.Instance.GetDailyMissionReward(data, () => Init(data)));
		}
		else
		{
			//跳轉
			Jump();
		}
	}

	/// <summary>
	/// 跳轉
	/// </summary>
	void Jump()
	{
		// The task center is closed before any target opens. The friend_call and friendBack
		// branches then reopen it on the Recall tab.
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter);
		string jump = data.id;
		ActivityData actdata;
		switch (jump)
		{
			case "friend_call":
			case "friendBack":
				CoroutineProxy.Start(UITaskCenter.Show(new TaskCenterOpenParam(UITaskCenter.TabType.Recall)));
				break;
			case "vip":
				VIPMgr.ShowPanel(VIPMgr.Source.none);
				break;
			case "invite"://邀请好友
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.InviteReward, JumpFormType.DailyTask));
				break;
			case "friend_gift":
			case "freeEnergy":
				CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.none, true));
				break;
			case "collectMine":
			case "buyShell":
				SavingPotMgr.Enter();
				break;
			case "drawShare":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.HandBookShare, JumpFormType.DailyTask));
				break;
			case "collectFish":
			case "takePicShare":
			case "buyFisher":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.Map, JumpFormType.DailyTask));
				break;
			case "finishSelfiDun":
			case "helpFriDun":
			case "inviteAllDun":
			case "attackFriDun":
			case "createDun":
			case "dunShare":
			case "assistDun":
			case "attackSelfDun":
				//开始挖宝
				if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("dungeon", false))
				{
					// If the dungeon feature is open, the dungeon is entered with argument 0.
					// Otherwise the unlock window opens with the "dungeon" key.
					CoroutineProxy.Start(MonoSingleton<DungeonMgr>.Instance.EnterDungeon(0));
				}
				else
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "dungeon"));
				}
				break;
			case "act_oltime":
				//在线大礼
				if (!MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("olTime"))
				{
					// If the online gift activity is not shown, the player gets the not-open tip
					// instead of the window.
					MonoSingleton<ActivityCenterMgr>.Instance.ShowActNotOpenTip("olTime");
				}
				else
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIOnline));
				}
				break;
			case "cost_money":
			case "building":
			case "starUp":
			case "useMiniShield":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.BuildIsland, JumpFormType.DailyTask));
				break;
			case "petFeedExp":
			case "useHeart":
				if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", false))
				{
					// Unlike most branches, this one starts the coroutine on this component
					// instead of CoroutineProxy, so it runs only while this item stays active.
					StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "pet"));
				}
				else
				{
					UIPetMgr.Instance.Show();
				}
				break;
			case "steal":
			case "attack":
			case "attackShare":
			case "cosumeEnergy":
			case "decShield":
			case "eleDestroy":
			case "goldfishMoney":
			case "sharkAddMoney":
			case "stealShare":
			case "octpusAddMoney":
			case "zhuanPanPlay":
			case "wantShare":
			case "useBetPlay":
			case "cashKing":
				// Battle-type tasks switch the camera to Play only from Island. In any other
				// camera status the click does nothing visible.
				if (Global.Camera.Status == CameraStatus.Island)
				{
					CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Play));
				}
				break;
			case "boxReward":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.TimeGiftBag, JumpFormType.DailyTask));
				break;
			case "had_pay":
				UIShop.Show();
				break;
			case "rankBeyondFri":
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, true));
				break;
			case "viewFriLand":
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, true));
				ShowToptip();
				break;
			case "bind":
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.SettingsPanel));
				break;
			case "friendComing":
				// Once every invite send reward has been collected, only the tip is shown.
				// Otherwise the platform invite UI opens.
				if (MonoSingleton<InviteMgr>.Instance.HasGetAllSendReward())
				{
					ShowToptip();
				}
				else
				{
					CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI(null);
				}
				break;
			case "addFriend":
				CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.inGame, true));
				break;
			case "worldChat":
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.ChatCenter));
				break;
			case "share":
				// Sharing is done only on the Tencent platform. Other platforms get the task's
				// tip.
				if (Global.platform == Platform.Tencent)
				{
					CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.Common);
				}
				else
				{
					ShowToptip();
				}
				break;
			case "daiyBouns":
				if (!MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("CumuReward"))
				{
					MonoSingleton<ActivityCenterMgr>.Instance.ShowActNotOpenTip("CumuReward");
				}
				else
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDailySign));
				}
				break;
			case "picShare":
			case "sendPic":
			case "usePowPic":
				actdata = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("pic");
				// If the pic activity is missing or closed, nothing happens and no tip is shown.
				if (actdata != null && MonoSingleton<FucUnlockMgr>.Instance.IsActOpen(actdata.id, false))
				{
					CoroutineProxy.Start(UIPuzzle.Enter());
				}
				break;
			case "ranKFriShare":
				CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, true));
				break;
			case "upIslandShare":
				// This is the opposite of the battle branch: the camera moves to Island only from
				// Play.
				if (Global.Camera.Status == CameraStatus.Play)
				{
					CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Island));
				}
				break;
			case "useWanted":
				CoroutineProxy.Start(UIBadman.Show(0));
				break;
			case "sendUmbrella":
			case "useUmbrella":
				if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Protect))
				{
					CoroutineProxy.Start(MonoSingleton<FunPropMgr>.Instance.RequestProtectPropFriendList(true));
				}
				else
				{
					MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Protect);
				}
				break;
			case "usePolice":
				if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Police))
				{
					UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police));
				}
				else
				{
					MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Police);
				}
				break;
			case "useMercy":
				if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Mercy))
				{
					UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy));
				}
				else
				{
					MonoSingleton<FunPropMgr>.Instance.ShowFunPropNotOpenTips(FunPropType.Mercy);
				}
				break;
			case "sendSlingShot":
				EventCenter.Invoke("AngryBirdEnter", null);
				break;
			case "octopusSkill":
				// When pets are unlocked, this shows the tip rather than the pet panel. When they
				// are locked, it shows the unlock window.
				if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", false))
				{
					ShowToptip();
				}
				else
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "pet"));
				}
				break;
			case "gameCenter":
				// Only QQ and WX logins open a benefit window. Any other login type leaves the
				// click without effect.
				if (Global.loginType == (int)LoginType.QQ)
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitQQ));
				}
				else if (Global.loginType == (int)LoginType.WX)
				{
					CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitWC));
				}
				break;
			case "consumeCarnivalEnergy":
			case "addBoom":
			case "gainCoin":
			case "gainCoinNobomb":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.CarnivalWheel, JumpFormType.DailyTask));
				break;
			case "disableBoom":
				CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.Island, JumpFormType.DailyTask));
				break;
			default:
				// An unlisted id falls back to its own localized tip.
				ShowToptip();
				break;
		}
	}

	private void ShowToptip()
	{
		// The tip text is looked up by key, such as "UI.DailyTask.Toptip.share" for the share
		// task.
		TopTip.Show(Language.GetText(string.Format("UI.DailyTask.Toptip.{0}", data.id), true), 2);
	}
}
