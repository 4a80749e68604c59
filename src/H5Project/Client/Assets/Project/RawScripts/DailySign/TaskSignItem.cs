/*
 * One day cell of the sign-in panel, filled from DailySignModel.Instance by zero-based index;
 * Clear hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TaskSignItem : MonoBehaviour
{
    [SerializeField]
    private Text _dayIndex;
    [SerializeField]
    private Text _num;
    [SerializeField]
    private GameObject _done;
    [SerializeField]
    private ShopIconWrapper _icon;


    public void Clear()
    {
        this.gameObject.SetActive(false);
    }

    public void Init(int index)
    {
        _dayIndex.text = Language.GetText("UI.dailybonus.day" + (index + 1));
        // A cell is done when it comes before DayIndex, or equals DayIndex once Rewarded is true.
        // With DayIndex 2, cells 0 and 1 are done, and cell 2 joins them after the claim.
        _done.SetActive(DailySignModel.Instance.DayIndex > index || (DailySignModel.Instance.DayIndex == index && DailySignModel.Instance.Rewarded));
        gameObject.SetActive(true);

        if (_icon == null)
        {
            return;
        }

        RewardDetailData reward = DailySignModel.Instance.rewards.GetRewardByIndex(index);

        // Keys starting with "pet" use the key itself as the icon name, and all other keys use
        // specialImg.
        _icon.SetIcon(!reward.propertyKey.StartsWith("pet") ? reward.specialImg : reward.propertyKey);
        _num.text = Utils.FormatNum(reward.Num);
    }

}
