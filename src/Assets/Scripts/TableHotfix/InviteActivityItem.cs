/*
 * Fills one row of the invite activity: child widgets are bound by name once in Awake, then
 * SetItem stores an InviteStepData and SetContent redraws the title, head, claim state and reward
 * previews from it. The row redraws again when its claim request calls back, and on a friend-list
 * refresh while enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InviteActivityItem : MonoBehaviour
{
    Transform _transform;
    Text _titleText;
    HeadImage _headImage;
    GameObject _defaultIconGO;
    GameObject _hasGetRewardGO;
    GameObject _getButtonGO;
    GameObject _noInviteGO;

    List<RewardPreviewItem> _rewardItemList;
    InviteStepData _data;
    /// <summary>
    /// The list is created here, before Awake runs, because InitUI adds the reward preview slots to
    /// it.
    /// </summary>
    public InviteActivityItem()
    {
        _rewardItemList = new List<RewardPreviewItem>();
    }
    void Awake()
    {
        InitUI();
    }
    /// <summary>
    /// Children are matched by exact name, so a renamed prefab child leaves its field unset;
    /// Rewards must hold children named 0 and 1, giving two preview slots in that order.
    /// </summary>
    void InitUI()
    {
        _transform = transform;

        int count = _transform.childCount;

        for (int i = 0; i < count; ++i)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Title":
                    _titleText = child.GetComponent<Text>();
                    break;
                case "HeadBG":
                    _headImage = child.Find("Head").GetComponent<HeadImage>();
                    _defaultIconGO = child.Find("DefaultHead").gameObject;
                    break;
                case "Rewards":
                    _rewardItemList.Add(child.Find("0").GetComponent<RewardPreviewItem>());
                    _rewardItemList.Add(child.Find("1").GetComponent<RewardPreviewItem>());
                    break;
                case "HasGet":
                    _hasGetRewardGO = child.gameObject;
                    break;
                case "NotInvite":
                    _noInviteGO = child.gameObject;
                    Utils.SetGreyStatusRecursively(_noInviteGO, false);
                    break;
                case "Get":
                    _getButtonGO = child.gameObject;
                    _getButtonGO.GetComponent<Button>().onClick.AddListener(OnClickGet);
                    break;
            }
        }
    }

    void OnClickGet()
    {
        // SetContent is passed as the callback so the row redraws once the claim completes.
        MonoSingleton<InviteMgr>.Instance.GetInviteSuccessReward(_data, SetContent);
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so hidden rows ignore friend-list
        // refreshes.
        EventCenter.AddListener(EventName.OnRefreshFriendList, OnFriendListRefresh);

    }
    void OnDisable()
    {
        EventCenter.RemoveListener(EventName.OnRefreshFriendList, OnFriendListRefresh);
    }

    void OnFriendListRefresh(object obj)
    {
        // Only a row whose friend is already resolved looks the friend up again and redraws.
        if (null != _data && _data.HasInviteFriend())
        {
            _data.SetupFriendData();
            SetContent();
        }
    }

    public void SetItem(InviteStepData data)
    {
        _data = data;
        SetContent();
    }
    void SetContent()
    {
        bool hasInvited = _data.HasInviteFriend();
        // 如果已经邀请淡入好友 数显示头像 名称  否则显示默认头像
        _defaultIconGO.SetActive(!hasInvited);
        _headImage.gameObject.SetActive(hasInvited);
        _noInviteGO.SetActive(!hasInvited);

        if (!hasInvited)
        {
            // The step number fills the localized template, e.g. step 3 is inserted into
            // UI.activities.step.
            _titleText.text = string.Format(Language.GetText("UI.activities.step"), _data.step);
        }
        else
        {
            _titleText.text = Utils.ShortenNick(_data.friendData.name, 4);
            _headImage.SetHead(_data.friendData.headUrl);

            _hasGetRewardGO.SetActive(_data.hasGetReward);
        }

        _hasGetRewardGO.SetActive(_data.hasGetReward);
        // The Get button shows only for a resolved friend whose reward is not yet claimed.
        _getButtonGO.SetActive(_data.CanGetReward());
        _data.reward.ShowForRewardPreviewItem(_rewardItemList);

    }
}
