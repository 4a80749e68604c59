/*
 * Tracks whether the player's current island is under a curse that drops one level at a time on a
 * timer. It exposes the remaining time, the current production rate and the reward status to the
 * UI. ParseData loads the server state and anchors the next level change to the local clock.
 * IsBeCursed, TotalLeftSecond and GetCurrentRate load the per-island level table from the config
 * center on first use and move CurrentLevel forward through CalibrateLevelAndLeftTime whenever
 * time is read. OnBuildingComplete makes the reward claimable, and GetReward claims it from the
 * server, which ends the curse state and opens the reward window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 岛屿诅咒管理类。
/// </summary>
public class IslandCurseMgr : MonoSingleton<IslandCurseMgr>
{
    /// <summary>
    /// 所有岛屿最高的诅咒等级。
    /// </summary>
    public const int MaxCurseLevel = 5;

    /// <summary>
    /// 所有岛屿最低显示角色Spine的诅咒等级。
    /// </summary>
    public const int MinShowSpineLevel = 3;

    /// <summary>
    /// 各岛屿的诅咒等级配置表。
    /// </summary>
    private Dictionary<int, List<IslandCurseConfig>> _configDict = new Dictionary<int, List<IslandCurseConfig>>();

    /// <summary>
    /// 是否被诅咒的标志。
    /// </summary>
    private bool _isBeCursed = false;

    /// <summary>
    /// 产生诅咒的岛屿ID。
    /// </summary>
    private int _curseIslandID = 0;

    /// <summary>
    /// 下次切换诅咒等级的时间戳。
    /// </summary>
    private long _changeLevelTimestamp = 0;

    /// <summary>
    /// 当前诅咒等级。
    /// </summary>
    public int CurrentLevel { get; private set; }

    /// <summary>
    /// 奖励领取状态。
    /// </summary>
    public RewardStatus Status { get; private set; }

    /// <summary>
    /// 由于建造指定建筑造成诅咒等级降低后的目标等级。
    /// </summary>
    public int CompleteLevel { get; private set; }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        CurrentLevel = 0;
        Status = RewardStatus.CanNotGet;
        CompleteLevel = 0;
        _isBeCursed = false;
        _curseIslandID = 0;
        _changeLevelTimestamp = 0;
        // Dropping the task lets the next ParseData build a fresh one instead of reusing this one.
        _autoShowCurseGameTask = null;
    }

    /// <summary>
    /// 解析岛屿诅咒信息数据。
    /// </summary>
    public void ParseData(JsonData json)
    {
        // A null payload leaves every field as it was, so any earlier curse state stays in effect.
        if (json == null)
        {
            return;
        }

        _isBeCursed = true;
        // The curse is bound to whichever island is loaded at parse time; later checks compare
        // against the island loaded then and treat any other island as not cursed.
        _curseIslandID = Global.islandData.islandId;
        // The server sends a relative countdown, which is turned into an absolute local timestamp
        // so later reads can compute elapsed time; for example curDownTime 600 at local time 1000
        // gives 1600.
        _changeLevelTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "curDownTime", 0);
        CurrentLevel = JsonUtils.GetInt(json, "curCurseLv", 0);
        CompleteLevel = JsonUtils.GetInt(json, "lightLv", 0);
        Status = (RewardStatus)JsonUtils.GetInt(json, "curseStatus", 0);

        // The task is built only once and reused on later parses; its action opens the curse
        // window and marks the task complete, with AutoShowCursePredicate passed as its condition.
        _autoShowCurseGameTask = _autoShowCurseGameTask ??
                                 new GameTask(() =>
                                 {
                                     StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIslandCurse));
                                     _autoShowCurseGameTask.Complete();
                                 }, AutoShowCursePredicate);
        _autoShowCurseGameTask.Invoke();
    }

    /// <summary>
    /// 自动弹出诅咒界面任务的条件。
    /// </summary>
    /// <returns></returns>
    private bool AutoShowCursePredicate()
    {
        // Besides the game, camera and content checks, this calls IsBeCursed, which can also lower
        // CurrentLevel as a side effect.
        return Global.gameStatus == GameStatus.Playing && Global.Camera.Status == CameraStatus.Island &&
               GameStateMgr.Instance.ContentEnabled && IsBeCursed();
    }

    /// <summary>
    /// 完成诅咒等级建筑建造。
    /// </summary>
    public void OnBuildingComplete()
    {
        // Only a live curse on the same island whose reward is still CanNotGet can switch to
        // CanGet; repeated calls after that return here.
        if (!_isBeCursed || _curseIslandID != Global.islandData.islandId || Status != RewardStatus.CanNotGet)
        {
            return;
        }

        Status = RewardStatus.CanGet;
        // The claimable level is CurrentLevel as of the last calibration, which happens whenever
        // the remaining time or rate was last read.
        CompleteLevel = CurrentLevel;
        // The cursed island's handbook entry is updated to mirror the new status and level.
        HandbookMgr.Instance.GetHandbookData(_curseIslandID).RefreshCurseInfo(Status, CompleteLevel);
    }

    /// <summary>
    /// 领取诅咒等级建造建造后的奖励。
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetReward()
    {
        WWWForm form = new WWWForm();
        form.AddField("planet", Global.islandData.islandId);
        HTTPOperation operation = HTTP.Submit("userplanet/curse/", form);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        // On any other result nothing changes, so the reward stays claimable and the curse window
        // stays open.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            // The server's level replaces the local one, and HasGot makes IsCurseStatus fail, so
            // from here on the island counts as not cursed and GetCurrentRate returns 1.
            CompleteLevel = JsonUtils.GetInt(json, "curCurseLv", 0);
            Status = RewardStatus.HasGot;
            HandbookMgr.Instance.GetHandbookData(_curseIslandID).RefreshCurseInfo(Status, CompleteLevel);

            // The curse window is replaced by the reward window, which receives CompleteLevel as
            // its open parameter.
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIIslandCurse);
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIslandCurseReward, null, CompleteLevel));
        }
    }

    /// <summary>
    /// 检查岛屿当前是否被诅咒。
    /// </summary>
    /// <returns></returns>
    public bool IsBeCursed()
    {
        // The level table is required; without it the island is reported as not cursed regardless
        // of server state.
        object configObject = MonoSingleton<ConfigCenterMgr>.Instance.GetConfig("PlanetCurse.bytes");
        if (configObject == null)
        {
            return false;
        }

        SetupConfig(configObject);

        if (!IsCurseStatus())
        {
            return false;
        }

        // Reading TotalLeftSecond calibrates the level, so this call can lower CurrentLevel; the
        // curse lasts until the time through level 1 has run out.
        return TotalLeftSecond > 0;
    }

    /// <summary>
    /// 检查诅咒状态。
    /// </summary>
    private bool IsCurseStatus()
    {
        if (!_isBeCursed)
        {
            return false;
        }

        if (_curseIslandID != Global.islandData.islandId)
        {
            return false;
        }

        // Once the reward is claimed the curse no longer counts.
        if (Status == RewardStatus.HasGot)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 解除诅咒的总时间。
    /// </summary>
    public int TotalLeftSecond
    {
        get
        {
            if (!IsCurseStatus())
            {
                return 0;
            }

            List<IslandCurseConfig> islandCurseConfigList = GetConfig(Global.islandData.islandId);
            // An island missing from the table gets an empty list, so Count 0 is below any level
            // of at least 1 and this returns 0.
            if (islandCurseConfigList == null || islandCurseConfigList.Count < CurrentLevel)
            {
                return 0;
            }

            long now = NewDays.LocalTimeStamp;
            CalibrateLevelAndLeftTime(now, islandCurseConfigList);
            // At level 1 the timestamp marks the end of the curse itself, so reaching it means no
            // time is left.
            if (CurrentLevel <= 1 && now >= _changeLevelTimestamp)
            {
                return 0;
            }

            // Remaining time is what is left at the current level plus the full duration of every
            // lower level. Example: level 3, timestamp 100, now 150, level 2 lasting 80 s and
            // level 1 lasting 60 s; calibration drops to level 2 with timestamp 180, then 180 -
            // 150 = 30, plus 60 for level 1, gives 90.
            float leftSecond = _changeLevelTimestamp - now;
            for (int level = CurrentLevel - 1; level >= 1; level--)
            {
                leftSecond += islandCurseConfigList[level - 1].levelGapSecond;
            }

            return (int)leftSecond;
        }
    }

    /// <summary>
    /// 根据当前系统时间校准诅咒等级和下一次切换诅咒等级时间。
    /// </summary>
    /// <param name="now">当前系统时间戳。</param>
    /// <param name="levelConfigList">诅咒等级配置表。</param>
    private void CalibrateLevelAndLeftTime(long now, List<IslandCurseConfig> levelConfigList)
    {
        // Each expired period drops one level and extends the timestamp by the new level's
        // duration, read from index level - 1; several levels can pass in one call after a long
        // absence. Level 1 is never left here, so the caller handles its end.
        while (CurrentLevel > 1 && now > _changeLevelTimestamp)
        {
            CurrentLevel -= 1;
            _changeLevelTimestamp += levelConfigList[CurrentLevel - 1].levelGapSecond;
        }
    }

    /// <summary>
    /// 距下次等级降低的小时数。(用于界面显示)
    /// </summary>
    public int HoursDemotionToNextLevel
    {
        get
        {
            // This reads the stored timestamp without calibrating, so a current value needs a
            // prior read of TotalLeftSecond; integer division truncates, e.g. 5400 s gives 1, and
            // a passed timestamp gives 0.
            return Mathf.Max(0, (int)(_changeLevelTimestamp - NewDays.LocalTimeStamp) / 3600);
        }
    }

    /// <summary>
    /// 获取当前诅咒等级的生产速率。
    /// </summary>
    public float GetCurrentRate()
    {
        if (!IsBeCursed())
        {
            // A factor of 1 is returned whenever no curse applies.
            return 1f;
        }

        List<IslandCurseConfig> islandCurseConfigList = GetConfig(Global.islandData.islandId);
        if (islandCurseConfigList == null || islandCurseConfigList.Count < CurrentLevel)
        {
            return 1f;
        }

        // IsBeCursed above has just calibrated CurrentLevel, so the rate belongs to the up-to-date
        // level.
        return islandCurseConfigList[CurrentLevel - 1].rate;
    }

    /// <summary>
    /// 配置岛屿诅咒等级配置表。
    /// </summary>
    private void SetupConfig(object configObject)
    {
        // The table is built only once; after the first load adds an entry, later config objects
        // are ignored.
        if (_configDict.Count > 0)
        {
            return;
        }

        var config = (pb.PlanetCurseConfigAry)configObject;
        for (int i = 0, count = config.ary.Count; i < count; i++)
        {
            var planetConfig = config.ary[i];
            // Each planet id maps to its parsed level list; a repeated id overwrites the earlier
            // entry.
            _configDict[(int)planetConfig.planetId] = IslandCurseConfig.ParseConfig(planetConfig.level);
        }
    }

    /// <summary>
    /// 获取岛屿的诅咒等级配置表。
    /// </summary>
    private List<IslandCurseConfig> GetConfig(int islandID)
    {
        if (!_configDict.ContainsKey(islandID))
        {
            // Unknown islands get a new empty list rather than null, which the callers' Count
            // check turns into no curse.
            return new List<IslandCurseConfig>();
        }

        return _configDict[islandID];
    }

    private GameTask _autoShowCurseGameTask;
}
