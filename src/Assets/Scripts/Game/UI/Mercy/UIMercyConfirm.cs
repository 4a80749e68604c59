/*
 * Shows a confirmation window with an image and a text built from a name and a formatted money
 * amount, and runs the caller's agree or refuse callback. Show packs the arguments and opens the
 * window through UIManager. OnOpen appends this window's closing handlers to those callbacks and
 * wires the buttons, and OnClose removes the same delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UIMercyConfirm : UIWin
{
    [SerializeField] private Text content;
    [SerializeField] private Image _img;
    [SerializeField] private Button okButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button closeButton;
    class MercyConfirmParms
    {
        public string name;
        public string text;
        public UnityAction refuseEvent;
        public UnityAction agreeEvent;
    }

    private MercyConfirmParms parms;
    public static void Show(int money, string name, UnityAction refuseEvent, UnityAction agreeEvent)
    {
        MercyConfirmParms parms = new MercyConfirmParms();
        // The amount is turned into a string and then formatted by FormatMoneyString.
        parms.text = money.ToString().FormatMoneyString();
        parms.name = name;
        parms.refuseEvent = refuseEvent;
        parms.agreeEvent = agreeEvent;
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMercyConfirm, null, parms));
    }

    protected override void OnAwake()
    {

    }

    protected override void OnStart()
    {
        this._img.sprite = Global.assets.rewardAssets.Get("mercy");
        this._img.SetNativeSize();
    }

    protected override void OnOpen(object openParams)
    {
        parms = openParams as MercyConfirmParms;
        // Combining the delegates here means each button first runs the caller's callback and then
        // closes the window; the combined delegates are stored back into parms so that OnClose can
        // remove the very same instances.
        parms.agreeEvent += Agree;
        parms.refuseEvent += Refuse;
        okButton.onClick.AddListener(parms.agreeEvent);
        cancelButton.onClick.AddListener(parms.refuseEvent);
        // The close button counts as a refusal.
        closeButton.onClick.AddListener(parms.refuseEvent);
       // The name is passed through Utils.ShortenNick with a limit of 6 before it goes into the
       // localized format string.
       content.text = string.Format(Language.GetText("Funprop.Mercy.desc", true), Utils.ShortenNick(parms.name, 6), parms.text);
    }

    protected override void OnClose()
    {
        okButton.onClick.RemoveListener(parms.agreeEvent);
        cancelButton.onClick.RemoveListener(parms.refuseEvent);
        closeButton.onClick.RemoveListener(parms.refuseEvent);
    }

    protected override void OnWinDestroy()
    {
    }

    protected override void Close()
    {
        // Closing through this override also reports a refusal to the caller.
        if (parms.refuseEvent != null)
        {
            parms.refuseEvent();
        }
        base.Close();
    }

    void Agree()
    {
        // base.Close(null) calls the base class overload directly, not this class's parameterless
        // Close override, so the refuse callback is not run a second time through that override.
        base.Close(null);
    }

    void Refuse()
    {
        base.Close(null);
    }
}
