/*
 * Dialog whose connect button raises the "BindAccount" event with argument 1, while the cancel and
 * close buttons both only close the window. All three listeners are attached once in OnAwake,
 * after the base setup has run.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIWantedConnectFB : UIWin
{
    [SerializeField]
    private Button _connectFBButton;
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Button _cancelButton;

    protected override void OnAwake()
    {
        base.OnAwake();

        _cancelButton.onClick.AddListener(OnCancelClickCallBack);
        _closeButton.onClick.AddListener(OnCloseClickCallBack);
        _connectFBButton.onClick.AddListener(OnConnectFBClickCallBack);
    }

    private void OnConnectFBClickCallBack()
    {
        // Handling is left to whatever listens for BindAccount, and this window is not closed
        // here.
        EventCenter.Invoke("BindAccount", 1);
    }

    private void OnCancelClickCallBack()
    {
        Close();
    }

    private void OnCloseClickCallBack()
    {
        Close();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }
}
