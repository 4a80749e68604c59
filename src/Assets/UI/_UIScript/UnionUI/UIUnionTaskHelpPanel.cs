/*
 * Help window that fills its reward items from the task data's dinner reward list. It also shows
 * one level-description item for each union level, up to the configured maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionTaskHelpPanel : UIWin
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

        // Stops at the shorter of the two, so any extra reward items keep whatever they showed
        // before and stay active.
        for (int i = 0; i < _helpRewards.Length && i < _rewards.Count; i++)
        {
            _helpRewards[i].SetData(_rewards[i]);
        }
        int maxcount=CSharpSingleton<UnionConfig>.Instance.GetUnionLevelMaxCount();
        for (int j = 0; j < _levelDescList.Length; j++)
        {
            if (j < maxcount)
            {
                _levelDescList[j].gameObject.SetActive(true);
                // Levels are numbered from 1. For example, with a maximum of 3, items 0–2 get
                // levels 1–3 and any later items are hidden.
                _levelDescList[j].Init(j + 1);
            }
            else
                _levelDescList[j].gameObject.SetActive(false);
        }
    }

    private void OnCloseClick()
    {
        Close(null);
    }
}
