/*
 * Builds a window of clickable community entries from the name list held by
 * GameGeneralMiniLogicMgr. On open, UICommunity takes one pooled CommunityItem per name and gives
 * it a background sprite and an icon sprite looked up by that name. On close, it returns the items
 * to the pool. When either of an item's two buttons is clicked, the item maps its stored name to
 * one FeedBackController call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// These values are the strings ItemClick compares against. A name in the list must equal one of
/// them exactly to reach its own handler.
/// </summary>
public class CommunityNames
{
	public const string GameCircleWeiX = "GameCircle";
	public const string PublicSignal  = "Public";
	public const string InterestTribeQQ  = "Interest";
	public const string GiftCenter = "Gift";
}

public class CommunityItem : MonoBehaviour
{
	[SerializeField]
	private Image _itemBackgroundImg;

	[SerializeField]
	private Image _itemIconImg;

	[SerializeField]
	private Button _itemBtn;
	[SerializeField]
	private Button _itemBottomBtn;

	[SerializeField]
	private LocalizationSprite _itemTextImg;

	private Transform _trans;

	private string _itemName;

    /// <summary>
    /// Resets a freshly created or pooled instance to the origin at unit scale. Because Init calls
    /// SetParent with false, these local values carry over unchanged under the new parent.
    /// </summary>
    void Awake()
    {
		_trans = transform;

		_trans.localPosition = Vector3.zero;
		_trans.localScale = Vector3.one;
	}

    public void Init(Sprite backgroundImg, Sprite iconImg, string itemName, Transform parentTrans)
    {
	    _itemBackgroundImg.sprite = backgroundImg;
	    _itemIconImg.sprite = iconImg;
	    _itemIconImg.SetNativeSize();
	    _itemTextImg.SetSprite("Community_" + itemName);
	    gameObject.transform.SetParent(parentTrans, false);

		// Removing before adding keeps exactly one ItemClick listener per button when a pooled
		// item is initialised again. Without the removal, each reuse would add one more call per
		// click.
		_itemBtn.onClick.RemoveListener(ItemClick);
		_itemBottomBtn.onClick.RemoveListener(ItemClick);
		_itemBtn.onClick.AddListener(ItemClick);
		_itemBottomBtn.onClick.AddListener(ItemClick);

	    _itemName = itemName;
		gameObject.SetActive(true);
    }

    void ItemClick()
    {
	    switch (_itemName)
	    {
		    case CommunityNames.GameCircleWeiX:
			    FeedBackController.OpenWeiXGameCircleURL();
			    break;

		    case CommunityNames.InterestTribeQQ:
			    FeedBackController.OpenQQInterestTribeURL();
			    break;

		    case CommunityNames.GiftCenter:
			    FeedBackController.OnQQGiftCenter();
			    break;

		    case CommunityNames.PublicSignal:
			    FeedBackController.OnPublicSignal();
			    break;

		    // Any name that matches none of the constants, including null, ends up here.
		    default:
			    FeedBackController.TencentFeedback();
			    break;
	    }
    }
}

public class UICommunity : UIWin
{
    [SerializeField]
    private Button _closeBtn;

	[SerializeField]
	private GameObject _itemContentGo;

	[SerializeField]
	private GameObject _itemPrefabGo;

	[SerializeField]
	private ObjectCache _iconAsset;

	[SerializeField]
	private ObjectCache _itembgAsset;

	[SerializeField]
	private HorizontalLayoutGroup _itemLayout;


	private ObjectPool _itemPool;

	protected override void OnAwake()
    {
		_itemPool = new ObjectPool(_itemPrefabGo, 5);

	    _closeBtn.onClick.AddListener(() =>
	    {
		    Close();
	    });

		// Replaces any inspector-assigned layout with the component found on the content object.
		_itemLayout = _itemContentGo.GetComponent<HorizontalLayoutGroup>();

        SetMaskAlpha(0.5f);
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);

		CreateItem();
	}

	void CreateItem()
	{
		var itemNameList = MonoSingleton<GameGeneralMiniLogicMgr>.Instance.communityItemNameList;

		int itemCount = itemNameList.Count;

		if (itemCount <= 0)
		{
			return;
		}

		// Only a count of exactly two sets the spacing to 70. Other counts leave the spacing as it
		// currently is.
		if (itemCount == 2)
		{
			_itemLayout.spacing = 70;
		}

		for (int i = 0; i < itemCount; i++)
		{
			var itemGo = _itemPool.Retrive();
			var item   = itemGo.GetComponent<CommunityItem>();
			string itemName = itemNameList[i];
			
			// Both the background and the icon sprite are looked up using the item name itself as
			// the key.
			item.Init(_itembgAsset.GetSprite(itemName), _iconAsset.GetSprite(itemName), itemName, _itemContentGo.transform);
		}
	}

	protected override void OnClose()
	{
		base.OnClose();

		// Hands back to the pool the items taken in CreateItem, so the next OnOpen starts building
		// from the pool again.
		_itemPool.Recycle();
	}
	 
	protected override void OnWinDestroy()
	{
		base.OnWinDestroy();

		_itemPool.Destroy();
		_itemPool = null;
	}
}
