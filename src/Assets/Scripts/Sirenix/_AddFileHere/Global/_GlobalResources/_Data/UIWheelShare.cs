/*
 * Window with two buttons that both close it; share passes true to Close, the close button passes
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWheelShare : UIWin
{
    [SerializeField]
    private Button _shareBtn;
    [SerializeField]
    private Button _closeBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _shareBtn.onClick.AddListener(() => Close(true));
        _closeBtn.onClick.AddListener(() => Close(false));
    }
}
