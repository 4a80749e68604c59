/*
 * Shows a reward window. The reward button asks the server for a connect reward, plays the
 * returned reward display, then closes the window; the close button just closes it.
 */
using System.Collections;
using LitJson;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
public class ConnectFBReward : UIWin
{
    [SerializeField] SkeletonGraphic _spineAni;
    [SerializeField] Button _rewardBtn;
    [SerializeField] Button _closeBtn;
    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
        _rewardBtn.onClick.AddListener(OnRewardBtnClickCallBack);
    }

    void OnCloseBtnClickCallBack()
    {
        Close();
    }


    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

    }


    public void OnRewardBtnClickCallBack()
    {
        CoroutineProxy.Start(GetReward());
    }

    /// <summary>
    /// Waits on the request behind a loading state. Only a zero result plays the reward and closes
    /// after the display has finished, so any other result leaves the window open.
    /// </summary>
    IEnumerator GetReward()
    {
        var request = HTTP.Submit("guideNew/conn/", true);
        yield return GameStateUtils.ActiveLoadingUntil(request);
        JsonData ret = request.GetJsonData();
        if (JsonUtils.GetRequestRet(ret) == 0)
        {
            // 领取奖励成功
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(ret, "data")).Display().WaitForComplete();
            Close();
        }

    }


}
