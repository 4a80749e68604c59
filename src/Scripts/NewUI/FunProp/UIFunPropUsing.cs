/*
 * Countdown popup for a fun prop that is in effect. Every frame Update redraws through SetView:
 * the effective count, card, tip and countdown text. It closes the window once timeoutTimestamp is
 * reached while the status is Using or BeUsed.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649 // 字段未赋值
public class UIFunPropUsing : UIFunPropDetail {

    [SerializeField]
    private Image _imgCard;

    [SerializeField]
    private Text _tip;

    public static void Open(object parms = null){
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIFunPropUsing, null, parms));
    }


    private void Update()
    {
        // Redrawing before the expiry check means the final countdown text is shown on the frame
        // the window hides.
        SetView();
        if (_parms.data.Status == FunPropStatus.Using ||_parms.data.Status == FunPropStatus.BeUsed)
        {
            if (_parms.data.timeoutTimestamp - NewDays.LocalTimeStamp <= 0)
            {
                // Marks the shared FunPropData so the expiry branch cannot fire again on later
                // frames before the window is gone.
                _parms.data.timeoutTimestamp = long.MaxValue;
                Hide();
            }
        }
    }

    protected override void SetView () {
        base.SetView();
        SetText();
        SetCard();
        SetTip();
        UpdateTimeView();
    }

    private void SetText () {
        text_effectiveCount.text = _parms.data.GetEffectiveCount();
    }


    private void SetCard () {
        _imgCard.sprite = Global.assets.rewardAssets.Get(_parms.type.ToString().ToLower());
        _imgCard.SetNativeSize();
    }

    private void SetTip () {
        _tip.text = Language.GetText("FunProp.Detail.Buy."+_parms.type.ToString(), true);
    }
    private void UpdateTimeView () {
        text_time.text = _parms.data.GetCountdownString();
    }


}
