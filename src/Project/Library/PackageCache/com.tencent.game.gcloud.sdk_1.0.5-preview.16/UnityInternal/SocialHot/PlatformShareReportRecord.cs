/*
 * Builds report forms about sharing and "quiet" messages and posts them all to the "report/share"
 * endpoint. ReportOpenType and ReportShareResult fill a share record that is created on first use,
 * and ReportShareData later sends what it holds. ReportQuietResult and ReportQuietData do the same
 * for the quiet record. SetMessageExt builds a '#'-joined string, and WakeUpReport splits a string
 * of that shape and reports by its function field. The records stay in fields of this instance
 * between calls, so the setters must run before the report calls, or those calls return without
 * sending.
 */
using UnityEngine;
using System;
using LitJson;
/// <summary>
/// 上报分享时间类型、用户行为数据、游戏登陆记录
/// </summary>
public class PlatformShareReportRecord : CSharpSingleton<PlatformShareReportRecord>
{
    /// <summary>
    /// Filled by ReportOpenType and ReportShareResult and read by ReportShareData. Nothing here
    /// clears it, so a later report reuses values left by earlier calls.
    /// </summary>
    private ShareReportRecordData _currentShareRecordData;
    /// <summary>
    /// Filled by ReportQuietResult and read by ReportQuietData, with the same lifetime as the share
    /// record.
    /// </summary>
    private QuietReportRecordData _CurrentQuietRecordData;

    /// <summary>
    /// Kept in a field so the HTTP response lambda can call it. It is nulled after each call, so it
    /// runs at most once.
    /// </summary>
    private UnityEngine.Events.UnityAction _reportShareDataCallBack;
    private string _messageExt;
    public PlatformShareReportRecord()
    {
        // Starts empty so GetMessageExt can call ToString before SetMessageExt has run.
        _messageExt = string.Empty;
    }
    
    /// <summary>
    /// 上报打开方式
    /// </summary>
    /// <param name="shareType">分享类别</param>
    /// <param name="openType">打开方式</param>
	public void ReportOpenType(TencentShareType shareType, ShareOpenType openType)
    {
        Debug.Log("PlatformShareReportRecord ReportOpenType shareType:" + shareType.ToString());
        if (_currentShareRecordData == null)
        {
            _currentShareRecordData = new ShareReportRecordData();
        }

        // The config is looked up by the enum's name. ReportShareData sends nothing while the
        // record's ReportConfg is null.
        pb.ShareReportConfig reportConfg = CSharpSingleton<PlatformSocialData>.Instance.GetShareReportConfig(shareType.ToString());
        _currentShareRecordData.SetReprtConfig(reportConfg);
        _currentShareRecordData.SetOpenType(openType);
        Debug.Log("PlatformShareReportRecord  ReportOpenType _currentShareRecordData:" + _currentShareRecordData.ToString());
    }
    /// <summary>
    /// 上报分享结果
    /// </summary>
    /// <param name="status">分享结果状态</param>

    public void ReportShareResult(ShareResultStatus status)
    {
        // Creating the record here lets a result be stored even when ReportOpenType was not called
        // first. No config has then been set through this class, so ReportShareData skips sending
        // it.
        if (_currentShareRecordData == null)
        {
            _currentShareRecordData = new ShareReportRecordData();
        }
        _currentShareRecordData.SetShareResult(status);
        Debug.Log("PlatformShareReportRecord  ReportShareResult :" + _currentShareRecordData.ToString());
    }
    /// <summary>
    /// 上报密语结果
    /// </summary>
    /// <param name="status"></param>
    public void ReportQuietResult(string quietType, QuietResultStatus status)
    {
        if (_CurrentQuietRecordData == null)
        {
            _CurrentQuietRecordData = new QuietReportRecordData();
        }
        // quietType is already a string, so the lookup key is the quiet type itself.
        pb.ShareReportConfig reportConfg = CSharpSingleton<PlatformSocialData>.Instance.GetShareReportConfig(quietType.ToString());
        _CurrentQuietRecordData.SetReprtConfig(reportConfg);
        _CurrentQuietRecordData.SetQuietResult(quietType, status);
        Debug.Log("PlatformShareReportRecord  ReportQuietResult :" + _CurrentQuietRecordData.ToString());
    }

    /// <summary>
    /// 上报Toggle分享
    /// </summary>
    /// <param name="shareType"></param>
    /// <param name="isOn"></param>
    public void ToggleReportShare(TencentShareType shareType, bool isOn)
    {
        // The default status wins: a share that is on by default is reported as Default whatever
        // isOn is. Otherwise it is reported as Initiative only when switched on, and switching off
        // records nothing.
        if (CSharpSingleton<PlatformSocialData>.Instance.GetShareDefaultStatus(shareType))
        {
            ReportOpenType(shareType, ShareOpenType.Default);
        }

        else if (isOn)
        {
            ReportOpenType(shareType, ShareOpenType.Initiative);
        }
    }
    #region 邀请数据
    /// <summary>
    /// 上报有效邀请
    /// </summary>
    public void ReportInviteData()
    {
        // Sends a fixed type 1 with no callback, so the response is ignored.
        WWWForm wForm = new WWWForm();
        wForm.AddField("type", 1);
        HTTP.Submit("report/share", wForm, null);
    }

