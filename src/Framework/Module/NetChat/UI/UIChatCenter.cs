/*
 * Chat window with a Global tab and a Union tab. Opening always lands on Global. The Union tab
 * button shows only when the "family" activity data is shown, and the union notice follows the
 * union chat red flag. SetChatType is the one place that switches rooms: it rebuilds the list,
 * updates the footer, resizes the input and sets MyChatMgr.Instance.isUnionChating, which goes
 * back to false when the window is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIChatCenter : UIWin
{
    /// <summary>
    /// The short width is used on Global, where _horn is shown; the long width is used on Union,
    /// where it is hidden.
    /// </summary>
    private readonly Vector2 inputSizeShort = new Vector2(303, 49);
    private readonly Vector2 inputSizeLong = new Vector2(368, 49);

    [SerializeField] private UIChatCenterComponent _chat;

    [SerializeField] private Button _btnClose;

    [SerializeField] private TabGroup _tabGroup;

    [SerializeField] private UIChatFoot _chatFoot;

    [SerializeField] private GameObject _horn;
    [SerializeField] private RectTransform _inputRect;

    [SerializeField] private GameObject _unionNotice;
    [SerializeField] private GameObject _noUnionTip;

    protected override void OnAwake()
    {
        base.OnAwake();
        _btnClose.onClick.AddListener(() => { Close(); });
        // Tab index 0 maps to Global and 1 maps to Union; any other index is ignored.
        _tabGroup.onChanged = OnTabIndexChanged;
    }

    // 选中聊天类别 
    private void OnTabIndexChanged(int index)
    {
        switch (index)
        {
            case 0:
                SetChatType(MyChatMgr.RoomType.Global);
                break;
            case 1:
                SetChatType(MyChatMgr.RoomType.Union);
                break;
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetChatType(MyChatMgr.RoomType.Global);

        // Only touches the second tab, which SetChatType treats as Union, when the group has at
        // least two buttons.
        if (_tabGroup.Buttons != null && _tabGroup.Buttons.Length >= 2 &&
            _tabGroup.Buttons[1] != null)
        {
            _tabGroup.Buttons[1].gameObject.SetActive(MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("family"));
        }

        // A null RedController hides the notice.
        _unionNotice.SetActive(CSharpSingleton<UnionManager>.Instance.RedController != null &&
                               CSharpSingleton<UnionManager>.Instance.RedController.GetUnionRedByType(UnionRedType.UnionChat));

        CoroutineProxy.Start(UISpeakerTip.ShowTip());
    }


    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        MyChatMgr.Instance.isUnionChating = false;
    }

    private void SetChatType(MyChatMgr.RoomType type)
    {
        _chat.SetChatTypeAndRebuildContent(type);
        _chatFoot.SetChatType(type);

        // Defaults for Global are set first; the Union branch then overrides them.
        _chatFoot.gameObject.SetActive(true);
        _noUnionTip.SetActive(false);

        switch (type)
        {
            case MyChatMgr.RoomType.Global:
                _tabGroup.SelectedIndex = 0;
                _horn.SetActive(true);
                _inputRect.sizeDelta = inputSizeShort;
                MyChatMgr.Instance.isUnionChating = false;
                break;
            case MyChatMgr.RoomType.Union:
                _tabGroup.SelectedIndex = 1;
                _horn.SetActive(false);
                _inputRect.sizeDelta = inputSizeLong;
                // The footer is hidden and the tip shown when the player has no union or loginType
                // is 0.
                _noUnionTip.SetActive(!CSharpSingleton<UnionManager>.Instance.IsHaveUnion || Global.loginType == 0);
                _chatFoot.gameObject.SetActive(!_noUnionTip.activeSelf);
                _chat.HideLoading();
                _unionNotice.SetActive(false);

                if (CSharpSingleton<UnionManager>.Instance.RedController != null)
                {
                    // Passes false for UnionChat, the same flag OnOpen reads to show _unionNotice.
                    CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.UnionChat, false);
                }

                MyChatMgr.Instance.isUnionChating = true;
                break;
        }
    }
}
