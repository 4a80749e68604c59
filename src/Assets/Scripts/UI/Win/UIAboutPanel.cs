/*
 * Shows an about window with a close button. On each open it fills the version label from the
 * localized About.version text, with {VERSION} replaced by Global.fullVersion, and the build label
 * with "Build" directly followed by the build number, for example "Build123".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AboutPanel : UIWin
{
    [SerializeField] private Button _closeBtn;

    [SerializeField] private Text _versionText;

    [SerializeField] private Text _buildText;

    public AboutPanel()
    {
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
    }

    void OnCloseClickCallBack()
    {
        Close();
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _versionText.text = Language.GetText("About.version", true).Replace("{VERSION}", Global.fullVersion);
        _buildText.text = "Build" + GameSettings.Instance.BuildNumber;
    }



}
