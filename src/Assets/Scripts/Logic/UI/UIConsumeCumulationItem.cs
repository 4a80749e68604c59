/*
 * Shows one milestone row in the cumulation list. Init stores the row's zero-based index and its
 * reward data, and Refresh then shows either a claim button or a done mark, along with the reward
 * previews. The button appears only while the milestone is unclaimed and stays locked until
 * ConsumeMgr reports it reached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIConsumeCumulationItem : MonoBehaviour
{
    #region 字段

    [SerializeField] private RewardPreviewItem[] _rewardItems;
    [SerializeField] private GameObject _btn;
    [SerializeField] private GameObject _doneMark;
    [SerializeField] private Text _title;
    
    private Button _btnClaim;
    
    private int _index;
    private ConsumeCumulationReward _data;

    #endregion
    
    #region unity回调
    
    private void Awake()
    {
        _btnClaim = _btn.GetComponent<Button>();
        _btnClaim.onClick.AddListener(OnBtnClaimClick);
    }
    
    #endregion
    
    #region 界面逻辑
    
    private void OnBtnClaimClick()
    {
        // RequestCumulationRewards takes a one-based number, so row 0 requests 1.
        ConsumeMgr.Instance.RequestCumulationRewards(_index + 1, b =>
        {
            if (!b)
            {
                // After a failed claim the row is left unchanged.
                return;
            }
            
            Refresh();
        });
    }
    
    #endregion
    
    #region 界面显示

    /// <summary>
    /// This must run before a click or Refresh, because _index and _data are set only here.
    /// </summary>
    public void Init(int index)
    {
        _index = index;
        _data = ConsumeMgr.Instance.GetCumulationReward(index);
        
        Refresh();
    }
    
    private void Refresh()
    {
        _title.text = string.Format(Language.GetText("UI.Consume.cumulationItemTitle"), _data.CumulationTimes);
        // The button and the done mark exclude each other: a claimed row hides the button, and
        // that turns the mark on.
        _btn.SetActive(!ConsumeMgr.Instance.IsClaimed(_index));
        if (_btn.activeSelf)
        {
            // An unclaimed row that has not been reached keeps its button visible but locked.
            Utils.SetButtonLocked(_btnClaim, !ConsumeMgr.Instance.IsAchieve(_index));
        }
        
        _doneMark.SetActive(!_btn.activeSelf);

        _data.Rewards.ShowForRewardPreviewItem(new List<RewardPreviewItem>(_rewardItems));
    }

    #endregion
}
