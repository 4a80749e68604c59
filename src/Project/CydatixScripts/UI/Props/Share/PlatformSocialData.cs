/*
 * Holds the share report configs loaded from the config center, keyed by subType, along with a
 * fixed set of share types reported by default and a per-day local counter of completed shares.
 * Init must run before the limit or default-status checks, because it creates the local counter
 * and starts the asynchronous config request. Until SetupShareReportConfig runs, lookups find
 * nothing and no limit applies. A share type is over its limit when its config has a nonzero max
 * and today's local count has reached that max.
 */
using System;
using System.Collections.Generic;

public class PlatformSocialData : CSharpSingleton<PlatformSocialData>
{
    /// <summary>
    /// 分享配置
    /// </summary>
    private readonly Dictionary<string, pb.ShareReportConfig> _shareReportConfigList;
    /// <summary>
    /// 上报分享数据类型
    /// </summary>
    private readonly Dictionary<TencentShareType, int> _shareDefault;

    /// <summary>
    /// 分享的本地限制
    /// </summary>
    private ShareLocalConfigData _shareLocalLimitConfig;
    public PlatformSocialData()
    {
        _shareReportConfigList = new Dictionary<string, pb.ShareReportConfig>();
        _shareDefault = new Dictionary<TencentShareType, int>();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        _shareLocalLimitConfig = new ShareLocalConfigData();
        //默认状态
        SetShareDefaultStatus();
        //配置信息
        SetRequestConfig();
    }
    #region 星空上报配置
    /// <summary>
    /// 获取分享配置
    /// </summary>
    private void SetRequestConfig()
    {
        // The request runs as a coroutine, so the configs arrive later through the
        // SetupShareReportConfig callback.
        CoroutineProxy.Start(ConfigCenterMgr.Instance.RequestConfig("ShareReport.bytes", SetupShareReportConfig));
    }

    public void SetupShareReportConfig(object configObject)
    {
        if (configObject == null)
        {
            return;
        }
        // Each load replaces all configs. Keys are subTypes with spaces removed, and two entries
        // that become equal after removal make Dictionary.Add throw.
        _shareReportConfigList.Clear();
        pb.ShareReportConfigAry config = (pb.ShareReportConfigAry)configObject;
        int count = config.ary.Count;
        for (int i = 0; i < count; i++)
        {
            pb.ShareReportConfig shareReportConfig = config.ary[i];
            _shareReportConfigList.Add(shareReportConfig.subType.Replace(" ",string.Empty), shareReportConfig);
        }
    }

    /// <summary>
    /// 获取配置，对应的上报分享类型
    /// </summary>
    /// <param name="subType"></param>
    /// <returns></returns>
    public pb.ShareReportConfig GetShareReportConfig(string subType)
    {
        // This is a linear search that compares the stored subType value exactly, and it returns
        // null when nothing matches or before the configs have loaded.
        foreach (var item in _shareReportConfigList)
        {
            if (item.Value.subType == subType)
            {
                return item.Value;
            }
        }
        return null;
    }
    #endregion
    #region 默认上报
    /// <summary>
    /// 设置上报分享数据类型
    /// </summary>
    private void SetShareDefaultStatus()
    {
        _shareDefault.Clear();
        _shareDefault.Add(TencentShareType.Destroyed, 1); //摧毁
        _shareDefault.Add(TencentShareType.StealCK, 1); //道具神偷
        _shareDefault.Add(TencentShareType.KillBoss, 1); //击败Boss
        _shareDefault.Add(TencentShareType.HelpKillBoss, 1); //助攻击败Boss
        _shareDefault.Add(TencentShareType.BeyondFriend, 1); //超越好友
        _shareDefault.Add(TencentShareType.PuzzleFinish, 1); // 解题通关
    }
    /// <summary>
    /// 获取是否默认上报
    /// </summary>
    /// <param name="shareType"></param>
    /// <returns></returns>
    public bool GetShareDefaultStatus(TencentShareType shareType)
    {
        if (!_shareDefault.ContainsKey(shareType))
        {
            return false;
        }
        // Default reporting needs a value of 1 in the table and also needs the type to be under
        // its limit.
        return _shareDefault[shareType] == 1 && !IsExceedShareLimit(shareType);
    }
    #endregion

    #region 本地限制
    /// <summary>
    /// 超过分享限制
    /// </summary>
    /// <param name="shareType"></param>
    /// <returns></returns>
    public bool IsExceedShareLimit(TencentShareType shareType)
    {
        // The config is looked up by the enum name, so a type with no config has no limit.
        pb.ShareReportConfig shareReprotConf = PlatformSocialData.Instance.GetShareReportConfig(shareType.ToString());
        if (shareReprotConf == null)
        {
            return false;
        }
        int limitCount = _shareLocalLimitConfig.GetShareLimitCount(shareType);
        bool isExceed = false;
        // A max of 0 means no limit. For example, max 3 with 3 shares counted today gives true,
        // and with 2 counted it gives false.
        if (shareReprotConf.max != 0 && shareReprotConf.max <= limitCount)
        {
            isExceed = true;
        }
        return isExceed;
    }
    /// <summary>
    /// 设置分享完成状态
    /// </summary>
    public void SetSocialSharetStatus()
    {
        SetShareFinishStatus(TencentShareType.StealShare);
        SetShareFinishStatus(TencentShareType.ShieldShare);
        SetShareFinishStatus(TencentShareType.PicPiece);
        SetShareFinishStatus(TencentShareType.WheelShare);
    }
    /// <summary>
    /// 设置分享完成状态
    /// </summary>
    /// <param name="shareType">分享类别</param>
    /// <param name="isShare">是否成功</param>
    public void SetShareFinishStatus(TencentShareType shareType, bool isShare = true)
    {
        // Adds one to today's count for the type and writes it to disk right away.
        _shareLocalLimitConfig.AddShareLimitCount(shareType);
    }
    #endregion
}
