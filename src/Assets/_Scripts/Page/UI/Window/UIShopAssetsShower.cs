/*
 * Shows the player's money and diamond counts, keeping the labels current through the
 * "MoneyChanged" and "DiamondChanged" events. Show and Hide slide the left and right panels with
 * DOTween. While a slide runs, _needStay is set, and Update counters any movement of the parent so
 * the bar holds its place on screen. Hide(true) skips the animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIShopAssetsShower : MonoBehaviour
{
    [SerializeField]
    private RectTransform _left;
    [SerializeField]
    private RectTransform _right;

    [SerializeField]
    private Text _assetMoney;
    [SerializeField]
    private Text _assetDiamond;

    private RectTransform _rect;
    private RectTransform _parent;

    private bool _needStay;
    /// <summary>
    /// This is the anchored position captured in Awake, and it is the reference for both Show and
    /// Update.
    /// </summary>
    private Vector2 _originalPos;

	private void Awake()
	{
		_rect = transform as RectTransform;
		_parent = _rect.parent as RectTransform;
		_originalPos = _rect.anchoredPosition;

		EventCenter.AddListener("MoneyChanged", OnMoneyChanged);
		EventCenter.AddListener("DiamondChanged", OnDiamondChanged);
	}
    private void OnDestroy()
    {
        EventCenter.RemoveListener("MoneyChanged", OnMoneyChanged);
        EventCenter.RemoveListener("DiamondChanged", OnDiamondChanged);
	}

    private void OnMoneyChanged(object obj)
    {
        _assetMoney.text = Utils.FormatNum(Global.userData.Money.Value);
    }

    private void OnDiamondChanged(object obj)
    {
        _assetDiamond.text = Utils.FormatNum(Global.userData.Diamond.Value);
    }

	public void Hide(bool immediately)
	{
		if (immediately)
		{
			gameObject.SetActive(false);
			return;
		}

		_needStay = true;
		DOTween.Kill(_left, false);
		// The left panel slides out to -150 and the right to 129; the object is deactivated only
		// when the right tween completes.
		_left.DOAnchorPosX(-150f, 0.27f).SetDelay(0.1f);
		DOTween.Kill(_right, false);
		_right.DOAnchorPosX(129f, 0.27f).SetDelay(0.1f).OnComplete(delegate
		{
			gameObject.SetActive(false);
			_needStay = false;
		});
	}

	private void Update()
	{
		if (!_needStay)
			return;

		// If the original position is (0,0) and the parent moves to (0,50), the bar is set to
		// (0,-50), cancelling the parent's move.
		_rect.anchoredPosition = _originalPos - _parent.anchoredPosition;
	}

    public void Show()
    {
        _needStay = true;
        _rect.anchoredPosition = _originalPos;
        // The labels are filled here because the events only fire on a change.
        OnMoneyChanged(null);
        OnDiamondChanged(null);
        gameObject.SetActive(true);
        // Killing without completing drops an earlier Hide's OnComplete, so it cannot deactivate
        // the bar just shown.
        DOTween.Kill(_left, false);
        _left.anchoredPosition = new Vector2(-170, _left.anchoredPosition.y);
        _left.DOAnchorPosX(177f, 0.3f).SetDelay(0.3f);
        DOTween.Kill(_right, false);
        _right.anchoredPosition = new Vector2(149, _right.anchoredPosition.y);
        _right.DOAnchorPosX(-156f, 0.3f).SetDelay(0.3f).OnComplete(delegate
        {
            _needStay = false;
        });
    }
}
