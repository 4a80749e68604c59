/*
 * Shows one reward tier of the recharge activity: its diamond limit, its reward previews, and a
 * claim button. Init sets the state from PayCumulationMgr, and clicking the button asks the
 * manager to grant the reward. Only a successful reply swaps the button for the rewarded tag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPayCumulationItem : MonoBehaviour
{
    [SerializeField]
    private Button _btnGet;
    [SerializeField]
    private Text _limit;

    [SerializeField]
    private RewardPreviewItem[] _rewards;

    [SerializeField]
    private GameObject _btnGO;
    [SerializeField]
    private GameObject _tagRewarded;

    private PayCumulationData _data;

    private void Awake()
    {
        _btnGet.onClick.AddListener(OnBtnGetClick);
    }

    void OnBtnGetClick()
    {
        // On failure the button and tag are left as they are.
        PayCumulationMgr.Instance.GetReward(_data.Id, (succ) =>
        {
            if (!succ)
                return;

            _btnGO.SetActive(false);
            _tagRewarded.SetActive(true);
        });
    }

    public void Init(PayCumulationData data)
    {
        _data = data;
        // The reward previews are shown on this row's preview slots.
        _data.Reward.ShowForRewardPreviewItem(new List<RewardPreviewItem>(_rewards));
        _limit.text = string.Format(Language.GetText("UI.PayCumulation.itemLimit"), _data.DiamondLimit);

        // 已领取
        _btnGO.SetActive(!PayCumulationMgr.Instance.IsReceived(_data.Id - 1));

        // 未达成
        Utils.SetButtonLocked(_btnGet, !PayCumulationMgr.Instance.IsDone(_data.Id - 1));
        
        // The rewarded tag is always the opposite of the button's visibility.
        _tagRewarded.SetActive(!_btnGO.activeSelf);
    }
}
