/*
 * Chat input footer that sends typed text to the room chosen by _chatType, after first checking
 * for debug commands and empty input. The input is cleared after every send attempt. A speaker
 * counter label, refreshed on "ChatHornChange" and on enable, shows the items that world chat uses
 * up.
 */
using UnityEngine;
using UnityEngine.UI;
using ReportEnums;

public class UIChatFoot : MonoBehaviour
{
    [SerializeField] private MyChatMgr.RoomType _chatType;
    [SerializeField] private InputField chatInput;

    // Specially that the world type
    [SerializeField] private Button _btnSpeaker;
    [SerializeField] private Button _btnEnter;
    [SerializeField] private Text _speakerNum;

    private void Awake()
    {
        if (_btnSpeaker != null)
        {
            _btnSpeaker.onClick.AddListener(OnBtnSpeakerClick);
        }
        _btnEnter.onClick.AddListener(OnBtnEnterClick);
        // Registered in Awake and removed in OnDestroy, so the label stays subscribed while the
        // footer is disabled.
        EventCenter.AddListener("ChatHornChange", OnSpeakerNumUpdate);
    }

    private void OnEnable()
    {
        chatInput.text = string.Empty;
        OnSpeakerNumUpdate(null);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("ChatHornChange", OnSpeakerNumUpdate);
    }

    private void OnSpeakerNumUpdate(object obj)
    {
        if (_speakerNum != null)
        {
            _speakerNum.text = Global.userData.Speaker.ValueText;
        }
    }

    public void SetChatType(MyChatMgr.RoomType type)
    {
        _chatType = type;
    }

    private void OnBtnEnterClick()
    {
        // Text taken as a debug command is consumed and never sent as chat.
        if (GameDebuger.ExcuteCommand(chatInput.text))
        {
            chatInput.text = string.Empty;
            return;
        }

        // Whitespace-only input shows a tip for 2 seconds and keeps the text.
        if (string.IsNullOrEmpty(chatInput.text.Trim()))
        {
            TopTip.Show(Language.GetText("UI.MyFriends.chatInput", true), 2F);
            return;
        }

        switch (_chatType)
        {
            case MyChatMgr.RoomType.Private:
                PrivateChat();
                break;
            case MyChatMgr.RoomType.Global:
                GlobalChat();
                break;
            case MyChatMgr.RoomType.Union:
                UnionChat();
                break;
			case MyChatMgr.RoomType.Dragon:
				UnionCompetitionChat ();
				break;
        }

        // Cleared whether or not the send went through, including when the room was not joined or
        // the type has no case above.
        chatInput.text = string.Empty;
    }

    private void PrivateChat()
    {
        if (!MyChatMgr.isChatLoginSucc)
        {
            return;
        }
		// The recipient comes from the static UIChatPrivate.ChatingUid, not from this footer.
		MyChatMgr.Instance.SendMessagePersonal(chatInput.text, UIChatPrivate.ChatingUid);
    }

    private void GlobalChat()
    {
        if (!MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Global))
        {
            return;
        }

        // Global chat needs at least one speaker; with none, the quick-buy flow opens and nothing
        // is sent.
        if (Global.userData.Speaker.Value <= 0)
        {
            QuickBuyProp.Buy("speaker", new ReportModules(ReportPrimaryModuleID.chat));
            return;
        }

        MyChatMgr.Instance.SendMessageGlobal(chatInput.text);
    }

    private void UnionChat()
    {
        if (!MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Union))
        {
            return;
        }

        MyChatMgr.Instance.SendMessageRoom(MyChatMgr.RoomType.Union, chatInput.text);
    }

	/// <summary>
	/// Sends to the Dragon room, which follows the same joined-room check as the union chat.
	/// </summary>
	private void UnionCompetitionChat()
	{
		if (!MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Dragon))
		{
			return;
		}

		MyChatMgr.Instance.SendMessageRoom(MyChatMgr.RoomType.Dragon, chatInput.text);
	}

    private void OnBtnSpeakerClick()
    {
        QuickBuyProp.Buy("speaker", new ReportModules(ReportPrimaryModuleID.chat));
    }
}
