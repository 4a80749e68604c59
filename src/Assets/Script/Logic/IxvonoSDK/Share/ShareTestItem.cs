/*
 * Holds one share request (type, payload and picture name) and sends it through PlatformSocialMgr
 * to a session or friend target, recording the scene it used in ShareScence. Every platform send
 * uses OnShareResulteCallBack, which reports the outcome to PlatformShareReportRecord and posts a
 * task report on success. It then forwards the result to OnShareResult once and finally reports
 * null share data. Share itself only calls the virtual ShareToFacebook, whose base body is empty,
 * so on this class alone Share sends nothing.
 */
using IxvonoSDK;
using UnityEngine;

public class ShareTestItem
{
    /// <summary>
    /// This is the caller's result handler; it is cleared after one invocation, so it must be set
    /// again before each new share.
    /// </summary>
    public ShareCallback OnShareResult;

    public ShareTestItem(TencentShareType shareType, object param = null)
    {
        ShareType = shareType;
        DataObj = param;
    }

    public TencentShareType ShareType { get; private set; }

    public ShareScenceType ShareScence { get; private set; }

    public string PicName { get; private set; }

    public object DataObj { get; private set; }

    protected virtual void SetPicName(string pic)
    {
        PicName = pic;
    }

    //分享到Session
    public void ShareSession()
    {
        // The scene is recorded only on the Tencent platform; elsewhere ShareScence keeps its
        // previous value.
        if (Global.platform == Platform.Tencent)
        {
            ShareScence = ShareScenceType.Session;
        }

        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(ShareType, PicName, OnShareResulteCallBack, null);
    }

    //分享到好友
    public void ShareSpace()
    {
        if (Global.platform == Platform.Tencent)
        {
            // A loginType of 3 records the share as space, and any other login type records it as
            // Friend.
            if (Global.loginType == 3)
            {
                ShareScence = ShareScenceType.space;
            }
            else
            {
                ShareScence = ShareScenceType.Friend;
            }
        }

        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(ShareType, PicName, OnShareResulteCallBack);
    }

    public void ShareFeed(string platformId=null)
    {
        // Unlike ShareSession, the scene is set to Friend on every platform, and platformId is
        // forwarded to the platform call.
        ShareScence = ShareScenceType.Friend;

        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(ShareType, PicName, OnShareResulteCallBack,platformId);
    }
    //分享到空间
    public void ShareLink()
    {
        ShareScence = ShareScenceType.space;

        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(ShareType, PicName, OnShareResulteCallBack);
    }

    //分享到Messenger
    public void ShareMessengerLink()
    {
        Application.OpenURL("fb-messenger://share/?link= http://game.example&app_id=YOUR_FACEBOOK_APP_ID");
    }

    //具体的分享细节由各个子类实现
    public void Share()
    {
        ShareToFacebook();
    }

    public virtual void ShareToTencent()
    {
    }

    public virtual void ShareToFacebook()
    {
    }

    public virtual void ShareToEditor()
    {
    }

    private void OnShareResulteCallBack(FriendShareResult result)
    {
        // On success the recorded scene is reported, the share task is submitted and
        // DailyTaskRecord runs; on failure Close is reported instead.
        if (result.IsSucc)
        {
            ReportShareResultSucc();
            ShareDataReport();
            DailyTaskRecord();
        }
        else
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
        }

        if (OnShareResult != null)
        {
            OnShareResult(result);
            // Clearing the handler stops a later platform callback from reaching it a second time.
            OnShareResult = null;
        }

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
    }

    private void ReportShareData(ShareResultStatus status)
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(status);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
    }

    private void ReportShareResultSucc()
    {
        // If ShareScence matches none of these three values, no result status is reported.
        if (ShareScence == ShareScenceType.Session)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Session);
        }
        else if (ShareScence == ShareScenceType.Friend)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Friend);
        }
        else if (ShareScence == ShareScenceType.space)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Space);
        }
    }

    private void ShareDataReport()
    {
        var dict = new WWWForm();
        dict.AddField("id", "share");//share 分享任务
        // No completion callback is given, so the outcome of this submission is not observed here.
        HTTP.Submit("task/report/", dict, null, needOverTime: false);
    }

    /// <summary>
    ///     日常任务计息
    /// </summary>
    public virtual void DailyTaskRecord()
    {
    }

    protected void NoneShareCallBack()
    {
        // Reports failure straight to the caller, skipping all the PlatformShareReportRecord
        // reporting done in OnShareResulteCallBack.
        if (OnShareResult != null)
        {
            var result = new FriendShareResult();
            result.IsSucc = false;
            OnShareResult(result);
            OnShareResult = null;
        }
    }
}
