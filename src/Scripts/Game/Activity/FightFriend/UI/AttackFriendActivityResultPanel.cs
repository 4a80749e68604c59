/*
 * Result panel shown after an attack. On every enable it adds the attack's multiple to the
 * friend-attack count, shows the current tier's reward, animates the slider to the new progress
 * and pops the reward icon in once the slider tween ends. The shaker is switched off in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AttackFriendActivityResultPanel : MonoBehaviour
{
    [SerializeField]
    private Slider _cumuSlider;
    [SerializeField]
    private Text _cumuSlidervalueText;
    [SerializeField]
    private RewardPreviewItem _rewardPreviewItem;
    [SerializeField]
    private UIShaker _uiShaker;

    private float _endSliderValue;

    public AttackFriendActivityResultPanel()
    {
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    void Awake ()
    {
        if(__Hitfix0_Awake!= null) {
             __Hitfix0_Awake(this);return;
        }
        _uiShaker.enabled = false;
    }

    void OnEnable ()
    {
        if(__Hitfix0_OnEnable!= null) {
             __Hitfix0_OnEnable(this);return;
        }
        Init();
    }

    private void Init()
    {
        if(__Hitfix0_Init!= null) {
             __Hitfix0_Init(this);return;
        }
        // CompeletAttack changes only reached flags, not claimed ones, so reading the item before
        // it returns the same tier.
        var configData = CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentAttackFriendItem();
        // Runs on each enable, adding the multiple once per enable.
        CSharpSingleton<AttackFriendActivityMgr>.Instance.CompeletAttack(AttackController.Instance.attackInfoData.multiple);
        if (configData != null) {
            _rewardPreviewItem.SetItem(configData.Reward.GetRewardByIndex(0));
            _cumuSlider.value = 0;
            // Computed after the count has been raised. Example: count 20 plus multiple 5 against
            // a target of 30 gives 25/30, about 0.83.
            _endSliderValue = (float)CSharpSingleton<AttackFriendActivityMgr>.Instance.CumuFitCount / CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentIndexNeedTotalFitCount();
            _cumuSlider.DOValue(_endSliderValue, 0.5f).OnComplete(() =>
            {
                // The completion callback checks its own XLua delegate, separate from Init's.
                if (__Hitfix0_OnSliderComplete != null) {
                    __Hitfix0_OnSliderComplete(this);return;
                }
                // Scale starts at zero so the icon grows with an elastic ease up to 0.9.
                _rewardPreviewItem.transform.localScale = Vector3.zero;
                _rewardPreviewItem.transform.DOScale(0.9f, 0.5f).SetEase(Ease.OutElastic);
            });
            _cumuSlidervalueText.text = string.Format("{0}/{1}", CSharpSingleton<AttackFriendActivityMgr>.Instance.CumuFitCount, CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentIndexNeedTotalFitCount());
        }
    }
    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnEnable;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Init;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnSliderComplete;
}
