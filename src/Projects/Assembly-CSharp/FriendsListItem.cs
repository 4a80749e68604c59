/*
 * Shows one friend row's name and head image from an IFriendData, with empty values when there is
 * none. Subclasses supply the name details and can show union info through SetUnion.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsListItem : MonoBehaviour
{
    public HeadImage head;
    public NickAndIconsUtil nick;

    protected IFriendData _data;

    public virtual void SetData(IFriendData value)
    {
        this._data = value;
        if (this._data == null)
        {
            // With no data the name and head are shown empty.
            this.nick.Init(new NickAndIconsUtil.NickInfo(string.Empty, 1));
            this.head.SetHead(1, string.Empty);
        }
        else
        {
            this.nick.Init(this.GetNickData());
            this.head.SetHead(0, this._data.FriendData.headUrl);
        }
    }

    protected virtual NickAndIconsUtil.NickInfo GetNickData()
    {
        // Subclasses override this to fill in the name and its icons.
        return new NickAndIconsUtil.NickInfo(string.Empty, 1);
    }

    protected void SetUnion(GameObject union, Text unionName, Image unionFlag)
    {
        var isInUnion = this._data != null && this._data.FriendData != null;
        // The union row shows only when the friend data has a non-empty family name, which is
        // shortened through ShortenNick with 6.
        var unionInfo = isInUnion && !string.IsNullOrEmpty(this._data.FriendData.familyName);
        if (unionInfo)
        {
            unionName.text = Utils.ShortenNick(this._data.FriendData.familyName, 6);
            unionFlag.sprite = Global.GetUnionFlag(this._data.FriendData.familyIcon);
        }
        union.gameObject.SetActive(unionInfo);
    }
}
