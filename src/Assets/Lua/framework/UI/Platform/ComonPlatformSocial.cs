/*
 * A platform social implementation in which all eight sharing, invite, heart, recall and
 * quiet-send operations do nothing but report failure through FailShareResult. The caller's
 * callback is passed on unchanged, and it defaults to null when the caller omits it.
 */
using System.Collections.Generic;
using XLua;

public class ComonPlatformSocial : PlatformSocialBase
{
    public override void Invite(ShareCallback onShareResult = null, IEnumerable<string> to = null)
    {
        FailShareResult(onShareResult);
    }

    public override void ShareFriend(TencentShareType shareType, string picName, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }

    public override void ShareSession(TencentShareType shareType, string picName, ShareCallback onShareResult = null, string platformId = null)
    {
        FailShareResult(onShareResult);
    }

    public override void SendHeart(string openid, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }

    public override void SendHeartList(List<string> openidList, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }

    public override void Recall(List<string> openidList, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }

    public override void SendQuiet(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }

    public override void SendQuiet(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        FailShareResult(onShareResult);
    }
}
