/*
 * Confirmation dialog opened through UIManager's common-window path, so each Show creates its own
 * instance from a shared prefab. On awake it finds the Title, Content, Cancel and Confirm children
 * under Container and wires the two buttons; on open it fills the texts from a ConfirmOptionParam,
 * falling back to localized defaults, and keeps its handler. A button click reports true or false
 * to that handler and then closes the window.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmOption : UIWin
{
    private Text _titleText;
    private Text _contentText;
    private Text _confirmText;
    private Text _cancelText;
    
    /// <summary>
    /// Replaced on each open; when null, a click only closes the window.
    /// </summary>
    private Action<bool> _confirmHandler;

    public static IEnumerator Show(ConfirmOptionParam param, Action<object> onClose = null)
    {
        yield return MonoSingleton<UIManager>.Instance.OpenCommonWin(WinID.UIConfirmOption, onClose, param);
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI(_transform.Find("Container"));
    }

    private void InitUI(Transform parentTrans)
    {
        int count = parentTrans.childCount;
        for (int i = 0; i < count; i++)
        {
            var child = parentTrans.GetChild(i);
            // Children are matched by exact name; any other child is ignored, and a missing one
            // leaves its field null.
            switch (child.name)
            {
                case "Title":
                    _titleText = child.GetComponentInChildren<Text>();
                    break;
                case "Content":
                    _contentText = child.GetComponentInChildren<Text>();
                    break;
                case "Cancel":
                    _cancelText = child.GetComponentInChildren<Text>();
                    child.GetComponent<Button>().onClick.AddListener(() => OnClickHandler(false));
                    break;
                case "Confirm":
                    _confirmText = child.GetComponentInChildren<Text>();
                    child.GetComponent<Button>().onClick.AddListener(() => OnClickHandler(true));
                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // openParams must be a ConfirmOptionParam, which Show passes through OpenCommonWin; any
        // other type makes the cast throw.
        SetupContent((ConfirmOptionParam) openParams);
    }

    private void SetupContent(ConfirmOptionParam param)
    {
        _contentText.text  = param.contentText;
        _confirmHandler    = param.handler;
        // Null or empty title, confirm and cancel strings fall back to the language keys; the
        // content text has no fallback.
        _titleText.text    = !string.IsNullOrEmpty(param.titleText) ? param.titleText : Language.GetText("Common.Tips", true);
        _confirmText.text  = !string.IsNullOrEmpty(param.confirmText) ? param.confirmText : Language.GetText("Common.ok", true);
        _cancelText.text   = !string.IsNullOrEmpty(param.cancelText) ? param.cancelText : Language.GetText("Common.cancel", true);
    }
    
    private void OnClickHandler(bool isConfirm)
    {
        if (null != _confirmHandler)
        {
            _confirmHandler(isConfirm);
        }
        
        // The handler runs before Close, and null is passed as the close message.
        Close(null);
    }
}
