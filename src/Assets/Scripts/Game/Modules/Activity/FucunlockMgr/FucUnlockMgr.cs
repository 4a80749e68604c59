/*
 * Tracks which functions are unlocked through a bitmask, where each config's index names its bit.
 * InitData loads the configs, sorts them by star cost and sets curUnlockData to the first one
 * still locked. UnlockCurFuc asks the server to unlock that function, then updates the mask and
 * moves to the next. UnlockIconUpdate is raised whenever the current entry or the star count
 * changes. InitData must finish before the queries below give meaningful answers.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using pb;
using UnityEngine;

public class FucUnlockMgr : MonoSingleton<FucUnlockMgr>
{
    private List<FucUnlockData> _unlockDataList = new List<FucUnlockData>();
    /// <summary>
    /// Bit i set means the function whose index is i is unlocked.
    /// </summary>
    private int _unlockBit;
    private GameTask _guideTask;

    public FucUnlockData curUnlockData { get; private set; }
    public bool IsRequestSucess { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Star changes only forward UnlockIconUpdate, so icons check again whether the next unlock
        // is affordable.
        EventCenter.AddListener("StarChanged", OnStarChanged);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("StarChanged", OnStarChanged);
    }

    private void OnStarChanged(object args)
    {
        EventCenter.Invoke("UnlockIconUpdate", null);
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _unlockDataList.Clear();
        _unlockBit = 0;
        _guideTask = null;
        curUnlockData = null;
    }

    public IEnumerator InitData(int unlockBit)
    {
        _unlockBit = unlockBit;
        yield return ConfigCenterMgr.Instance.RequestConfig(ConfigKeys.FunctionUnlockConfig, config =>
        {
            _unlockDataList.Clear();
            foreach (FunctionUnlockConfig item in ((FunctionUnlockConfigAry)config).ary)
            {
                _unlockDataList.Add(new FucUnlockData(item));
            }
            // Sorting by star ascending makes the first locked entry the cheapest one; List.Sort
            // is not stable, so entries with equal stars may come in any order.
            _unlockDataList.Sort((a, b) => a.star.CompareTo(b.star));
        });
        RefreshCurUnlockData();
    }

    private void RefreshCurUnlockData()
    {
        curUnlockData = null;
        foreach (FucUnlockData data in _unlockDataList)
        {
            if (!IsFunctionUnlock(data.id, _unlockBit))
            {
                curUnlockData = data;
                break;
            }
        }
        EventCenter.Invoke("UnlockIconUpdate", null);
    }

    public FucUnlockData GetUnlockDataById(string id)
    {
        return _unlockDataList.Find(data => data.id == id);
    }

    public bool IsFunctionUnlock(string functionName, int unlockBit)
    {
        FucUnlockData data = GetUnlockDataById(functionName);
        // An id with no config counts as unlocked. For example, index 3 is unlocked when unlockBit
        // & 8 is non-zero.
        return data == null || (unlockBit & (1 << data.index)) != 0;
    }

    public bool IsActOpen(string id, bool showTips = false)
    {
        bool open = IsFunctionUnlock(id, _unlockBit);
        if (!open && showTips)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFucUnlock, null, id));
        }
        return open;
    }

    public bool AllUnlock()
    {
        return curUnlockData == null;
    }

    public bool IsCanUnlock()
    {
        return curUnlockData != null && Global.userData.stars >= curUnlockData.star;
    }

    public bool UnlockOnSuperWheel()
    {
        return curUnlockData != null && curUnlockData.id == "superWheel";
    }

    public IEnumerator UnlockCurFuc()
    {
        IsRequestSucess = false;
        // curUnlockData must not be null when this is called, because data.id is read right away.
        FucUnlockData data = curUnlockData;
        WWWForm form = new WWWForm();
        form.AddField("id", data.id);
        HTTPOperation operation = HTTP.Submit("funcUnLock/unlock/", form, true);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        JsonData json = operation.GetJsonData();
        // On failure the mask and curUnlockData stay as they were, and IsRequestSucess stays
        // false.
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            yield break;
        }
        IsRequestSucess = true;
        // The server's "bit2" mask wins; without it, the local mask gets this index's bit set, so
        // mask 5 with index 1 becomes 7.
        _unlockBit = JsonUtils.GetInt(json, "bit2", _unlockBit | (1 << data.index));
        RefreshCurUnlockData();
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshFucUnlock(data);
    }

    public void GameStartActiveGuide()
    {
        // No guide is started when the next unlock is not affordable or when it is the super
        // wheel.
        if (!IsCanUnlock() || UnlockOnSuperWheel())
        {
            return;
        }
        // The task is created once and reused on later calls until ClearDataAndStatus resets it.
        _guideTask = _guideTask ?? new GameTask(() => GuideMgr.Instance.ActiveGuide(GuideID.FucUnlock), TaskPriority.FucUnlock, TaskPredicate.CameraAtPlay);
        _guideTask.Invoke();
    }

    public void GuideTaskFinish()
    {
        if (_guideTask != null)
        {
            _guideTask.Complete();
        }
    }
}
