#define HOTFIX_ENABLE

using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class UIPuzzleGifiDetaile : MonoBehaviour
{
    public UIPuzzleGifiDetaile()
    {
#if HOTFIX_ENABLE
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
#endif
    }

    [SerializeField]
    GameObject _rewardContainer;

    [SerializeField]
    Animator _anim;

    [SerializeField]
    RewardPreviewItem[] _rewards;

#if HOTFIX_ENABLE
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_Visible;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Hide;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_ShowGiftDetail;
#endif

    public bool Visible
    {
        get
        {
#if HOTFIX_ENABLE
            if (__Hitfix0_get_Visible != null)
            {
                return __Hitfix0_get_Visible(this);
            }
#endif
            return this._rewardContainer.activeSelf;
        }
    }

    public void Hide()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Hide != null)
        {
            __Hitfix0_Hide(this);
            return;
        }
#endif
        this._rewardContainer.SetActive(false);
    }

    public void ShowGiftDetail()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_ShowGiftDetail != null)
        {
            __Hitfix0_ShowGiftDetail(this);
            return;
        }
#endif
        if (UIPuzzle.Instance.isPlayUseEffect || UIPuzzle.Instance.isPlayFinishEffect)
        {
            return;
        }
        if (UIPuzzle.Data.isComplete)
        {
            UIPuzzle.Instance.GetReward();
            _anim.SetBool("claim", false);
            _anim.enabled = true;
        }
        else
        {
            this._rewardContainer.SetActive(!this._rewardContainer.activeSelf);
            if (!this._rewardContainer.activeSelf)
            {
                BackInfo _binfo=new BackInfo(this.name);
                _binfo.isCleanList = false;
                EventCenter.Invoke("CloseWindow", _binfo);
            }
            else
            {
                BackInfo _binfo=new BackInfo(this.name);
                _binfo.close = ShowGiftDetail;
                EventCenter.Invoke("WindowChange", _binfo);
                _anim.SetTrigger(StringToIDHelper.Instance.GetStateID("click"));
                _anim.enabled = true;
                AudioPlayer.Play("ClickPuzzleGiftBox.mp3");
                UIPuzzle.Data.rewardData.ShowForRewardPreviewItem(new List<RewardPreviewItem>(_rewards));
            }
        }
    }
	
}
