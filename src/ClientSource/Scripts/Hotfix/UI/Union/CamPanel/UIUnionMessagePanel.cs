/*
 * Lists a union's join applications and lets the player agree to or cancel them. OnOpen requests
 * the messages. UpdateMessage rebuilds _unionList with pending entries first and history after,
 * then drives the VirtualList, which binds rows through OnRequestItem. Agree and cancel clicks
 * from rows record CurrentClickMember and send a request; its callback re-runs OnOpen to fetch a
 * fresh list.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionMessagePanel : UIWin
{
	public Button CloseBtn;

	public VirtualList Vlist;

	public GameObject EmptyObj;

	private List<UnionMemberData> _unionList = new List<UnionMemberData>();

	/// <summary>
	/// Holds the member from the last agree or cancel click; the agree response reads it to find
	/// the entry to mark.
	/// </summary>
	private UnionMemberData CurrentClickMember;

	protected override void OnAwake()
	{
		base.OnAwake();
		((UnityEvent)CloseBtn.onClick).AddListener(OnCloseBtn);
		EmptyObj.SetActive(false);
	}

	protected override void OnWinDisable()
	{
		base.OnWinDisable();
		// Because the list is cleared on disable, reopening shows no rows until the message
		// response arrives.
		Vlist.ClearList();
	}

	public void OnAgreeBtn(UnionMemberData _item)
	{
		CurrentClickMember = _item;
		UnionRequest.UnionAgreeJoinRequest(CSharpSingleton<UnionData>.Instance.UnionId, _item.Uid, UpdateMessageItem);
	}

	public void OnCanceBtn(UnionMemberData _item)
	{
		CurrentClickMember = _item;
		UnionRequest.UnionCancelJoinRequest(CSharpSingleton<UnionData>.Instance.UnionId, _item.Uid, UpdateCanclItem);
	}

	private void UpdateCanclItem(JsonData json)
	{
		OnOpen(null);
	}

	private void UpdateMessageItem(JsonData json)
	{
		int requestRet = JsonUtils.GetRequestRet(json);
		// Result code 120032 marks the clicked applicant as No and no longer pending before
		// refetching. The refetch then rebuilds _unionList from the new response.
		if (requestRet != 0 && requestRet == 120032)
		{
			for (int i = 0; i < _unionList.Count; i++)
			{
				UnionMemberData unionMemberData = _unionList[i];
				if (unionMemberData.Uid == CurrentClickMember.Uid)
				{
					unionMemberData.SetApplyType(UnionApplyType.No);
					unionMemberData.IsNeedApprove = false;
				}
			}
			_unionList.Sort(Sort);
			UpdateCanclItem(null);
			return;
		}
		JsonData json2 = JsonUtils.GetJson(json, "data");
		// The response's allowed uids are broadcast as UnionAgreeJoin only when at least one is
		// present.
		JsonData[] array = JsonUtils.GetArray(json2, "allowed");
		List<int> list = new List<int>();
		for (int j = 0; j < array.Length; j++)
		{
			int item = JsonUtils.ToInt(array[j]);
			list.Add(item);
		}
		if (list.Count > 0)
		{
			EventCenter.Invoke("UnionAgreeJoin", list);
		}
		UpdateCanclItem(null);
	}

	private void OnUnionCancelJoin(object obj)
	{
		if (obj != null)
		{
			CurrentClickMember.SetApplyType(UnionApplyType.Agree);
			for (int i = 0; i < _unionList.Count; i++)
			{
				UnionMemberData unionMemberData = _unionList[i];
				if (unionMemberData.Uid == CurrentClickMember.Uid)
				{
					unionMemberData.SetApplyType(UnionApplyType.Agree);
					unionMemberData.IsNeedApprove = false;
				}
			}
			_unionList.Sort(Sort);
			Vlist.ClearList();
			Vlist.Rebuild(_unionList.Count);
		}
	}

	public int Sort(UnionMemberData data1, UnionMemberData data2)
	{
		// Pending entries sort before non-pending ones. List.Sort is unstable, so the order within
		// each group may change.
		int num = (!data1.IsNeedApprove) ? 0 : 1;
		int num2 = (!data2.IsNeedApprove) ? 0 : 1;
		if (num > num2)
		{
			return -1;
		}
		if (num < num2)
		{
			return 1;
		}
		return 0;
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.ApplyMessage, false);
		UnionRequest.UnionMessageRequest(CSharpSingleton<UnionData>.Instance.MyData.UnionId, UpdateMessage);
	}

	private void UpdateMessage(object obj)
	{
		JsonData val = (JsonData)obj;
		JsonData json = JsonUtils.GetJson(val, "data");
		_unionList.Clear();
		JsonData[] array = JsonUtils.ToArray(JsonUtils.GetJson(json, "list"));
		JsonData[] array2 = JsonUtils.ToArray(JsonUtils.GetJson(json, "history"));
		// Entries from list need approval and come first; entries from history follow with
		// IsNeedApprove false.
		for (int i = 0; i < array.Length; i++)
		{
			JsonData val2 = array[i];
			UnionMemberData unionMemberData = new UnionMemberData();
			unionMemberData.SetData(val2);
			unionMemberData.IsNeedApprove = true;
			_unionList.Add(unionMemberData);
		}
		for (int j = 0; j < array2.Length; j++)
		{
			JsonData val3 = array2[j];
			UnionMemberData unionMemberData = new UnionMemberData();
			unionMemberData.SetData(val3);
			unionMemberData.IsNeedApprove = false;
			_unionList.Add(unionMemberData);
		}
		Vlist.ClearList();
		Vlist.OnRequestItem = OnRequestItem;
		Vlist.Rebuild(_unionList.Count);
		// The empty placeholder shows only when both arrays were empty.
		EmptyObj.SetActive(_unionList.Count == 0);
	}

	private void OnRequestItem(VirtualListItem vItem)
	{
		// Each row is bound by its Index into _unionList, so the list must match the count given
		// to Rebuild.
		vItem.gameObject.GetComponent<UIUnionMessageItem>().SetData(_unionList[vItem.Index], this);
	}

	private void OnCloseBtn()
	{
		Close();
	}

	protected override void OnWinDestroy()
	{
		base.OnWinDestroy();
	}
}
