/*
 * Shows a dungeon-help chat entry whose button runs a caller-supplied action and then hands its
 * extra info to AdditionalChatMgr.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatDungeonMsg : UIChatMsgBase
{
    [SerializeField] private Button _btn;
    [SerializeField] private Text _desc;

    private DungeonHelpExtra _extraInfo;
    private System.Action _onClick;

    private void Awake()
    {
        base.Awake();
        _btn.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        if (_onClick != null)
        {
            _onClick();
        }

        // Runs after the optional callback, even when no callback was set.
        CSharpSingleton<AdditionalChatMgr>.Instance.ExtraClickToSkip(_extraInfo);
    }

    public void SetExtraInfo(DungeonHelpExtra info, System.Action onClick)
    {
        _onClick = onClick;

        _extraInfo = info;
        _desc.text = info.Msg;
    }
}
