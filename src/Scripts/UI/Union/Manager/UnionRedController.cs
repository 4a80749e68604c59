/*
 * Tracks union red-dot flags in a dictionary keyed by UnionRedType, alongside ShowCount, the
 * number of flags currently shown. Add changes a flag and the count only on a real change, and
 * broadcasts a "UnionRed" event naming the type. AddRed then pushes the overall IsRed state to the
 * activity center's "family" entry. The constructor and ResetData subscribe to the island-data and
 * new-day events, and both handlers mark that entry red without touching ShowCount. ResetData
 * reseeds every flag to false and sends a hide event for each one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UnionRedController
{
    /// <summary>
    /// 红点字段
    /// </summary>
    public Dictionary<UnionRedType, bool> RedList;

    /// <summary>
    /// 红点计数 为0消失
    /// </summary>
    public int ShowCount = 0;        //红点计数 为0消失

    public UnionRedController()
    {
        RedList = new Dictionary<UnionRedType, bool>();
        // Seeds the five known types as false so GetUnionRedByType can read them without a
        // missing-key exception; a ShowCount of 0 matches all-false flags.
        InitData();

        EventCenter.AddListener("FriendIslandDataBack", FindIsland);
        EventCenter.AddListener("NewDays", OnNewDaysUpdateData);
    }

    public bool IsRed
    {
        get
        {
            return ShowCount > 0;
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
	private void InitData()
    {
        RedList.Add(UnionRedType.TaskUpdate, false);
        RedList.Add(UnionRedType.TaskReward, false);
        RedList.Add(UnionRedType.SystemMssage, false);
        RedList.Add(UnionRedType.ApplyMessage, false);
        RedList.Add(UnionRedType.UnionChat, false);
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData()
    {
        RedList.Clear();
        ShowCount = 0;
        InitData();
        // Removal comes first so that re-adding does not register these handlers a second time on
        // top of the constructor's registration.
        EventCenter.RemoveListener("FriendIslandDataBack", FindIsland);
        EventCenter.RemoveListener("NewDays", OnNewDaysUpdateData);
        EventCenter.AddListener("FriendIslandDataBack", FindIsland);
        EventCenter.AddListener("NewDays", OnNewDaysUpdateData);

        //重置发送消息 如隐藏
        foreach (var severItem in RedList)
        {
            // InitData has just run, so every entry is false and each of the five seeded types
            // gets a hide event.
            EventCenter.Invoke("UnionRed", Utils.Hash("type", severItem.Key, "show", false));
        }

        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("family", IsRed, false, false);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
	private void OnNewDaysUpdateData(object obj)
    {
        //不影响IsRed
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("family", true, false, false);

        // The union opens once the start countdown has run out; this path only ever sets the flag,
        // never clears it.
        if(!UnionDefine.IsUnionOpen && UnionDefine.StartTime.RemainTime<=0)
        {
            UnionDefine.IsUnionOpen = true;
        }
    }

    private void FindIsland(object obj)
    {
        // Only an island-data reply for the unlock island lights the entry, and this bypasses
        // ShowCount, so IsRed stays as it was.
        if (Global.islandData.islandId == UnionDefine.UnlockUnionIslandId)
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("family", true, false, false);
    }

	/// <summary>
	/// ShowCount moves only on a real change. A new key stored as false is not counted. Setting a
	/// key to the value it already has does nothing. A new or changed key becomes true: +1, or
	/// false: -1. Example: TaskReward false→true gives ShowCount 0→1 and sends "show" true; true
	/// again returns early; then false gives 1→0 and sends "show" false.
	/// </summary>
	public void Add(UnionRedType type, bool isShow)
    {
        if (RedList.ContainsKey(type) == false)
        {
            RedList.Add(type, isShow);
            if (!isShow)
                return;
        }
        else
        {
            if (isShow == RedList[type])
                return;

            RedList[type] = isShow;
        }

        if (isShow)
            ShowCount++;
        else
            ShowCount--;

        EventCenter.Invoke("UnionRed", Utils.Hash("type", type, "show", isShow));
    }

    /// <summary>
    /// 添加工会相关红点
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isShow"></param>
    public void AddRed(UnionRedType type, bool isShow)
    {
        this.Add(type, isShow);
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("family", IsRed, false, false);
    }

    /// <summary>
    /// Throws KeyNotFoundException for any type that was neither seeded by InitData nor added
    /// through Add.
    /// </summary>
    public bool GetUnionRedByType(UnionRedType type)
    {
        return RedList[type];
    }
}
