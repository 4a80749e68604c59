/*
 * Confirmation dialog for a union member action described by
 * UnionManager.HandleController.InfoBase, which must be set before the window opens. OnOpen brings
 * the window to the front and fills the title, description, tips and time from that object. It
 * hides each empty part and falls back to a default title text. Cancel is shown only for actions
 * the player started (SourceType Self). On OK, a Self action passes FinishHandle a callback that
 * shows its top tip and closes the window. Any other source finishes with no callback and closes
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIUnionMemberHandlePanel : UIWin
{
    public Text DescLabel;

    public Text TipsLabel;

    public Text TimeLabel;

    public Text TittleLabel;

    public Button OkButton;

    public Button CancelButton;

    private UnionHandleType _handleType;

    private HandleInfoBase _base;
    protected override void OnAwake()
    {
        base.OnAwake();
        OkButton.onClick.AddListener(onOkButton);
        CancelButton.onClick.AddListener(OnCloseBtn);
        // The time row starts hidden; OnOpen shows it only when the time text is non-empty.
        TimeLabel.transform.parent.gameObject.SetActive(false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // SetAsLastSibling draws this window above its siblings under the same parent.
        this.transform.SetAsLastSibling();
        _base = CSharpSingleton<UnionManager>.Instance.HandleController.InfoBase;
        CancelButton.gameObject.SetActive(_base.SourceType == HandleSourceType.Self);

        if (!string.IsNullOrEmpty(_base.GetTittle()))
        {
            TittleLabel.text = _base.GetTittle();
        }
        else
        {
            TittleLabel.text = Language.GetText("UI.quietMessage.tittle");
        }
        if (!string.IsNullOrEmpty(_base.GetDesc()))
        {
            DescLabel.text = _base.GetDesc();
            DescLabel.gameObject.SetActive(true);
        }
        else
        {
            // The description hides only its label, while tips and time hide their parent object,
            // which removes the whole row.
            DescLabel.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(_base.GetTips()))
        {
            TipsLabel.text = _base.GetTips();
            TipsLabel.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            TipsLabel.transform.parent.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(_base.GetTime()))
        {
            TimeLabel.text = _base.GetTime();
            TimeLabel.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            TimeLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    private void onOkButton()
    {
        if (_base.SourceType == HandleSourceType.Self)
        {
            // The window stays open until FinishHandle invokes OnUpdateInfo.
            _base.FinishHandle(OnUpdateInfo);
        }
        else
        {
            _base.FinishHandle(null);
            OnCloseBtn();

        }
    }
    private void ShowToptips()
    {
        _base.ShowTopTips();
    }
    private void OnUpdateInfo()
    {
        ShowToptips();

        OnCloseBtn();

    }
    private void OnCloseBtn()
    {
        Close();
    }
}
