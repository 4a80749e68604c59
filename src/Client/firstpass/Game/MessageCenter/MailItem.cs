/*
 * Shows one mail as an expandable list row: a cover with title, send day and a read or unread
 * icon, and a detail panel with subtitle, content, expiry, rewards and a delete button. Awake
 * finds the child widgets by name and wires the buttons, SetItem fills them from a MailData, and
 * clicking the cover runs a short tween that opens or closes the detail. Opening marks the mail as
 * read in the shared MessageCenterMgr state and raises events. A static field keeps at most one
 * row open: opening a row closes the one opened before it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MailItem : MonoBehaviour
{
    #region Static
    /// <summary>
    /// The row whose detail was opened last, shared by every MailItem.
    /// </summary>
    private static MailItem _currentReadItem;

    private static MailItem CurrentReadItem
    {
        set
        {
            // Rows are told apart by GameObject name; the content classes name each row by its
            // 1-based index, so a row with a different name is a different row.
            if (null != _currentReadItem && value.name != _currentReadItem.name)
            {
                _currentReadItem.HideDetail();
            }
            _currentReadItem = value;
        }
    }
    #endregion Static

    /// <summary>
    /// Length in seconds of both the open and the close tweens.
    /// </summary>
    private const float TweenDuration = 0.1f;

    #region UIs
    // 根
    private Transform _transform;                       // item Transform
    private LayoutElement _itemLayout;                  // item LayoutElement
    // Cover
    private RectTransform _coverRectTrans;              // Cover RectTransform
    private GameObject _hasReadIconGO;                  // 已阅图标
    private GameObject _notReadIconGO;                  // 未阅图标
    private Text _titleText;                            // 邮件标题
    private Text _sendDayText;                          // 邮件发送时间
    private Button _bgButton;                           // 背景按钮
    // Detail
    private RectTransform _detailRectTrans;             // Detail RectTransform
    private Text _subTitleText;                         // 邮件副标题
    private Text _contentText;                          // 内容
    private Text _expiryDateText;                       // 过期时间
    private GameObject _rewardsRootGO;                  // 奖励根节点
    private List<RewardPreviewItem> _rewardItemList;    // 奖励list
    private GameObject _deleteButtonGO;                 // 删除按钮
    #endregion UIs

    private MailData _mailData;                         // 邮件数据
    

    private bool _isShowingDetail = false;              // 是否显示详情

    #region Initialize

    /// <summary>
    /// Runs before Awake, so the list already exists when InitDetailUI fills it.
    /// </summary>
    public MailItem()
    {
        _rewardItemList = new List<RewardPreviewItem>();
    }

    private void Awake()
    {
        InitUI();
    }

    // 初始化UI
    private void InitUI()
    {
        _transform = transform;
        _itemLayout = GetComponent<LayoutElement>();
        InitDetailUI(_transform.Find("Detail"));
        InitCoverUI(_transform.Find("Cover"));
    }

    // 初始化Detail的UI
    private void InitDetailUI(Transform parentTrans)
    {
        // 根
        _detailRectTrans = parentTrans.GetComponent<RectTransform>();
        // Children are matched by name; any other name is skipped, and a named child that is
        // absent leaves its field null.
        for (int i = 0, length = parentTrans.childCount; i < length; i++)
        {
            Transform child = parentTrans.GetChild(i);
            switch (child.name)
            {
                case "SubTitle": // 副标题
                    {
                        _subTitleText = child.GetComponent<Text>();
                    }
                    break;
                case "Content": // 内容
                    {
                        _contentText = child.GetComponent<Text>();
                    }
                    break;
                case "ExpiryDate": // 过期时间
                    {
                        _expiryDateText = child.GetComponent<Text>();
                    }
                    break;
                case "RewardRoot": // 奖励
                    {
                        _rewardsRootGO = child.gameObject;
                        child.Find("GetReward").GetComponent<Button>().onClick.AddListener(OnClickGetReward);
                        var rewardsTrans = child.Find("Rewards");
                        // Preview slots are stored in child order; this is the list handed to
                        // ShowForRewardPreviewItem.
                        for (int j = 0, length2 = rewardsTrans.childCount; j < length2; j++)
                        {
                            _rewardItemList.Add(rewardsTrans.GetChild(j).GetComponent<RewardPreviewItem>());
                        }
                    }
                    break;
                case "Delete": // 删除按钮
                    {
                        _deleteButtonGO = child.gameObject;
                        child.Find("Button").GetComponent<Button>().onClick.AddListener(OnClickDelete);
                    }
                    break;
            }
        }
    }
    // 初始化Cover的UI
    private void InitCoverUI(Transform parentTrans)
    {
        // 根
        _coverRectTrans = parentTrans.GetComponent<RectTransform>();
        // Clicking anywhere on the cover toggles the detail.
        _bgButton = parentTrans.GetComponent<Button>();
        _bgButton.onClick.AddListener(OnClickBackground);
        Transform child;
        for (int i = 0, length = parentTrans.childCount; i < length; i++)
        {
            child = parentTrans.GetChild(i);
            switch (child.name)
            {
                case "Head":    // 图标
                    {
                        _hasReadIconGO = child.Find("Read").gameObject;
                        _notReadIconGO = child.Find("NotRead").gameObject;
                    }
                    break;
                case "Title":   // 标题
                    {
                        _titleText = child.GetComponent<Text>();
                    }
                    break;
                case "SendDay":
                    {
                        _sendDayText = child.GetComponent<Text>();
                    }
                    break;
            }
        }
    }

    private void OnDisable()
    {
        // HideDetail returns at once when the detail is closed, so this only tweens a row that is
        // open.
        HideDetail();
    }
    #endregion Initialize

    // 设置item
    public void SetItem(MailData data)
    {
        _mailData = data;
        // Only the flag is reset here, with no tween, so the next click on the cover opens the
        // detail.
        _isShowingDetail = false;
        SetReadStatus();
        _titleText.text = _mailData.title;
        _sendDayText.text = _mailData.SendDayText;
        SetupText(_subTitleText, _mailData.subTitle);
        SetupText(_contentText, _mailData.content);
        SetupText(_expiryDateText, _mailData.ExpiryDateText);
        SetReward();
    }
    // 设置是否已阅状态
    private void SetReadStatus()
    {
        _hasReadIconGO.SetActive(_mailData.hasRead);
        _notReadIconGO.SetActive(!_mailData.hasRead);
    }

    // 设置文本
    private void SetupText(Text text, string content)
    {
        // A null or empty string hides the whole Text object instead of showing a blank line.
        bool isGone = string.IsNullOrEmpty(content);
        text.gameObject.SetActive(!isGone);
        if (!isGone)
        {
            text.text = content;
        }
    }

    // 设置奖励
    private void SetReward()
    {
        // 有奖励且没有领取时显示领奖界面
        bool showReward = _mailData.HasReward && !_mailData.hasGetReward;
        // The reward panel and the delete button are never shown together: a mail with an
        // unclaimed reward shows the panel, and any other mail shows Delete.
        _rewardsRootGO.SetActive(showReward);
        _deleteButtonGO.SetActive(!showReward);
        if (!showReward) // 无奖励或已领取则不显示
        {
            return;
        }
        _mailData.rewardData.ShowForRewardPreviewItem(_rewardItemList);
    }

    // 阅读邮件
    private void ReadMail()
    {
        // 如果已经读过直接返回
        if (_mailData.hasRead)
        {
            // The early return means the count and the event below change only once, on the first
            // unread-to-read change of this MailData.
            return;
        }
        // 设置为已阅
        _mailData.hasRead = true;
        // hasRead is set first so the icons show the new state.
        SetReadStatus();
        // 同时在可领奖的统计里面减掉
        if (!_mailData.HasReward)
        {
            // Mails that have a reward leave this count unchanged here.
            MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount--;
        }

        // 刷新邮件提示
        EventCenter.Invoke("RefreshMessageCenterRedPoint", null);

        // 如果已阅列表里不包含则添加起来
        if (!MonoSingleton<MessageCenterMgr>.Instance.readMailIdSet.Contains(_mailData.id))
        {
            MonoSingleton<MessageCenterMgr>.Instance.readMailIdSet.Add(_mailData.id);
        }
    }

    #region 事件

    // 点击背景按钮
    private void OnClickBackground()
    {
        // Stops any tween still running on the detail panel before a new one starts.
        DOTween.Kill(_detailRectTrans);
        // The button stays off until the new tween's OnComplete turns it back on, so clicks made
        // during the 0.1 s animation are ignored.
        _bgButton.enabled = false;
        if (_isShowingDetail)   // 如正在显示，则关闭
        {
            HideDetail();
        }
        else   // 如未显示，则打开
        {
            ShowDetail();
        }
    }

    // 显示详情
    private void ShowDetail()
    {
        _isShowingDetail = true;
        ReadMail();
        // Target height is the cover height plus the detail height; a 100 high cover and a 200
        // high detail give 300.
        _itemLayout.DOPreferredSize(new Vector2(_itemLayout.preferredWidth, _coverRectTrans.rect.height + _detailRectTrans.rect.height), TweenDuration);
        _detailRectTrans.DOScale(Vector3.one, TweenDuration).OnComplete(() =>
        {
            _bgButton.enabled = true;
        }).OnUpdate(() =>
        {
            // Raised on every frame of the tween with this row's GameObject, so listeners can
            // follow its changing height.
            EventCenter.Invoke("UpdateMailSize", gameObject);
        });
        // Setting this closes the row that was open before, if it has a different name.
        CurrentReadItem = this;
    }

    // 关闭详情
    private void HideDetail()
    {
        if (false == _isShowingDetail)
        {
            return;
        }
        _isShowingDetail = false;
        // The row shrinks back to the cover height while the detail scales to zero on y.
        _itemLayout.DOPreferredSize(new Vector2(_itemLayout.preferredWidth, _coverRectTrans.rect.height), TweenDuration);
        _detailRectTrans.DOScale(new Vector3(1, 0, 1), TweenDuration).OnComplete(() =>
        {
            _bgButton.enabled = true;
        }).OnUpdate(() =>
        {
            EventCenter.Invoke("UpdateMailSize", gameObject);
        });
    }

    // 点击删除按钮
    private void OnClickDelete()
    {
        StartCoroutine(MonoSingleton<MessageCenterMgr>.Instance.DeleteMail(_mailData));
    }

    // 点击领取奖励按钮
    private void OnClickGetReward()
    {
        // A mail with id 0 is logged and no request is sent.
        if (_mailData.id == 0)
        {
            Debug.LogError("id == 0, pleas check!");
            return;
        }
        StartCoroutine(MonoSingleton<MessageCenterMgr>.Instance.GetReward(_mailData.id, OnGetRewardCallback));
    }

    // 领取邮件奖励回调
    private void OnGetRewardCallback(bool success)
    {
        if (success)
        {
            // Only a successful claim goes on, as a one-item list; on failure nothing is done
            // here.
            MonoSingleton<MessageCenterMgr>.Instance.OnGetMailReward(new List<MailData>
                                                                     {
                                                                         _mailData
                                                                     });
        }
    }

    #endregion 事件
}
