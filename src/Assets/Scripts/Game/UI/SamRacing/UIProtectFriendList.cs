/*
 * Shows the friends list for the protect prop together with the player's count of that prop.
 * OnAwake finds child objects by name and wires their buttons. While the window is enabled, it
 * listens for the protect-changed event to refresh the count. OnOpen reads the count and the
 * friend list from FunPropMgr, and either shows the list or shows a no-friends tip instead.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProtectFriendList : UIWin
{
    Text _propNumText;
    GameObject _noFriendTipsGO;
    FriendsListWrapper _friendsListWrapper;
    List<ProtectPropFriendData> _friendList;

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI(_transform.Find("Content"));
    }

    void InitUI(Transform contentTrans)
    {
        // The close button passes null to Close.
        contentTrans.Find("Close").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Close(null));
        InitInnerUI(contentTrans.Find("Inner"));
    }

    void InitInnerUI(Transform innerTrans)
    {
        // Children are matched by their exact names, and children with other names are ignored; if
        // an expected child is absent, its field stays null.
        for (int i = 0; i < innerTrans.childCount; i++)
        {
            Transform temp = innerTrans.GetChild(i);
            string tempName = temp.name;
            switch(tempName)
            {
                case "PropNum":
                    _propNumText = temp.Find("Num").GetComponent<Text>();
                    // Tapping the count opens the same purchase path as the buy button.
                    temp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GoToBuyProtectProp);
                    break;
                case "BuyBtn":
                    temp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(GoToBuyProtectProp);
                    break;
                case "Rules":
                    temp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIProtectPropRules, null, null)));
                    break;
                case "FriendsListWrapper":
                    _friendsListWrapper = temp.GetComponent<FriendsListWrapper>();
                    break;
                case "NoFriendTips":
                    _noFriendTipsGO = temp.gameObject;
                    break;
            }
        }
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // The listener is added on enable and removed on disable, so count updates reach the
        // window only while it is enabled.
        EventCenter.AddListener("FunProp_ProtectChanged", OnProtectPropNumChange);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("FunProp_ProtectChanged", OnProtectPropNumChange);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetPropNum();
        // The list is taken by reference from FunPropMgr rather than copied, so it reflects
        // whatever FunPropMgr holds at open time.
        _friendList = MonoSingleton<FunPropMgr>.Instance.protectFriendList;
        ShowContent();
    }

    void ShowContent()
    {
        // With an empty list the tip is shown and the wrapper hidden, but the wrapper still
        // receives the data.
        bool isListVisible = _friendList.Count > 0;

        _noFriendTipsGO.SetActive(!isListVisible);
        _friendsListWrapper.gameObject.SetActive(isListVisible);
        _friendsListWrapper.SetData(_friendList, false);
    }

    void SetPropNum()
    {
        _propNumText.text = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).ItemNum.ToString();
    }

    List<ProtectPropFriendData> GetFriendsByName(string keyWord)
    {
        // The match ignores case and looks for a substring, keeping the list's order; an empty
        // keyword matches every friend, and the result is always a new list.
        keyWord = keyWord.ToLower();
        List<ProtectPropFriendData> result = new List<ProtectPropFriendData>();
        for (int i = 0; i < _friendList.Count; i++)
        {
            if(_friendList[i].FriendData.name.ToLower().Contains(keyWord))
            {
                result.Add(_friendList[i]);
            }
        }
        return result;
    }

    void GoToBuyProtectProp()
    {
        // Opens the prop's detail window on a new protect-prop data object.
        UIFunPropDetail.Show(new FunPropData_Protect(), new FunPropUseParam(true,true));
    }

    void OnProtectPropNumChange(object args)
    {
        // The event argument is ignored; the count is read again from FunPropMgr.
        SetPropNum();
    }
}
