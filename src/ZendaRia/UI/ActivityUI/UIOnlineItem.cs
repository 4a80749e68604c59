/*
 * Shows one wheel slot. Init parents it to its position, marks it as the high-value slot when its
 * index equals the manager's WorthRewardIndex, and fills the icon and amount text from a
 * RewardDetailData. SetFocus swaps the yellow and blue backgrounds and plays a tick sound as the
 * wheel highlight passes over.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIOnlineItem : MonoBehaviour
{
    /// <summary>
    /// 蓝色背景
    /// </summary>
    [SerializeField]
    private GameObject _blueItem;
    /// <summary>
    /// 黄色背景
    /// </summary>
    [SerializeField]
    private GameObject _yellowItem;
    /// <summary>
    /// 特效高价值背景
    /// </summary>
    [SerializeField]
    private GameObject _worthItem;
    /// <summary>
    /// 高价值标记
    /// </summary>
    [SerializeField]
    private GameObject _worthReward;
    /// <summary>
    /// 货币icon
    /// </summary>
    [SerializeField]
    private ShopIconWrapper _icon;
    /// <summary>
    /// 货币数量
    /// </summary>
    [SerializeField]
    private Text _num;

    private void Awake()
    {
        SetWorthReward();
        // Resetting here means the later SetParent(parent, false), which keeps local values,
        // places the item at its slot's origin at unit scale.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }
    private void OnEnable()
    {
        SetFocus(false);
    }
    public void Init(int index, RewardDetailData data, Transform parentTrans)
    {
        transform.SetParent(parentTrans, false);

        // A negative WorthRewardIndex means no slot is high-value.
        if (MonoSingleton<LuckRewardMgr>.Instance.WorthRewardIndex < 0)
        {
            SetWorthReward();
        }
        else
        {
            SetWorthReward(index == MonoSingleton<LuckRewardMgr>.Instance.WorthRewardIndex);
        }

        _icon.SetIcon(data.specialImg);
        _num.text = Utils.ShortenMoney(data.Num, false);
        // Money and "tili" show the shortened number alone; vip uses a localized format, and every
        // other key gets a "×" prefix.
        if (data.propertyKey.Equals("money") || data.propertyKey.Equals("tili"))
        {
            return;
        }
        else if (data.propertyKey.Equals("vip"))
        {
            _num.text = string.Format(Language.GetText("RewardsBox.GetVip"), _num.text);
        }
        else
        {
            _num.text = "×" + _num.text;
        }

    }

    public void SetWorthReward(bool isWorthReward = false)
    {
        _yellowItem.gameObject.SetActive(isWorthReward);
        _blueItem.gameObject.SetActive(!isWorthReward);
        _worthItem.gameObject.SetActive(isWorthReward);
        _worthReward.gameObject.SetActive(isWorthReward);
    }

    public void SetFocus(bool isFocus)
    {
        // Only the two backgrounds change, so a high-value slot keeps its worth overlay and mark,
        // but losing focus shows the blue background.
        _yellowItem.gameObject.SetActive(isFocus);
        _blueItem.gameObject.SetActive(!isFocus);
        if (isFocus)
        {
            AudioPlayer.Play("olTimeItem.mp3");
        }
    }
}
