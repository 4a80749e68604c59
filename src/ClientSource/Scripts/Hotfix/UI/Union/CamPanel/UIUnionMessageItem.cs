/*
 * Shows one join-application row and forwards its agree and cancel clicks to the owning
 * UIUnionMessagePanel. SetData stores the member and the parent, and fills the head, star and
 * nick. It then toggles the status labels and action buttons from the member's apply type and
 * approval flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionMessageItem : MonoBehaviour
{
	public HeadImage HeadImage;

	public NickAndIconsUtil NameLabel;

	public Text StarLabel;

	public Button AgreeBtn;

	public Button CanceBtn;

	public Text AgreeLabel;

	public Text CanceLabel;

	public Text NoLabel;

	private UnionMemberData _data;

	/// <summary>
	/// Set by SetData; the click handlers call into it, so SetData must run before either button is
	/// pressed.
	/// </summary>
	private UIUnionMessagePanel mparent;

	private void Awake()
	{
		((UnityEvent)AgreeBtn.onClick).AddListener(OnAgreeBtn);
		((UnityEvent)CanceBtn.onClick).AddListener(OnCanceBtn);
	}

	public void SetData(UnionMemberData data, UIUnionMessagePanel _parent)
	{
		_data = data;
		mparent = _parent;
		StarLabel.text = data.Star.ToString();
		HeadImage.SetHead(data.Head, data.HeadUrl, null);
		NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(data.Name, 6);
		nickInfo.SetVipStatus(data.IsVip, true, false);
		NickAndIconsUtil.NickInfo info = nickInfo;
		info.SetSex((data.Sex != "m") ? SexClassify.Sex.F : SexClassify.Sex.M);
		NameLabel.Init(nickInfo);
		((Component)((Component)NoLabel).transform.parent).gameObject.SetActive(data.IsApplyType(UnionApplyType.No));
		((Component)((Component)AgreeLabel).transform.parent).gameObject.SetActive(data.IsApplyType(UnionApplyType.Agree));
		((Component)((Component)CanceLabel).transform.parent).gameObject.SetActive(data.IsApplyType(UnionApplyType.Cancel));
		((Component)AgreeBtn).gameObject.SetActive(data.IsNeedApprove);
		((Component)CanceBtn).gameObject.SetActive(data.IsNeedApprove);
		Utils.SetGreyStatusRecursively(((Component)((Component)NoLabel).transform.parent).gameObject, false);
	}

	private void OnAgreeBtn()
	{
		// Both handlers hand this row's member to the parent panel, which records it as the
		// clicked member before sending its request.
		mparent.OnAgreeBtn(_data);
	}

	private void OnCanceBtn()
	{
		mparent.OnCanceBtn(_data);
	}
}
