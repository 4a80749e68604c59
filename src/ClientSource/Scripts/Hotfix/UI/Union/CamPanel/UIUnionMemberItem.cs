/*
 * Renders one union member row and keeps its position label current. InitData fills the texts,
 * head and nick from a UnionMemberData, then wires the head-click menu according to who the member
 * is and which union windows are open. Awake subscribes to two position-change events and
 * OnDestroy removes them. Both handlers update _data and redraw the row through SetMember. The
 * head-click callbacks later read the _data, isCanClickSelf and currentUnionId values that
 * InitData set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionMemberItem : MonoBehaviour
{
	[SerializeField]
	private Text _starText;

	[SerializeField]
	private Text _rankText;

	[SerializeField]
	private NickAndIconsUtil _nick;

	[SerializeField]
	private Text _memberText;

	[SerializeField]
	private Text _contriDayText;

	[SerializeField]
	private Button _headBtn;

	[SerializeField]
	private Button _selfButton;

	[SerializeField]
	private Image _topImage;

	[SerializeField]
	private Image _memberPositionImage;

	[SerializeField]
	private Text _onlineText;

	[SerializeField]
	private HeadClickUtils _headClick;

	[SerializeField]
	private HeadImage _headImage;

	/// <summary>
	/// Both event handlers dereference this field, so they rely on InitData having run before
	/// either event fires.
	/// </summary>
	private UnionMemberData _data;

	private int currentUnionId;

	private bool isCanClickSelf;

	private void Awake()
	{
		EventCenter.AddListener("PositionChangeMember", UpdataMemeberInfoChange);
		EventCenter.AddListener("PositionChangeSelf", OnPositionChange);
	}

	private void UpdataMemeberInfoChange(object obj)
	{
		// Only the row whose Uid matches the changed member updates itself.
		HandleMessageData handleMessageData = (HandleMessageData)obj;
		if (_data.Uid == handleMessageData.Id)
		{
			_data.SetMemberType(handleMessageData.Position);
			SetMember(_data.PositionName(), _data.GetMemberType());
		}
	}

	public void InitData(UnionMemberData data, int index, int unionId, bool isCanClick, int selectIndex = 0)
	{
		_data = data;
		isCanClickSelf = isCanClick;
		currentUnionId = unionId;
		_starText.text = data.Star.ToString();
		_rankText.text = index.ToString();
		NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(data.Name, 5);
		nickInfo.SetVipStatus(data.IsVip, true, false);
		NickAndIconsUtil.NickInfo info = nickInfo;
		info.SetSex((data.Sex != "m") ? SexClassify.Sex.F : SexClassify.Sex.M);
		_nick.Init(nickInfo);
		// A selectIndex of 1 shows weekly contribution; any other value, including the default 0,
		// shows daily contribution.
		_contriDayText.text = ((selectIndex != 1) ? data.ContributeDay.ToString() : data.ContributeWeeky.ToString());
		_headImage.SetHead(data.Head, data.HeadUrl, null);
		SetMember(_data.PositionName(), _data.GetMemberType());
		SetOnlineInfo();
		// An index of 3 or lower shows the top badge, e.g. index 2 shows it and index 4 hides it.
		if (index <= 3)
		{
			((Component)_topImage).gameObject.SetActive(true);
		}
		else
		{
			((Component)_topImage).gameObject.SetActive(false);
		}
		// Other players get a menu only while the local user is in a union; the user's own row, or
		// any row when not in a union, gets null for both callbacks.
		if (data.Uid != Global.userData.uid && CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
		{
			// The member info entry, which leads to OnSelfClick, is added only when the union
			// panel flag is set and the union info window is showing.
			if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionInfoPanel))
			{
				_headClick.Init(data.Uid, delegate
				{
					// A positive Head becomes the path head/{Head}; zero or below falls back to
					// HeadUrl.
					CheckIslandInfo checkIslandInfo = new CheckIslandInfo(data.Uid, data.Name, (data.Head <= 0) ? data.HeadUrl : $"head/{data.Head}", data.IsVip, data.Star);
					checkIslandInfo.CheckJumpInfo.SetOpenPanel(CSharpSingleton<UnionManager>.Instance.LookIsland.LookIslandBack);
					checkIslandInfo.CheckJumpInfo.SetClosePanel(LoockIslandHied);
					return checkIslandInfo;
				}, delegate
				{
					HeadClickInfo result = new HeadClickInfo(Language.GetText("UI.union.member.info", true), OnSelfClick);
					return result;
				});
			}
			else
			{
				_headClick.Init(data.Uid, delegate
				{
					CheckIslandInfo checkIslandInfo = new CheckIslandInfo(data.Uid, data.Name, (data.Head <= 0) ? data.HeadUrl : $"head/{data.Head}", data.IsVip, data.Star);
					checkIslandInfo.CheckJumpInfo.SetOpenPanel(CSharpSingleton<UnionManager>.Instance.LookIsland.LookIslandBack);
					checkIslandInfo.CheckJumpInfo.SetClosePanel(LoockIslandHied);
					return checkIslandInfo;
				}, null);
			}
		}
		else
		{
			_headClick.Init(data.Uid, null, null);
		}
	}

	private void SetOnlineInfo()
	{
		// When LastTime / 86400 exceeds 300, a fixed 25920000 (300 × 86400) is shown instead. For
		// example, LastTime 30000000 gives 347 and is capped.
		if (_data.IsOnline)
		{
			_onlineText.text = Language.GetText("Union.UnionInfo.member.online", true);
		}
		else if (Mathf.FloorToInt(_data.LastTime / 86400) > 300)
		{
			_onlineText.text = string.Format(Language.GetText("Union.UnionInfo.member.lastOnline", true), Utils.GetTimeStringBeforeNow(25920000));
		}
		else
		{
			_onlineText.text = string.Format(Language.GetText("Union.UnionInfo.member.lastOnline", true), Utils.GetTimeStringBeforeNow(_data.LastTime));
		}
	}

	private void OnPositionChange(object obj)
	{
		// The payload arrives as a boxed int and is converted to the enum; only the local user's
		// own row reacts.
		UnionMemberType unionMemberType = (UnionMemberType)(int)obj;
		if (Global.userData.uid == _data.Uid)
		{
			_data.SetMemberType(unionMemberType);
			SetMember(CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionMemberTypeDesc(unionMemberType), unionMemberType);
		}
	}

	/// <summary>
	/// Hides the position image's parent for plain members; the label text comes from the type's
	/// description.
	/// </summary>
	private void SetMember(string memberName, UnionMemberType type)
	{
		((Component)((Component)_memberPositionImage).transform.parent).gameObject.SetActive(type != UnionMemberType.Member);
		_memberText.text = CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionMemberTypeDesc(type);
	}

	private void LoockIslandHied()
	{
		// The checks run in order: rank window open, main panel closed, isCanClickSelf false,
		// otherwise union info. The first match picks the type that is passed along with _data.
		if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionRankPanel))
		{
			CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionRank, _data);
		}
		else if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
		{
			CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.Leaderboard, _data);
		}
		else if (!isCanClickSelf)
		{
			CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionTaskRank, _data);
		}
		else
		{
			CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionInfo, _data);
		}
	}

	private void OnSelfClick()
	{
		// Opens member info only for a clickable row of the player's own union, and only while the
		// main panel is showing.
		if (CSharpSingleton<UnionManager>.Instance.IsJoinUnion && CSharpSingleton<UnionData>.Instance.UnionId == currentUnionId && MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel) && isCanClickSelf)
		{
			((MonoBehaviour)this).StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMemberInfoPanel, null, _data));
		}
	}

	private void OnDestroy()
	{
		EventCenter.RemoveListener("PositionChangeMember", UpdataMemeberInfoChange);
		EventCenter.RemoveListener("PositionChangeSelf", OnPositionChange);
	}
}
