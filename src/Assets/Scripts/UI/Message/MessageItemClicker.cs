/*
 * Expands and collapses a message row's drop-down list of sub-messages when the row's background
 * button is clicked. Awake finds the child nodes under "Container". SetupSubMsg must run before
 * any click: it stores the list, creates the drop-down instance once, and computes the shown and
 * hidden heights and positions. ShowSubMsg and HideSubMsg tween the row's preferred height and the
 * drop-down's vertical anchor together, raising "UpdateUIMessageSize" on every tween update while
 * input is blocked. A static field holds the open row, so opening another row closes it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MessageItemClicker : MonoBehaviour
{
	  [SerializeField]
    private GameObject _dropDownItemPrefab;

    private LayoutElement _itemLayout;

    private Transform _dropDownRootTrans;
    private LayoutElement _dropDownRootLayout;

    private GameObject _arrowGO;
    private GameObject _dropDownGO;
    private MessageDropDownItem _dropDownItem;

    private List<SubMessageData> _subMsgList = new List<SubMessageData>();
    private bool _isShowingSubMsg;
    float _showDropDownGOPosition_y;
    float _hideDropDownGOPosition_y;
    float _showHeight;
    float _hideHeight;

    private const float TweenGapPerItem = 0.05f;

    private readonly float MinDropDownGoPosition_y = 10f;
    private readonly int MinHeight = 125;

    /// <summary>
    /// Shared by every instance. The setter collapses the previously open row only when the new
    /// row's GameObject has a different name, so rows are told apart by name, not by reference.
    /// </summary>
    private static MessageItemClicker _currentOpenItem;
    static MessageItemClicker CurrentOpenItem
    {
        set
        {
            if (null != _currentOpenItem && _currentOpenItem.name != value.name)
            {
                _currentOpenItem.HideSubMsg();
            }

            _currentOpenItem = value;
        }
    }

    void Awake()
    {
        _isShowingSubMsg = false;

        _itemLayout = GetComponent<LayoutElement>();

        InitUI(transform.Find("Container"));
    }

    /// <summary>
    /// Starts the collapse when the row is disabled while expanded. The _dropDownGO check covers
    /// rows that never received sub-messages.
    /// </summary>
    void OnDisable()
    {
        if (null != _dropDownGO && _isShowingSubMsg)
        {
            HideSubMsg();
        }
    }

    /// <summary>
    /// Matches direct children by name only, and children with other names are ignored. Both
    /// background variants share one click handler.
    /// </summary>
    private void InitUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            Transform child = parentTrans.GetChild(i);
            switch (child.name)
            {
                case "DropDownParent":
                    _dropDownRootTrans = child;
                    _dropDownRootLayout = _dropDownRootTrans.GetComponent<LayoutElement>();
                    break;
                case "NormalBg":
                case "SpecialBg":
                    child.GetComponentInChildren<Button>().onClick.AddListener(OnClickBackground);
                    break;
                case "Arrow":
                    _arrowGO = child.gameObject;
                    break;
            }
        }
    }

    void OnClickBackground()
    {
        // With no sub-messages, a click does nothing and plays no sound.
        if (0 >= _subMsgList.Count)
        {
            return;
        }

        if (!_isShowingSubMsg && (_subMsgList.Count > 0 || _arrowGO.activeSelf))
        {
            AudioPlayer.Play("UIClick.mp3");

            ShowSubMsg();
        }
        else if (_isShowingSubMsg)
        {
            AudioPlayer.Play("UIClick.mp3");

            HideSubMsg();
        }
    }

    void ShowSubMsg()
    {
        _isShowingSubMsg = true;

        _dropDownGO.SetActive(true);

        RectTransform gORectTrans = _dropDownGO.GetComponent<RectTransform>();

        // The drop-down is first snapped to its hidden y, and then the target is switched to the
        // shown y. Each opening therefore slides in from the same start, whatever position an
        // earlier tween left.
        Vector3 tweenPosition = gORectTrans.anchoredPosition3D;
        tweenPosition.y = _hideDropDownGOPosition_y;
        gORectTrans.anchoredPosition3D = tweenPosition;
        tweenPosition.y = _showDropDownGOPosition_y;

        // The duration grows with the list: 4 sub-messages give 0.05 × 4 = 0.2 seconds, and the
        // same value blocks input.
        float tweenDuration = TweenGapPerItem * _subMsgList.Count;

        GameStateUtils.DisableInputUntil(tweenDuration);

        _itemLayout.DOPreferredSize(new Vector2(_itemLayout.preferredWidth, _showHeight), tweenDuration)
                   .SetEase(Ease.OutSine);

        _dropDownGO.GetComponent<RectTransform>().DOAnchorPos3D(tweenPosition, tweenDuration).SetEase(Ease.OutSine).OnUpdate(() =>
        {
            EventCenter.Invoke("UpdateUIMessageSize", gameObject);
        });

        _arrowGO.SetActive(false);

        // Assigning through the setter collapses any other open row.
        CurrentOpenItem = this;
    }

    void OnClickHideSubMsg()
    {
        AudioPlayer.Play("UIClick.mp3");

        HideSubMsg();
    }

    void HideSubMsg()
    {
        _isShowingSubMsg = false;

        var gORectTrans = _dropDownGO.GetComponent<RectTransform>();

        Vector3 tweenPosition = gORectTrans.anchoredPosition3D;
        tweenPosition.y = _hideDropDownGOPosition_y;

        float tweenDuration = TweenGapPerItem * _subMsgList.Count;

        _itemLayout.DOPreferredSize(new Vector2(_itemLayout.preferredWidth, _hideHeight), tweenDuration)
                   .SetEase(Ease.OutSine);
        // Unlike ShowSubMsg, the drop-down is deactivated and the arrow restored only when the
        // slide completes, and input stays blocked until this tween itself ends.
        Tween tween = _dropDownGO.GetComponent<RectTransform>().DOAnchorPos3D(tweenPosition, tweenDuration).SetEase(Ease.OutSine).OnComplete(()=>
        {
            _dropDownGO.SetActive(false);
            _arrowGO.SetActive(true);

            EventCenter.Invoke("UpdateUIMessageSize", gameObject);
        }).OnUpdate(()=>
        {
            EventCenter.Invoke("UpdateUIMessageSize", gameObject);
        });

        GameStateUtils.DisableInputUntil(tween);
    }

    /// <summary>
    /// Replaces the stored list. With entries, it builds the drop-down on first use, recomputes
    /// sizes, fills it, and sets the root height to 53 plus one sub-item height per entry. With
    /// none, it collapses the layout, but only if a drop-down already exists.
    /// </summary>
    public void SetupSubMsg(List<SubMessageData> subMsgList)
    {
        _subMsgList = subMsgList;
        _arrowGO.SetActive(_subMsgList.Count > 0);

        if (_subMsgList.Count > 0)
        {
            _isShowingSubMsg = false;

            InitDropDownItem(_dropDownItemPrefab);
            InitDropDownSize(_subMsgList.Count);
            _dropDownItem.SetItem(_subMsgList);
            _dropDownRootLayout.preferredHeight = 53f + _dropDownItem.SubItemHeight * _subMsgList.Count;
        }
        else if (null != _dropDownGO)
        {
            _dropDownGO.SetActive(false);
            _dropDownRootLayout.preferredHeight = 0f;
            _itemLayout.preferredHeight = _hideHeight;
        }
    }

    void InitDropDownItem(GameObject dropDownItemPrefab)
    {
        if (null == _dropDownGO)
        {
            _dropDownGO = Instantiate(dropDownItemPrefab);
            _dropDownGO.transform.SetParent(_dropDownRootTrans, false);
            _dropDownItem = _dropDownGO.GetComponent<MessageDropDownItem>();
            _dropDownItem.SetupHideAction(OnClickHideSubMsg);
            _dropDownGO.SetActive(false);
        }
    }

    void InitDropDownSize(int count)
    {
        _showDropDownGOPosition_y = MinDropDownGoPosition_y;
        // The hidden y sits 110 units higher per entry: 3 entries put it at 10 + 330 = 340, while
        // the shown y stays at 10.
        _hideDropDownGOPosition_y = MinDropDownGoPosition_y + 110 * count;

        _showHeight = GetMessageItemHeight(count);
        _hideHeight = GetMessageItemHeight(0);
    }

    /// <summary>
    /// The height is 125 for the row alone, plus 115 for the first sub-item and 105 for each
    /// further one: 0 gives 125, 1 gives 240, 3 gives 125 + 115 + 210 = 450.
    /// </summary>
    int GetMessageItemHeight(int subItemCount)
    {
        return MinHeight +
                (subItemCount < 1 ? 0 : 115) +
                (subItemCount < 2 ? 0 : (subItemCount - 1) * 105);
    }
}
