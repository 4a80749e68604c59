/*
 * Base window for the fun-prop popups, and Show, the entry point that picks which subclass opens.
 * Show packs the data into FunPropDetailParms and stores a mask alpha in a static field that the
 * new window's OnAwake applies. It opens UIFunPropUsing for a prop in use, UIFunPropUse when items
 * are owned unless buyButNotUse is set, and UIFunPropBuy otherwise. OnOpen casts the params,
 * chooses an IPropType strategy from the prop type, then calls the virtual SetView that subclasses
 * fill. The confirm handler buys or uses through TradeController or FunPropMgr.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649 // 字段未赋值
public class UIFunPropDetail : UIWin {
    [SerializeField] protected GameObject spineNode;
    [SerializeField] protected Button closeBtn;
    [SerializeField] protected Text text_time;
    [SerializeField] protected Text text_effectiveCount;
    [SerializeField] protected Text text_time_content;
    [SerializeField] protected Text text_effectiveCount_content;
    /// <summary>
    /// Travels as the open params through UIManager into OnOpen. type drives SetType, and data is
    /// replaced by RefreshData.
    /// </summary>
    protected class FunPropDetailParms {
        public FunPropData data;
        public string text;
        public FunPropStatus status;
        public FunPropUseParam useParam;
        public FunPropType type;
    }

    protected FunPropDetailParms _parms = null;

    /// <summary>
    /// Static because Show runs before the window instance exists. OnAwake reads it.
    /// </summary>
    private static float s_popupMaskAlpha;

    /// <summary>
    /// One implementation per prop type. It supplies the shop key for PaymentData, the name used in
    /// language keys, the enum value and the spine playback.
    /// </summary>
    protected interface IPropType {
        string GetPropertyName();
        void PlaySpine();
        string GetTypeName();
        FunPropType GetPropType();

    }

    private class MercyInterface : IPropType {

        public MercyInterface () { }

        public string GetPropertyName () {
            return "mercy";
        }

        public void PlaySpine () {
            CoroutineProxy.Start(FunPropSpine.Play(FunPropType.Mercy.ToString(), true));
        }

        public string GetTypeName () {
            return FunPropType.Mercy.ToString();
        }

        public FunPropType GetPropType () {
            return FunPropType.Mercy;
        }
    }

    private class PoliceInterface : IPropType {

        public PoliceInterface () { }

        public string GetPropertyName () {
            return "police";
        }

        public void PlaySpine () {
            CoroutineProxy.Start(FunPropSpine.Play(FunPropType.Police.ToString(), true));
        }

        public string GetTypeName () {
            return FunPropType.Police.ToString();
        }

        public FunPropType GetPropType () {
            return FunPropType.Police;
        }
    }

    private class ProtectInterface : IPropType {

        public ProtectInterface () { }

        public string GetPropertyName () {
            // This shop key differs from the enum name Protect, which GetTypeName returns.
            return "umbrella";
        }

        public void PlaySpine () {
            CoroutineProxy.Start(PlayProtectSpine());
        }

        public string GetTypeName () {
            return FunPropType.Protect.ToString();
        }

        public FunPropType GetPropType () {
            return FunPropType.Protect;
        }

        private void CreateEnsureText (bool active) {
            if (active) {
            }
        }

        /// <summary>
        /// After the spine finishes, sends a "Protect" quiet message to the protected friend's
        /// platform id. It relies on FunPropMgr.ProtectedFriendParam being set and its uid
        /// resolving to a friend.
        /// </summary>
        private System.Collections.IEnumerator PlayProtectSpine () {
            yield return FunPropSpine.Play(FunPropType.Protect.ToString(), true);
            System.Collections.Generic.List<string> openidlist = new System.Collections.Generic.List<string> ();
            openidlist.Add (MonoSingleton<FriendMgr>.Instance.GetFriendByUid (MonoSingleton<FunPropMgr> .Instance.ProtectedFriendParam.friendUid ).platformId);
            CSharpSingleton<QuietMgr>.Instance.SendQuiet ("Protect",openidlist,null,MonoSingleton<FunPropMgr>.Instance.ProtectedFriendParam);
        }
    }

    IPropType fro = null;
    protected IPropType PropType {
        get { return fro; }
        private set { fro = value; }
    }

    public static void Show (FunPropData data, FunPropUseParam paramOnUse = null) {
        var parms = new FunPropDetailParms();
        parms.text = data.type.ToString();
        parms.type = data.type;
        parms.useParam = paramOnUse;
        parms.data = data;

        // Example: the default is 122/255, about 0.48; a heightened mask uses 0.8.
        s_popupMaskAlpha = paramOnUse != null && paramOnUse.isHeightenMask ? 0.8f : 122.0f / 255;
            
        // The in-use check comes first, so an active prop shows its countdown even when more items
        // are owned.
        if(data.Status == FunPropStatus.Using){
            UIFunPropUsing.Open (parms);
        } else if (data.ItemNum > 0) {
            if (paramOnUse != null && paramOnUse.buyButNotUse) {
                UIFunPropBuy.Open (parms);
            } else {
                UIFunPropUse.Open (parms);
            }
        } else {
            UIFunPropBuy.Open (parms);
        }
    }

    /// <summary>
    /// Any other type leaves PropType as it was, and later calls through it would fail on a new
    /// instance.
    /// </summary>
    private void SetType (FunPropType type) {
        switch (type) {
            case FunPropType.Mercy:
                PropType = new MercyInterface();
                break;
            case FunPropType.Police:
                PropType = new PoliceInterface();
                break;
            case FunPropType.Protect:
                PropType = new ProtectInterface();
                break;
        }
    }

    protected override void OnAwake () {
        base.OnAwake();
        SetMaskAlpha(s_popupMaskAlpha);

    }

    protected override void OnStart () {
    }

    protected override void OnWinEnable () {
        base.OnWinEnable();
        closeBtn.onClick.AddListener(Hide);
        // A refresh event with a null payload keeps the current data and only redraws.
        EventCenter.AddListener("FunProp_DetailRefresh", RefreshData);
    }

    private void RefreshData (object data) {
        if (data != null) {
            _parms.data = (FunPropData)data;
        }
        SetView();
    }

    protected override void OnWinDisable () {
        base.OnWinDisable();
        closeBtn.onClick.RemoveListener(Hide);
        EventCenter.RemoveListener("FunProp_DetailRefresh", RefreshData);
    }

    protected override void OnOpen (object openParams) {
        // The params must be a FunPropDetailParms, as Show builds. Anything else becomes null here
        // and _parms.type then throws.
        _parms = openParams as FunPropDetailParms;
        SetType(_parms.type);
        SetView();
    }

    protected override void OnClose () {
    }



    protected virtual void SetView () { }


    protected void OnEnsureBtnClick () {
        // The owned count is read live from FunPropMgr, not from _parms.data. Example: with
        // buyButNotUse false and ItemNum 0 it buys; with ItemNum 2 it uses.
        if ((_parms.useParam != null && _parms.useParam.buyButNotUse) || MonoSingleton<FunPropMgr>.Instance.GetFunPropData(PropType.GetPropType()).ItemNum <= 0) {
            ExchangeProp();
        } else {
            UseProp();
        }
    }

    protected void UseProp () {
        MonoSingleton<FunPropMgr>.Instance.UseProp(PropType.GetPropType(), _parms.useParam);
    }
    

    protected void ExchangeProp () {
        // When CheckDataBack("official") fails it returns without trading, and the window stays
        // open.
        if (false == PaymentData.CheckDataBack("official")) {
            return;
        }
        // Buys a quantity of 1 and hides at once. Any follow-up on success comes through the
        // "TradeGoodsSucc" event, which UIFunPropBuy handles.
        TradeController.TradeGoods (PaymentData.GetPropItem (this.PropType.GetPropertyName ()),null, new ReportModules(ReportPrimaryModuleID.action), 1);
        Hide();
    }

    protected void Hide () {
        Close();
    }


}
