/*
 * Reward popup that, on open, shows the amount and the icon of the reward type held by
 * RatingController. The sure button closes the window first and then calls GetRatingReward.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRatingReward : UIWin
{
    public Button SureBtn;
    public Image RewardIcon;
    public Text RewardText;

    protected override void OnAwake()
    {
        base.OnAwake();
        SureBtn.onClick.AddListener(OnSureBtn);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // The amount gets an x prefix, so 50 becomes "x50".
        RewardText.text = string.Format("x{0}", CSharpSingleton<RatingController>.Instance.RewardNum);
        RewardIcon.sprite = Global.userData.GetUserPropertyData(CSharpSingleton<RatingController>.Instance.RewardType).IconSprite;
        RewardIcon.SetNativeSize();
    }

    void OnCloseBtn()
    {
        OnBtnBackHide();
    }

    void OnSureBtn()
    {
        OnBtnBackHide();
        //奖励入口
        CSharpSingleton<RatingController>.Instance.GetRatingReward();
    }

    public void OnBtnBackHide()
    {
        Close();
    }
}
