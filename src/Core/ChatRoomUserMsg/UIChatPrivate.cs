/*
 * Private chat window with one friend, whose uid arrives as the open parameter. The uid is
 * published through the static ChatingUid, which the list component reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatPrivate : UIWin
{
	[SerializeField]
	private UIChatPrivateComponent _chat;

	[SerializeField]
	private Button _btnClose;

	[SerializeField]
	private Text _nick;

	public static int ChatingUid
	{
		get;
		private set;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		_btnClose.onClick.AddListener(delegate
		{
			Close(null);
		});
	}

	/// <summary>
	/// openParams must be a boxed int, and the uid must resolve to a friend because its names are
	/// read. ChatingUid is set before RebuildContent because the list reads it.
	/// </summary>
	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		ChatingUid = (int)openParams;
		FriendData friendByUid = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(ChatingUid);
		_chat.RebuildContent();
		_nick.text = Utils.ShortenNick(!string.IsNullOrEmpty(friendByUid.remarkName) ? friendByUid.remarkName : friendByUid.name, 8);
		MyChatMgr.Instance.ClearPersonalChatNewTag(ChatingUid);
	}

	/// <summary>
	/// Zero marks that no private chat is open.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();
		ChatingUid = 0;
	}
}
