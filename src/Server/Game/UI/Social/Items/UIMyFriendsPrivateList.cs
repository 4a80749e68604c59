using System.Collections.Generic;
using UnityEngine;

// The friends window's chat page: a row (UIMyChatRecord) for each friend with private lines, the newest first.
public class UIMyFriendsPrivateList : MonoBehaviour
{
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private GameObject _itemPrefab;

    private void OnEnable()
    {
        Refresh();
        EventCenter.AddListener("MyFriendNewMsg", OnChatNewMsg);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("MyFriendNewMsg", OnChatNewMsg);
    }

    // The records are kept newest first, and a row put in goes to the top: the oldest goes in first.
    private void Refresh()
    {
        for (int i = _content.childCount - 1; i >= 0; i--)
        {
            Destroy(_content.GetChild(i).gameObject);
        }
        List<PersonalChatRecord> records = MyChatMgr.Instance.personalChatList;
        for (int i = records.Count - 1; i >= 0; i--)
        {
            AddItem(records[i]);
        }
    }

    // A friend's first line brings his row in; a row already there moves itself up.
    private void OnChatNewMsg(object obj)
    {
        NewPrivateMsgInfo info = obj as NewPrivateMsgInfo;
        if (info != null && info.isNewFriendRecord)
        {
            AddItem(MyChatMgr.Instance.GetPersonalChatByUID(info.uid));
        }
    }

    private void AddItem(PersonalChatRecord record)
    {
        GameObject go = Instantiate(_itemPrefab, _content, false);
        go.SetActive(true);
        go.GetComponent<UIMyChatRecord>().Init(record);
    }
}
