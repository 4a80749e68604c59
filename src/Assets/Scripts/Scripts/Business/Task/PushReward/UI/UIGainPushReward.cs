/*
 * A window that shows a single pushed reward and lets the player collect it. Show opens it through
 * the UI manager, passing a PushRewardInfo as the open parameter. OnOpen fills in the title and
 * reward item and then fires OnShowBegin. Clicking Get records the reward item's world position,
 * raises OnGainPushReward only when the activity center is initialised, fires OnShowDone and
 * closes. Closing completes the info's task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGainPushReward : UIWin
{
    private Text _titleText;
    private RewardPreviewItem _rewardItem;

    private PushRewardInfo _info;

    protected override void OnAwake()
    {
        base.OnAwake();

        InitUI();
    }

    /// <summary>
    /// Children are matched by exact name, and only direct children are searched. A child that is
    /// not found leaves its field null.
    /// </summary>
    private void InitUI()
    {
        Transform child;
        var count = _transform.childCount;
        for (int i = 0; i < count; i++)
        {
            child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Title":
                    _titleText = child.GetComponent<Text>();
                    break;

                case "Reward":
                    _rewardItem = child.GetComponent<RewardPreviewItem>();
                    break;

                case "Get":
                    child.GetComponent<Button>().onClick.AddListener(OnClickGet);
                    break;

            }
        }
    }

    public static IEnumerator Show(PushRewardInfo info, System.Action<object> onClose = null)
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIGainPushReward, onClose, info);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        _info = openParams as PushRewardInfo;
        // A missing or wrongly typed parameter closes the window at once. OnClose then skips task
        // completion because _info is null.
        if (_info == null)
        {
            Close();
            return;
        }

        SetContent();

        _info.OnShowBegin?.Invoke();
    }

    private void SetContent()
    {
        var reward = _info.Reward;
        _rewardItem.SetItem(reward);
        _titleText.text = string.Format(Language.GetText("GainPushReward.Title"),
            PropertyUtils.GetPropertyNameText(reward.propertyKey, reward.subKey),
            reward.Num);
    }

    private void OnClickGet()
    {
        // The position is stored on the shared info before the event is raised, so handlers
        // receive the reward item's position as the flight start.
        _info.imagePosition = _rewardItem.transform.position;
        if (ActivityCenterUI.Instance.isInit)
        {
            EventCenter.Invoke("OnGainPushReward", _info);
        }
        _info.OnShowDone?.Invoke();
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();

        if (_info == null) return;

        _info.task.Complete();
    }
}
