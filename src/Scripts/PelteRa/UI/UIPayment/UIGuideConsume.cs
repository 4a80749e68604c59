/*
 * Shows a one-step guide window whose picture and tip depend on an integer passed when it opens (0
 * for build, anything else for play), and whose Go button closes it and moves the camera. Two
 * static flags persisted in UserPrefs record guide progress.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIGuideConsume : UIWin
{

    static int s_guide2Island;
    static public int Guide2Island
    {
        // Re-reads the stored value on every get, so the cached field is refreshed before any
        // later set compares against it.
        get
        {
            s_guide2Island = UserPrefs.GetInt("GuideToIsland", 0);
            return s_guide2Island;
        }
        set
        {
            // Writes to UserPrefs only when the value differs from the last one read or written.
            if (s_guide2Island != value)
            {
                s_guide2Island = value;
                UserPrefs.SetInt("GuideToIsland", s_guide2Island);
            }
        }
    }


    static int s_guide2Wheel;
    static public int Guide2Wheel
    {
        get
        {
            s_guide2Wheel = UserPrefs.GetInt("GuideToWheel", 0);
            return s_guide2Wheel;
        }
        set
        {
            if (s_guide2Wheel != value)
            {
                s_guide2Wheel = value;
                UserPrefs.SetInt("GuideToWheel", s_guide2Wheel);
            }
        }
    }


    [SerializeField] protected Sprite _build;
    [SerializeField] protected Sprite _play;
    [SerializeField] protected Image _role;
    [SerializeField] protected Text _tip;
    int type;

    #region 窗口基本方法

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // The open parameter must be a boxed int, or the cast throws.
        type = (int)openParams;
        _role.sprite = type == 0 ? _build : _play;
        _role.SetNativeSize();
        _tip.text = Language.GetText(type == 0 ? "UI.GuideConsume.build" : "UI.GuideConsume.play");
    }
    #endregion

    public void Go()
    {
        Close();

        // Only 0 and 1 move the camera; any other type just closes the window.
        if (type == 0)
            CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Island));
        else if (type == 1)
            CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Play));
    }
}
