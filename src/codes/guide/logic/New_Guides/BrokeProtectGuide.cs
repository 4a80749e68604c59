/*
 * Forced guide that hides the main UI on the guide channel, shows an island role dialog offset by
 * the given level, restores the UI, then invokes the caller's callback.
 */
using System.Collections;
using System;

public class BrokeProtectGuide : ForceGuideBase
{
    private Param _param;

    public BrokeProtectGuide(Param param) : base(GuideID.BrokeProtect)
    {
        _param = param;
    }

    protected override IEnumerator MainGuide()
    {
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Guide);
        yield return base.MainGuide();
        // The dialog id is 60 plus the level, so level 2 gives dialog 62.
        yield return UIGuide.Instance.ShowDialogIslandRole(60 + _param.Level, HandbookMgr.Instance.GetRole(Global.islandData.islandId));
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Guide);
        _param.CallBack();
    }
    public class Param
    {
        public Param(int level, Action callBack)
        {
            Level = level;
            CallBack = callBack;
        }

        public int Level { get; private set; }
        public Action CallBack { get; private set; }
    }
}
