/*
 * Shows a union recruit message: SetExtraInfo stores the recruit data and click callback, fills
 * the description and union name, and blanks the level. A button click runs the callback and then
 * passes the stored data to ExtraClickToSkip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatUnionRecruitMsg : UIChatMsgBase
{
    [SerializeField]
    private Button _btn;
    [SerializeField]
    private Text _desc;
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _level;

    private UnionRecruitExtra _extraInfo;
    private System.Action _onClick;

    private void Awake()
    {
        base.Awake();
        _btn.onClick.AddListener(OnBtnClick);
    }

    private void OnBtnClick()
    {
        // _extraInfo holds whatever the last SetExtraInfo call stored.
        if (_onClick != null) _onClick();
        CSharpSingleton<AdditionalChatMgr>.Instance.ExtraClickToSkip(_extraInfo);
    }

    public void SetExtraInfo(UnionRecruitExtra info, System.Action onClick)
    {
        _onClick = onClick;
        _extraInfo = info;
        _desc.text = info.Msg;
        _level.text = string.Empty;
        _name.text = info.UnionName;
    }
}
