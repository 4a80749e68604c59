using UnityEngine;
using UnityEngine.UI;

public class UIDungeonInviteItem : MonoBehaviour
{
    [SerializeField]
    private HeadImage _head;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Button _inviteBtn;

    private FriendData _friend;

    private void Awake()
    {
        _inviteBtn.onClick.AddListener(OnInviteClick);
    }

    public void Init(FriendData friend)
    {
        _friend = friend;
        _head.SetHead(friend.headUrl);
        _name.text = Utils.ShortenNick(string.IsNullOrEmpty(friend.remarkName) ? friend.name : friend.remarkName, 6);
        _inviteBtn.interactable = true;
    }

    private void OnInviteClick()
    {
        MyChatMgr.Instance.SendMessagePersonal(Language.GetText("UnionChat.DungeonHelp.tips.msg", true), _friend.uid, CSharpSingleton<AdditionalChatMgr>.Instance.CreateDungeonHelpJson());
        _inviteBtn.interactable = false;
    }
}
