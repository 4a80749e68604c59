/*
 * Purchase popup for a fun prop, built on UIFunPropDetail, whose OnOpen picks the prop type and
 * then calls this SetView. SetView fills the price, diamond balance, effective time and count,
 * card image and tip. The confirm button goes to the base OnEnsureBtnClick, which trades and
 * hides. A "TradeGoodsSucc" listener is added in OnAwake and removed in OnWinDestroy, so it stays
 * registered across enable and disable. When the bought item is this prop's shop item, the
 * listener closes the window, first opening UIFunPropUse with the same params unless buyButNotUse
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFunPropBuy : UIFunPropDetail {

    [SerializeField]
    private Text _textRemainDiamond;

    [SerializeField]
    private Image _imgCard;

    [SerializeField]
    private Text _tip;

    [SerializeField]
    private Button ensureBtn;

    [SerializeField]
    private Text text_greenBtn;

    [SerializeField]
    private Text _funPropNameText;

    protected override void OnWinEnable() {
        base.OnWinEnable();
        ensureBtn.onClick.AddListener(OnEnsureBtnClick);
    }

    protected override void OnWinDisable() {
        base.OnWinDisable();
        ensureBtn.onClick.RemoveListener(OnEnsureBtnClick);
    }

    public static void Open(object parms = null){
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropBuy, null, parms));
    }

    protected override void SetView () {
        base.SetView();
        SetText();
        SetCard();
        SetTip();
    }

    private void SetText () {
        // The price comes from the shop item looked up by the prop's shop key, e.g. "umbrella" for
        // Protect.
        text_greenBtn.text = PaymentData.GetPropItem(PropType.GetPropertyName()).price;
        _textRemainDiamond.text = string.Format(Language.GetText("FunProp.Detail.diamond", true), Global.userData.Diamond.Value);
        text_time.text = _parms.data.GetMaxEffectiveTime();
        text_effectiveCount.text = _parms.data.GetMaxEffectiveCount();
        _textRemainDiamond.gameObject.SetActive(true);
        //如果是国际版，道具用页面上需要添加道具名称
        _funPropNameText.text = Language.GetText("FunProp.Name."+_parms.type.ToString(),true);
        _funPropNameText.gameObject.SetActive(Global.IsInternationalVersion);
    }


    private void SetCard () {
        // The sprite key is the lowercased enum name, so the reward assets must hold one entry per
        // prop type under that name.
        _imgCard.sprite = Global.assets.rewardAssets.Get(_parms.type.ToString().ToLower());
        _imgCard.SetNativeSize();
    }

    private void SetTip () {
        _tip.text = Language.GetText("FunProp.Detail.Buy."+_parms.type.ToString(), true);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        EventCenter.AddListener("TradeGoodsSucc", ShowOnTradeSuccess);
    }

    protected override void OnWinDestroy()
    {
        EventCenter.RemoveListener("TradeGoodsSucc", ShowOnTradeSuccess);
    }

    private void ShowOnTradeSuccess(object shopItem){
        // The object casts make this a reference comparison: it matches only the same ShopListItem
        // instance that PaymentData returns for this prop. A payload of another type makes the
        // ShopListItem cast throw.
        if (shopItem != null && (object)(ShopListItem)shopItem == (object)PaymentData.GetPropItem(PropType.GetPropertyName())) {
            if (_parms.useParam != null && _parms.useParam.buyButNotUse) {
                Close();
            } else {
                UIFunPropUse.Open(_parms);
                Close();
            }
        }
    }
}
