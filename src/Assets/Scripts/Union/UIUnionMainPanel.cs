/*
 * Union window that switches between two child panels: the non-union panel, which shows union
 * applications, and the union panel for a player who is a member. OnOpen fetches the union model,
 * subscribes to its join and exit events, and picks a panel from UnionManager.IsJoinUnion. If
 * there is no model, it takes the close path at once. While the window is enabled, the
 * "CloseUnion", "UnionQuit" and "OpenUnion" events also switch panels. Closing hides the union
 * panel and calls UnionManager.Exit; the window itself is not closed here.
 */
using UnityEngine;
using UnityEngine.UI;
using Blue.Api;

public class UIUnionMainPanel : UIWin
{
    [SerializeField]
    private Button _CloseBtn;

    [SerializeField]
    private UINonUnionPanel _nonUnionPanel;

    [SerializeField]
    private UIUnionPanel _unionPanel;

    [SerializeField]
    private Button _helpBtn;

    private bool _isCanClickCloseBtn = true;

    UnionModel _unionModel;
    protected override void OnAwake()
    {
        base.OnAwake();
        _CloseBtn.onClick.AddListener(OnBtnCloseClick);
        _helpBtn.onClick.AddListener(OnBtnHelp);



        // Both panels start hidden until OnOpen or an event picks one.
        _nonUnionPanel.gameObject.SetActive(false);
        _unionPanel.gameObject.SetActive(false);
    }
    private void OnBtnHelp()
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionHelpPanel, null));
    }
    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // Added on enable and removed on disable, so these events only switch panels while the
        // window is active; "CloseUnion" and "UnionQuit" share one handler.
        EventCenter.AddListener<object>("CloseUnion", QuitUnionCallBack);
        EventCenter.AddListener<object>("OpenUnion", JoinUnionCallback);
        EventCenter.AddListener<object>("UnionQuit", QuitUnionCallBack);
    }
    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener<object>("CloseUnion", QuitUnionCallBack);
        EventCenter.RemoveListener<object>("OpenUnion", JoinUnionCallback);
        EventCenter.RemoveListener<object>("UnionQuit", QuitUnionCallBack);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _unionModel = CSharpSingleton<UnionManager>.Instance.GetUnionModel();
        if (_unionModel != null)
        {
            // Model events switch the panel when the player leaves or joins a union.
            _unionModel.OnExitUnionEvent += OnExitUnionEvent;
            _unionModel.OnJoinUnionEvent += OnJoinUnionEvent;
            if (CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
            {
                // openParams is forwarded as the single element of the params array that goes to
                // the union panel.
                ShowUnionPanel(openParams);
            }
            else
            {
                ShowApplyUnionPanel();
            }
        }
        else
        {
            // With no model there is nothing to show, so the close path runs immediately.
            OnBtnCloseClick();
        }
    }
    private void OnExitUnionEvent()
    {
        ShowApplyUnionPanel();
    }
    private void OnJoinUnionEvent()
    {
        ShowUnionPanel();
    }
    private void ShowApplyUnionPanel()
    {
        _nonUnionPanel.gameObject.SetActive(true);
        _nonUnionPanel.Show(_unionModel.GetUnionApply());
        _unionPanel.gameObject.SetActive(false);
        // ResetData runs after hiding, so the union panel's data is cleared whenever the
        // application list is shown.
        _unionPanel.ResetData();
    }
    private void ShowUnionPanel(params object[] args)
    {
        _nonUnionPanel.gameObject.SetActive(false);
        _unionPanel.gameObject.SetActive(true);
        // Calls from the join handlers pass an empty args array.
        _unionPanel.Show(args);
    }
    private void QuitUnionCallBack(object obj = null)
    {
        ShowApplyUnionPanel();
    }
    private void JoinUnionCallback(object obj = null)
    {
        ShowUnionPanel();
    }
    public void OnBtnCloseClick()
    {
        if (!_isCanClickCloseBtn) return;
        _unionPanel.Hide();
        CSharpSingleton<UnionManager>.Instance.Exit();
    }
}
