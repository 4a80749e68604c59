/*
 * Picks localized Facebook text and sends invites, link shares, feed shares, app requests and
 * notifications through a LoginPlatformFacebook wrapper, then turns each SDK result into a
 * FriendShareResult for the caller. Each public send method first stores the caller's callback in
 * _onShareResult. It then fills the shared FBShareLanguageItem with a randomly chosen text variant
 * and passes that text to the wrapper along with a result handler. The handlers judge success from
 * Cancelled, Error and, for app requests, the parsed raw result. They invoke the stored callback
 * once and then clear it. Because one callback field is shared, a request started before the
 * previous one answers replaces the earlier callback.
 */
using Facebook.Unity;
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// FaceBook语言类。
/// </summary>
public class FBShareLanguageItem
{
    /// <summary>
    /// Title, Msg and LinkName are set only by the Set methods below, and each Set call overwrites
    /// all three.
    /// </summary>
    public string Title
    {
        get;
        private set;
    }

    public string Msg
    {
        get;
        private set;
    }
    public string LinkName
    {
        get ;
        private set;
    }

    /// <summary>
    /// 设置邀请的语言。
    /// </summary>
    public void SetInviteLanguage()
    {
        // The array length only tells how many text variants exist, so a variant index can be
        // drawn.
        var lagCount = Language.GetArray(string.Format("FB.invite.msg"));
        // The integer Random.Range excludes its upper bound, so with 3 variants the index is 0, 1
        // or 2.
        var random = Random.Range(0, lagCount.Length);
        // The same index builds both keys, which keeps the title and message of one variant
        // together; index 2 reads "FB.invite.msg2" and "FB.invite.title2".
        Title = Language.GetText(string.Format("FB.invite.msg{0}", random), true);
        Msg = Language.GetText(string.Format("FB.invite.title{0}", random), true);
        // LinkName has no key of its own and reuses the Title text.
        LinkName = Title;
    }

    public void SetRecallLanguage()
    {
        var lagCount = Language.GetArray(string.Format("FB.recall.msg"));
        var random = Random.Range(0, lagCount.Length);
        Title = Language.GetText(string.Format("FB.recall.msg{0}", random), true);
        Msg = Language.GetText(string.Format("FB.recall.title{0}", random), true);
        LinkName = Title;
    }

    public void SetSpinSentLanguage()
    {
        var lagCount = Language.GetArray(string.Format("FB.SpinSent.msg"));
        var random = Random.Range(0, lagCount.Length);
        Title = Language.GetText(string.Format("FB.SpinSent.msg{0}", random), true);
        Msg = Language.GetText(string.Format("FB.SpinSent.title{0}", random), true);
        LinkName = Title;
    }



    /// <summary>
    /// 设置分享的语言。
    /// </summary>
    /// <param name="shareType"></param>
    public void SetShareLanguage(TencentShareType shareType)
    {
        // The share type's enum name is part of the key, so each share type keeps its own group of
        // variants.
        var lagCount = Language.GetArray(string.Format("FB.share.{0}.desc", shareType.ToString()));
        var random = Random.Range(0, lagCount.Length);
        // Here the index is appended after the whole key: for type T and index 1 the key is
        // "FB.share.T.tittle1".
        Title = Language.GetText(string.Format("FB.share.{0}.tittle", shareType.ToString()) + random, true);
        Msg = Language.GetText(string.Format("FB.share.{0}.desc", shareType.ToString()) + random, true);
        LinkName = Title;
    }

    /// <summary>
    /// The same lookup scheme as SetShareLanguage, keyed by a free string instead of an enum.
    /// </summary>
    public void SetQuietLanguage(string quietType)
    {
        var lagCount = Language.GetArray(string.Format("FB.quiet.{0}.desc", quietType));
        var random = Random.Range(0, lagCount.Length);
        Title = Language.GetText(string.Format("FB.quiet.{0}.tittle", quietType) + random, true);
        Msg = Language.GetText(string.Format("FB.quiet.{0}.desc", quietType) + random, true);
        Debug.Log("Set Quietlangauge:" + quietType);
        LinkName = Title;
    }


    public override string ToString()
    {
        // The base ToString gives the type name, and one line for each text field follows it.
        StringBuilder sb = new StringBuilder(base.ToString());
        sb.AppendLine("tittle:" + Title);
        sb.AppendLine("desc:" + Msg);
        sb.AppendLine("LinkName:" + LinkName);
        return sb.ToString();
    }
}

/// <summary>
/// Facebook 平台操作类。
/// </summary>
public class FacebookPlatformSocial : PlatformSocialBase
{
    LoginPlatformFacebook _fbPlatform;

    FBShareLanguageItem _languageItem;

