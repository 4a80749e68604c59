/*
 * Confirmation panel that shows the nickname and star count stored under the Facebook.nick and
 * Facebook.star PlayerPrefs keys, then closes with a result. The confirm button gives Confirm,
 * both the cancel and close buttons give Cancel, and HideBack gives Close.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class AnotherSavePanel : UIWin
{
    [SerializeField] Text _nickText;
    [SerializeField] Text _levelText;
    [SerializeField] Button _confirmButton;
    [SerializeField] Button _cancelButton;
    [SerializeField] Button _closeButton;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] SkeletonGraphic _spineAni;
    protected override void OnAwake()
    {
        base.OnAwake();
        _confirmButton.onClick.AddListener(OnConfirmClick);
        _cancelButton.onClick.AddListener(OnCancelClick);
        _closeButton.onClick.AddListener(OnCancelClick);
    }
    void OnUIClose(UIConfirmResult result)
    {
        Debug.Log("AnotherSavePanel:OnUIClose");
        Close(result);
    }
    void OnConfirmClick()
    {
        Debug.Log("AnotherSavePanel:OnConfirmClick");
        OnUIClose(UIConfirmResult.Confirm);
    }
    void OnCancelClick()
    {
        Debug.Log("AnotherSavePanel:OnCancelClick");
        OnUIClose(UIConfirmResult.Cancel);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _nickText.text = PlayerPrefs.GetString("Facebook.nick");
        // A missing star value shows as 0, and a missing nickname as an empty string.
        _levelText.text = PlayerPrefs.GetInt("Facebook.star", 0).ToString();
    }
    void HideBack()
    {
        Debug.Log("AnotherSavePanel:HideBack");
        OnUIClose(UIConfirmResult.Close);
    }
}
