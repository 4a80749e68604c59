/*
 * Opens a union group dialog in one of two modes, create or join, chosen by the boolean passed to
 * OnOpen, and shows the texts that fit that mode and the player's union role. The two buttons
 * close the window, the close button with false and the confirm button with true.
 */
using UnityEngine;
using UnityEngine.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using XLua;
using LitJson;
using Message;

using BaseData;

[Hotfix]
public class UIUnionCreateGroupPanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    private Button _sureBtn;

    [SerializeField]
    private Text _tittleText;

    [SerializeField]
    private Text _descCreateText;

    [SerializeField]
    private Text _descRewardText;

    [SerializeField]
    private Text _descJoinText;

    private bool _isJoinGourp;

    private bool _isChiefGroup;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
        _sureBtn.onClick.AddListener(OnSureClickCallBack);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // A null parameter returns before any text is set, so the labels keep whatever the
        // previous open left.
        if (openParams == null)
        {
            return;
        }

        _isJoinGourp = (bool)openParams;

        // The reward hint is only visible in create mode, but its text is always formatted from
        // the group reward count.
        _descRewardText.gameObject.SetActive(!_isJoinGourp);
        _descRewardText.text = string.Format(Language.GetText("UnionGroupCreate.desc.rewardTip"), CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GetBindGroupRewardNum());

        // The create text and title need both Chief rank and create mode. A Chief opening in join
        // mode gets the join title and no descriptive text.
        _isChiefGroup = CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() == UnionMemberType.Chief && !_isJoinGourp;
        _descCreateText.gameObject.SetActive(_isChiefGroup);
        _descJoinText.gameObject.SetActive(CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() != UnionMemberType.Chief && _isJoinGourp);
        _tittleText.text = Language.GetText(!_isChiefGroup ? "UnionGroupCreate.title.Join" : "UnionGroupCreate.title.create");
    }

    private void OnCloseClickCallBack()
    {
        Close(false);
    }

    private void OnSureClickCallBack()
    {
        Close(true);
    }
}
