/*
 * A lazily created singleton holds the friend list for the send-friends panel and the callback its
 * caller passed in. ShowPanel stores that callback and starts the panel's Show coroutine. The
 * panel then calls NeedRequestData, SetupData when data is stale, and HasFriends. A "Logout" event
 * clears the static instance, so the next Instance access builds a fresh one with no data.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class SendFriendsContext
{
    public static SendFriendsContext mInstance;
    private float lastRequestTime;

    public SendFriendsContext() {
        EventCenter.AddListener("Logout", OnLogout);
    }

    public static SendFriendsContext Instance
    {
        get
        {
            return mInstance ?? (mInstance = new SendFriendsContext());
        }
    }

    UnityAction<FriendData> _onSendFriends;

    public UnityAction<FriendData> onSendFriends
    {
        get { return _onSendFriends; }
        private set { _onSendFriends = value; }
    }

    List<FriendData> _datas;
    public System.Collections.Generic.List<FriendData> datas
    {
        get { return _datas; }
        private set { _datas = value; }
    }

    public void ShowPanel(UnityAction<FriendData> onSendFriends)
    {
        this.onSendFriends = onSendFriends;
        CoroutineProxy.Start(SendFriendsPanel.Show());
    }

    public bool NeedRequestData()
    {
        // Time.time counts seconds since startup, so data counts as stale when it was never built
        // or more than 180 seconds have passed since lastRequestTime.
        return datas == null || UnityEngine.Time.time - lastRequestTime > 180;
    }

    public bool HasFriends()
    {
        return datas != null && datas.Count > 0;
    }

    public void SetupData()
    {
        var friends = FriendMgr.Instance.GetFriendListByType(AngryBirdContext.Instance.data.sendFriendTypes);
        // An empty result still stores an empty list, not null, so HasFriends reports false.
        if (friends.Count <= 0)
        {
            datas = new System.Collections.Generic.List<FriendData>();
        }
        else
        {
            TradeSystemMgr.Instance.SortTradeFriendList(friends, AngryBirdContext.Instance.data.tradeCountDict);
            datas = friends;
        }
    }

    private static void OnLogout(object args)
    {
        mInstance = null;
    }
}
