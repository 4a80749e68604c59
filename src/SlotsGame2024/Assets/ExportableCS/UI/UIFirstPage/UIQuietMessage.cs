/*
 * Shows a two-button confirm message whose three texts come from a UIQuietMessageData passed in
 * when the window opens. The sure button closes with true and the quit button closes with false.
 * The data object resolves its localization keys when it is built, so the window only copies
 * finished strings onto its labels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIQuietMessageData
{
    /// <summary>
    /// Each null or empty key falls back to its default key; e.g. new UIQuietMessageData(cancelKey:
    /// "k") uses the default sure and description texts and looks up k for the cancel text.
    /// </summary>
    public UIQuietMessageData(string sureKey = "", string cancelKey = "", string desckey = "")
    {
        if (string.IsNullOrEmpty(sureKey))
        {
            SureText = Language.GetText("UI.quietMessage.sure");
        }
        else
        {
            SureText = Language.GetText(sureKey);
        }

        if (string.IsNullOrEmpty(cancelKey))
        {
            CancelText = Language.GetText("UI.quietMessage.quit");
        }
        else
        {
            CancelText = Language.GetText(cancelKey);
        }
        if (string.IsNullOrEmpty(desckey))
        {
            DescText = Language.GetText("UI.quietMessage.boss");
        }
        else
        {
            DescText = Language.GetText(desckey);
        }
    }

    public string SureText { get; private set; }
    public string CancelText { get; private set; }
    public string DescText { get; private set; }
}
public class UIQuietMessage : UIWin
{
    [SerializeField] Button SendBtn;//确定按键

    [SerializeField] Button quit;
    [SerializeField] Text descText;

    [SerializeField] Text cancelBtnText;
    [SerializeField] Text sureBtnText;

    private UIQuietMessageData quietData;
    private string quietType;
    private Tween tween;

    protected override void OnAwake()
    {
        base.OnAwake();
        quit.onClick.AddListener(OnQuitClick);
        SendBtn.onClick.AddListener(OnSureSendClick);
    }

    private void OnSureSendClick()
    {
        Close(true);
    }

    private void OnQuitClick()
    {
        Close(false);
    }

    void OnClickBlock()
    {
        Close(false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // A null openParams keeps the data from the previous open, so the first open has to pass
        // data for InitData to read.
        if (openParams != null)
        {
            quietData = (UIQuietMessageData)openParams;
        }
        InitData();
    }

    private void InitData()
    {
        descText.text = quietData.DescText;
        cancelBtnText.text = quietData.CancelText;
        sureBtnText.text = quietData.SureText;
    }
}
