/*
 * System message tab page: it fills MessageItem rows from MessageCenterMgr.messageDataList and
 * switches between the list and the empty placeholder. Unlike the mail tab, it rebuilds the list
 * even when there are no messages.
 */
using UnityEngine;

/// <summary>
/// 系统消息内容
/// </summary>
public class MessageCenterContent_Message : MessageCenterContent
{
    public MessageCenterContent_Message(Transform contentTrans) : base(contentTrans)
    { }

    // 请求设置Item的数据
    protected override void OnRequestItem(VirtualListItem vItem)
    { 
        // Rows past the end of the message list are left as they are.
        if (vItem.Index >= MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count)
        {
            return;
        }

        var item = vItem.gameObject.GetComponent<MessageItem>();
        item.SetItem(MonoSingleton<MessageCenterMgr>.Instance.messageDataList[vItem.Index]);
        vItem.gameObject.name = (vItem.Index + 1).ToString();
    }

    // 设置一些状态
    public override void SetupStatus(bool resetPosition = false)
    {
        var showElement = MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count > 0;
        _emptyGO.SetActive(!showElement);
        // Rebuilt before it is shown or hidden, so a count of zero also clears the rows.
        _virtualList.Rebuild(MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count);
        _virtualList.gameObject.SetActive(showElement);
        if (resetPosition)
        {
            _virtualList.scrollRect.verticalNormalizedPosition = 1;
        }
    }

    // Tab切换响应
    public override void OnTabChanged(bool isSelect)
    {
        _virtualList.transform.parent.gameObject.SetActive(isSelect);
        if (isSelect)
        {
            _virtualList.Rebuild(MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Count);
        }
    }
}