    /// <summary>
    /// 上报收益
    /// </summary>
    /// <param name="callback">上报完成回调</param>
    public void ReportShareData(UnityEngine.Events.UnityAction callback = null)
    {
        _reportShareDataCallBack = callback;
        // With nothing to send, the callback still runs at once, so callers waiting on completion
        // carry on.
        if (_currentShareRecordData == null || _currentShareRecordData.ReportConfg == null)
        {
            if (_reportShareDataCallBack != null)
            {
                _reportShareDataCallBack();
                _reportShareDataCallBack = null;
            }
            return;
        }
        Debug.Log("[PlatformShareReportRecord] ReportShareData subType:" + _currentShareRecordData.ReportConfg.subType);
        WWWForm wForm = new WWWForm();
        wForm.AddField("type", _currentShareRecordData.ReportConfg.typeValue.ToString());
        wForm.AddField("subType", _currentShareRecordData.ReportConfg.subType);
        wForm.AddField("openType", _currentShareRecordData.OpenType);
        wForm.AddField("subTypeSrc", _currentShareRecordData.ShareResultStatus);
        // The callback runs whatever the code is. The reward is shown only when the code is 0 and
        // "data" is present.
        HTTP.Submit("report/share", wForm, (json, pbObj) =>
        {
            int code = JsonUtils.GetRequestRet(json);
            if (code == 0)
            {
                JsonData data = JsonUtils.GetJson(json, "data");
                if (data != null)
                {
                    RewardMgr.Instance.ShowRewardDirectly(data);
                }
            }
            if (_reportShareDataCallBack != null)
            {
                _reportShareDataCallBack();
                _reportShareDataCallBack = null;
            }
        });

        Debug.Log("[PlatformShareReportRecord] _currentShareRecordData :" + _currentShareRecordData.ToString());
    }
    /// <summary>
    /// 上传密语数据
    /// </summary>
    public void ReportQuietData(int sendCount=1)
    {
        // Nothing is sent without a quiet record and its config.
        Debug.Log("[PlatformShareReportRecord] ReportQuietData :" + (_CurrentQuietRecordData != null ? _CurrentQuietRecordData.ReportConfg : null));
        if (_CurrentQuietRecordData == null || _CurrentQuietRecordData.ReportConfg == null)
            return;
        WWWForm wForm = new WWWForm();
        // Maps the quiet type to the numeric type: "sendHeart" gives 10, "recall" gives 11, and
        // any other value gives 12. WakeUpReport also uses 12 for quiet.
        switch (_CurrentQuietRecordData.QuietType)
        {
            case "sendHeart":
                wForm.AddField("type", 10);
                break;
            case "recall":
                wForm.AddField("type", 11);
                break;
            default:
                wForm.AddField("type", 12);
                break;
        }
        Debug.Log("PlatformShareReportRecord  ReportQuietData :" + _CurrentQuietRecordData.ToString());
        wForm.AddField("subType", _CurrentQuietRecordData.ReportConfg.subType);
        wForm.AddField("subTypeSrc", _CurrentQuietRecordData.QuietResultStatus);
        // Defaults to 1 when the caller gives no count.
        wForm.AddField("count", sendCount);
        HTTP.Submit("report/share", wForm, null);

        Debug.Log("[PlatformShareReportRecord] ReportQuietData :" + _CurrentQuietRecordData.ToString());
    }
    #endregion

    #region 游戏内容
    /// <summary>
    /// 设置游戏内容（第三方登陆数据）
    /// </summary>
    /// <param name="platformFunctionType"></param>
    /// <param name="subType"></param>
    public void SetMessageExt(string platformFunctionType, string subType)
    {
        // Global.isWeiXin selects "wx"; otherwise the platform tag is "qq".
        string plat = Global.isWeiXin ? "wx" : "qq";
        // For example, "wx", "share", "x" and uid 123 give "wx#share#x#123". This is the shape
        // WakeUpReport parses, with the function type at index 1 and the subType at index 2.
        _messageExt = string.Format("{0}#{1}#{2}#{3}", plat, platformFunctionType, subType,Global.userData.uid);
    }
    /// <summary>
    /// 获取游戏内容（第三方登陆数据）
    /// </summary>
    /// <returns></returns>
    public string GetMessageExt()
    {
        Debug.Log("[PlatformShareReportRecord] GetMessageExt :" + _messageExt.ToString());
        return _messageExt;
    }
    /// <summary>
    /// 唤醒上报
    /// </summary>
    /// <param name="gamedata"></param>
    public void WakeUpReport(string gamedata)
    {
        if (string.IsNullOrEmpty(gamedata))
        {
            Debug.Log("[PlatformShareReportRecord] WakeUpReport gamedata is Null:" + gamedata);
            return;
        }
        Debug.Log("[PlatformShareReportRecord] WakeUpReport gamedata:" + gamedata);
        // "wx#share#x#123" splits into infos[1] = "share" and infos[2] = "x". A string with fewer
        // than three fields returns without sending.
        var infos = gamedata.Split('#');
        if (infos.Length <= 2)
        {
            return;
        }
        WWWForm wForm = new WWWForm();
        wForm.AddField("subType", infos[2]);
        // "share" sends type 6 with subTypeSrc 6, and "quiet" sends type 12 with subTypeSrc 52.
        // Any other function type returns before submitting.
        if (infos[1] == "share")
        {
            wForm.AddField("subTypeSrc", 6);
            wForm.AddField("type", 6);//分享唤醒
        }
        else if (infos[1] == "quiet")
        {
            wForm.AddField("type", 12);
            wForm.AddField("subTypeSrc", 52);
        }
        else
        {
            return;
        }
       
        HTTP.Submit("report/share", wForm, null);
    }
    #endregion
}
