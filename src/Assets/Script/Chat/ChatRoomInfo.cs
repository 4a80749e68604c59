/*
 * Keeps one chat room's id, a join flag and its messages in arrival order. Ids are always stored
 * in the form returned by Utils.GetMD5RoomId, and MatchRoomId accepts either the raw or that
 * converted form. GetLastMsg and GetMsg return a new empty RoomChatMsg, never null, when they find
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;

public class ChatRoomInfo
{
    public string RoomId { get; private set; }

    public bool isJoinSucc;

    private List<RoomChatMsg> _msgs = new List<RoomChatMsg>();
    public int chatCount
    {
        get { return _msgs.Count; }
    }

    public ChatRoomInfo(string roomId)
    {
        ChangeRoom(roomId);
    }

    /// <summary>
    /// 切换当前聊天房间
    /// </summary>
    public void ChangeRoom(string roomId)
    {
        RoomId = Utils.GetMD5RoomId(roomId);
        // The message list is kept across a room change; call CleanUpMsg to drop it.
        isJoinSucc = false;
    }

    /// <summary>
    /// 添加信息到聊天房间
    /// </summary>
    public void AddMsg(RoomChatMsg msg)
    {
        if (msg == null)
        {
            return;
        }
        _msgs.Add(msg);
    }

    /// <summary>
    /// 获取最后一条消息
    /// </summary>
    public RoomChatMsg GetLastMsg(bool onlyNormalMsg)
    {
        if (_msgs.Count <= 0)
        {
            return new RoomChatMsg();
        }
        if (onlyNormalMsg)
        {
            for (int i = _msgs.Count - 1; i >= 0; i--)
            {
                // With [normal, system] stored, the normal one is returned; if every message is
                // skipped, a new empty message comes back.
                if (_msgs[i].isSystem || _msgs[i].extralInfo != null)
                    continue;
                return _msgs[i];
            }

            return new RoomChatMsg();
        }
        return _msgs[_msgs.Count - 1];
    }

    /// <summary>
    /// 获取指定位置消息
    /// </summary>
    public RoomChatMsg GetMsg(int index)
    {
        if (index < 0 || index >= _msgs.Count)
        {
            return new RoomChatMsg();
        }
        return _msgs[index];
    }

    /// <summary>
    /// 获取缓存的聊天信息
    /// </summary>
    public List<RoomChatMsg> GetMsgs()
    {
        // This is the live list, so changes the caller makes alter this room's cache.
        return _msgs;
    }

    /// <summary>
    /// 清除缓存消息
    /// </summary>
    public void CleanUpMsg()
    {
        _msgs.Clear();
    }

    /// <summary>
    /// 清除过量的缓存消息只保留最近count
    /// </summary>
    public void CleanByLimit(int count)
    {
        if (_msgs.Count > count)
        {
            // Drops the oldest first: 50 messages with count 30 leave the last 30. A negative
            // count makes the range longer than the list, and RemoveRange throws.
            _msgs.RemoveRange(0, _msgs.Count - count);
        }
    }

    /// <summary>
    /// 聊天ID是否匹配
    /// </summary>
    public bool MatchRoomId(string roomId)
    {
        return RoomId.Equals(roomId) || RoomId.Equals(Utils.GetMD5RoomId(roomId));
    }
}
