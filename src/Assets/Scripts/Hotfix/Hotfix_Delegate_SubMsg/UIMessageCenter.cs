/*
 * Drives a message center window with a Message tab and a Mail tab. On awake it finds child
 * objects by name under Container/Context and wires them up: two content panels, a tab group, two
 * red-point markers, a loading holder and a footer close button. Opening resets both panels, then
 * a coroutine waits for MessageCenterMgr to finish its request before filling the panels and
 * checking the carnival bomb guide. While enabled, the window listens to five EventCenter events
 * that resize the virtual lists, refresh the red points or set a panel up again after data is
 * handled. Every member first checks its static XLua delegate and, if one is set, forwards to it
 * and skips its own body.
 */
using System.Collections.Generic;
using System;
using XLua;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageCenter : UIWin
{
    /// <summary>
    /// When one of these static delegates is assigned, it replaces the body of the member it is
    /// named after; the member passes itself and its arguments and returns the delegate's result.
    /// </summary>
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitUI;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitBodyUI;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitHeadUI;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnStart;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinEnable;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnWinDisable;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateMessageVirtualList;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdateMailVirtualList;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnOpen;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_ShowContent;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_CheckGuide;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_SetRedPoint;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnHandleMessageData;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnHandleMailData;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnClose;
    static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_OnTabChanged;
    static XLua.__Gen_Hotfix_Delegate376 __Hitfix0_GetSprite;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnFooterClick;
    public UIMessageCenter()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
    protected override void OnAwake()
    {
        if (__Hitfix0_OnAwake != null)
        {
            __Hitfix0_OnAwake(this);
            return;
        }
        // The base awake runs first, then the UI is built; "OnWantedCountChange" is raised with a
        // null payload.
        base.OnAwake();
        InitUI(transform.Find("Container/Context"));
        EventCenter.Invoke("OnWantedCountChange", null);
    }
    void InitUI(Transform parentTrans)
    {
        if (__Hitfix0_InitUI != null)
        {
            __Hitfix0_InitUI(this, parentTrans);
            return;
        }
        // All three lookups are relative paths under Container/Context; if a child is missing,
        // Find returns null and the next call throws.
        InitBodyUI(parentTrans.Find("BodyMask/Body"));
        InitHeadUI(parentTrans.Find("Head/TabGroup"));
        _assets = parentTrans.Find("Assets").GetComponent<ObjectCache>();
    }
    void InitBodyUI(Transform parentTrans)
    {
        if (__Hitfix0_InitBodyUI != null)
        {
            __Hitfix0_InitBodyUI(this, parentTrans);
            return;
        }
        // Children are matched by exact name, and other children are ignored; a missing one leaves
        // its field null, which OnStart, OnOpen and the event handlers dereference later.
        for (var i = 0; i < parentTrans.childCount; i++)
        {
            var child = parentTrans.GetChild(i);
            switch (child.name)
            {
                case "Mail":
                    _mailContent = new MessageCenterContent_Mail(child);
                    break;
                case "Message":
                    _messageContent = new MessageCenterContent_Message(child);
                    break;
                case "Footer":
                    // Only the first Button found under Footer gets the close handler.
                    child.GetComponentInChildren<Button>().onClick.AddListener(OnFooterClick);
                    break;
                case "Loading":
                    _loadingParentGO = child.gameObject;
                    break;
            }
        }
    }
    void InitHeadUI(Transform parentTrans)
    {
        if (__Hitfix0_InitHeadUI != null)
        {
            __Hitfix0_InitHeadUI(this, parentTrans);
            return;
        }
        // The tab group reports the selected index to OnTabChanged, which reads it as a TabType
        // value.
        _tabGroup = parentTrans.GetComponent<TabGroup>();
        _tabGroup.onChanged = OnTabChanged;
        _redPointGO_Message = parentTrans.Find("Message/RedPoint").gameObject;
        _redPointGO_Mail = parentTrans.Find("Mail/RedPoint").gameObject;
    }
    protected override void OnStart()
    {
        if (__Hitfix0_OnStart != null)
        {
            __Hitfix0_OnStart(this);
            return;
        }
        base.OnStart();
        // This needs InitBodyUI to have found a "Loading" child; parenting with worldPositionStays
        // false keeps the spinner's local position, rotation and scale relative to the holder.
        var loading = UnityEngine.Object.Instantiate(Global.assets.loadingPrefab);
        loading.transform.SetParent(_loadingParentGO.transform, false);
    }
    protected override void OnWinEnable()
    {
        if (__Hitfix0_OnWinEnable != null)
        {
            __Hitfix0_OnWinEnable(this);
            return;
        }
        base.OnWinEnable();
        // These five subscriptions pair one for one with the removals in OnWinDisable; the same
        // method groups must be passed there, or a handler stays registered after the window is
        // disabled.
        EventCenter.AddListener("UpdateUIMessageSize", UpdateMessageVirtualList);
        EventCenter.AddListener("UpdateMailSize", UpdateMailVirtualList);
        EventCenter.AddListener("RefreshMessageCenterRedPoint", SetRedPoint);
        EventCenter.AddListener("OnHandleMessageData", OnHandleMessageData);
        EventCenter.AddListener("OnHandleMailData", OnHandleMailData);
    }
    protected override void OnWinDisable()
    {
        if (__Hitfix0_OnWinDisable != null)
        {
            __Hitfix0_OnWinDisable(this);
            return;
        }
        base.OnWinDisable();
        EventCenter.RemoveListener("UpdateUIMessageSize", UpdateMessageVirtualList);
        EventCenter.RemoveListener("UpdateMailSize", UpdateMailVirtualList);
        EventCenter.RemoveListener("RefreshMessageCenterRedPoint", SetRedPoint);
        EventCenter.RemoveListener("OnHandleMessageData", OnHandleMessageData);
        EventCenter.RemoveListener("OnHandleMailData", OnHandleMailData);
    }
    void UpdateMessageVirtualList(object obj)
    {
        if (__Hitfix0_UpdateMessageVirtualList != null)
        {
            __Hitfix0_UpdateMessageVirtualList(this, obj);
            return;
        }
        // The payload is cast to GameObject, so any other type raised with "UpdateUIMessageSize"
        // throws InvalidCastException.
        _messageContent.UpdateVirtualList((GameObject)obj);
    }
    void UpdateMailVirtualList(object obj)
    {
        if (__Hitfix0_UpdateMailVirtualList != null)
        {
            __Hitfix0_UpdateMailVirtualList(this, obj);
            return;
        }
        _mailContent.UpdateVirtualList((GameObject)obj);
    }
    protected override void OnOpen(object openParams)
    {
        if (__Hitfix0_OnOpen != null)
        {
            __Hitfix0_OnOpen(this, openParams);
            return;
        }
        base.OnOpen(openParams);
        // Index 0 is TabType.Message, so each open starts on the Message tab.
        _tabGroup.SelectedIndex = 0;
        MonoSingleton<MessageCenterMgr>.Instance.hasEverShow = true;
        // Both panels are reset here before the data coroutine starts, so their SetupStatus calls
        // in ShowContentRoutine come after InitStatus.
        _messageContent.InitStatus();
        _mailContent.InitStatus();
        // The content routine runs on CoroutineProxy, while the slide-in animation runs on this
        // component.
        CoroutineProxy.Start(ShowContent());
        StartCoroutine(sliderPanel.Show());
    }
    /// <summary>
    /// ShowContent has no yield of its own, so the delegate check runs as soon as it is called;
    /// placing the check inside an iterator would delay it until the first MoveNext.
    /// </summary>
    System.Collections.IEnumerator ShowContent()
    {
        if (__Hitfix0_ShowContent != null)
        {
            return __Hitfix0_ShowContent(this);
        }
        return ShowContentRoutine();
    }
    System.Collections.IEnumerator ShowContentRoutine()
    {
        // The loading holder is shown only while a request is in flight; the loop polls once per
        // frame until IsRequestingData turns false.
        if (MonoSingleton<MessageCenterMgr>.Instance.IsRequestingData)
        {
            _loadingParentGO.SetActive(true);
            while (MonoSingleton<MessageCenterMgr>.Instance.IsRequestingData)
            {
                yield return null;
            }

            _loadingParentGO.SetActive(false);
        }

        // If the window was deactivated during the wait, the routine ends without touching the
        // panels or red points.
        if (_gameObject.activeSelf == false)
            yield break;
        SetRedPoint();

        // Red points are set even when data did not come back; in that case the bad-network
        // handler runs, and neither panel is set up nor the guide checked.
        if (!MonoSingleton<MessageCenterMgr>.Instance.IsDataBack)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        _messageContent.SetupStatus();
        _mailContent.SetupStatus();
        CheckGuide();
    }
    void CheckGuide()
    {
        if (__Hitfix0_CheckGuide != null)
        {
            __Hitfix0_CheckGuide(this);
            return;
        }
        // The guide is activated only when the bomb defuse guide is due and the manager returns a
        // victim message index of zero or more; a negative index skips it.
        if (CSharpSingleton<CarnivalGuideMgr>.Instance.NeedShowBombDefuseGuide())
        {
            var bombBoomVictimMsgIndex = MonoSingleton<MessageCenterMgr>.Instance.GetBombBoomVictimMsgIndex();
            if (bombBoomVictimMsgIndex >= 0)
            {
                GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombBoomMsg);
            }
        }
    }
    /// <summary>
    /// The optional obj lets this method serve as an EventCenter callback and also be called
    /// directly; it is not read. Each marker shows when its count is above zero: systemRewardCount
    /// 2 shows the Message dot, and canHandleMailCount 0 hides the Mail dot.
    /// </summary>
    void SetRedPoint(object obj = null)
    {
        if (__Hitfix0_SetRedPoint != null)
        {
            __Hitfix0_SetRedPoint(this, obj);
            return;
        }
        _redPointGO_Message.SetActive(MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount > 0);
        _redPointGO_Mail.SetActive(MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount > 0);
    }
    void OnHandleMessageData(object obj)
    {
        if (__Hitfix0_OnHandleMessageData != null)
        {
            __Hitfix0_OnHandleMessageData(this, obj);
            return;
        }
        // Only the Message panel is set up again, with false, and then both red points are
        // refreshed from the manager's counts.
        _messageContent.SetupStatus(false);
        SetRedPoint();
    }
    void OnHandleMailData(object obj)
    {
        if (__Hitfix0_OnHandleMailData != null)
        {
            __Hitfix0_OnHandleMailData(this, obj);
            return;
        }
        _mailContent.SetupStatus(false);
        SetRedPoint();
    }
    protected override void OnClose()
    {
        if (__Hitfix0_OnClose != null)
        {
            __Hitfix0_OnClose(this);
            return;
        }
        base.OnClose();
        // The manager is notified after the base close, and the slide-out runs on CoroutineProxy.
        MonoSingleton<MessageCenterMgr>.Instance.OnWinClose();
        CoroutineProxy.Start(sliderPanel.Hide());
    }
    void OnTabChanged(int index)
    {
        if (__Hitfix0_OnTabChanged != null)
        {
            __Hitfix0_OnTabChanged(this, index);
            return;
        }
        // Each panel gets true only when the index matches its enum value. Index 0 gives Message
        // true and Mail false, index 1 gives the reverse, and any other index gives false to both.
        _messageContent.OnTabChanged(TabType.Message == (TabType)index);
        _mailContent.OnTabChanged(TabType.Mail == (TabType)index);
    }
    public Sprite GetSprite(string key)
    {
        if (__Hitfix0_GetSprite != null)
        {
            return __Hitfix0_GetSprite(this, key);
        }
        // Reads from the ObjectCache on the "Assets" child, which is assigned only once InitUI has
        // run.
        return _assets.GetSprite(key);
    }
    void OnFooterClick()
    {
        if (__Hitfix0_OnFooterClick != null)
        {
            __Hitfix0_OnFooterClick(this);
            return;
        }
        Close();
    }
    #region 数据定义
    UnityEngine.GameObject _loadingParentGO;

    ObjectCache _assets;
    TabGroup _tabGroup;
    GameObject _redPointGO_Message;
    GameObject _redPointGO_Mail;
    /// <summary>
    /// The values are compared with tab indexes in OnTabChanged, and index 0 is set in OnOpen, so
    /// Message must stay 0 and Mail must stay 1 to match the tab group.
    /// </summary>
    private enum TabType
    {
        Message,
        Mail,
    }

    /// <summary>
    /// Set in the Unity inspector; OnOpen plays its Show routine and OnClose plays its Hide
    /// routine.
    /// </summary>
    [SerializeField]
    SliderPanel sliderPanel;

    private MessageCenterContent_Message _messageContent;
    private MessageCenterContent_Mail _mailContent;
    #endregion
}
