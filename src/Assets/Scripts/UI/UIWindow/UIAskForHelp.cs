/*
 * Shows the ask-for-help window from an AskHelpWinParams: an optional union row and a virtual list
 * of friends, or of recommended players when there are no friends. InitUI wires buttons and list
 * callbacks once on awake, by child name; OnOpen stores the params, then sets up the union row and
 * rebuilds the list. The select-all toggle tracks which friend rows are chosen, and the send
 * button passes the chosen FriendData to the params' callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UIAskForHelp : UIWin
{
    private const int PrefabIndexAskHelpFriendItem = 0;
    private const int PrefabIndexRecommondItem = 1;

    private GameObject _unionGO;
    private GameObject _unionSendButtonGO;
    private Text _unionDescriptionText;

    private VirtualList _friendVirtualList;
    private SelectAllMainToggle _selectAllToggle;

    AskHelpWinParams _askHelpParams;

    /// <summary>
    /// Coroutine that opens the window through UIManager, passing the params as open parameters
    /// along with onClose.
    /// </summary>
    public static IEnumerator Show(AskHelpWinParams winParams, Action<object> onClose = null)
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIAskForHelp, onClose, winParams);
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        InitUI();
    }

    private void InitUI()
    {
        Transform trans;
        // Children are matched by exact name; any child with another name is ignored, and the
        // field it would fill stays null.
        Transform transContainer = _transform.Find("Container");
        for (int i = 0, iMax = transContainer.childCount; i < iMax; i++)
        {
            trans = transContainer.GetChild(i);
            switch (trans.name)
            {
                case "Close":
                    trans.GetComponent<Button>().onClick.AddListener(OnClickClose);
                    break;
                case "Content":
                    {
                        _unionGO = trans.Find("Union").gameObject;

                        _unionSendButtonGO = trans.Find("Union/Send").gameObject;
                        _unionSendButtonGO.GetComponent<Button>().onClick.AddListener(OnClickUnionSend);

                        _unionDescriptionText = trans.Find("Union/Description").GetComponent<Text>();

                        _friendVirtualList = trans.Find("FriendScroll").GetComponent<VirtualList>();
                        _friendVirtualList.GetItemPrefabIndex = GetItemPrefabIndex;
                        _friendVirtualList.OnRequestItem = OnRequestFriendItem;
                    }
                    break;
                case "AskHelp":
                    trans.GetComponent<Button>().onClick.AddListener(OnClickFriendSend);
                    break;
                case "SelectAll":
                    _selectAllToggle = trans.GetComponent<SelectAllMainToggle>(); ;
                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Anything other than an AskHelpWinParams closes the window at once, leaving the list and
        // the union row untouched.
        if (openParams == null || !(openParams is AskHelpWinParams))
        {
            Close(null);
            return;
        }

        _askHelpParams = (AskHelpWinParams)openParams;

        SetupUnionInfo();

        SetFriendList();
    }

    private void SetupUnionInfo()
    {
        // The row shows only when the params ask for it and the "family" activity is open; both
        // checks run again on each open.
        bool isUnionActTrulyActive = _askHelpParams.IsShowUnion && MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", false);

        _unionGO.SetActive(isUnionActTrulyActive);

        if (!isUnionActTrulyActive)
        {
            return;
        }

        _unionDescriptionText.text = _askHelpParams.UnionDescription;

        SetUnionStatus();
    }

    private void SetUnionStatus()
    {
        // The grey state depends on belonging to a union and on the params' button check, so it is
        // recomputed after each union send.
        Utils.SetGreyStatusRecursively(_unionSendButtonGO, CSharpSingleton<UnionManager>.Instance.IsHaveUnion && _askHelpParams.IsUnionSendButtonActive());
    }

    private void SetFriendList()
    {
        // The toggle is sized to the online count; Sort puts online friends first, so its
        // positions line up with the leading friendList entries.
        _selectAllToggle.SetLength(_askHelpParams.GetOnlineFriendCount());

        _friendVirtualList.Rebuild(_askHelpParams.GetShowFriendItemCount());

        // Selecting all after Rebuild opens the window with every toggle position chosen.
        _selectAllToggle.SetSelect(true);
    }

    private void OnClickUnionSend()
    {
        // Without a union, only a tip is shown and the callback is skipped.
        if (!CSharpSingleton<UnionManager>.Instance.IsHaveUnion)
        {
            TopTip.Show(Language.GetText("AskForHelp.Union.NoUnion"));
            return;
        }

        if (_askHelpParams.OnUnionSendClick != null)
        {
            _askHelpParams.OnUnionSendClick();
        }

        SetUnionStatus();
    }

    private void OnClickFriendSend()
    {
        if (!_selectAllToggle.IsSelectAny())
        {
            TopTip.Show(Language.GetText("AskForHelp.Friend.SelectFirst"));
            return;
        }

        if (_askHelpParams.OnFriendSendClick == null)
        {
            return;
        }

        List<FriendData> friendList = new List<FriendData>();
        // Toggle index i is matched to friendList[i], which relies on the list keeping the order
        // set by Sort.
        for (int i = 0, iMax = _askHelpParams.friendList.Count; i < iMax; i++)
        {
            if (_selectAllToggle.IsSelect(i))
            {
                friendList.Add(_askHelpParams.friendList[i]);
            }
        }

        _askHelpParams.OnFriendSendClick(friendList);
    }

    private int GetItemPrefabIndex(int index)
    {
        // The index is ignored: every row uses the friend prefab while friendList has entries, and
        // the recommended prefab otherwise, matching GetShowFriendItemCount.
        int ret;

        if (_askHelpParams.friendList.Count > 0)
        {
            ret = PrefabIndexAskHelpFriendItem;
        }
        else
        {
            ret = PrefabIndexRecommondItem;
        }

        return ret;
    }

    private void OnRequestFriendItem(VirtualListItem item)
    {
        switch (item.PrefabIndex)
        {
            case PrefabIndexAskHelpFriendItem:
                AskForFriendHelpItem cell = item.gameObject.GetComponent<AskForFriendHelpItem>();
                cell.SetItem(item.Index, _askHelpParams, _selectAllToggle);
                break;
            case PrefabIndexRecommondItem:
                UIMyNewFriend cell2 = item.gameObject.GetComponent<UIMyNewFriend>();
                // Recommended rows index recommendList directly. This holds because this prefab is
                // used only when friendList is empty, and the row count is then
                // recommendList.Count.
                cell2.Init(_askHelpParams.recommendList[item.Index]);
                break;
            default:
                break;
        }
    }

    private void OnClickClose()
    {
        Close(null);
    }

}
