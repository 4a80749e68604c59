/*
 * Shows the rating panel as a queued game task and keeps the server's rating reward until it is
 * claimed. The task's action opens the window, and the window's callback completes the task.
 * SaveRatingRewardData stores the reward JSON and its first entry's key and amount.
 * GetRatingReward grants it once, then clears it so a second call returns early.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 五星好评，奖励控制器
/// </summary>
public class RatingController : CSharpSingleton<RatingController>
{
    public string RewardType;
    public int RewardNum = 0;

    private JsonData _rewardJson = null;
    private GameTask _task = null;

    public void ShowRatePanel()
    {
        _task = null;
        (_task = new GameTask(ShowCoroutine, TaskPredicate.IsAlmostPlayOrIsland)).Invoke();
    }

    private void TaskComple(object obj)
    {
        _task.Complete();
    }
    
    private void ShowCoroutine()
    {
        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIRatingPanel, TaskComple));
    }

    /// <summary>
    /// 拿到后台返回奖励数据
    /// </summary>
    public void SaveRatingRewardData(JsonData json,int starNum)
    {
        _rewardJson = JsonUtils.GetJson(json,"data");
        // Only the reward at index 0 feeds RewardType and RewardNum, with Num cast to int.
        var data = (RewardMgr.Instance.GetRewardDisplayInfo(_rewardJson)).commonRewardData.GetRewardByIndex(0);

        RewardType = data.propertyKey;
        RewardNum = (int)data.Num;
    }
    /// <summary>
    /// 领取后台返还的奖励
    /// </summary>
    public void GetRatingReward()
    {
        if (_rewardJson == null)
            return;
        
        RewardMgr.Instance.ShowRewardDirectly(_rewardJson);

        _rewardJson = null;
    }
}
