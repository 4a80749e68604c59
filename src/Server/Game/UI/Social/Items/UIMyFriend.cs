/*
 * Displays one friend as a row in a friends list and handles that friend's spin exchange. Init
 * stores the friend's uid and the parent spins panel, then fills in the row. Every read goes back
 * to FriendSendEnergyMgr through _data and Friend, so the row always shows the manager's current
 * state. UpdateComponents picks the spin icon and the action buttons. OnBtnClaimClick sends one
 * claim or send request and keeps a loading overlay up until that request's callback returns. A
 * successful callback redraws the row.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriend : MonoBehaviour
{
	[SerializeField]
	private RectTransform _rectNick;
	[SerializeField]
	private Text _lv;
	[SerializeField]
	private HeadImage _head;
	[SerializeField]
	private FriendSrcIcon _src;
	[SerializeField]
	private HeadClickUtils _headClick;
	[SerializeField]
	private GameObject _online;

	[SerializeField]
	private Button _btnExchange;
	[SerializeField]
	private Button _btnDungeon;
	[SerializeField]
	private Button _btnSlingshot;

	[SerializeField]
	Image _imgSpin;
	[SerializeField]
	Sprite _spriteCanClaim;
	[SerializeField]
	Sprite _spriteCanSend;
	[SerializeField]
	Sprite _spriteReceived;
	[SerializeField]
	Sprite _spriteDone;

	/// <summary>
	/// Static, so every row shares it: a claim animation started from any row first stops the one
	/// already running.
	/// </summary>
	private static Coroutine s_addSpinCoroutine;

	private int _uid;
	/// <summary>
	/// Set when a claim or send request starts and cleared in its callback; the loading overlay
	/// waits on it.
	/// </summary>
	private bool _isRequesting;
	private UIMyFriendsSpins _uiSpins;

	/// <summary>
	/// Looked up on every access rather than cached; null once the manager no longer holds this
	/// uid.
	/// </summary>
	private FriendSendEnergyData _data { get { return FriendSendEnergyMgr.Instance.GetFriendByUid(_uid); } }
	/// <summary>
	/// Falls back to a new FriendData when the entry is missing, so reads of Friend fields never
	/// hit a null reference.
	/// </summary>
	private FriendData Friend { get { return _data != null ? _data.FriendData : new FriendData(); } }

	private void Awake()
	{
		// Listeners are added here and not in Init, so calling Init again does not stack handlers.
		_btnExchange.onClick.AddListener(OnBtnExchangeClick);
		_btnDungeon.onClick.AddListener(OnBtnDungeonClick);
		_btnSlingshot.onClick.AddListener(OnBtnSlingshotClick);
	}

	/// <summary>
	/// Must run before UpdateComponents or any click, because _uid selects the entry that every
	/// other member reads.
	/// </summary>
	public void Init(int uid, UIMyFriendsSpins uiSpins)
	{
		_uiSpins = uiSpins;
		_uid = uid;
		_lv.text = Friend.star.ToString();
		var nickInfo = new NickAndIconsUtil.NickInfo(Friend.name, 4);
		nickInfo.SetRemark(Friend.remarkName, 4);
		nickInfo.SetVipStatus(Friend.isVip);
		nickInfo.SetSex(Friend.sex);
		nickInfo.SetEnterPrivilege(Friend.privilegeEnter);
		_rectNick.GetComponent<NickAndIconsUtil>().Init(nickInfo);
		_head.SetHead(Friend.headUrl);
		SetHeadClick();
		UpdateComponents();
		//设置指引
		if (Friend.uid == 0) GuideMgr.Instance.SetTarget(GuideTargetID.SendEnergyWiget, _imgSpin.transform.parent);
		//合作方渠道显示
		_src.SetIcon(Friend.IsType(FriendType.FBandTencent));
		// The partner-channel icon shows only for FBandTencent friends.
		_src.gameObject.SetActive(Friend.IsType(FriendType.FBandTencent));
		//设置在线显示
		_online.SetActive(Friend.isOnline);
	}

	private void SetHeadClick()
	{
		// Without a positive uid, head clicks get no providers.
		if (Friend.uid <= 0)
		{
			_headClick.Init(0, null);
			return;
		}
		// Friends of the single union type get the island view only; all others also get a chat
		// option.
		if (Friend.IsSingleType(FriendType.union))
		{
			_headClick.Init(Friend.uid, GetCheckIslandInfo);
		}
		else
		{
			_headClick.Init(Friend.uid, GetCheckIslandInfo, GetChatInfo);
		}
	}

	private CheckIslandInfo GetCheckIslandInfo()
	{
		CheckIslandInfo info = new CheckIslandInfo(Friend.uid, Friend.name, Friend.headUrl, Friend.isVip, Friend.star);
		// These callbacks reopen and hide the friends panel for the island jump.
		info.CheckJumpInfo.SetOpenPanel(() => { CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.none)); });
		info.CheckJumpInfo.SetClosePanel(() => { UIMyFriends.Hide(); });
		return info;
	}

	private HeadClickInfo GetChatInfo()
	{
		return new HeadClickInfo(Language.GetText("UI.HeadOption.chat"), () =>
		{
			// Friend.uid is read when the option is clicked, not when it is built.
			CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, Friend.uid));
		});
	}

	public void UpdateComponents()
	{
		// With no manager entry, the icon and buttons are left as they are.
		if (_data == null) return;
		// Checked in priority order. For example, canClaim and canSend both true gives the claim
		// sprite.
		if (_data.canClaim)
			_imgSpin.sprite = _spriteCanClaim;
		else if (_data.canSend)
			_imgSpin.sprite = _spriteCanSend;
		else if (!_data.received)
			_imgSpin.sprite = _spriteReceived;
		else
			_imgSpin.sprite = _spriteDone;
		// Resizes the image to match the chosen sprite.
		_imgSpin.SetNativeSize();
		// Everything is hidden first, so union friends end up with no buttons.
		_btnExchange.gameObject.SetActive(false);
		_btnDungeon.gameObject.SetActive(false);
		_btnSlingshot.gameObject.SetActive(false);
		if (Friend.IsType(FriendType.union))
			return;
		_btnDungeon.gameObject.SetActive(true);
		// Stays visible but locked when the friend lacks the feature.
		Utils.SetButtonLocked(_btnDungeon, !Friend.hasDungeon);
		_btnSlingshot.gameObject.SetActive(true);
		Utils.SetButtonLocked(_btnSlingshot, !Friend.hasSlingshot);
		_btnExchange.gameObject.SetActive(_data.FriendData.IsType(FriendType.FBandTencent));
		// Locked unless the "pic" activity data is shown.
		Utils.SetButtonLocked(_btnExchange, !MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("pic"));
	}

	public void OnBtnClaimClick()
	{
		// Ignores the click if the friend has left the manager.
		if (FriendSendEnergyMgr.Instance.HasFriend(_uid) == false)
			return;
		FriendSendEnergyData data = FriendSendEnergyMgr.Instance.GetFriendByUid(_uid);
		if (data.canClaim)
		{
			// When the daily limit is reached, a tip shows the limit and no request is sent.
			if (FriendSendEnergyMgr.Instance.SpinsDailyLimited)
			{
				TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), FriendSendEnergyMgr.Instance.spinsClaimLimit));
				return;
			}
			_isRequesting = true;
			FriendSendEnergyMgr.Instance.Claim1Spin(_uid, OnClaimCallBack);
			// The overlay stays until OnClaimCallBack clears _isRequesting.
			GameStateUtils.ActiveLoadingUntil(() => { return !_isRequesting; });
		}
		else if (data.canSend)
		{
			_isRequesting = true;
			FriendSendEnergyMgr.Instance.Send1Spin(_uid, OnSendCallBack);
			GameStateUtils.ActiveLoadingUntil(() => { return !_isRequesting; });
		}
	}

	void OnClaimCallBack(bool succ)
	{
		_isRequesting = false;
		DataChangeCallBack(succ);
		// The notice update and the animation run whether or not succ is true.
		if (_uiSpins != null)
		{
			_uiSpins.UpdateSpinNotice();
			if (s_addSpinCoroutine != null) CoroutineProxy.Stop(s_addSpinCoroutine);
			// Passes this row's RectTransform along with the multiple-spin count.
			s_addSpinCoroutine = CoroutineProxy.Start(_uiSpins.ShowClaimSpins(FriendSendEnergyMgr.Instance.MultipleSpinInfo.multipleNum, transform as RectTransform));
		}
	}

	void OnSendCallBack(bool succ)
	{
		_isRequesting = false;
		DataChangeCallBack(succ);
	}

	private void DataChangeCallBack(bool succ)
	{
		// A failed request leaves the row as it was.
		if (succ == false) return;
		UpdateComponents();
	}

	private void OnBtnExchangeClick()
	{
		MonoSingleton<TradeSystemMgr>.Instance.ShowTradePanel(new TradeInfo(0, Friend, TradeType.TradeStart, 0, TradeSource.Puzzle));
	}

	private void OnBtnDungeonClick()
	{
        UIMyFriends.Hide(true); 
        CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.DungeonFriendList));
	}

	private void OnBtnSlingshotClick()
	{
		// If slingshot is not open yet, the unlock window shows instead of the game.
		if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("slingshot"))
		{
			CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, "slingshot"));
			return;
		}

        UIMyFriends.Hide(true);
        EventCenter.Invoke("AngryBirdEnter", _data.uid);
	}
}
