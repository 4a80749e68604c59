using LitJson;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 社交平台操作基类。
/// </summary>
public class PlatformSocialBase
{
    public virtual bool CanInviteFriends
    {
        get { return false; }
    }

    /// <summary>
    /// 邀请好友。
    /// </summary>
    /// <param name="onShareResult"></param>
    public virtual void Invite(ShareCallback onShareResult = null,IEnumerable<string> to=null)
    {

    }
    /// <summary>
    /// 公开分享朋友圈。
    /// </summary>
    /// <param name="shareType"></param>
    /// <param name="picName"></param>
    /// <param name="onShareResult"></param>
    public virtual void ShareFriend(TencentShareType shareType, string picName, ShareCallback onShareResult = null)
    {

    }
    /// <summary>
    /// 社区分享。
    /// </summary>
    /// <param name="shareType"></param>
    /// <param name="picName"></param>
    /// <param name="onShareResult"></param>
    public virtual void ShareSession(TencentShareType shareType, string picName, ShareCallback onShareResult = null,string platformId=null)
    {

    }
    /// <summary>
    /// 发送体力。
    /// </summary>
    /// <param name="openid"></param>
    /// <param name="onShareResult"></param>
    public virtual void SendHeart(string openid, ShareCallback onShareResult = null)
    {

    }

    /// <summary>
    /// 给多个好友发送体力。
    /// </summary>
    /// <param name="openidList"></param>
    /// <param name="onShareResult"></param>
    public virtual void SendHeartList(List<string> openidList, ShareCallback onShareResult = null)
    {

    }

    /// <summary>
    /// 请求召回。
    /// </summary>
    /// <param name="openidList"></param>
    /// <param name="onShareResult"></param>
    public virtual void Recall(List<string> openidList, ShareCallback onShareResult = null)
    {

    }


    /// <summary>
    /// 发送静默通知。
    /// </summary>
    /// <param name="type">通知类型。</param>
    /// <param name="openidList"></param>
    public virtual void SendQuiet(string type,List<string> openidList, string feedType, ShareCallback onShareResult = null)
    {

    }

    public virtual void SendQuiet(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        
    }

    /// <summary>
    /// 发送消息通知。
    /// </summary>
    /// <param name="type"></param>
    /// <param name="openid"></param>
    /// <param name="feedUrl"></param>
    /// <param name="onShareResult"></param>
    public virtual void SendNotification(string type, string openid = "", string feedUrl = "", ShareCallback onShareResult = null)
    {

    }

    /// <summary>
    /// 失败请求结果。
    /// </summary>
    protected void FailShareResult(ShareCallback onShareResult = null)
    {
        FriendShareResult result = new FriendShareResult();
        result.IsSucc = false;
        if (onShareResult != null)
        {
            onShareResult(result);
        }
    }


}
