/*
 * A single avatar in the friend row: it loads a friend's head image and reports its own index
 * through OnButtonClick when its button is clicked, with the index and handler supplied by the row
 * that creates it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

public class UIMapAerialViewFriendHeadIconItem : MonoBehaviour
{
    #region 序列化字段
    [SerializeField] private HeadImage _headImage;   //小友头像
    [SerializeField] private Button _buttonToTriggerEvent;       // 触发头像点击事件的按钮（为了填充射线）
    #endregion

    #region Unity回调

    private void Awake()
    {
        // Added in Awake and removed in OnDestroy, so the listener lives exactly as long as the
        // item.
        MapUtil.AddButtonClickListenerSafe(_buttonToTriggerEvent, OnButtonToTriggerEventClick);
    }
    private void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonToTriggerEvent, OnButtonToTriggerEventClick);
    }
    #endregion

    #region 新增点击回调以及成员函数
    public UnityEngine.Events.UnityAction<int> OnButtonClick { get; set; }

    #endregion

    public void SetIndex(int index)
    {
        _index = index;
    }

    private void OnButtonToTriggerEventClick()
    {
        // With no handler set, the click is ignored.
        if (OnButtonClick != null)
            OnButtonClick(_index);
    }

    private int _index;

    #region 头像数据
    private string _currentHeadUrl;
    /// <summary>
    /// Refreshs the data.
    /// </summary>
    /// <param name="friendData">Friend data.</param>
    public void RefreshData(FriendData friendData)
    {
        if (friendData != null &&
            _headImage != null
            )
        {
            // The image reloads only for the first data or a changed URL; headUrlSetted makes the
            // first call load even when the URL equals the initial null.
            if (!headUrlSetted || _currentHeadUrl != friendData.headUrl)
            {
                headUrlSetted = true;
                _currentHeadUrl = friendData.headUrl;
                _headImage.SetHead(friendData.headUrl, null);
            }
        }
    }
    bool headUrlSetted = false;
    #endregion
}
