/*
 * Holds the first-purchase trigger state: IsTriggered is true for a non-payer whose current island
 * id is at least islandId. The constructor subscribes to Logout and NewIsland. Logout removes both
 * listeners and calls Reset.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 首购模型
/// </summary>
public class FirstPayModel : CSharpSingleton<FirstPayModel>
{
    /// <summary>
    /// 首购玩家触发的岛屿Id
    /// </summary>
    public int islandId;

    /// <summary>
    /// 是否自动拉起界面(每次进入游戏没调用了一次就设为false)
    /// </summary>
    public bool opened = true;

    /// <summary>
    /// 判断首购界面，是否满足触发条件
    /// </summary>
    public bool IsTriggered
    {
        get
        {
            return !Global.userData.payer && !(Global.islandData.islandId < islandId);
        }
    }

    public FirstPayModel()
    {
        EventCenter.AddListener("Logout", Onlogout);
        EventCenter.AddListener("NewIsland", OnNewIsland);
    }

    /// <summary>
    /// 切换帐号
    /// </summary>
    /// <param name="obj"></param>
    private void Onlogout(object obj)
    {
        EventCenter.RemoveListener("Logout", Onlogout);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        Reset();
    }

    /// <summary>
    /// 进入新岛屿
    /// </summary>
    /// <param name="obj"></param>
    private void OnNewIsland(object obj)
    {
        // Only the exact threshold island refreshes the firstPay activity entry; later islands do
        // not.
        if (Global.islandData.islandId == islandId)
        {
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("firstPay", true, false, false);
        }
    }
}
