/*
 * One selectable union flag: shows the flag sprite for a number, and on click highlights itself,
 * broadcasts "UnionFlagChange" with that number, and calls an optional callback with itself.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会旗帜Item
/// </summary>
public class UIUnionFlagItem : MonoBehaviour
{
    [SerializeField]
	private Image _flagImage;
    [SerializeField]
    private Image _flagBg;
    [SerializeField]
    private Button _selfBtn;

    private int _flagIndex = 1;
    private UnityEngine.Events.UnityAction<UIUnionFlagItem> _clickItemCallBack;

    private void Awake()
    {
        _selfBtn.onClick.AddListener(OnClickBtn);
        // Items start unhighlighted.
        SetFlagBg(false);
    }

    public void Init(int flag, UnityEngine.Events.UnityAction<UIUnionFlagItem> clickCallBack = null)
    {
        _clickItemCallBack = clickCallBack;
        _flagIndex = flag;
        _flagImage.sprite = Global.GetUnionFlag(flag);
    }

    public void SetFlagBg(bool isSelected)
    {
        _flagBg.gameObject.SetActive(isSelected);
    }

    public void OnClickBtn()
    {
        // A click only sets this item's highlight; clearing it requires an outside call to
        // SetFlagBg(false).
        SetFlagBg(true);
        EventCenter.Invoke("UnionFlagChange", _flagIndex);
        if (_clickItemCallBack != null)
        {
            _clickItemCallBack(this);
        }
    }
}
