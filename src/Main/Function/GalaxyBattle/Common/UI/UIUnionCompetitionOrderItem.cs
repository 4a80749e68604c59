/*
 * Shows one command's text as a list row. A click raises a local event and then posts that same
 * text to the Dragon chat room. Init sets the text; without it, the button sends whatever the
 * label already holds.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using UnityEngine.UI;

/// <summary>
/// 远洋战役指挥条目item
/// </summary>
public class UIUnionCompetitionOrderItem : MonoBehaviour
{
    #region 序列化字段

    [SerializeField] private Text _orderDescText;//指挥描述文本
    [SerializeField] private Button _sendOrderBtn;//发送指挥按钮
    #endregion
    #region 生命周期

    private void Awake()
    {
        // Registered once in Awake, so each click triggers exactly one send.
        _sendOrderBtn.onClick.AddListener(OnSendOrderClickCallback);
    }
    #endregion

    #region 公共方法

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(string orderMsg)
    {
        _orderDescText.text = orderMsg;
    }
    #endregion
    #region UI回调

    //发送指挥按钮点击回调
    void OnSendOrderClickCallback()
    {
        // The event is raised before the chat message is sent.
        EventCenter.Invoke("UnionCompeitionChatSendOrder");
        MyChatMgr.Instance.SendMessageRoom(MyChatMgr.RoomType.Dragon,_orderDescText.text);
    }
    #endregion
}
