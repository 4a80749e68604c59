/*
 * Confirmation popup for using an owned fun prop. SetView fills the title, description, remaining
 * count from FunPropMgr, and maximum time and count. The confirm button goes to the base handler,
 * which uses the prop, or buys if none are left. Open registers OnHidePanel as the close callback:
 * when the close passes true, it plays the prop's spine through the window instance UIManager
 * still returns.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649 // 字段未赋值
public class UIFunPropUse : UIFunPropDetail{
    [SerializeField]
    private Text text_title;

    [SerializeField]
    private Text text_remainProp;

    [SerializeField]
    private Text text_desc;

    [SerializeField]
    private Button ensureBtn;

    [SerializeField]
    private Text text_greenBtn;

    protected override void OnWinEnable () {
        base.OnWinEnable();
        ensureBtn.onClick.AddListener(OnEnsureBtnClick);
    }

    protected override void OnWinDisable () {
        base.OnWinDisable();
        ensureBtn.onClick.RemoveListener(OnEnsureBtnClick);
    }

    public static void Open(object parms = null){
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropUse, OnHidePanel, parms));
    }

    protected override void SetView () {
        base.SetView();
        SetText();
    }

    private void SetText () {
        text_desc.text = Language.GetText("FunProp.Detail.desc." + PropType.GetTypeName(), true);
        text_title.text = Language.GetText("FunProp.Name." + PropType.GetTypeName(), true);
        text_greenBtn.text = Language.GetText("Common.ok", true);
        // Disables the first Image found on the label or its children, so the OK button shows no
        // icon.
        text_greenBtn.GetComponentInChildren<Image>().enabled = false;
        // The count comes from FunPropMgr's current data rather than the data passed in, so it
        // reflects the latest owned number.
        text_remainProp.text = string.Format(Language.GetText("FunProp.Detail.propNum", true), MonoSingleton<FunPropMgr>.Instance.GetFunPropData(PropType.GetPropType()).ItemNum);
        text_time.text = _parms.data.GetMaxEffectiveTime();
        text_effectiveCount.text = _parms.data.GetMaxEffectiveCount();
        text_remainProp.gameObject.SetActive(true);
    }

    private static UIFunPropUse GetInstance () {
        return MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIFunPropUse) as UIFunPropUse;
    }

    /// <summary>
    /// A non-null payload must be a bool or the cast throws. Null or false plays nothing.
    /// </summary>
    private static void OnHidePanel (object buySuccess) {
        var isBuy = false;
        if (buySuccess != null) {
            isBuy = (bool)buySuccess;
        }
        if (isBuy && GetInstance() != null) {
            GetInstance().PropType.PlaySpine();
        }
    }
    private  void Update()
    {

    }
}
