/*
 * Renders one crew member row: the name, colored differently for the local user, and correct or
 * wrong indicators for the member's last operation. RefreshData binds the row to a member model
 * and listens for its changes. When the row is reused for another member, it first drops the
 * previous model's handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using pb;

public class UIUnionCompetitionMemberLayoutPanelMember : MonoBehaviour 
{
	[SerializeField]
	private Text _textMemberName;

	[SerializeField]
	private GameObject _objCorrectIndicator;

	[SerializeField]
	private GameObject _objWrongIndicator;

	/// <summary>
	/// RefreshUI gives the local user's name _myColor and every other member _normalColor.
	/// </summary>
	private Color _normalColor = new Color(1f, 1f, 1f, 1f);
	private Color _myColor = new Color(93f / 255, 254f / 255, 12f / 255, 1f);

	private UnionCompetitionModelTeamMember _memberModel;

	private EllipsisOnOverflowText _ellipsisTextMemberName;

	private void Awake()
	{
		_ellipsisTextMemberName = _textMemberName.GetComponent<EllipsisOnOverflowText> ();
		MapUtil.SetGameObjectActiveStateSafe (false, _objCorrectIndicator);
		MapUtil.SetGameObjectActiveStateSafe (false, _objWrongIndicator);
	}


	void OnDestroy()
	{
		ClearModelListeners ();
	}

	private void ClearModelListeners() {
		if (_memberModel != null) {
			_memberModel.OnMemberModelChangedEvent -= OnMemberModelChanged;
			_memberModel.OnMemberOperationResultChangedEvent -= OnMemberOperationResultChanged;
		}
	}

	public void RefreshData(UnionCompetitionModelTeamMember memberModel)
	{
		// Dropping the previous model's handlers first keeps a reused row from reacting to a
		// member it no longer shows.
		ClearModelListeners ();
		_memberModel = memberModel;
		_memberModel.OnMemberModelChangedEvent += OnMemberModelChanged;
		_memberModel.OnMemberOperationResultChangedEvent += OnMemberOperationResultChanged;
		RefreshUI ();
	}

	void OnMemberModelChanged() {
		RefreshUI ();
	}

	void OnMemberOperationResultChanged() {
		RefreshMemberOperationUI ();
	}

	void RefreshUI() {
		MapUtil.SetTextSafe (_ellipsisTextMemberName, _memberModel.GetMemberName ());
		_textMemberName.color = _memberModel.GetMemberUid () == Global.userData.uid ? _myColor : _normalColor;
		RefreshMemberOperationUI ();
	}

	EnumUnionCompetitionMemberOperationResult GetMemberLastOperationResult()
	{
		// With no bound model the result counts as None, which turns both indicators off.
		return _memberModel != null ? _memberModel.GetMemberLastOperationResult() : EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
	}

	void RefreshMemberOperationUI()
	{
		EnumUnionCompetitionMemberOperationResult result = GetMemberLastOperationResult();
		MapUtil.SetGameObjectActiveStateSafe (result == EnumUnionCompetitionMemberOperationResult.MemberOperationResultCorrect, _objCorrectIndicator);
		MapUtil.SetGameObjectActiveStateSafe (result == EnumUnionCompetitionMemberOperationResult.MemberOperationResultWrong, _objWrongIndicator);
	}

	/// <summary>
	/// Hides the indicators but keeps the model subscriptions, so the next operation-result event
	/// can show them again.
	/// </summary>
	public void Reset()
	{
		MapUtil.SetGameObjectActiveStateSafe (false, _objCorrectIndicator);
		MapUtil.SetGameObjectActiveStateSafe (false, _objWrongIndicator);
	}
}
