/*
 * Shows one union's header details, a member list and the actions open to the player. OnOpen
 * accepts either a UnionInfoData or a union id, and in every case asks the server for fresh info.
 * Any passed data is shown at once, and the reply then refills the header, rebuilds the member
 * list sorted by daily contribution and sets button visibility. The virtual list draws each
 * visible row through OnRequestItem, from either the sorted temp list or the unsorted member list.
 * EventCenter events keep the panel current while it is open; OnAwake adds those listeners and
 * OnWinDestroy removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using pb;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionInfoPanel : UIWin
{
	public Text UnionNameLabel;

	public Text ApproveLabel;

	public Text NeedStarLabel;

	public Text NoticeLabel;

	public Text MemberNumLabel;

	public Text RankLabel;

	public Image FlagImage;

	public Button CloseButton;

	public Button ApplyButton;

	public Button MessageButton;

	public Button SettingButton;

	public Button QuitButton;

	public Button EnterButton;

	public VirtualList Vlist;

	public GameObject RedMemberobj;

	public Button SelectBtn;

	public Button SelectImageBtn;

	public Button SelectDayBtn;

	public Button SelectWeekBtn;

	public Text SelectDesc;

	public GameObject SelectItem;

	[SerializeField]
	private Button _recruitBtn;

	[SerializeField]
	private Text _levelText;

	/// <summary>
	/// Null until OnOpen, which replaces it with an empty instance that the server reply fills;
	/// SetData stores a passed object here only when isInit is false.
	/// </summary>
	private UnionInfoData _unionInfoData;

	/// <summary>
	/// Members in the order the data returns them, replaced on every info reply; used for rows when
	/// isTab is false and for the chief's quit check.
	/// </summary>
	private List<UnionMemberData> _unionMemberList = new List<UnionMemberData>();

	/// <summary>
	/// Copy of the member data, rebuilt and re-sorted by day or week on every UpdateList call.
	/// </summary>
	private readonly List<UnionMemberData> _unionMemberTempList = new List<UnionMemberData>();

	/// <summary>
	/// Tells OnRequestItem which list to index. It must refer to the list whose Count was passed to
	/// Vlist.Rebuild, because row indexes range over that count.
	/// </summary>
	private bool isTab;

	/// <summary>
	/// Toggle states for OnContriDay and OnContriWeek; each clears the other's flag.
	/// </summary>
	private bool isDay;

	private bool isWeek;

	/// <summary>
	/// Last tab index. It is passed to every row item and reapplied after a member leaves.
	/// </summary>
	private int CurrentIndex;

	public int GetUnionId()
	{
		// Throws if called before OnOpen, since the data field is still null then.
		return _unionInfoData.UnionId;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		((UnityEvent)CloseButton.onClick).AddListener((UnityAction)OnCloseBtn);
		((UnityEvent)MessageButton.onClick).AddListener((UnityAction)OnMessageBtn);
		((UnityEvent)SettingButton.onClick).AddListener((UnityAction)OnSettingButton);
		((UnityEvent)ApplyButton.onClick).AddListener((UnityAction)OnApplyButton);
		((UnityEvent)QuitButton.onClick).AddListener((UnityAction)OnQuitButton);
		((UnityEvent)EnterButton.onClick).AddListener((UnityAction)OnEnterButton);
		((UnityEvent)_recruitBtn.onClick).AddListener((UnityAction)OnRecruitButton);
		((Component)MessageButton).gameObject.SetActive(false);
		((Component)QuitButton).gameObject.SetActive(false);
		((Component)SettingButton).gameObject.SetActive(false);
		((Component)ApplyButton).gameObject.SetActive(false);
		((Component)EnterButton).gameObject.SetActive(false);
		// Panel-level event subscriptions; OnWinDestroy removes the same five.
		EventCenter.AddListener<object>("UnionMemberExit", (UnityAction<object>)UpdataMemeberInfo);
		EventCenter.AddListener<object>("UnionModify", (UnityAction<object>)OnUnionModify);
		EventCenter.AddListener<object>("UnionAgreeJoin", (UnityAction<object>)OnUnionAgreeJoin);
		EventCenter.AddListener<object>("UnionRed", (UnityAction<object>)OnUnionRed);
		EventCenter.AddListener<object>("PositionChangeSelf", (UnityAction<object>)OnSelfPositionChange);
		// Red dot starts from the manager's stored state; ResetData blanks labels so nothing from
		// a previously shown union lingers before the reply arrives.
		OnSetRedMember();
		ResetData();
		((UnityEvent)SelectBtn.onClick).AddListener((UnityAction)OnSelect);
		((UnityEvent)SelectDayBtn.onClick).AddListener((UnityAction)OnSelectDay);
		((UnityEvent)SelectWeekBtn.onClick).AddListener((UnityAction)OnSelectWeek);
		((UnityEvent)SelectImageBtn.onClick).AddListener((UnityAction)OnSelect);
		SelectItem.SetActive(false);
	}

	private void OnSelect()
	{
		// Both the select button and its image toggle the dropdown open or closed.
		bool activeSelf = SelectItem.activeSelf;
		SelectItem.SetActive(!activeSelf);
	}

	private void OnSelectDay()
	{
		SelectDesc.text = Language.GetText("UI.union.contributeDay");
		SelectItem.SetActive(false);
		// Also runs after every info reply, so each refresh returns the list to the
		// daily-contribution sort.
		OnTabChanged(0);
	}

	private void OnSelectWeek()
	{
		SelectDesc.text = Language.GetText("UI.union.contributeWeek");
		SelectItem.SetActive(false);
		OnTabChanged(1);
	}

	private void ResetData()
	{
		UnionNameLabel.text = string.Empty;
		ApproveLabel.text = string.Empty;
		NeedStarLabel.text = string.Empty;
		MemberNumLabel.text = string.Empty;
		NoticeLabel.text = string.Empty;
		// Placeholder rank and flag 1 until real data arrives.
		RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
		FlagImage.sprite = Global.GetUnionFlag(1);
	}

	private void OnUnionRed(object obj)
	{
		Hashtable data = (Hashtable)obj;
		// Expects a Hashtable with a boxed int "type"; only type 4 drives this red dot, and "show"
		// must be a bool.
		if ((int)data["type"] == 4)
		{
			OnSetRedMember(data["show"]);
		}
	}

	private void OnSetRedMember(object obj = null)
	{
		if (obj == null)
		{
			// With no argument, the dot mirrors the pending ApplyMessage red state.
			RedMemberobj.SetActive(CSharpSingleton<UnionManager>.Instance.RedController.GetUnionRedByType(UnionRedType.ApplyMessage));
		}
		else
		{
			RedMemberobj.SetActive((bool)obj);
		}
	}

	private void OnUnionAgreeJoin(object obj)
	{
		// A member was accepted, so the list is cleared and the whole union info is fetched again.
		Vlist.ClearList();
		isTab = false;
		UnionRequest.GetUnionInfoRequest(_unionInfoData.UnionId, UpdateUnionInfoData);
	}

	private void OnUnionModify(object obj)
	{
		// Passing false stores the data and, if the union main panel is showing, raises
		// UnionInfoUpdate.
		SetData(_unionInfoData, false);
	}

	private void UpdataMemeberInfo(object obj)
	{
		// The payload must be a boxed int uid. The first match is removed from each list and from
		// the union data; each loop breaks right after its Remove, so the list is not iterated
		// further after changing.
		int targetUid = (int)obj;
		for (int num = 0; num < _unionMemberList.Count; num++)
		{
			UnionMemberData unionMemberData = _unionMemberList[num];
			if (targetUid == unionMemberData.Uid)
			{
				_unionMemberList.Remove(unionMemberData);
				_unionInfoData.RemvoeMemberItemById(unionMemberData.Uid);
				break;
			}
		}
		for (int num2 = 0; num2 < _unionMemberTempList.Count; num2++)
		{
			UnionMemberData unionMemberData2 = _unionMemberTempList[num2];
			if (targetUid == unionMemberData2.Uid)
			{
				_unionMemberTempList.Remove(unionMemberData2);
				_unionInfoData.RemvoeMemberItemById(unionMemberData2.Uid);
				break;
			}
		}
		SetData(_unionInfoData, false);
		OnTabChanged(CurrentIndex);
	}

	private void OnContriDay()
	{
		if (isDay)
		{
			// Example: the first call shows tab 0 and sets isDay; the second shows tab 3, the
			// unsorted list, and clears it.
			OnTabChanged(3);
			isDay = false;
		}
		else
		{
			OnTabChanged(0);
			isDay = true;
		}
		isWeek = false;
	}

	private void OnContriWeek()
	{
		if (isWeek)
		{
			OnTabChanged(3);
			isWeek = false;
		}
		else
		{
			OnTabChanged(1);
			isWeek = true;
		}
		isDay = false;
	}

	private void OnEnable()
	{
		// Row callback is rebound on each enable; the list stays empty until UpdateList rebuilds
		// it.
		Vlist.OnRequestItem = OnRequestItem;
		Vlist.ClearList();
		isTab = false;
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		// Example: opening with int 42 requests union 42 and leaves the header blank until the
		// reply; a parameter of any other type requests id 0.
		_unionInfoData = new UnionInfoData();
		UnionInfoData unionInfoData = null;
		int num = 0;
		if (openParams is UnionInfoData)
		{
			unionInfoData = (UnionInfoData)openParams;
			num = unionInfoData.UnionId;
		}
		if (openParams is int)
		{
			num = (int)openParams;
		}
		UnionRequest.GetUnionInfoRequest(num, UpdateUnionInfoData);
		if (unionInfoData != null)
		{
			// Shown with isInit true, so the object is not stored and no update event fires.
			SetData(unionInfoData);
		}
	}

	public void SetData(UnionInfoData data, bool isInit = true)
	{
		if (!isInit)
		{
			_unionInfoData = data;
		}
		// The level config supplies the cap, e.g. 12 members with maxMember 30 shows "12/30".
		FamilyLevelConfig unionLevelConfigByLevel = CSharpSingleton<UnionConfig>.Instance.GetUnionLevelConfigByLevel(data.Level);
		UnionNameLabel.text = data.Name;
		ApproveLabel.text = CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionApproveTypeDesc(data.ApproveType);
		NeedStarLabel.text = data.NeedStar.ToString();
		string text = $"{data.CurrentMeberNum}/{unionLevelConfigByLevel.maxMember}";
		MemberNumLabel.text = text;
		NoticeLabel.text = data.Notice;
		_levelText.text = string.Format(Language.GetText("union.level.desc"), data.Level);
		((Component)_levelText).gameObject.SetActive(!CSharpSingleton<UnionManager>.Instance.LockOasis);
		// Rank -1 is displayed as "10000+", the same text ResetData uses.
		if (data.Rank == -1)
		{
			RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
		}
		else
		{
			RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), data.Rank);
		}
		FlagImage.sprite = Global.GetUnionFlag(data.Flag);
		// Only refreshes from server data or events notify the main union panel, and only while it
		// is showing.
		if (!isInit && MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
		{
			EventCenter.Invoke("UnionInfoUpdate");
		}
	}

	private void UpdateUnionInfoData(JsonData json)
	{
		// Without a "data" node the error is logged and the panel keeps its current contents.
		JsonData json2 = JsonUtils.GetJson(json, "data");
		if (json2 == null)
		{
			Debug.LogError((object)"UIUnionInfoPanel GetUnionInfoRequest Data is Error");
			return;
		}
		_unionInfoData.InitDataInfo(json2);
		// When this is the player's own union, the reply is also pushed into the global UnionData.
		if (_unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId)
		{
			CSharpSingleton<UnionData>.Instance.SetMemberData(json2);
		}
		SetData(_unionInfoData, false);
		_unionMemberList = _unionInfoData.GetMemberData();
		// Header first, then the member list, the daily-sorted rebuild, and finally buttons from
		// the updated data.
		OnSelectDay();
		SetButton();
	}

	private bool IsCanApprove()
	{
		// The union panel is open, the union is the player's own, and the player's role permits
		// the action; the next three checks follow the same pattern.
		if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && _unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && CSharpSingleton<UnionData>.Instance.SelfData.IsCanApprove())
		{
			return true;
		}
		return false;
	}

	private bool IsCanQuitUnion()
	{
		if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && _unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && CSharpSingleton<UnionData>.Instance.SelfData.IsCanQuitUnion())
		{
			return true;
		}
		return false;
	}

	private bool IsCanModify()
	{
		if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && _unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && CSharpSingleton<UnionData>.Instance.SelfData.IsCanModify())
		{
			return true;
		}
		return false;
	}

	private bool IsRecruit()
	{
		if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && _unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && CSharpSingleton<UnionData>.Instance.SelfData.IsRecruitUnoin())
		{
			return true;
		}
		return false;
	}

	private bool IsCanApply()
	{
		// Shown for a union other than the player's own, when the player has not joined one or the
		// union panel is not open.
		if (_unionInfoData.UnionId != CSharpSingleton<UnionData>.Instance.UnionId && (!CSharpSingleton<UnionManager>.Instance.IsJoinUnion || !CSharpSingleton<UnionManager>.Instance.IsUnionPanel))
		{
			return true;
		}
		return false;
	}

	private bool IsCanEnter()
	{
		// The player's own union viewed from outside the union panel.
		if (_unionInfoData.UnionId == CSharpSingleton<UnionData>.Instance.UnionId && !CSharpSingleton<UnionManager>.Instance.IsUnionPanel)
		{
			return true;
		}
		return false;
	}

	private void SetButton()
	{
		((Component)MessageButton).gameObject.SetActive(IsCanApprove());
		((Component)QuitButton).gameObject.SetActive(IsCanQuitUnion());
		((Component)SettingButton).gameObject.SetActive(IsCanModify());
		((Component)ApplyButton).gameObject.SetActive(IsCanApply());
		((Component)EnterButton).gameObject.SetActive(IsCanEnter());
		((Component)_recruitBtn).gameObject.SetActive(IsRecruit());
	}

	private void OnRequestItem(VirtualListItem vItem)
	{
		// Rows display index + 1 as their position, e.g. index 0 shows as 1.
		UIUnionInfoItem component = vItem.gameObject.GetComponent<UIUnionInfoItem>();
		component.InitData(isTab ? _unionMemberTempList[vItem.Index] : _unionMemberList[vItem.Index], vItem.Index + 1, _unionInfoData.UnionId, true, CurrentIndex);
	}

	private void OnTabChanged(int index)
	{
		CurrentIndex = index;
		UpdateList(index);
	}

	public void UpdateList(int index)
	{
		Vlist.ClearList();
		_unionMemberTempList.Clear();
		// Copies fresh member data on every call, so the sorted tabs reflect removals. Indexes
		// other than 0, 1 and 3 leave the list cleared, with isTab unchanged.
		_unionMemberTempList.AddRange(_unionInfoData.GetMemberData());
		if (index == 0)
		{
			isTab = true;
			_unionMemberTempList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortDay);
			Vlist.Rebuild(_unionMemberTempList.Count);
		}
		else if (index == 1)
		{
			isTab = true;
			_unionMemberTempList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortWeek);
			Vlist.Rebuild(_unionMemberTempList.Count);
		}
		else if (index == 3)
		{
			isTab = false;
			Vlist.Rebuild(_unionMemberList.Count);
		}
	}

	private void OnCloseBtn()
	{
		Vlist.ClearList();
		Close();
	}

	private void OnMessageBtn()
	{
		// Opening the messages clears the apply red dot first.
		CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.ApplyMessage, false);
		((MonoBehaviour)this).StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMessagePanel));
	}

	private void OnSettingButton()
	{
		((MonoBehaviour)this).StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCreatePanel, null, _unionInfoData));
	}

	private void OnQuitButton()
	{
		// A chief can quit only as the sole member, e.g. with 3 members the tip is shown; everyone
		// else hands an Exit request to the handle controller.
		if (CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Chief) && _unionMemberList.Count != 1)
		{
			TopTip.Show(Language.GetText("UI.union.error.tips1"));
		}
		else
		{
			CSharpSingleton<UnionManager>.Instance.HandleController.AddSelf(UnionHandleType.Exit, CSharpSingleton<UnionData>.Instance.SelfData);
		}
	}

	private void OnEnterButton()
	{
		// Closes the leaderboard and this panel before opening the player's union from the rank
		// panel path.
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.LeaderboardPanel);
		OnCloseBtn();
		UnionUIManager.GetInstance().OpenUnionFormRankPanel();
	}

	private void OnRecruitButton()
	{
		CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionRecruit().SendRecruitMsgToGlobalChat();
	}

	private void OnRankBtton()
	{
		((MonoBehaviour)this).StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionRankPanel));
	}

	private void OnSelfPositionChange(object obj)
	{
		// The payload is a boxed int converted to the player's new role; buttons are then
		// re-evaluated against it.
		CSharpSingleton<UnionData>.Instance.SetMemberType((UnionMemberType)(int)obj);
		SetButton();
	}

	private void OnApplyButton()
	{
		// Checks run in order: feature unlocked (the tip shows the required stars), not already in
		// a union, enough stars; only then is the request sent.
		if (!CSharpSingleton<UnionManager>.Instance.IsUnLock())
		{
			TopTip.Show(string.Format(Language.GetText("UI.union.memberinfo.Lock"), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("family").star));
		}
		else if (CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
		{
			TopTip.Show(Language.GetText("UI.union.memberinfo.unJoin"));
		}
		else if (_unionInfoData.NeedStar > Global.userData.stars)
		{
			TopTip.Show(Language.GetText("ui.union.nonunion.noMorestar"));
		}
		else
		{
			// The approve type is stored on the manager before the request is sent.
			CSharpSingleton<UnionManager>.Instance.ApplyUnionApproveType = _unionInfoData.ApproveType;
			UnionRequest.RequestApplyJoinUnion(_unionInfoData.UnionId, delegate(JsonData json)
			{
				JsonData json2 = JsonUtils.GetJson(json, "msg");
				int @int = JsonUtils.GetInt(json2, "familyId", 0);
				int int2 = JsonUtils.GetInt(json2, "status", 0);
				// Status 1 means joined at once; 0 means pending approval. Any other status shows
				// no tip, but UnionApplyBack still fires with the familyId.
				if (int2 == 1)
				{
					TopTip.Show(Language.GetText("UI.union.join.succ"));
					EventCenter.Invoke("UnionJoin", @int);
					OnCloseBtn();
					EventCenter.Invoke("OpenUnion");
				}
				else
				{
					if (int2 == 0)
					{
						TopTip.Show(Language.GetText("UI.union.nonunion.applyWait"));
					}
					EventCenter.Invoke("UnionApplyBack", @int);
				}
			});
		}
	}

	protected override void OnWinDestroy()
	{
		base.OnWinDestroy();
		EventCenter.RemoveListener<object>("UnionMemberExit", (UnityAction<object>)UpdataMemeberInfo);
		EventCenter.RemoveListener<object>("UnionModify", (UnityAction<object>)OnUnionModify);
		EventCenter.RemoveListener<object>("UnionRed", (UnityAction<object>)OnUnionRed);
		EventCenter.RemoveListener<object>("UnionAgreeJoin", (UnityAction<object>)OnUnionAgreeJoin);
		EventCenter.RemoveListener<object>("PositionChangeSelf", (UnityAction<object>)OnSelfPositionChange);
	}
}
