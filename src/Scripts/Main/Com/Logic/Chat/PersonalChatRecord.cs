/*
 * Private chat history with one friend, holding a display name that prefers the remark name, a VIP
 * flag and an unread flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class PersonalChatRecord
{
    public int uid;
    public string nick;
    public bool isVIP;
    public bool hasNew;
    public List<ChatMsg> msgs = new List<ChatMsg>();

    public PersonalChatRecord(FriendData friend)
    {
        uid = friend.uid;
        nick = !string.IsNullOrEmpty(friend.remarkName) ? friend.remarkName : friend.name;
        isVIP = friend.isVip;
    }

    public void RefreshHasNew(ChatMsg msg)
    {
        // The record is marked new only for another user's message while that friend's chat is not
        // the one open.
        hasNew = msg.senderID != Global.userData.uid && UIChatPrivate.ChatingUid != uid;
    }
}
