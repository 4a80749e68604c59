/*
 * Window announcing that a bet multiple has been unlocked. OnOpen expects openParams to be a boxed
 * int multiple for the title. While the "bet" feature is not open, the description shows the star
 * count it needs. Hide starts the unlock guide only during play, then closes the window.
 */
using GM.Utility;
using UnityEngine;
using UnityEngine.UI;

public class UIBetUnlockMultiple : UIWin
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _desc;

    protected override void OnOpen( object openParams)
    {
        base.OnOpen(openParams);
        // The cast throws if openParams is not a boxed int.
        SetTitle((int) openParams);
        SetDesc();
        AudioPlayer.Play("ShowFucUnlockAni.mp3");
    }


    void SetTitle(int multiple)
    {
        _title.text = string.Format(Language.GetText("Bet.UnlockMultiple"), multiple);
    }

    void SetDesc()
    {
        _desc.text = string.Empty;

        // When the feature is already open, the description stays empty.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet"))
        {
            _desc.text = string.Format(Language.GetText("Bet.UnlockMultiple.condition"),
                MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("bet").star);
        }
    }

    public void Hide()
    {
        if (Global.Camera.Status == CameraStatus.Play)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.BetUnlockMultiple);
        }

        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIBetUnlockMultiple);
    }
}
