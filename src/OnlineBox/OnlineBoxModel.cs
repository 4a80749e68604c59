/*
 * Keeps the online box activity in sync. After Init, each "NewDays" event calls ActionDetail,
 * which posts to "action/detail/" and reparses the activity data when the request succeeds.
 */
using LitJson;
using UnityEngine.Events;
using UnityEngine;

public class OnlineBoxModel : CSharpSingleton<OnlineBoxModel>
{

    public void Init()
    {
        EventCenter.AddListener("NewDays", OnNewDays);
    }

    private void OnNewDays(object obj)
    {
        ActionDetail();
    }

    /// <summary>
    /// 宝箱倒数状态
    /// </summary>
    public void ActionDetail()
    {
        var activityData = GetActivityData();
        if (activityData == null)
            return;

        // The request is skipped while the mid-seconds countdown is still running.
        if (activityData.MidSecondsTime > 0)
            return;

        WWWForm form = new WWWForm();

        form.AddField("id", "box");

        HTTP.Submit("action/detail/", form, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                activityData.ParseData(json, true);
            }
        }, true);

    }

    private ActDataOnlineBox GetActivityData()
    {
        ActivityData activityData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("box");
        // Returns null when the "box" activity is missing or of another type.
        if (activityData != null && activityData is ActDataOnlineBox)
        {
            return activityData as ActDataOnlineBox;
        }

        return null;
    }
}