    /// <summary>
    /// Holds a single pending callback, which is replaced by each new request and cleared once a
    /// result is delivered.
    /// </summary>
    ShareCallback _onShareResult;//分享结果回调。

    /// <summary>
    /// 构造方法。
    /// </summary>
    public FacebookPlatformSocial()
    {
        _fbPlatform = new LoginPlatformFacebook();
        _languageItem = new FBShareLanguageItem();
    }
    /// <summary>
    /// 邀请好友。
    /// </summary>
    /// <param name="onShareResult"></param>
    public override void Invite(ShareCallback onShareResult = null, IEnumerable<string> to = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetInviteLanguage();

        // The "app_non_users" filter limits the Facebook friend picker to friends who do not use
        // the app yet.
        _fbPlatform.InviteRequest(_languageItem.Msg, new List<object>() { "app_non_users" }, _languageItem.Title, OnInviteRequestCallBack);
    }
    /// <summary>
    /// 公开分享朋友圈。
    /// </summary>
    /// <param name="shareType"></param>
    /// <param name="picName"></param>
    /// <param name="onShareResult"></param>
    public override void ShareFriend(TencentShareType shareType, string picName, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;
        _languageItem.SetShareLanguage(shareType);

        // The feed link carries the share type and language, and the picture comes from the CDN
        // path built by GetPicPath.
        _fbPlatform.ShareLink(GetFeedImagelink(shareType), _languageItem.Title, _languageItem.Msg,
            GetPicPath(picName), FBShareCallback);
    }

    /// <summary>
    /// 社区里面分享。
    /// </summary>
    /// <returns></returns>
    public override void ShareSession(TencentShareType shareType, string picName, ShareCallback onShareResult = null,string platformId=null)
    {
        _onShareResult = onShareResult;
        _languageItem.SetShareLanguage(shareType);

        // platformId is passed on unchanged; this is the only share call that uses LinkName.
        _fbPlatform.FeedShare(platformId,GetFeedImagelink(shareType), _languageItem.LinkName,_languageItem.Title, _languageItem.Msg,
            GetPicPath(picName), FBShareCallback);
    }



