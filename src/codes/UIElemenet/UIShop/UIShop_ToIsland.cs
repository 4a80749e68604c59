/*
 * A window that closes itself at once if a guide is running. Go closes it and moves the camera to
 * the island, but only when the camera is in Play or ToPlay. GuideToIsland is an int flag saved in
 * UserPrefs.
 */
using NetBase;
using UnityEngine;
using UnityEngine.UI;

public class UIToIsland : UIWin
{
    #region property
    /// <summary>
    /// Each read reloads the value from UserPrefs into the cache, with a default of 0. The setter
    /// writes only when the new value differs from the cache.
    /// </summary>
    public static int GuideToIsland
    {
        get
        {
            mGuideToIsland = UserPrefs.GetInt("GuideToIsland", 0);
            return mGuideToIsland;
        }
        set
        {
            if (mGuideToIsland != value)
            {
                mGuideToIsland = value;
                UserPrefs.SetInt("GuideToIsland", mGuideToIsland);
            }
        }
    }
    #endregion
    private static int mGuideToIsland;

    public void Show()
    {
        if (GuideMgr.Instance.IsGuideing)
        {
            Close();
            return;
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        Show();
    }

    public void Go()
    {
        Close();

        // In any other camera state, Go only closes the window.
        if (Global.Camera.Status == CameraStatus.Play || Global.Camera.Status == CameraStatus.ToPlay)
            CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Island));
    }
}
