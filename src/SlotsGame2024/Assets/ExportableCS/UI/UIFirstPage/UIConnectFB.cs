/*
 * Builds a window that lists connect-account descriptions from localized text and offers a
 * Facebook bind action. The list and the title are built once in OnAwake. While the window is
 * enabled, a NewIsland event swaps the title to the general text, and the listener is removed on
 * disable so it only acts on an enabled window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System;

public class UIConnectFB : UIWin
{
    [SerializeField] GameObject itemPrefab;
    [SerializeField] Sprite[] sprite = new Sprite[2];
    static UnityAction _onClose;
    [SerializeField] GameObject _title;
    [SerializeField] Button _closeBtn;
    
    protected override void OnAwake()
    {
        base.OnAwake();
        ShowConnectDescList();
        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        EventCenter.AddListener("NewIsland", ChangeText);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("NewIsland", ChangeText);
    }



    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

    }

    /// <summary>
    /// 显示连接 Facebook 账户描述列表
    /// </summary>
    private void ShowConnectDescList()
    {
        // Creates one item per text plus a final bottom item; e.g. 3 texts give items 0–2 with
        // their array text and sprite[0], and item 3 with the bottom text and sprite[1].
        string[] texts = Language.GetArray("UI.friends.connectFB");
        // One Hashtable is overwritten on each pass and sent to the new item through
        // BroadcastMessage, which runs that item's updateData handlers right away, before the next
        // pass.
        Hashtable ht = new Hashtable();
        GameObject gameObject = null;
        var groupAppear = GetComponent<UIGroupAppear>();
        groupAppear.items = new GameObject[texts.Length + 2];
        // Island 1 gets its own title text; every other island uses the same text that ChangeText
        // sets.
        if (Global.islandData.islandId == 1)
        {
            _title.GetComponent<Text>().text = Language.GetText("UI.friends.connect.firstIsland");
        }
        else
        {
            _title.GetComponent<Text>().text = Language.GetText("UI.friends.connect.text");
        }


        for (int i = 0, k = texts.Length + 1; i < k; i++)
        {

            gameObject = Instantiate(itemPrefab);
            gameObject.name = i.ToString();
            if (i == texts.Length)
            {
                ht["text"] = Language.GetText("UI.friends.connect.bottom");
                ht["pic"] = sprite[1];
            }
            else
            {
                ht["text"] = texts[i];
                ht["pic"] = sprite[0];
            }
            gameObject.BroadcastMessage("updateData", ht);
            // The items become children of the title with their local layout kept.
            gameObject.transform.SetParent(_title.transform, false);
            groupAppear.items[i] = gameObject;
        }
    }

    void ShowInternal(UnityAction onClose = null, bool inviteImmediate = false)
    {
        EventCenter.Invoke("UpdateNoticeNum");

    }

    public void OnCloseBtnClickCallBack()
    {
        Close();
    }

    void ChangeText(object obj)
    {
        _title.GetComponent<Text>().text = Language.GetText("UI.friends.connect.text");
    }

    public void FBLogin()
    {
        Debug.Log("Connect Facebook.");
        EventCenter.Invoke("BindAccount", LoginType.Facebook);
    }
}
