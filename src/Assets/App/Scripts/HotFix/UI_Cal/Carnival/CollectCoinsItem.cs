/*
 * Drives one falling collectible that shows a bomb, money or property icon and can be caught.
 * Awake caches the root's collider and its Property, Money and Bomb children. SetItem then stores
 * the config and two callbacks, places the object, shows the matching child sized by the config
 * scale, and starts a linear DOTween fall. When the fall finishes, the object is passed to
 * onFallComplete and then hidden. Touching a collider tagged CoinsCollector passes the config to
 * onTrigger and force-completes the fall tween, so a caught item also runs the fall-complete path.
 */
using DG.Tweening;
using XLua;
using System;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

[Hotfix]
public class CollectCoinsItem : MonoBehaviour
{
    #region 变量声明

    /// <summary>
    /// Groups one visual variant child with its GameObject and the unscaled rect of its Icon child.
    /// The rect is read once here, so SetSize can size the collider without querying the child
    /// again.
    /// </summary>
    private class SubItem
    {
        public GameObject gameObject;
        public Transform trans;
        public Rect iconRect;

        public SubItem(Transform parentTrans)
        {
            trans = parentTrans;
            gameObject = trans.gameObject;
            iconRect = trans.Find("Icon").GetComponent<RectTransform>().rect;
        }
    }


    private Transform _transform;

    private GameObject _gameObject;
    private BoxCollider2D _collider;
    private Image _propertyIconImage;
    private SubItem _moneyItem;
    private SubItem _bombItem;
    private SubItem _propertyItem;

    private CarnivalCollectCoinsItemConfig _itemConfig;
    private Action<GameObject> _onFallComplete;
    private Action<CarnivalCollectCoinsItemConfig> _onTrigger;

    #endregion

    private void Awake()
    {
        InitUI();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        _gameObject = gameObject;
        _transform = transform;
        _collider = _transform.GetComponent<BoxCollider2D>();

        // Children are matched by exact name, and any other child is ignored. SetIconActive
        // touches all three SubItems, so the Property, Money and Bomb children must each exist.
        for (int i = 0, count = _transform.childCount; i < count; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Property":
                    _propertyItem = new SubItem(child);
                    _propertyIconImage = child.Find("Icon").GetComponent<Image>();
                    break;
                case "Money":
                    _moneyItem = new SubItem(child);
                    break;
                case "Bomb":
                    _bombItem = new SubItem(child);
                    break;
            }
        }
    }

    /// <summary>
    /// 对此物件进行设置和赋值
    /// </summary>
    /// <param name="item">物件数据</param>
    /// <param name="parentTrans">此物件在UI上的父节点</param>
    /// <param name="position">此物件应该处在的坐标</param>
    /// <param name="onFallComplete">下落完成回调</param>
    /// <param name="onTrigger">碰到收集物回调</param>
    public void SetItem(CarnivalCollectCoinsItemConfig item, Transform parentTrans, Vector3 position,
        Action<GameObject> onFallComplete, Action<CarnivalCollectCoinsItemConfig> onTrigger)
    {
        _itemConfig = item;
        _onFallComplete = onFallComplete;
        _onTrigger = onTrigger;

        // Parenting with worldPositionStays false keeps the local transform, and the world
        // position is set afterwards. The start point is therefore given in world space, while the
        // fall below targets the parent's local Y of 0.
        _transform.SetParent(parentTrans, false);
        _transform.position = position;
        _gameObject.SetActive(true);

        SetupItem();

        // Only local Y moves, to 0 over DropTime seconds at constant speed, and X and Z stay where
        // they are. OnComplete runs OnTweenDone when the item reaches that height.
        _transform
            .DOLocalMoveY(0.0f, _itemConfig.DropTime)
            .OnComplete(OnTweenDone)
            .SetEase(Ease.Linear);
    }

    /// <summary>
    /// 根据类型和大小设置UI赋值
    /// </summary>
    private void SetupItem()
    {
        // Types "boom" and "money" have fixed visuals. Any other type string is treated as a
        // property, and its icon is loaded by a coroutine from Type and Param.
        switch (_itemConfig.Type)
        {
            case "boom":
                SetIconActive(true);
                SetSize(_bombItem);
                break;
            case "money":
                SetIconActive(false, true);
                SetSize(_moneyItem);
                break;
            default:
                SetIconActive(false, false, true);
			    StartCoroutine(PropertyUtils.SetPropertyIcon(_propertyIconImage, _itemConfig.Type,_itemConfig.Param));
                SetSize(_propertyItem);
                break;
        }
    }

    private void SetIconActive(bool showBomb = false, bool showMoney = false, bool showProperty = false)
    {
        _bombItem.gameObject.SetActive(showBomb);
        _moneyItem.gameObject.SetActive(showMoney);
        _propertyItem.gameObject.SetActive(showProperty);
    }

    private void SetSize(SubItem subItem)
    {
        // The scale goes on the child, but the collider sits on the root, so its size is scaled by
        // hand. For example, an icon rect of 100x80 with Scale 0.5 gives a 50x40 collider.
        subItem.trans.localScale = Vector3.one * _itemConfig.Scale;
        _collider.size = new Vector2(subItem.iconRect.width * _itemConfig.Scale,
            subItem.iconRect.height * _itemConfig.Scale);
    }

    /// <summary>
    /// 下落动画播放结束 
    /// </summary>
    private void OnTweenDone()
    {
        if (_onFallComplete != null)
        {
            _onFallComplete(_gameObject);
        }

        // The object is deactivated only after the callback, so the receiver still sees it active.
        _gameObject.SetActive(false);
    }

    /// <summary>
    /// 接触到载具时被收集
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("CoinsCollector"))
        {
            return;
        }

        if (_onTrigger != null)
        {
            _onTrigger(_itemConfig);
        }
		// Killing with complete set to true finishes the fall tween first, which runs OnTweenDone.
		// The caught item is then hidden, and onFallComplete fires after onTrigger.
		DG.Tweening.DOTween.Kill(_transform, true);
    }
}
