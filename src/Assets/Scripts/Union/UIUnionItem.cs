/*
 * Shows one union in a list of unions the player can join. InitData fills the labels from an
 * ApplyUnionInfo and stores a callback. The apply button checks stars and then passes this item to
 * that callback. A "UnionApplyBack" event whose id matches this union swaps the apply button for
 * the finished marker. The other button opens the union info window for the stored id. InitData
 * must run before any click or event, since every handler reads _data.
 */
using UnityEngine;
using UnityEngine.UI;
using Blue.Api;

public class UIUnionItem : MonoBehaviour
{
    [SerializeField]
    private Text _nameLabel;

    [SerializeField]
    private Text _totalStarLabel;

    [SerializeField]
    private Text _membersLabel;

    [SerializeField]
    private Text _applyBtnText;

    [SerializeField]
    private Image _unionFagImage;

    [SerializeField]
    private Button _applyBtn;

    [SerializeField]
    private Button _selfBtn;

    [SerializeField]
    private Image _finishImage;

    [SerializeField]
    private Text _levelText;

    private ApplyUnionInfo _data;

    private UnityEngine.Events.UnityAction<UIUnionItem> _applyCallBack;

    bool isRequeting;

    void Awake()
    {
        _applyBtn.onClick.AddListener(OnApplyBtnClickCallBack);
        _selfBtn.onClick.AddListener(OnSelfBtnClickCallBack);
        // Added in Awake and removed only in OnDestroy, so this item keeps receiving the event
        // while it is inactive.
        EventCenter.AddListener<object>("UnionApplyBack", UnionApplyEvent);
    }
    public int GetUnionId()
    {
        return _data.UnionId;
    }
    public UnionApproveType GetApproveType()
    {
        return _data.ApproveType;
    }
    private void UnionApplyEvent(object obj)
    {
        // Cleared on every event, even one that carries another union's id.
        isRequeting = false;
        // The payload is unboxed to int, so a payload of any other type throws
        // InvalidCastException.
        int id = (int)obj;
        if (id == _data.UnionId)
        {
            // Inside this branch the comparison is always true, so the marker is always shown and
            // the button always hidden here.
            _finishImage.gameObject.SetActive(id == _data.UnionId);
            _applyBtn.gameObject.SetActive(id != _data.UnionId);
        }

    }
    public void InitData(ApplyUnionInfo data, UnityEngine.Events.UnityAction<UIUnionItem> applyCallBack)
    {
        _data = data;
        _applyCallBack = applyCallBack;
        _unionFagImage.sprite = Global.GetUnionFlag(data.Flag);
        _nameLabel.text = Utils.ShortenNick(data.Name, 8);
        _totalStarLabel.text = data.TotalStars.ToString();
        // For example, 12 current and 30 max members shows "12/30".
        _membersLabel.text = string.Format("{0}/{1}", data.CurrentMeberNum, data.MaxMemberNum);
        // The marker and the apply button are kept mutually exclusive: IsApply true shows the
        // marker and hides the button.
        _finishImage.gameObject.SetActive(data.IsApply);
        _applyBtn.gameObject.SetActive(!data.IsApply);
        _levelText.text = string.Format(Language.GetText("union.level.desc"), data.Level);
        _levelText.gameObject.SetActive(CSharpSingleton<UnionManager>.Instance.LockOasis);
        // The AnyOne approve type labels the button as join; every other type labels it as apply.
        _applyBtnText.text = data.ApproveType == UnionApproveType.AnyOne ?
            Language.GetText("UI.union.join") : Language.GetText("UI.union.apply");
    }
    private void OnSelfBtnClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, _data.UnionId));

    }
    private void OnApplyBtnClickCallBack()
    {
        if (isRequeting) { return; }
        // For example, NeedStar 500 against 300 stars shows the tip and returns without invoking
        // the callback.
        if (_data.NeedStar > Global.userData.stars)
        {
            TopTip.Show(Language.GetText("ui.union.nonunion.noMorestar"), 2);
            return;
        }
        // Without a callback, a click that passes both checks does nothing.
        if (_applyCallBack != null)
        {
            _applyCallBack(this);
        }
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener<object>("UnionApplyBack", UnionApplyEvent);
    }
}
