/*
 * Shows the AngryBird exchange window, with one item per exchangeConfig row. Each item lights the
 * prop icons its row needs and signals when every needed prop is held and the gift limit is not
 * reached. Prop counts and item states are rebuilt from the shared AngryBirdData on open and on
 * each AngryBirdUpdateProp event, while two once-a-second coroutines refresh the remaining-time
 * label and the multiplier badges. Clicking an item opens the reward panel with its index; the
 * trade buttons open the friend trade list or the message panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObviLia.Network.API.ILProtocol;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class AngryBirdExchangePanel : UIWin
{
    [SerializeField] private Button _tradeBtn;
    [SerializeField] private Button _tradeMsgBtn;
    public Button _closeBtn;
    public Button[] propBtns;
    public Text[] propCounts;
    public Sprite[] propSprites;
    public Sprite[] lackPropSprites;
    public Image[] friendSendSprites;
    public AngryBirdExchangeItem[] items;
    public Text durationText;
    public Text exchangeCountText;
    public Popup popup;
    public GameObject hideTipArea;
    public GameObject list;
    public GameObject itemPrefab;
    public GameObject msgRedPoint;
    private int sendPropId;
    AngryBirdData _data;
    /// <summary>
    /// Last multiple-reward state pushed to the items; it starts false, so badges first appear only
    /// once the data reports a multiple reward.
    /// </summary>
    bool _isInMultipleReward = false;
    WaitForSeconds _waitOneSecond;
    /// <summary>
    /// True while mark 4 or mark 2 is non-zero; TradeMsgBtnClick clears both.
    /// </summary>
    bool ShowRedPoint {
        get {
            return this._data.redPointMarkDic[4] > 0 || this._data.redPointMarkDic[2] > 0;
        }
    }
    /// <summary>
    /// Runs at construction, before OnAwake, so the data reference and one reused one-second wait
    /// are ready for every later method.
    /// </summary>
    public AngryBirdExchangePanel()
    {
        _data = AngryBirdContext.Instance.data;
        _waitOneSecond = new WaitForSeconds(1f);
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(Close);
        _tradeBtn.onClick.AddListener(TradeBtnClick);
        _tradeMsgBtn.onClick.AddListener(TradeMsgBtnClick);
        // The items array is replaced by prefab instances, one per config row, so its length
        // matches exchangeConfig.
        items = new AngryBirdExchangeItem[_data.exchangeConfig.Length];
        for (int i = 0; i < _data.exchangeConfig.Length; i++)
        {
            var item = Instantiate(itemPrefab);
            item.transform.SetParent(list.transform, false);
            items[i] = item.GetComponent<AngryBirdExchangeItem>();
            items[i].index = i;
            items[i].onClick = OnExchangeBtnClick;
            for (int j = 0; j < items[i].icons.Length; j++)
            {
                // Config entries are 1-based prop ids: icon j shows when the row contains j + 1,
                // e.g. row {1, 3} shows icons 0 and 2.
                items[i].icons[j].gameObject.SetActive(Array.IndexOf(_data.exchangeConfig[i], j+1) >= 0);
            }
        }
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        EventCenter.AddListener("RefreshAngryBirdMsgRedPoint", RefreshRedPoint);
        EventCenter.AddListener("AngryBirdUpdateProp", UpdateProps);
        // Both coroutines loop forever on the shared one-second wait.
        StartCoroutine(SetMutliGifts());
        StartCoroutine(UpdateGiftRemainTime());
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("AngryBirdUpdateProp", UpdateProps);
        EventCenter.RemoveListener("RefreshAngryBirdMsgRedPoint", RefreshRedPoint);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        UpdateProps();
        msgRedPoint.SetActive(ShowRedPoint);
        hideTipArea.SetActive(false);
    }

    private void UpdateProps(object obj = null)
    {
        AngryBirdData data = AngryBirdContext.Instance.data;
        // The count text turns red once the exchange gift limit is reached.
        string colorCode = data.IsReachExchangeGiftLimit ? "FF0000" : "FFFFFF";
        exchangeCountText.text = string.Format(Language.GetText("AngryBird.exchange.Count"),
            colorCode, data.HasExchangeGiftCount, data.MaxExchangeGiftCount);
        for (int i = 0; i < items.Length; i++)
        {
            // An item is claimable only when every visible icon has a held prop; an item with no
            // visible icons counts as claimable unless the limit is reached.
            bool allProps = true;
            for (int j = 0; j < items[i].icons.Length; j++)
            {
                if (items[i].icons[j].gameObject.activeSelf)
                {
                    bool hasProp = data.selfProps[j] > 0;
                    items[i].icons[j].sprite = hasProp ? propSprites[j] : lackPropSprites[j];
                    if (!hasProp) allProps = false;
                }
            }
            items[i].SetCanReward(allProps && !data.IsReachExchangeGiftLimit);
        }

        for (int k = 0; k < propCounts.Length; k++)
        {
            int num = data.selfProps[k];
            propCounts[k].text = num.ToString();
            // Prop buttons are disabled on every refresh; index k is shared by propCounts,
            // propBtns, friendSendSprites, selfProps and friendSendProps.
            propBtns[k].enabled = false;
            // The friend marker shows only when the held count is non-zero and equals
            // friendSendProps for that prop.
            friendSendSprites[k].gameObject.SetActive(data.selfProps[k] > 0 && data.selfProps[k] == data.friendSendProps[k]);
        }
    }

    public void OnExchangeBtnClick(int index)
    {
        // When the exchange is offline, the panel shows the message for error 128114 and closes
        // instead of opening the reward panel.
        if (!_data.IsExchangeOnline)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(128114), 2f);
            Close();
        }
        else
        {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdRewardPanel, null, index));
        }
    }

    public void TradeBtnClick()
    {
        // Guests get a tip and the account-binding window instead of the trade list.
        if (Global.isGuest)
        {
            TopTip.Show(Language.GetText("iOSGuestTencent.CommonTips.CanNotExchange"), 2f, null);
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding, null, null));
        }
        else
        {
            MonoSingleton<TradeSystemMgr>.Instance.ShowTradeFriendList(TradeSource.AngryBird);
        }
    }

    public void TradeMsgBtnClick()
    {
        // Clears the two marks ShowRedPoint reads and hides both the main UI's red point and this
        // panel's before opening messages.
        _data.redPointMarkDic[4] = 0;
        _data.redPointMarkDic[2] = 0;
        AngryBirdContext.Instance.view.mainUI.messageRedPoint.SetActive(false);
        msgRedPoint.SetActive(false);
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdMsgPanel, null, null));
    }

    private IEnumerator UpdateGiftRemainTime()
    {
        while (true)
        {
            // The end-time value is used as seconds remaining, so the label is redrawn once per
            // second.
            UpdateRemainTime(this._data.ExchangeGiftEndTime);
            yield return _waitOneSecond;
        }
    }

    private void UpdateRemainTime(float remainSeconds)
    {
        // Negative values clamp to zero and seconds are dropped; e.g. 90061 s is 1 d 1 h 1 min 1 s
        // and shows 01, 01, 01. PadLeft never truncates, so 100 days or more shows three digits.
        TimeSpan timeSpan = new TimeSpan(0, 0, (int)Mathf.Max(0f, remainSeconds));
        string day, hour, minute;
        day = timeSpan.Days.ToString().PadLeft(2, '0');
        hour = timeSpan.Hours.ToString().PadLeft(2, '0');
        minute = timeSpan.Minutes.ToString().PadLeft(2, '0');
        this.durationText.text = string.Format(Language.GetText("AngryBird.exchange.actionTime"), day, hour, minute);
    }

    private IEnumerator SetMutliGifts()
    {
        while (true)
        {
            // Polls once a second and touches the items only when the multiple-reward state flips.
            if (this._isInMultipleReward != this._data.MultipleInfo.IsInMultipleReward)
            {
                this._isInMultipleReward = this._data.MultipleInfo.IsInMultipleReward;
                this.SetExchangeItemMulti(_isInMultipleReward);
            }

            yield return this._waitOneSecond;
        }
    }
    
    private void SetExchangeItemMulti(bool show)
    {
        if (this.items == null || this.items.Length <= 0)
        {
            return;
        }

        // Every item gets the same multipleNum; its text is updated even when show is false and
        // the label is hidden.
        for (int i = 0; i < this.items.Length; i++)
        {
            this.items[i].SetMulti(AngryBirdContext.Instance.data.MultipleInfo.multipleNum, show);
        }
    }
    
    /// <summary>
    /// Handler for RefreshAngryBirdMsgRedPoint; the event payload is ignored.
    /// </summary>
    private void RefreshRedPoint(object obj)
    {
        msgRedPoint.SetActive(this.ShowRedPoint);
    }
}
