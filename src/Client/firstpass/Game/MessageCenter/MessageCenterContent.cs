/*
 * Base for the message center tab pages: the constructor finds the "Empty" placeholder and the
 * VirtualList under the given transform, and hooks the list's item requests to the virtual
 * OnRequestItem. Subclasses fill rows, choose between the list and the placeholder, and react to
 * tab switches, while UpdateVirtualList passes row size changes on to the list.
 */
using UnityEngine;

/// <summary>
/// 消息中心内容基类
/// </summary>
public class MessageCenterContent
{
    protected GameObject _emptyGO;
    protected VirtualList _virtualList;     // 虚拟list

    public MessageCenterContent(Transform contentTrans)
    {
        InitUI(contentTrans);
    }

    // 初始化UI
    private void InitUI(Transform parentTrans)
    {
        _emptyGO = parentTrans.Find("Empty").gameObject;
        _emptyGO.SetActive(false);

        _virtualList = parentTrans.Find("Content").GetComponent<VirtualList>();
        _virtualList.RequestInterval = 0.1f;
        // The delegate is bound to the virtual method, so calls from the list go to the subclass
        // override.
        _virtualList.OnRequestItem = OnRequestItem;
    }

    // 释放item回调
    private void OnReleaseItem(Transform itemTrans, int index)
    {
        itemTrans.SetParent(null, false);
        Object.Destroy(itemTrans.gameObject);
    }
    
    // 请求设置Item的数据
    protected virtual void OnRequestItem(VirtualListItem item)
    {
    }

    // 设置一些状态
    public virtual void SetupStatus(bool resetPosition = false) { }

    // Tab切换响应
    public virtual void OnTabChanged(bool isSelect)
    { }

    // 更新布局
    public void UpdateVirtualList(GameObject go)
    {
        _virtualList.NotifyItemSizeChanged(go);
    }

    // 初始化状态
    public void InitStatus()
    {
        // Leaves the page blank: no rows, with both the list and the placeholder hidden.
        _virtualList.ClearList();
        _virtualList.gameObject.SetActive(false);
        _emptyGO.SetActive(false);
    }
}
