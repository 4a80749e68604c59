/*
 * Drives one row of a social list: it sets the row's label, preferred width and which gap object
 * shows, and handles its button click. A click first calls the optional OnButtonClick callback,
 * then opens either the UIIOSGuestAccountBinding window or the platform invite UI, depending on
 * Global.loginType. SetSourceType moves the head, label and button for the leaderboard and
 * free-spins layouts, once per change of type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SocialListItem : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private GameObject _itemGap;
    [SerializeField]
    private GameObject _itemGapFullLine;
    [SerializeField]
    private RectTransform _head;

    /// <summary>
    /// Fetched in Awake, and SetWidth writes its preferredWidth, so the row's GameObject must carry
    /// a LayoutElement.
    /// </summary>
    private LayoutElement _layoutElement;

    public UnityAction OnButtonClick
    {
        get;
        set;
    }

    public Button Button
    {
        get { return _button; }
    }

    public enum SourceType
    {
        Default = 0,
        LeaderBorad = 1,
        FreeSpins = 2,
    }

    private SourceType _type = SourceType.Default;

    private void Awake()
    {
        _layoutElement = GetComponent<LayoutElement>();
        _button.onClick.AddListener(ButtonClick);
    }

    private void ButtonClick()
    {
        // The external callback runs before the login check, so it fires on both paths below.
        if (OnButtonClick != null)
        {
            OnButtonClick();
        }

        // For loginType 10 or 0 the binding window opens and the invite UI is skipped.
        if (Global.loginType == 10 || Global.loginType == 0)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));

            return;
        }

        CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI();
    }

    public void SetText(string value)
    {
        _text.text = value;
    }

    public void SetWidth(float value)
    {
        _layoutElement.preferredWidth = value;
    }

    public void SetItemGapStyle(bool isFullLine)
    {
        _itemGap.gameObject.SetActive(!isFullLine);
        _itemGapFullLine.gameObject.SetActive(isFullLine);
    }

    public void SetSourceType(SourceType type)
    {
        // Passing the current type again returns early, so the relative +58 offsets below are not
        // added a second time. _type starts as Default, and choosing Default applies no layout
        // change.
        if (_type == type)
        {
            return;
        }

        _type = type;

        if (type == SourceType.LeaderBorad)
        {
            // Added to the head's x position, the label's x position and the label's width; a head
            // at x 10, for example, ends at x 68.
            float moveFactor = 58f;

            {
                Vector2 pos = _head.anchoredPosition;
                pos.x += moveFactor;
                _head.anchoredPosition = pos;
            }

            {
                Vector2 pos = _text.rectTransform.anchoredPosition;
                pos.x += moveFactor;
                _text.rectTransform.anchoredPosition = pos;
            }

            {
                Vector2 pos = _text.rectTransform.sizeDelta;
                pos.x += moveFactor;
                _text.rectTransform.sizeDelta = pos;
            }

            {
                _button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80f, 0);
                _text.GetComponent<RectTransform>().anchoredPosition = new Vector2(160, 0);
            }
        }
        else if (type == SourceType.FreeSpins)
        {
            SetPos4FreeSpins();
        }
    }

    private void SetPos4FreeSpins()
    {
        _head.anchoredPosition = new Vector2(66f, 0);

        _button.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80f, 0);
        _text.GetComponent<RectTransform>().anchoredPosition = new Vector2(140, 0);
    }
}
