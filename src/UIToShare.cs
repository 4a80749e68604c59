/*
 * A dialog that asks the player whether to share the new island for its reward. The description is
 * built from the island's share reward when the window opens. The Share and Cancel buttons both
 * fade out and close the window, with true for share and false for cancel; UIFindNewIsland opens
 * this window with a callback that reads a bool.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;


//分享页面
[Hotfix]
public class UIToShare : UIWin
{
    public Button     CancelBtn;
    public Button     ShareBtn;
    public Text       Desc;
    public FadeImage  fadeImage;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Listeners are added once in OnAwake rather than on each open.
        CancelBtn.onClick.AddListener(OnCancelBtn);
        ShareBtn.onClick.AddListener(OnShareBtn);

        fadeImage.FadeIn();
    }


    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // The localized tip is a format string whose first slot takes the reward description.
        Desc.text = string.Format(Language.GetText("ui.toshare.tips"),
                                     PropertyUtils.GetRewardDescription(Global.islandData.shareReward));
    }

    void OnCancelBtn()
    {
        fadeImage.FadeOut();
        Close(false);
    }

    void OnShareBtn()
    {
        fadeImage.FadeOut();
        Close(true);
    }
}
