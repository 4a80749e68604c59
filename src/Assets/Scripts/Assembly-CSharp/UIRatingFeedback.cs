/*
 * Feedback window whose confirm button closes it through OnBtnBackHide; OnAwake wires the button
 * and OnOpen adds nothing to the base behaviour.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIRatingFeedback : UIWin
{
    public Button SureBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        SureBtn.onClick.AddListener(OnSureBtn);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void OnCloseBtn()
    {
        OnBtnBackHide();
    }

    private void OnSureBtn()
    {
        OnBtnBackHide();
    }

    public void OnBtnBackHide()
    {
        Close();
    }
}
