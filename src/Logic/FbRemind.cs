/*
 * Defines a player summary record and a confirmation dialog that closes with a Confirm, Cancel or
 * Close result. The dialog binds its button handlers while enabled and unbinds them while
 * disabled. On open it waits until the end of the frame before playing its Spine animation and
 * accepting input.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct BasicInfo
{
    public string name;
    public int cur_pic;
    public string fbpic;
    public long money;
    public int cur_flag;
    public int union_flag;
    public string union_name;

    public BasicInfo(string name, int cur_pic, string fbpic, long money, int cur_flag = 0, int union_flag = 0, string union_name = "")
    {
        this.name = name;
        this.cur_pic = cur_pic;
        this.fbpic = fbpic;
        this.money = money;
        this.cur_flag = cur_flag;
        this.union_flag = union_flag;
        this.union_name = union_name;
    }

    /// <summary>
    /// Prefers the numeric picture id: cur_pic 12 gives "12", while cur_pic 0 falls back to fbpic.
    /// </summary>
    public string getPic()
    {
        return (cur_pic == 0) ? fbpic : cur_pic + "";
    }
}

public class FbRemind : UIWin
{
    public CanvasGroup fbRemind;
    public Button confirmButton;
    public Button cancelButton;
    Action<UIConfirmResult> _onClose;
    public SkeletonGraphic spineAni;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// Pairing AddListener here with RemoveListener in OnWinDisable keeps a click from firing twice
    /// after the window is re-enabled.
    /// </summary>
    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        confirmButton.onClick.AddListener(OnConfirmClick);
        cancelButton.onClick.AddListener(OnCancelClick);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        confirmButton.onClick.RemoveListener(OnConfirmClick);
        cancelButton.onClick.RemoveListener(OnCancelClick);
    }

    private void OnUIClose(UIConfirmResult result)
    {
        Close(result);
    }

    private void OnConfirmClick()
    {
        OnUIClose(UIConfirmResult.Confirm);
    }

    private void OnCancelClick()
    {
        OnUIClose(UIConfirmResult.Cancel);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        CoroutineProxy.Start(_Show());
    }

    IEnumerator _Show()
    {
        // After the frame ends, the object is activated and fbRemind starts blocking raycasts, so
        // the buttons receive clicks.
        yield return new WaitForEndOfFrame();
        spineAni.ChangeAnimation("animation", true, 1f);
        gameObject.SetActive(true);
        fbRemind.blocksRaycasts = true;
    }

    void HideBack()
    {
        OnUIClose(UIConfirmResult.Close);
    }

    void OnHideComplete()
    {
        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