    /// <summary>
    /// FB分享回调。
    /// </summary>
    /// <param name="result"></param>
    private void FBShareCallback(IShareResult result)
    {
        Debug.Log("result.RawResult:" + result.RawResult);

        RawResultData resultdata = new RawResultData(result.RawResult);
        // A cancel is checked first, so a cancelled share reports failure without showing a tip.
        if (!result.Cancelled)
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                TopTip.Show(Language.GetText("Feed.success", true));
                OnShareResult(true);
            }
            else
            {
                TopTip.Show(Language.GetText("Feed.false", true));
                OnShareResult(false);
            }
        }
        //发表取消。
        else
        {
            OnShareResult(false);
        }
    }
    /// <summary>
    /// 发送体力。
    /// </summary>
    /// <param name="openid"></param>
    /// <param name="onShareResult"></param>
    public override void SendHeart(string openid, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetSpinSentLanguage();

        // A single recipient is wrapped in a list so that the same AppRequest call serves both one
        // and many friends.
        _fbPlatform.AppRequest(_languageItem.Msg, new List<string>() { openid }, GetUId(),
            _languageItem.Title, OnAppRequestCallback);
    }

    /// <summary>
    /// 给多个好友发送体力。
    /// </summary>
    /// <param name="openidList"></param>
    /// <param name="onShareResult"></param>
    public override void SendHeartList(List<string> openidList, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetSpinSentLanguage();

        _fbPlatform.AppRequest(_languageItem.Msg, openidList, GetUId(), _languageItem.Title,
            OnAppRequestCallback);
    }
    /// <summary>
    /// 请求召回。
    /// </summary>
    /// <param name="openidList"></param>
    /// <param name="onShareResult"></param>
    public override void Recall(List<string> openidList, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetRecallLanguage();

        _fbPlatform.AppRequest(_languageItem.Msg, openidList, GetUId(), _languageItem.Title,
            OnAppRequestCallback);
    }

    /// <summary>
    /// The feedType argument is not used by either SendQuiet overload; only type selects the text.
    /// </summary>
    public override void SendQuiet(string type, List<string> openidList, string feedType, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetQuietLanguage(type);

        _fbPlatform.AppRequest(_languageItem.Msg, openidList, GetUId(), _languageItem.Title,
            OnAppRequestCallback);
    }


    public override void SendQuiet(string type, string openid, string feedType, ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetQuietLanguage(type);

        _fbPlatform.AppRequest(_languageItem.Msg, new List<string>() { openid }, GetUId(), _languageItem.Title,
        OnAppRequestCallback);
    }

    public override void SendNotification(string type, string openid = "", string picName = "", ShareCallback onShareResult = null)
    {
        _onShareResult = onShareResult;

        _languageItem.SetQuietLanguage(type);

        // Only the message text is sent here, and no handler is given, so the stored callback is
        // not called from this path.
        _fbPlatform.SendNotification(openid, _languageItem.Msg, GetPicPath(picName));

    }
    //分享结果。
    void OnShareResult(bool isSucc)
    {
        // With no stored callback, nothing is reported and the field stays null.
        if (_onShareResult != null)
        {
            FriendShareResult result = new FriendShareResult();
            result.IsSucc = isSucc;

            _onShareResult(result);
            // Clearing the field after the call means a late or repeated SDK result cannot fire
            // the same callback twice.
            _onShareResult = null;
        }
    }

    //邀请回调。
    void OnInviteRequestCallBack(IAppRequestResult result)
    {
        Debug.Log("result.RawResult:" + result.RawResult);

        string reqID = string.IsNullOrEmpty(result.Error) && !result.Cancelled ? result.RawResult : string.Empty;

        RawResultData resultdata = new RawResultData(result.RawResult);

        // Success also needs HaveTo on the parsed raw result to return true, so a reply without
        // recipients counts as a failure even without an error.
        if (!result.Cancelled && string.IsNullOrEmpty(result.Error)&&resultdata.HaveTo())
        {
            OnShareResult(true);
            // This runs after the callback, so the caller hears of success before the server
            // report is sent.
            ReportInvite(resultdata.to);

            TopTip.Show(Language.GetText("InviteFriend.Tips.SendSuccess", true));
        }
        else
        {
            if (result.Cancelled)
            {
                TopTip.Show(Language.GetText("InviteFriend.Tips.SendCancelled", true));
            }
            else
            {
                // The SDK error text is placed into the localized failure message's format slot.
                TopTip.Show(string.Format(Language.GetText("InviteFriend.Tips.SendFail", true), result.Error));
            }

            OnShareResult(false);
        }
    }
    /// <summary>
    /// 上报好友邀请。
    /// </summary>
    void ReportInvite(string to)
    {
        WWWForm param = new WWWForm();
        param.AddField("target", to);

        // The response is ignored, so a failed report does not affect the invite result already
        // delivered.
        HTTP.Submit("userinvite/send", param, (json, protoData) =>
        { }, false);
    }

    //应用请求回调。
    void OnAppRequestCallback(IAppRequestResult result)
    {
        Debug.Log("FacebookPlatformSocial OnAppRequestCallback RawResultte:" + result);
        Debug.Log("result.RawResult:" + result.RawResult);
        Debug.Log("result.Error:" + result.Error);

        if (_onShareResult != null)
        {
            FriendShareResult friendResult = new FriendShareResult();
            RawResultData resultdata = new RawResultData(result.RawResult);
            // The same three-part test as for invites: not cancelled, no error, and HaveTo returns
            // true.
            friendResult.IsSucc = !result.Cancelled && string.IsNullOrEmpty(result.Error)&&resultdata.HaveTo();
            // Recipients and request id are copied from the SDK result even when IsSucc is false.
            friendResult.To = result.To;
            friendResult.RequestID = result.RequestID;

            _onShareResult(friendResult);
            _onShareResult = null;
        }
    }

    /// <summary>
    /// 请求附带的数据。
    /// </summary>
    /// <returns></returns>
    string GetUId()
    {
        return string.Format("{{0}}", "Island master test!");
    }

    /// <summary>
    /// 获取图片的路径。
    /// </summary>
    /// <param name="pic"></param>
    /// <returns></returns>
    string GetPicPath(string pic)
    {
        // The feed tag sits directly before the file name; for pic "a.png" the path is CdnUrl +
        // "img/" + feedTag + "a.png".
        return Global.CdnUrl + "img/" + Global.userData.feedTag + pic;
    }

    string GetFeedImagelink(TencentShareType shareType)
    {
        var type = shareType.ToString();

        string lagName = Language.CurrentLanguage;

        // Only FindIsland links name a specific island, so its id is appended; an id of 42 gives
        // type "FindIsland42".
        if(shareType==TencentShareType.FindIsland)
        {
            type = type + Global.islandData.islandId;
        }

        // The time parameter is an MD5 of the current UTC ticks joined with the user id, so every
        // call produces a different link.
        return  string.Format(Global.CgiBaseUrl+"/fbShare/show?type={0}&lang={1}&time={2}",type,lagName, Utils.StringToMD5((System.DateTime.Now.ToUniversalTime().Ticks+"_"+Global.userData.uid)));
    }
}
