/*
 * A plain information window whose only control is a close button. It also closes when the
 * competition broadcasts PrepareToExit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class UIUnionCompetitionStrategy : UIWin
{
    [SerializeField]
    private Button _closeBtn;

    #region 重写接口

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
    }

    /// <summary>
    /// The exit listener is held only while the window is enabled and is removed in OnWinDisable,
    /// so a hidden window ignores the event.
    /// </summary>
    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        EventCenter.AddListener(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExt);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.PrepareToExit,OnPrepareToExt);
    }

    private void OnPrepareToExt(object obj)
    {
        OnCloseBtnClickCallBack();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void OnCloseBtnClickCallBack()
    {
        Close();
    }

    #endregion

}
