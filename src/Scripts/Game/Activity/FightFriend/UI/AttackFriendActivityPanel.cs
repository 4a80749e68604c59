/*
 * Activity panel that, on every enable, shows the current tier's first reward and animates a
 * slider from 0 to count divided by the tier's cumulative target. It also writes the text
 * "count/target". When the activity displays a remaining time above zero, a coroutine refreshes
 * the countdown every second while the activity is shown. Disabling the panel stops that
 * coroutine, and the next enable starts it again through Init.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class AttackFriendActivityPanel : MonoBehaviour
{
    [SerializeField]
    private Text _remainTimeText;
    [SerializeField]
    private Slider _cumuSlider;
    [SerializeField]
    private Text _cumuSlidervalueText;
    [SerializeField]
    private RewardPreviewItem _rewardPreviewItem;

    private ActivityData _activityData;
    private float _endSlidervalue;

    public AttackFriendActivityPanel()
    {
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    void OnEnable ()
    {
        if(__Hitfix0_OnEnable!= null) {
             __Hitfix0_OnEnable(this);return;
        }
        Init();
    }

    private void OnDisable()
    {
        if(__Hitfix0_OnDisable!= null) {
             __Hitfix0_OnDisable(this);return;
        }
        // Stops the countdown coroutine; the DOTween slider tween is not a coroutine and is not
        // affected.
        StopAllCoroutines();
    }

    private void Init()
    {
        if(__Hitfix0_Init!= null) {
             __Hitfix0_Init(this);return;
        }
        _activityData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("fightFriend");
        AttackFriendActivityConfigItem configData = CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentAttackFriendItem();
        if (configData != null) {
            _rewardPreviewItem.SetItem(configData.Reward.GetRewardByIndex(0));
            // Example: count 15 with target 30 gives a slider end value of 0.5.
            _endSlidervalue = (float)CSharpSingleton<AttackFriendActivityMgr>.Instance.CumuFitCount / CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentIndexNeedTotalFitCount();
            // Resetting to 0 before the tween makes the bar fill from empty on every enable.
            _cumuSlider.value = 0;
            _cumuSlider.DOValue(_endSlidervalue, 0.5f);
            _cumuSlidervalueText.text = string.Format("{0}/{1}", CSharpSingleton<AttackFriendActivityMgr>.Instance.CumuFitCount, CSharpSingleton<AttackFriendActivityMgr>.Instance.GetCurrentIndexNeedTotalFitCount());
            if (_activityData != null && _activityData.showRemainSecond && _activityData.ActivityRemainSecond > 0) {
                StartCoroutine(RemainTimeIEnumerator());
            } else {
                // Clearing the text keeps an old countdown from staying on screen.
                _remainTimeText.text = string.Empty;
            }
        }
    }


    IEnumerator RemainTimeIEnumerator()
    {
        if(__Hitfix0_RemainTimeIEnumerator!= null) {
            return  __Hitfix0_RemainTimeIEnumerator(this);
        }
        return RemainTimeRoutine();
    }

    IEnumerator RemainTimeRoutine()
    {
        // One WaitForSeconds is reused for every tick.
        WaitForSeconds wait = new WaitForSeconds(1f);
        // The loop ends once the activity is no longer shown, leaving the last text in place.
        while (_activityData.IsShow) {
            _remainTimeText.text = Utils.SecondToHMS(_activityData.ActivityRemainSecond);
            yield return wait;
        }
    }
    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnEnable;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnDisable;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Init;
    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_RemainTimeIEnumerator;
    }
