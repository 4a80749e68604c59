/*
 * A help window that only closes itself when the close button, wired in OnAwake, is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionRankHelpPanel :UIWin
{
    [SerializeField] private Button _closeBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseBtn);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void OnCloseBtn()
    {
        Close();
    }
}
