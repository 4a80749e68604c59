/*
 * One row in the recall friend list. On Awake it finds its checkbox, name label and reward slots
 * by child name and makes a click on the row toggle the checkbox. SetItem then binds the row to a
 * list index, a friend and the shared select-all toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecallFriendItem : MonoBehaviour
{
    private  Transform _transform;
    private NickAndIconsUtil _nickUtils;
    private List<RewardPreviewItem> _rewardItemList = new List<RewardPreviewItem>();
    private SelectAllSubToggle _subToggle;

    private void Awake()
    {
        InitUI();
    }

    void InitUI()
    {
        _transform = this.transform;
        var button = _transform.GetComponent<Button>();
        button.onClick.AddListener(OnClickItem);

        // Children are matched by exact name. Any other names are ignored, and a missing child
        // leaves its field unset.
        for (int i = 0; i < _transform.childCount; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "CheckBox":
                    _subToggle = child.Find("Checked").GetComponent<SelectAllSubToggle>();
                    break;
                case "Name":
                    _nickUtils = child.GetComponent<NickAndIconsUtil>();
                    break;
                case "Rewards":
                    for (int j = 0; j < child.childCount; j++)
                    {
                        _rewardItemList.Add(child.GetChild(j).GetComponent<RewardPreviewItem>());
                    }
                    break;
            }
        }
    }

    public void SetItem(int index, FriendData friendData, SelectAllMainToggle mainToggle)
    {
        // Registers this row's checkbox under the given index with the select-all toggle.
        _subToggle.Init(index, mainToggle);
        SetReward();
        var nickInfo = new NickAndIconsUtil.NickInfo(friendData.name, 4);
        nickInfo.SetRemark(friendData.remarkName, 4);
        _nickUtils.Init(nickInfo);
    }

    void SetReward()
    {
        // Every row shows the same reward, recallSuccessReward. It has a value only after
        // RecallData.SetupConfig has found a matching config.
        MonoSingleton<RecallMgr>.Instance.data.recallSuccessReward.ShowForRewardPreviewItem(_rewardItemList);
    }

    void OnClickItem()
    {
        _subToggle.ChangeSelect();
    }
}
