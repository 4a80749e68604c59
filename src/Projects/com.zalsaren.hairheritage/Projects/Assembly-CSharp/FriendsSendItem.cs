/*
 * A friend row with a send button, union info and a source icon. It locks the button unless the
 * friend's type is in the context's sendFriendTypes, and on click it hides the send panel and
 * passes the friend to the context callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsSendItem : FriendsListItem
{
    public Button sendBtn;
	public GameObject union;
	public Text unionName;
	public Image unionFlag;

    public FriendSrcIcon _src;

    private void Awake()
    {
        this.sendBtn.onClick.AddListener(this.OnClickSend);
    }

    public override void SetData(IFriendData value)
    {
        base.SetData(value);
        if (value != null) this._src.SetIcon(value.FriendData);
        // The button is locked when there is no data or when the friend's type is not in
        // sendFriendTypes.
        Utils.SetButtonLocked(this.sendBtn, value == null || !value.FriendData.IsType(AngryBirdContext.Instance.data.sendFriendTypes));
        this.SetUnion(this.union, this.unionName, this.unionFlag);
    }

    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        // The name carries VIP and sex icons taken from the friend data.
        var data = new NickAndIconsUtil.NickInfo(this._data.FriendData.name, 5);
        data.SetVipStatus(this._data.FriendData.isVip);
        data.SetSex(this._data.FriendData.sex);
        return data;
    }

    private void OnClickSend()
    {
        // The panel is hidden first, then the callback, if one is set, receives the chosen friend.
        SendFriendsPanel.Hide();
        if (SendFriendsContext.Instance.onSendFriends != null)
        {
            SendFriendsContext.Instance.onSendFriends(this._data.FriendData);
        }
    }
}
