/*
 * Holds the update pipeline's shared state in one singleton created on demand: the user id,
 * version strings, hot-update and notice addresses, and flags. LocalGameVersion reads
 * Global.APP_VERSION but writes BootStrap.SVNVersion. Several methods keep values in Unity
 * PlayerPrefs so they survive restarts. Listener and error calls are passed on to Broadcast and
 * EventHelper. CheckSubPack runs PackStatusMachine and then looks at whether an agreement callback
 * was installed in the meantime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Update;
using GCloud;
using System.Text;
using UnityEngine.Events;
using LitJson;
using Newtonsoft.Json;

/// <summary>
/// 供main来创建
/// </summary>
public partial class CSBridge
{
    /// <summary>
    /// This stays null until CreateInstance is called.
    /// </summary>
    public static CSBridge Instance;
    public static void CreateInstance()
    {
        // ??= constructs only while Instance is null, so repeat calls keep the first object and
        // its state.
        Instance ??= new CSBridge();
    }
    /// <summary>
    /// 用户id（数值需要等于platformId）
    /// </summary>
    public string UserId = string.Empty;

    private string remoteVersion;
    /// <summary>
    /// 远端更新包版本
    /// </summary>
    public string RemoteVersion { get => remoteVersion; set => remoteVersion = value; }

    /// <summary>
    /// 本地游戏版本号（这里拿CFBridge来设置真正的粗版本号）
    /// </summary>
    public string LocalGameVersion { get => Global.APP_VERSION; set => BootStrap.SVNVersion = value; }

    /// <summary>
    /// 版本检测资源基础地址URL
    /// </summary>
    public string BalanceHotUpdateAddr = "";

    public string InitBalanceHotUpdateAddr = "";

    /// <summary>
    /// The list is created with the object and returned by reference, so callers edit this same
    /// list.
    /// </summary>
    private List<string> noticeAddressList = new List<string>();
    /// <summary>
    /// 公告地址
    /// </summary>
    public List<string> NoticeAddressList => noticeAddressList;

    public string FuncAddress { get; set; }

    private string clipAvailable;
    /// <summary>
    /// 需求可裁剪空间
    /// </summary>
    public string ClipAvailable
    {
        get => clipAvailable;
        set => clipAvailable = value;
    }
    /// <summary>
    /// 是否有新版本
    /// </summary>
    public bool HasNewVersion = false;

    /// <summary>
    /// 已下载代码资源版本
    /// </summary>
    public string DownloadedRemoteVersion;

    /// <summary>
    /// 运行时错误信息
    /// </summary>
    public string RuntimeError;



    /// <summary>
    /// 转换为Int类型
    /// </summary>
    public long UserIdLong
    {
        get
        {
            long val;
            // TryParse rejects empty, null, non-numeric and out-of-range text, and all of these
            // read as 0. For example, "12345" gives 12345 and "abc" gives 0.
            if (long.TryParse((UserId), out val))
            {
                return val;
            }
            return 0;
        }
    }

    // IOS审核版mod类型
    public bool IsIsoPageUpdate()
    {
        return false;
    }

    /// <summary>
    /// 监听消息
    /// </summary>
    /// <param name="name"></param>
    /// <param name="action"></param>
    public void AddBroadcastHandler(string name, UnityAction<object> action)
    {
        Broadcast.AddListener(name, action);
    }
    public void RemoveBroadcastHandler(string name, UnityAction<object> action)
    {
        Broadcast.RemoveListener(name, action);
    }

    /// <summary>
    /// 错误码通知(里面已经过滤掉了ui的http请求失败的消息)
    /// </summary>
    /// <param name="val"></param>
    public void ReportBomb(object val)
    {
        // Anything that is not an ErrorMsg, null included, is ignored. After the is-check, the
        // as-cast below cannot yield null.
        if (val is ErrorMsg)
        {
            ErrorMsg errMsg = val as ErrorMsg;
            EventHelper.Trigger(EventKey.OnServerErrorCodeNtf, errMsg.code);
        }
    }

    #region 记录本地更新成功时候的版本

    private const string LocalUpdateVersionKey = "LocalUpdateVersion";

    public string GetUpdatedLocalGameVersion()
    {
        // Until RecordLocalUpdateVersion has stored a value, the fixed default string passed here
        // is returned.
        return PlayerPrefs.GetString(LocalUpdateVersionKey, "E4005618A8BAE0DAB9C9FAB9932C82ACGC1.0.011");
    }

    public void RecordLocalUpdateVersion(string versionName)
    {
        PlayerPrefs.SetString(LocalUpdateVersionKey, versionName);
    }

    #endregion

    #region QA使用free标签禁用UpdatePanel
    public bool DisableUpdatePanel()
    {
        bool result = Tools.DisableUpdatePanel();

        return result;
    }
    #endregion

    /// <summary>
    /// 获取真实配置url后赋值 
    /// </summary>
    public void RecordBalanceAddr(string addr)
    {
        InitBalanceHotUpdateAddr = addr;
        // The PlayerPrefs copy, stored under the same name as the field, outlives the session.
        PlayerPrefs.SetString("InitBalanceHotUpdateAddr", addr);
    }

    public string GetRecordTryNum()
    {
        // PlayerPrefs returns an empty string when nothing was stored, and the count is kept as
        // text rather than as an int.
        return PlayerPrefs.GetString("InitTryNum");
    }


    public void RecordTryNum(string num)
    {
        PlayerPrefs.SetString("InitTryNum", num);
    }

    #region 媒体屏蔽协议窗口
    internal Action<List<int>> RequestAgreementFunc;
    /// <summary>
    /// 检查分包状态  
    /// </summary>
    /// 0:没有动作，继续走正常网关流程
    /// 1:取消签署协议，退出游戏
    /// 2:拉取信息，开始主包更新
    /// 3:协议签署完成，等待sdk退出游戏
    /// <param name="types"></param>
    /// <returns></returns>
    public int CheckSubPack(List<int> types)
    {
        // This is reset first so that a callback left over from an earlier check cannot produce 3.
        RequestAgreementFunc = null;
        PackStatusMachine.FillAgreeFlag(types);
        PackStatusMachine.CheckUpdate(isNeedShow: true);
        // It is non-null only if something assigned it during the two PackStatusMachine calls. In
        // that case it receives the same types list and 3 is returned; otherwise
        // PackStatusMachine.UpdateResCode is returned.
        if(RequestAgreementFunc != null)
        {
            RequestAgreementFunc(types);
            return 3;
        }
        else
        {
            return PackStatusMachine.UpdateResCode;
        }
    }
    #endregion
}
