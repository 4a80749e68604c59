/*
 * Displays one private conversation as a row in the chat list. Init combines the record's nick and
 * VIP flag with FriendMgr's friend data and the last message from MyChatMgr. While enabled, the
 * row listens for new messages for its uid. Each one updates the preview and notice and moves the
 * row to the top. A click opens the private chat.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class UIMyChatRecord : MonoBehaviour
{
	[SerializeField]
	private NickAndIconsUtil _nick;
	[SerializeField]
	private HeadImage _head;
	[SerializeField]
	private Text _lv;
	[SerializeField]
	private Text _lastMsg;
	[SerializeField]
	private GameObject _notice;

	private PersonalChatRecord _record;

	private void OnEnable()
	{
		// Subscribed only while enabled, so hidden rows ignore new messages.
		EventCenter.AddListener("MyFriendNewMsg", SetLastMsgAndNotice);
	}

	private void OnDisable()
	{
		EventCenter.RemoveListener("MyFriendNewMsg", SetLastMsgAndNotice);
	}

	public void Init(PersonalChatRecord record)
	{
		_record = record;
		FriendData data = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(record.uid);
		var nick = new NickAndIconsUtil.NickInfo(_record.nick, 6);
		nick.SetVipStatus(_record.isVIP);
		nick.SetSex(data.sex);
		_nick.Init(nick);
		_lv.text = data.star.ToString();
		_head.SetHead(data.headUrl);
		NewPrivateMsgInfo lastData = new NewPrivateMsgInfo(_record.uid, MyChatMgr.Instance.GetLastPersonalMsg(_record.uid), false);
		SetLastMsgAndNotice(lastData);
	}

	private void SetLastMsgAndNotice(object obj)
	{
		// Ignores payloads that are not NewPrivateMsgInfo, and messages meant for other
		// conversations.
		if (obj == null || (obj is NewPrivateMsgInfo) == false)
			return;
		NewPrivateMsgInfo msgInfo = (NewPrivateMsgInfo)obj;
		if(_record.uid != msgInfo.uid) return;
		// The preview uses the extra info's text when present, otherwise the plain message.
		if (msgInfo.msg.extralInfo == null)
		{
			_lastMsg.text = Utils.ShortenNick(msgInfo.msg.msg, 13);
		}
		else
		{
			_lastMsg.text = Utils.ShortenNick(msgInfo.msg.extralInfo.Msg, 13);
		}
		_notice.SetActive(_record.hasNew);

		// Each update moves this row first, so the latest conversation appears at the top.
		transform.SetAsFirstSibling();
	}

	public void OnBgClick()
	{
		StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, _record.uid));
		// Hides the dot only; _record.hasNew is not changed here.
		_notice.SetActive(false);

		EventCenter.Invoke("OpenPrivateChat", null);
	}
}
