/*
 * Shows one reward preview with a pop-in icon. The icon's scale is cached in Awake; each enable
 * shrinks it to 0.1 and tweens it back over 0.2s after a 0.2s delay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AngryBirdRewardItem : MonoBehaviour
{
    [SerializeField] private RewardPreviewItem _rewardItem;
    [SerializeField] private Image _icon;

    private Vector3 initScale;

    void Awake()
    {
        initScale = _icon.transform.localScale;
    }

    void OnEnable()
    {
        _icon.transform.localScale = Vector3.one * 0.1f;
        _icon.transform.DOScale(initScale, .2f).SetDelay(.2f);
    }

    public void SetData(RewardDetailData reward)
    {
        _rewardItem.SetItem(reward);
    }
}
