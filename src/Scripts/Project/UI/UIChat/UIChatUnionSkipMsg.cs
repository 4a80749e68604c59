/*
 * A normal chat message with an added skip button. SetExtraInfo stores the target extra info and a
 * callback; a click runs the callback and then ExtraClickToSkip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatUnionSkipMsg : UIChatNormalMsg
{
    [SerializeField]
    private Button _btnSkip;
    private ExtraInfo _extraInfo;
    private System.Action _onClick;

    private void Awake()
    {
        base.Awake();
        _btnSkip.onClick.AddListener(OnBtnSkipClick);
    }

    public void SetExtraInfo(ExtraInfo info, System.Action onClick)
    {
        _extraInfo = info;
        _onClick = onClick;
    }

    private void OnBtnSkipClick()
    {
        // Clicks do nothing until SetExtraInfo has supplied a non-null extra info.
        if (_extraInfo == null) return;
        if (_onClick != null) _onClick();
        CSharpSingleton<AdditionalChatMgr>.Instance.ExtraClickToSkip(_extraInfo);
    }
}
