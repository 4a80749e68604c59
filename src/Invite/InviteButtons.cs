/*
 * Wires the invite panel's child buttons to account binding, social invites and shares, and shows
 * small reward bubbles on them. Awake scans the children once by name, activates each according to
 * the platform flags, and caches one dialogue bubble and one share bubble together with their
 * reward previews. OnEnable, and every reward result, sets bubble visibility again from
 * InviteMgr's claim state and the reward switch. A successful invite or share asks InviteMgr for
 * the matching reward, and a successful grant runs the callback given to Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class InviteButtons : MonoBehaviour
{
    Transform _transform;
    /// <summary>
    /// Each child with a Dialogue entry overwrites this reference, so the one found last in child
    /// order is the bubble that later refreshes toggle.
    /// </summary>
    GameObject _dialogueRewardBubbleGO;
    GameObject _shareRewardBubbleGO;
    Action _onGetRewardSuccess;

    void Awake()
    {
        InitUI();
    }

    void InitUI()
    {
        _transform = transform;
        int count = _transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "BindingAccount":
                    child.gameObject.SetActive(Global.isGuest);
                    child.GetComponent<Button>().onClick.AddListener(OnClickBindingAccount);
                    // On the international build the binding button has its own bubbles, and
                    // clicking them also starts account binding rather than an invite.
                    if (Global.IsInternationalVersion)
                    {
                        SetupBubble(child.Find("Dialogue"), ref _dialogueRewardBubbleGO, OnClickBindingAccount, MonoSingleton<InviteMgr>.Instance.SendDialogueReward);
                        SetupBubble(child.Find("Share"), ref _shareRewardBubbleGO, OnClickBindingAccount, MonoSingleton<InviteMgr>.Instance.SendShareReward);
                    }
                    break;
                case "WeChat":
                    child.gameObject.SetActive(Global.isWeiXin);
                    if (Global.isWeiXin)
                    {
                        SetupRewardBubble(child);
                    }
                    break;
                case "QQ":
                    child.gameObject.SetActive(Global.isQQ);
                    if (Global.isQQ)
                    {
                        SetupRewardBubble(child);
                    }
                    break;
                case "Facebook":
                    child.gameObject.SetActive(Global.IsInternationalVersion && !Global.isGuest);
                    if (Global.IsInternationalVersion)
                    {
                        SetupRewardBubble(child);
                    }
                    break;
            }
        }
    }

    void SetupRewardBubble(Transform parentTrans)
    {
        SetupBubble(parentTrans.Find("Dialogue"), ref _dialogueRewardBubbleGO, OnClickInviteToDialogue, MonoSingleton<InviteMgr>.Instance.SendDialogueReward);
        SetupBubble(parentTrans.Find("Share"), ref _shareRewardBubbleGO, OnClickInviteToShare, MonoSingleton<InviteMgr>.Instance.SendShareReward);
    }

    void SetupBubble(Transform bubbleTrans, ref GameObject bubbleGO, UnityEngine.Events.UnityAction clickEvent, RewardData reward)
    {
        if (null != bubbleTrans)
        {
            bubbleTrans.GetComponent<Button>().onClick.AddListener(clickEvent);
            // Expects a child named Bubble under each entry that is found; a null reward leaves
            // the preview item as it was built.
            bubbleGO = bubbleTrans.Find("Bubble").gameObject;
            RewardPreviewItem rewardItem = bubbleGO.GetComponent<RewardPreviewItem>();
            if (reward != null)
            {
                reward.ShowForRewardPreviewItem(new List<RewardPreviewItem> { rewardItem });
            }
            if (Global.IsInternationalVersion)
            {
                // Any nonzero switch value counts as on; OnEnable runs right after Awake and sets
                // this state again, adding the claim check.
                bool haveReward = DynamicConfig.GetInt(DynamicConfigKeys.InviteRewardSwitch) != 0;
                bubbleGO.SetActive(haveReward);
            }
        }
    }

    void OnEnable()
    {
        SetRewardBubbleActive();
    }

    public void Init(Action getRewardSuccessCallback)
    {
        _onGetRewardSuccess = getRewardSuccessCallback;
    }

    void OnClickBindingAccount()
    {
        LoginMgr.Instance.ReloginWithGuestDataBind(LoginType.Facebook);
    }

    bool HasReward()
    {
        // True on every non-international build; on the international build only when the remote
        // switch is nonzero, so a switch of 0 hides the bubbles and skips reward requests.
        return Global.IsInternationalVersion == false || (DynamicConfig.GetInt(DynamicConfigKeys.InviteRewardSwitch) != 0);
    }

    void OnClickInviteToDialogue()
    {
        CSharpSingleton<PlatformSocialMgr>.Instance.Invite(
            result => 
            {
                if (result.IsSucc)
                {
                    GameManager.Instance.TrackInvite();
                    CSharpSingleton<PlatformShareReportRecord>.Instance.ReportInviteData();
                    // Tracking and reporting happen on every successful invite; the reward request
                    // is made only when rewards are enabled.
                    if (HasReward())
                    {
                        MonoSingleton<InviteMgr>.Instance.GetSendDialogueInviteReward(OnGetInviteRewardResult);
                    }
                }
            },
            null
        );
    }

    void OnClickInviteToShare()
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.InviteShare, ShareOpenType.Initiative);
        // Outside the Tencent platform the click only records the open report, and nothing is
        // shared.
        if (Global.platform == Platform.Tencent)
        {
            CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.InviteShare, ShareOpenType.Initiative);
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.InviteShare, 
                result => 
                {
                    if (result.IsSucc && HasReward())
                    {
                        MonoSingleton<InviteMgr>.Instance.GetSendShareInviteReward(OnGetInviteRewardResult);
                    }
                },
                null
            );
        }
    }

    void OnGetInviteRewardResult(bool isSuccess)
    {
        // Refreshes whatever the outcome, so the bubbles follow InviteMgr's updated claim flags.
        SetRewardBubbleActive();
        //奖励发放成功后回调
        if (isSuccess && _onGetRewardSuccess != null)
        {
            _onGetRewardSuccess();
        }
    }


    void SetRewardBubbleActive()
    {
        if (null != _dialogueRewardBubbleGO)
        {
            // Both InviteMgr's claim flag for this reward and the global switch must be true for
            // the bubble to show.
            _dialogueRewardBubbleGO.SetActive(MonoSingleton<InviteMgr>.Instance.CanGetDialogueReward && HasReward());
        }
        if (null != _shareRewardBubbleGO)
        {
            _shareRewardBubbleGO.SetActive(MonoSingleton<InviteMgr>.Instance.CanGetShareReward && HasReward());
        }
    }
}
