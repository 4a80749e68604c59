/*
 * Mail tab page: each requested row gets a MailItem, filled from MessageCenterMgr.mailDataList at
 * the row's index. SetupStatus shows either the list with the Get All button or the empty
 * placeholder. Get All hands the claim to MessageCenterMgr.GetAllMailReward.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邮件内容类
/// </summary>
public class MessageCenterContent_Mail : MessageCenterContent
{
    private GameObject _getAllButtonGO;    // 全部领取按钮

    public MessageCenterContent_Mail(Transform contentTrans) : base(contentTrans)
    {
        // Runs after the base constructor, so this field is still null while the base wires the
        // list.
        _getAllButtonGO = contentTrans.Find("GetAll").gameObject;
        _getAllButtonGO.GetComponent<Button>().onClick.AddListener(OnClickGetAll);
    }

    // 请求设置Item的数据
    protected override void OnRequestItem(VirtualListItem vItem)
    {
        var item = vItem.gameObject.GetComponent<MailItem>();
        item.SetItem(MonoSingleton<MessageCenterMgr>.Instance.mailDataList[vItem.Index]);
        // The 1-based name is what MailItem compares to tell rows apart.
        vItem.gameObject.name = (vItem.Index + 1).ToString();
    }

    // 设置一些状态
    public override void SetupStatus(bool resetPosition = false)
    {
        var showElement = MonoSingleton<MessageCenterMgr>.Instance.mailDataList.Count > 0;
        _emptyGO.SetActive(!showElement);
        _virtualList.gameObject.SetActive(showElement);
        _getAllButtonGO.SetActive(showElement);
        // The list is rebuilt only when there is mail; with zero mails it is just hidden.
        if (showElement)
        {
            _virtualList.Rebuild(MonoSingleton<MessageCenterMgr>.Instance.mailDataList.Count);
        }
        if (resetPosition)
        {
            // A normalized position of 1 scrolls the list back to the top.
            _virtualList.scrollRect.verticalNormalizedPosition = 1;
        }
    }

    // Tab切换响应
    public override void OnTabChanged(bool isSelect)
    {
        // Shows or hides the list's parent container with the tab.
        _virtualList.transform.parent.gameObject.SetActive(isSelect);
        if (isSelect)
        {
            _virtualList.Rebuild(MonoSingleton<MessageCenterMgr>.Instance.mailDataList.Count);
        }
    }

    // 点击一键领取奖励
    private void OnClickGetAll()
    {
        MonoSingleton<MessageCenterMgr>.Instance.GetAllMailReward();
    }
}
