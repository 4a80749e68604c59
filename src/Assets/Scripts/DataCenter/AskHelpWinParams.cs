/*
 * Holds the data and callbacks for the ask-for-help window: the friend list, sorted on
 * construction, the recommended list, and optional union settings. Null lists are replaced with
 * empty ones, so the count methods can read them without null checks. The union section stays off
 * until SetUnionInfo is called, which sets IsShowUnion and stores the union callback, description
 * and button-state delegate.
 */
using System.Collections.Generic;
using System;

public class AskHelpWinParams
{
    public List<FriendData> friendList;
    public List<RelationData> recommendList;

    public AskHelpWinParams(List<FriendData> friendList,
        Action<List<FriendData>> onFriendSendClick,
        Action<FriendData> onFriendNotifyClick,
        List<RelationData> recommendFriendList = null)
    {
        IsShowUnion = false;

        this.friendList = friendList;
        if(this.friendList == null)
        {
            this.friendList = new List<FriendData>();
        }
        // List.Sort works in place, so a list passed in by the caller is reordered too.
        this.friendList.Sort(Sort);

        recommendList = recommendFriendList;

        if(recommendFriendList == null)
        {
            recommendList = new List<RelationData>();
        }

        OnFriendSendClick = onFriendSendClick;
        OnFriendNotifyClick = onFriendNotifyClick;
    }


    public delegate bool IsSendButtonColorful();
    private IsSendButtonColorful _isUnionSendButtonColorful;
    public bool IsShowUnion { get; private set; }
    public Action OnUnionSendClick { get; private set; }
    public string UnionDescription { get; private set; }
    public Action<List<FriendData>> OnFriendSendClick { get; private set; }
    public Action<FriendData> OnFriendNotifyClick { get; private set; }

    public void SetUnionInfo(Action onUnionSendClick, 
        IsSendButtonColorful setSendButtonColorfulDelegate = null, 
        string description = null)
    {
        IsShowUnion = true;
        OnUnionSendClick = onUnionSendClick;
        // A null or empty description falls back to the localized AskForHelp.Union.Description
        // text.
        UnionDescription = !string.IsNullOrEmpty(description) ? description : Language.GetText("AskForHelp.Union.Description");
        _isUnionSendButtonColorful = setSendButtonColorfulDelegate;
    }

    public bool IsUnionSendButtonActive()
    {
        // Without a delegate the button counts as active.
        return _isUnionSendButtonColorful == null || _isUnionSendButtonColorful();
    }

    public int GetShowFriendItemCount()
    {
        // Recommended entries fill the list only when there are no friends: 0 friends and 5
        // recommended give 5 rows, while 3 friends give 3 rows whatever the recommended count is.
        return friendList.Count <= 0 ? recommendList.Count : friendList.Count;
    }

    public int GetOnlineFriendCount()
    {
        int count = 0;
        for (int i = 0, iMax = friendList.Count; i < iMax; i++)
        {
            // 在线的算
            if (friendList[i].isOnline)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 排序friend
    /// 在线优先，fb/tencent优先，star、vip降序，uid升序
    /// </summary>
    public int Sort(FriendData a, FriendData b)
    {
        // Equal uid compares as 0. As an example, take two online friends, neither FBandTencent,
        // with star 3 and star 5: the star 5 friend sorts first. With equal star and VIP status,
        // uid 7 comes before uid 9.
        if (a.uid == b.uid)
        {
            return 0;
        }

        if (a.isOnline != b.isOnline)
        {
            return a.isOnline ? -1 : 1;
        }

        bool isFaceBookOrTencent = a.IsType(FriendType.FBandTencent);
        bool isFaceBookOrTencent2 = b.IsType(FriendType.FBandTencent);

        if (isFaceBookOrTencent != isFaceBookOrTencent2)
        {
            if (isFaceBookOrTencent || isFaceBookOrTencent2)
            {
                return isFaceBookOrTencent ? -1 : 1;
            }
        }

        if (a.star != b.star)
        {
            return a.star > b.star ? -1 : 1;
        }

        if (a.isVip != b.isVip)
        {
            return a.isVip ? -1 : 1;
        }

        // The uids differ at this point, so the comparison never returns 0 here.
        return a.uid > b.uid ? 1 : -1;
    }
}
