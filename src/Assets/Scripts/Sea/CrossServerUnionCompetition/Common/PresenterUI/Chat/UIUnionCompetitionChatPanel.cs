/*
 * Drives the collapsible chat panel for the union competition. Two rects slide between open and
 * collapsed positions, and a tab group switches between a chat view (index 1) and an order view
 * (index 0). Initialize must run first: it builds both child components, binds the player's team
 * and fills the order tab label, which depends on whether the local user is captain. While the
 * panel is collapsed, new Dragon room messages show as a five-second preview line.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using pbcmd;
using pb;

public class UIUnionCompetitionChatPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform _openRectTran;

	[SerializeField]
	private RectTransform _closeRectTran;

	[SerializeField]
	private Button _openChatBtn;

	[SerializeField]
	private Button _closeChatBtn;

	[SerializeField]
	private Text _chatNewMsgText;

	[SerializeField]
	private UIChatUnionCompetitionComponent _chatUnionCompetition;

	[SerializeField]
	private UIUnionCompetitionUnionOrderComponent _orderComponent;

	[SerializeField]
	private TabGroup _tabGroup;

	[SerializeField]
	private Text _orderTabText;

	[SerializeField]
	private Text _orderTabSelectText;

	/// <summary>
	/// The Init values are the open layout and the End values the collapsed layout; the tweens
	/// between them take 0.2 seconds.
	/// </summary>
	readonly Vector2 _openRectInitPos = new Vector2(0, 0);

	readonly Vector2 _openRectEndPos = new Vector2(0, -350);

	readonly Vector2 _closeRectInitPos = new Vector2(0, -250);

	readonly Vector2 _closeRectEndPos = new Vector2(0, -105);

	UnionCompetitionModel _compeitionModel;

	/// <summary>
	/// _isCaptain caches the last captain status, so OnCaptainChanged rewrites the tab text only
	/// when that status flips.
	/// </summary>
	bool _isOpenChat;
    bool _isCaptain;

	UnionCompetitionModelTeam _myTeam;

	private void Awake()
	{
		_openChatBtn.onClick.AddListener(OnClickOpenChat);

		_closeChatBtn.onClick.AddListener(OnClickCloseChat);

		_openRectTran.anchoredPosition = _openRectInitPos;

		_closeRectTran.anchoredPosition = _closeRectInitPos;

		_tabGroup.onChanged += OnTabSelectChanged;

		HideChatNewMsgText();

		// Starts with no tab selected; Initialize later selects tab 0.
		_tabGroup.SelectedIndex = -1;

	}

	bool IsCaptain(){
		return _myTeam != null && _myTeam.CaptainModel.GetCaptainUid () == Global.userData.uid;
	}

	private void OnEnable()
	{
		EventCenter.AddListener("MyFriendNewMsg", OnChatNewMsg);
		EventCenter.AddListener("UnionCompeitionChatSendOrder", OnSendOrderChatMsg);
	}

	

	private void OnDisable()
	{
		EventCenter.RemoveListener("MyFriendNewMsg", OnChatNewMsg);
		EventCenter.RemoveListener("UnionCompeitionChatSendOrder", OnSendOrderChatMsg);
	}

	/// <summary>
	/// Switches to the chat tab (index 1) and then collapses the panel.
	/// </summary>
	void OnSendOrderChatMsg(object obj){
		//发送接力指挥消息
		_tabGroup.SelectedIndex = 1;
		OnClickCloseChat ();
	}

	/// <summary>
	/// Moves the captain-change handler from the old team to the new one, so passing the same team
	/// again still leaves one handler. A null team leaves no handler but is still passed on to the
	/// order component.
	/// </summary>
	public void ResetTeamModel(UnionCompetitionModelTeam myTeam){
		if (_myTeam != null) {
			_myTeam.OnCaptainChangedEvent -= OnCaptainChanged;
			_myTeam = null;
		}
		_myTeam = myTeam;
		if (_myTeam != null) {
			_myTeam.OnCaptainChangedEvent += OnCaptainChanged;
		}
		_orderComponent.ResetTeamModel (_myTeam);
	}

	void OnCaptainChanged(){
        if(IsCaptain() != _isCaptain)
        {
            _isCaptain = IsCaptain();
            ShowOrderTabText();
        }
		

	}
    void ShowOrderTabText()
    {
        _orderTabText.text = Language.GetText(!_isCaptain ? "UnionCompetition.chat.orderTab.sailor" : "UnionCompeition.chat.orderTab.captain");
        
        _orderTabSelectText.text = _orderTabText.text;
    }

    private void OnChatNewMsg(object obj)
	{
		if (obj == null || !(obj is NewMsgInfo)) {
			return;
		}
		// Outside the editor only Dragon room messages are previewed. In the editor any room type
		// passes, but the text always comes from the last Dragon room message.
		if (Application.isEditor || ((NewMsgInfo)obj).type == MyChatMgr.RoomType.Dragon)
		{
			RoomChatMsg lastRoomMsg = MyChatMgr.Instance.GetlastRoomMsg(MyChatMgr.RoomType.Dragon);
			string text = string.Format("{0}:{1}", Utils.ShortenNick(lastRoomMsg.nick, 6), lastRoomMsg.msg);
			if (!_isOpenChat)
			{
				// Cancelling first restarts the five-second timer on each new message, so an
				// earlier timer cannot hide newer text early.
				CancelInvoke("HideChatNewMsgText");
				_chatNewMsgText.transform.parent.gameObject.SetActive(true);
				_chatNewMsgText.text = text;
				Invoke("HideChatNewMsgText", 5f);
			}
		}
	}

	void HideChatNewMsgText()
	{
		_chatNewMsgText.transform.parent.gameObject.SetActive(false);
		_chatNewMsgText.text = string.Empty;
	}

	void OnTabSelectChanged(int index){
		_chatUnionCompetition.Show (index == 1);
		_orderComponent.Show (index == 0);
	}

	public IEnumerator Initialize(UnionCompetitionModel competitionModel)
	{
		// Waits one frame, then builds the chat and order components in turn. The team must be
		// bound before _isCaptain is computed and the tab text is filled.
		yield return null;
		yield return _chatUnionCompetition.Initialize (competitionModel);
		yield return _orderComponent.Initialize (competitionModel);
		this._compeitionModel = competitionModel;
		this._myTeam = this._compeitionModel.GetMyTeam ();
		this.ResetTeamModel (_myTeam);
		this._isOpenChat = false;
	    _isCaptain = IsCaptain();
		this.OnClickCloseChat ();
        ShowOrderTabText();
		_tabGroup.SelectedIndex = 0;
	}

	void OnClickOpenChat()
	{
		_isOpenChat = true;
		_openRectTran.DOAnchorPos(_openRectInitPos, 0.2f);
		_closeRectTran.DOAnchorPos(_closeRectInitPos, 0.2f);
		_chatNewMsgText.text = string.Empty;
		_tabGroup.SelectedIndex = 0;
	}

	void OnClickCloseChat()
	{
		_isOpenChat = false;
		_openRectTran.DOAnchorPos(_openRectEndPos, 0.2f);
		_closeRectTran.DOAnchorPos(_closeRectEndPos, 0.2f);
	}
}
