/*
 * Holds the state of one share (share type, optional data object, picture name and chosen scene)
 * and sends it either to the photo panel or to PlatformSocialMgr. Subclasses choose a route by
 * overriding ShareToTencent and ShareToFacebook, which call ShareInterface, ShareSession,
 * ShareSpace, ShareFeed or ShareLink. Platform results come back through OnShareResulteCallBack,
 * which reports a status based on the scene set before the call, then fires OnShareResult once and
 * clears it. Paths that end without a platform share call NoneShareCallBack, so a waiting caller
 * still gets a failed result.
 */
using FairyGUI;
using UnityEngine;




/// <summary>
/// 分享模块的基类
/// </summary>
public class ShareBase
{
    /// <summary>
    /// 分享的回调函数(外部类需要自己设置)
    /// </summary>
    public ShareCallback OnShareResult;


    /// <summary>
    /// The param object is stored as given and may be null; subclasses check its runtime type
    /// before they use it.
    /// </summary>
    public ShareBase(TencentShareType shareType, object param = null)
    {
        this.ShareType = shareType;
        this.DataObj = param;
    }

    /// <summary>
    /// 分享类型
    /// </summary>
    public TencentShareType ShareType { get; private set; }

    /// <summary>
    /// 当前分享所处的场景
    /// </summary>
    public ShareScenceType ShareScence { get; private set; }

    /// <summary>
    /// 当前分享截图的文件路径
    /// </summary>
    public string PicName { get; private set; }

    /// <summary>
    /// 数据对象（暂时用于相关界面变化数据传输）
    /// </summary>
    public object DataObj { get; private set; }

    /// <summary>
    /// 添加截图文件路径
    /// </summary>
    /// <param name="pic"></param>
    protected virtual void SetPicName(string pic)
    {
        this.PicName = pic;
    }

    /// <summary>
    /// 显示分享界面
    /// </summary>
    public void ShareInterface()
    {
        // The panel hands back a plain object. Only a ShareResultStatus is reported, but both
        // branches end in NoneShareCallBack, so OnShareResult always receives IsSucc false from
        // this path.
        CoroutineProxy.Start(
            MonoSingleton<UIManager>.Instance.
            OpenWin(WinID.CameraPhotoPanel, (arg) =>
            {
                if (arg is ShareResultStatus)
                {
                    ShareResultStatus status = (ShareResultStatus)arg;
                    this.ReportShareData(status);
                    this.NoneShareCallBack();
                }
                else
                {
                    this.NoneShareCallBack();
                }
            },
            new CameraPhotoPanelData(this.ShareType, this.DataObj)));
    }

    /// <summary>
    /// 分享到会话
    /// </summary>
    public void ShareSession()
    {
        // ShareScence changes only on the Tencent platform. On other platforms, the value left by
        // an earlier call on this object, or the default, decides which status
        // ReportShareResultSucc sends.
        if (Global.platform == Platform.Tencent)
        {
            this.ShareScence = ShareScenceType.Session;
        }
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(this.ShareType, this.PicName, OnShareResulteCallBack, null);
    }

    /// <summary>
    /// 分享到空间
    /// </summary>
    public void ShareSpace()
    {
        if (Global.platform == Platform.Tencent)
        {
            // Both logins share through ShareFriend, but a WX login is reported as space and any
            // other login as Friend.
            if (Global.loginType == LoginType.WX)
            {
                this.ShareScence = ShareScenceType.space;
            }
            else
            {
                this.ShareScence = ShareScenceType.Friend;
            }
        }
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(this.ShareType, this.PicName, OnShareResulteCallBack);
    }

    /// <summary>
    /// 分享到feed好友平台
    /// </summary>
    public void ShareFeed(string platformId = null)
    {
        // Unlike ShareSession and ShareSpace, this sets the scene on every platform. It reuses
        // ShareSession and only adds the optional platformId.
        this.ShareScence = ShareScenceType.Friend;
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(this.ShareType, this.PicName, OnShareResulteCallBack, platformId);
    }

    /// <summary>
    /// 分享到链接平台
    /// </summary>
    public void ShareLink()
    {
        this.ShareScence = ShareScenceType.space;
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(this.ShareType, this.PicName, OnShareResulteCallBack);
    }

    /// <summary>
    /// 分享的入口(外部类可直接调用,也可以自己写分享的入口来调用ShareToFacebook,ShareToTencent,ShareToEditor)
    /// </summary>
    public void Share()
    {
        // Share always goes through ShareToFacebook, so ShareToTencent and ShareToEditor run only
        // when a caller invokes them directly.
        ShareToFacebook();
    }

    /// <summary>
    /// 分享到腾讯
    /// </summary>
    public virtual void ShareToTencent()
    {
    }

    /// <summary>
    /// 分享到facebook
    /// </summary>
    public virtual void ShareToFacebook()
    {
    }

    /// <summary>
    /// 分享到编辑器内
    /// </summary>
    public virtual void ShareToEditor()
    {
    }

    /// <summary>
    /// 分享会话或朋友圈回调
    /// </summary>
    /// <param name="result"></param>
    private void OnShareResulteCallBack(FriendShareResult result)
    {
        // On success the order is: report the status for the scene, post the task report, then let
        // the subclass record its daily mission. Any failure is reported as Close, whatever the
        // scene.
        if (result.IsSucc)
        {
            this.ReportShareResultSucc();
            //分享数据上报
            this.ShareDataReport();
            //记录到每日任务
            this.DailyTaskRecord();
        }
        else
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
        }

        // The callback is cleared after one call, so a caller must set it again before each share
        // if it wants the next result.
        if (this.OnShareResult != null)
        {
            this.OnShareResult(result);
            this.OnShareResult = null;
        }

        //上传分享数据
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);

    }

    /// <summary>
    /// 上传分享数据
    /// </summary>
    private void ReportShareData(ShareResultStatus status)
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(status);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
    }

    /// <summary>
    /// 上传分享结果
    /// </summary>
    private void ReportShareResultSucc()
    {
        // If the scene matches none of these three values, no success status is sent, though the
        // data report and mission record still run.
        if (this.ShareScence == ShareScenceType.Session)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Session);
        }
        else if (this.ShareScence == ShareScenceType.Friend)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Friend);
        }
        else if(this.ShareScence == ShareScenceType.space)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Space);
        }
    }

    /// <summary>
    /// 分享数据上报
    /// </summary>
    private void ShareDataReport()
    {
        // Sends a form whose only field is id = share to the task/report/ endpoint.
        WWWForm form = new WWWForm();
        form.AddField("id", "share");
        HTTP.Submit("task/report/", form,null,false);
    }

    /// <summary>
    /// 记录到每日任务
    /// </summary>
    public virtual void DailyTaskRecord()
    {

    }

    /// <summary>
    /// 非分享回调
    /// </summary>
    protected void NoneShareCallBack()
    {
        // Builds a failed result so a caller waiting on OnShareResult is released even when no
        // platform share happened. If no callback is set, nothing happens.
        if (this.OnShareResult != null)
        {
            FriendShareResult result = new FriendShareResult();
            result.IsSucc = false;
            this.OnShareResult(result);
            this.OnShareResult = null;
        }
    }
}
