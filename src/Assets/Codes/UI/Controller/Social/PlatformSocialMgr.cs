/*
 * Serves as one singleton entry point for the game's social actions, forwarding share, invite,
 * heart, recall, quiet and notification calls to a single backend object made in the constructor.
 * Invite wraps the caller's callback so that a successful invite also stores a local timestamp and
 * counts a daily mission. The invite window and the CanInviteFriends flag are decided per
 * Global.platform. On the "Logout" event the manager stops listening and calls Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Events;
using XLua;

//PlatformSocialMgr是平台社交集成类
public partial class PlatformSocialMgr : CSharpSingleton<PlatformSocialMgr>
{
    private PlatformSocialBase _curSocial;

    public PlatformSocialMgr()
    {
        // The backend is always FacebookPlatformSocial, whatever Global.platform is, and every
        // forwarding method below uses it.
        _curSocial = new FacebookPlatformSocial();
        // Listened to only once, since OnLogOut removes this handler before it resets.
        EventCenter.AddListener("Logout", OnLogOut);
    }

    public void Init()
    {
        CSharpSingleton<PlatformSocialData>.Instance.Init();
    }

    public bool CanInviteFriends
    {
        get
        {
            // Brarolia and Oasis can always invite; every other platform asks the backend.
            switch (Global.platform)
            {
                case Platform.Brarolia:
                case Platform.Oasis:
                    return true;
            }
            return _curSocial.CanInviteFriends;
        }
    }

    //添加好友前台统一调用UI接口
    public void OpenInviteUI(System.Action<object> callBack = null)
    {
        // Brarolia, Oasis and Tencent all open the same invite window; on any other platform this
        // does nothing and callBack is never called.
        switch (Global.platform)
        {
            case Platform.Brarolia:
            case Platform.Oasis:
                OpenTencentInviteUI(callBack);
                break;
            case Platform.Tencent:
                OpenTencentInviteUI(callBack);
                break;
        }
    }

    private void OpenFaceBookInviteUI()
    {
        // Goes through the singleton's Invite with no result callback, so only the mission and
        // timestamp side effects of a success apply.
        CSharpSingleton<PlatformSocialMgr>.Instance.Invite();
    }

    private void OpenTencentInviteUI(System.Action<object> callBack)
    {
        // The window is skipped only when all three hold: the player is not a Tencent guest, share
        // entries are hidden, and some login type is set.
        if (!Global.isTencentGuest && Global.IsHideShareEntry && Global.loginType != LoginType.None)
            return;
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIInviteFriend, callBack));
    }

    private void OnLogOut(object obj)
    {
        // Removed before Reset so this handler is not called again for the same manager.
        EventCenter.RemoveListener("Logout", OnLogOut);
        Reset();
    }

    public void ShareFriend(TencentShareType type, string picName, ShareCallback onShareResult = null)
    {
        _curSocial.ShareFriend(type, picName, onShareResult);
    }

    public void ShareSession(TencentShareType type, string picName, ShareCallback onShareResult = null, string platformId = null)
    {
        _curSocial.ShareSession(type, picName, onShareResult, platformId);
    }

    public void Invite(ShareCallback onShareResult = null, IEnumerable<string> to = null)
    {
        Debug.LogWarning("PlatformSocialMgr.Invite");
        // The backend callback is wrapped so that success side effects happen before the caller's
        // own callback.
        _curSocial.Invite((FriendShareResult result) =>
        {
            Debug.LogWarning("callBack ", result.IsSucc);
            if (result.IsSucc)
            {
                // Stores the local timestamp as text and records one "invite" daily mission step,
                // only when the result reports success.
                UserPrefs.SetString("SendInviteSuccDate", NewDays.LocalTimeStamp.ToString());
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("invite", 1);
            }
            // The caller's callback gets both successful and failed results.
            if (onShareResult != null)
            {
                Debug.LogWarning("onShareResult != null");
                onShareResult(result);
            }
        }, to);
    }

    public void SendHeart(string openid, ShareCallback onShareResult = null)
    {
        _curSocial.SendHeart(openid, onShareResult);
    }

    public void SendHeart(List<string> openidList, ShareCallback onShareResult = null)
    {
        // The list overload goes to the backend's SendHeartList rather than calling SendHeart once
        // per id.
        _curSocial.SendHeartList(openidList, onShareResult);
    }

    public void Recall(List<string> openidList, ShareCallback onShareResult = null)
    {
        _curSocial.Recall(openidList, onShareResult);
    }

    public void SendQuiet(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        _curSocial.SendQuiet(type, openid, feedType, onShareResult);
    }

    public void SendQuiet(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
    {
        _curSocial.SendQuiet(type, openidList, feedType, onShareResult);
    }

    // 发送通知
    public void SendNotification(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        _curSocial.SendNotification(type, openid, feedType, onShareResult);
    }
}
