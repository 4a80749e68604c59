/*
 * A tips window in which the OK and close buttons both just close it. The listeners added in
 * OnAwake are removed in OnWinDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRealNameAuthTips : UIWin
{
    [SerializeField]
    private Button _buttonOk;

    [SerializeField]
    private Button _buttonClose;

    protected override void OnAwake()
    {
        base.OnAwake();
        // OK shares the close handler, so confirming does nothing beyond closing.
        _buttonOk.onClick.AddListener(OnButtonCloseClick);
        _buttonClose.onClick.AddListener(OnButtonCloseClick);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        _buttonClose.onClick.RemoveListener(OnButtonCloseClick);
        _buttonOk.onClick.RemoveListener(OnButtonCloseClick);
    }

    private void OnButtonCloseClick()
    {
        Close();
    }
}
