/*
 * Union help window that, on each open, fills reward slots from the union task dinner reward list
 * and shows one rules row per union level up to the configured maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionHelpPanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    private UIUnionHelpReardItem[] _helpRewards;

    [SerializeField]
    private UIUnionHelpLevelItem[] _levelDescList;

    private List<UnionTaskRewardData> _rewards;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClick);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _rewards = CSharpSingleton<UnionData>.Instance.TaskData.DinnerRewardList;
        int i = 0;
        // Stops at the shorter of the slot array and the reward list, so slots without a reward
        // are left as they were and rewards without a slot are not shown.
        for (; i < _helpRewards.Length && i < _rewards.Count; i++)
        {
            _helpRewards[i].SetData(_rewards[i]);
        }

        int levelCount = CSharpSingleton<UnionConfig>.Instance.GetUnionLevelMaxCount();
        for (int l = 0; l < _levelDescList.Length; l++)
        {
            // Rows past the configured max level are hidden, e.g. with 5 levels and 8 rows, rows 0
            // to 4 show levels 1 to 5 and rows 5 to 7 are hidden.
            if(l < levelCount)
            {
                _levelDescList[l].gameObject.SetActive(true);
                _levelDescList[l].Init(l+1);
            }
            else
            {
                _levelDescList[l].gameObject.SetActive(false);
            }
        }
    }

    private void OnCloseClick()
    {
        Close();
    }
}
