/*
 * Tracks two carnival tutorial prompts, bomb defusing and coin collecting, and decides when each
 * may still appear. Trigger history is kept in UserPrefs. Once a prompt reaches its limit of two
 * triggers, it is reported to GuideMgr. The constructor subscribes to Logout and loads saved
 * state; on logout the handler unsubscribes and calls Reset. Bomb-defuse history is a '|'-joined
 * list of timestamps whose latest entry limits display to once per day, while coin collecting
 * keeps a plain counter. A separate coroutine asks the server to start the 3D bomb-attack guide
 * and records locally when that request should not be repeated.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 嘉年华的新手引导管理器
/// </summary>
public class CarnivalGuideMgr : CSharpSingleton<CarnivalGuideMgr>
{
    /// <summary>
    /// 弹弹球食物增加游戏最多触发两次新手引导
    /// </summary>
    const int MaxBombDefuseGuideCount = 2;

    /// <summary>
    /// Latest recorded bomb-defuse trigger time, taken as the maximum of the cached list; stays 0
    /// until a record is loaded or made.
    /// </summary>
    long _lastTriggerBombDefuseTimestamp = 0;

    /// <summary>
    /// 是否正在展示拆除炸球的冒泡引导
    /// </summary>
    public bool isShowingDefuseBubbleGuide = false;

    /// <summary>
    /// 收集炸球新手引导最多触发的次数
    /// </summary>
    const int MaxCollectCoinsGuideCount = 2;
    /// <summary>
    /// In-memory copy of the collect-coins trigger count, written back to UserPrefs on every
    /// record.
    /// </summary>
    int _hasCollectCoinsTimes = 0;

    public CarnivalGuideMgr()
    {
        // 注册登出事件
        EventCenter.AddListener("Logout", OnLogout);
        // Saved state is read once here, so later changes to the prefs by other code are not
        // picked up by this instance.
        SetupData();
    }

    void OnLogout(object args)
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        Reset();
    }

    void SetupData()
    {
        SetupBombGuideData();
        SetupCollectCoinsGuideData();
    }

    void SetupBombGuideData()
    {
        // 从本地缓存中读取引导数据
        string cacheData = UserPrefs.GetString(PrefsKeys.CarnivalBombDefuseGuide, string.Empty);
        if (!string.IsNullOrEmpty(cacheData))
        {
            // Tokens that fail to parse are skipped and the largest value wins, e.g.
            // "100|300|x|200" leaves 300.
            string[] timestampList = cacheData.Split('|');
            long timestamp = 0;
            for (int i = 0, length = timestampList.Length; i < length; i++)
            {
                if (long.TryParse(timestampList[i], out timestamp))
                {
                    if (timestamp > _lastTriggerBombDefuseTimestamp)
                    {
                        _lastTriggerBombDefuseTimestamp = timestamp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 是否需要弹出嘉年华的冒泡拆除炸球新手引导（每天限一次）
    /// </summary>
    public bool NeedShowBombDefuseGuide()
    {
        // Both conditions must hold: the begin guide is not yet finished and no trigger was
        // recorded on the current day.
        return !GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombDefuseBegin) && !HasShowDefuseGuideToday();
    }

    /// <summary>
    /// 今天是否已经弹出过嘉年华的冒泡拆除炸球新手引导
    /// </summary>
    bool HasShowDefuseGuideToday()
    {
        return NewDays.IsTodayForTimestamp(_lastTriggerBombDefuseTimestamp);
    }

    /// <summary>
    /// 记录下本次拆除炸球的引导弹出，方便控制多天的引导弹出
    /// </summary>
    public void RecordTriggerBombDefuseGuide()
    {
        // The same LocalTimeStamp clock is later checked by NewDays.IsTodayForTimestamp, so
        // recording now blocks any further display today.
        _lastTriggerBombDefuseTimestamp = NewDays.LocalTimeStamp;
        string cacheData = UserPrefs.GetString(PrefsKeys.CarnivalBombDefuseGuide, string.Empty);
        if (!string.IsNullOrEmpty(cacheData))
        {
            // Appends rather than replaces, e.g. "100" becomes "100|250", so the entry count
            // equals the number of triggers.
            cacheData = string.Format("{0}|{1}", cacheData, _lastTriggerBombDefuseTimestamp);
        }
        else
        {
            cacheData = _lastTriggerBombDefuseTimestamp.ToString();
        }
        UserPrefs.SetString(PrefsKeys.CarnivalBombDefuseGuide, cacheData);

        string[] timestampList = cacheData.Split('|');
        // With the limit of 2, the second recorded trigger reports the begin guide to GuideMgr.
        if (timestampList.Length >= MaxBombDefuseGuideCount)
        {
            GuideMgr.Instance.ReportGuide(GuideID.CarnivalBombDefuseBegin);
        }
    }

    /// <summary>
    /// 是否需要暂停嘉年华的冒泡引导
    /// </summary>
    public bool IsNeedPauseBombDefuseGuide()
    {
        // Returning false here means the guide keeps running while these objects are still
        // missing.
        if (null == Global.Camera || null == GameStateMgr.Instance)
        {
            // 切到岛屿界面的时候开始计时，此时相机可能还在2D状态
            return false;
        }

        // Pauses whenever the camera has left Island status or game content is disabled.
        return Global.Camera.Status != CameraStatus.Island || !GameStateMgr.Instance.ContentEnabled;
    }

    /// <summary>
    /// 请求嘉年华3D引导(Global.BombAttackGuide)
    /// </summary>
    public IEnumerator RequestBombAttackGuide()
    {
        HTTPOperation request = HTTP.Submit("carnival/boomGuide");
        // Yielding the operation resumes the coroutine only after the HTTP request completes.
        yield return request;
        LitJson.JsonData json = request.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            // 激活引导
            GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombAttackGuide);
            GuideMgr.Instance.ReportGuide(GuideID.CarnivalBombAttackGuide);
            // The energy amount is read from the TiLi field under Data and sent as an AddEnergy
            // event keyed by Energy.
            int tili = JsonUtils.GetInt(JsonUtils.GetJson(json, JsonField.Data), JsonField.TiLi);
            EventCenter.Invoke(EventName.AddEnergy, Utils.Hash(JsonField.Energy, tili));
            // Setting this flag to 1 marks the attack guide as done locally.
            UserPrefs.SetInt(PrefsKeys.CarnivalBombAttackGuide, 1);
        }
        else
        {
            //#109344 弹弹球游戏拆除引导中个操作教学循环弹
            // 如果出现错误码143112，则不再请求该请求
            if (ret == 143112)       // 143112 = 拆除游戏次数大于教学
            {
                UserPrefs.SetInt(PrefsKeys.CarnivalBombAttackGuide, 1);
            }
        }
    }

    /// <summary>
    /// 初始化砸炸球的引导
    /// </summary>
    void SetupCollectCoinsGuideData()
    {
        // Restores the count saved by RecordTriggerCollectCoinsGuide; 0 when nothing is saved.
        _hasCollectCoinsTimes = UserPrefs.GetInt(PrefsKeys.CarnivalCollectCoinsGuide, 0);
    }

    /// <summary>
    /// 嘉年华收集炸球的新手引导
    /// </summary>
    /// <returns><c>true</c>, if show collect balls guide was needed, <c>false</c> otherwise.</returns>
    public bool NeedShowCollectCoinsGuide()
    {
        // Unlike the bomb-defuse prompt, there is no once-per-day limit; only the finish state
        // matters.
        return !GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalCollectCoins);
    }

    /// <summary>
    /// 记录下本次砸炸球的引导触发次数，方便控制多天的引导弹出
    /// </summary>
    public void RecordTriggerCollectCoinsGuide()
    {
        ++_hasCollectCoinsTimes;
        UserPrefs.SetInt(PrefsKeys.CarnivalCollectCoinsGuide, _hasCollectCoinsTimes);
        // Increment, persist, then check: the second call reports CarnivalCollectCoins to
        // GuideMgr.
        if (_hasCollectCoinsTimes >= MaxCollectCoinsGuideCount)
        {
            GuideMgr.Instance.ReportGuide(GuideID.CarnivalCollectCoins);
        }
    }
}
