/*
 * Fills one row of the message center list from a MessageData and reacts to that row's buttons.
 * Awake finds the child widgets by name under "Container" and wires their listeners once. SetItem
 * then writes the data into those widgets and chooses which head, icon, background and buttons are
 * visible. While enabled, the row refreshes a countdown label every second and listens for
 * "OnWantedUse", which clears the wanted option on the row whose uid matches. The click handlers
 * hand off to MessageCenterMgr, UIManager windows or the data's own handle callback, and each one
 * works on the data last passed to SetItem.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    GameObject _normalBgGO;
    GameObject _specialBgGO;
    GameObject _rightContentGO;
    GameObject _handleButtonGO;
    GameObject _wantedButtonGO;
    GameObject _askButtonGO;

    Image _rightIconImage;

    GameObject _headRootGO;
    HeadImage _head;
    Image _familyIconImage;
    NickAndIconsUtil _nameAndSex;
    Text _msgText;
    Text _timeText;
    Text _countDownText;
    Text _starNumText;
    Text _handleButtonText;

    /// <summary>
    /// Filled in the child order of "Pets"; SetPetIcon pairs slot i with sub-message i, so that
    /// order decides which icon lands where.
    /// </summary>
    List<Image> _petImageList = new List<Image>();
    HeadClickUtils _headClicker;
    MessageItemClicker _itemClicker;
    /// <summary>
    /// Null until SetItem runs; the countdown and the handle button check for this, while the other
    /// handlers assume it is set.
    /// </summary>
    MessageData _messageData;

    void Awake()
    {
        _itemClicker = transform.GetComponent<MessageItemClicker>();

        InitUI(transform.Find("Container"));
    }

    /// <summary>
    /// Only direct children whose names match exactly are picked up; any other child is ignored,
    /// and a missing one leaves its field null. Listeners are attached here, once per Awake, so
    /// SetItem can rebind data without adding them again.
    /// </summary>
    void InitUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            var childTrans = parentTrans.GetChild(i);
            switch (childTrans.name)
            {
                case "NormalBg":
                    _normalBgGO = childTrans.gameObject;
                    break;
                case "SpecialBg":
                    _specialBgGO = childTrans.gameObject;
                    break;
                case "LeftContent":
                    InitLeftContentUI(childTrans);
                    break;
                case "RightContent":
                    _rightContentGO = childTrans.gameObject;
                    _rightIconImage = childTrans.Find("Icon").GetComponent<Image>();
                    _timeText = childTrans.Find("Time").GetComponent<Text>();
                    break;
                case "HandleButton":
                    _handleButtonGO = childTrans.gameObject;
                    // The Button and its label sit on the "Btn" child, whereas the wanted and ask
                    // buttons carry their Button on the named object itself.
                    _handleButtonText = childTrans.Find("Btn/Text").GetComponent<Text>();
                    childTrans.Find("Btn").GetComponent<Button>().onClick.AddListener(OnHandleButtonClick);
                    break;
                case "WantedButton":
                    _wantedButtonGO = childTrans.gameObject;
                    childTrans.GetComponent<Button>().onClick.AddListener(OnWantedButtonClick);
                    break;
                case "AskButton":
                    _askButtonGO = childTrans.gameObject;
                    childTrans.GetComponent<Button>().onClick.AddListener(OnAskButtonClick);
                    break;
                case "Pets":
                    // Each child is one pet slot, so the number of children caps how many
                    // sub-message icons a row can show.
                    for (int j = 0; j < childTrans.childCount; j++)
                    {
                        _petImageList.Add(childTrans.GetChild(j).GetComponent<Image>());
                    }
                    break;
                case "CountDown":
                    _countDownText = childTrans.GetComponent<Text>();
                    break;
            }
        }
    }

    void InitLeftContentUI(Transform parentTrans)
    {
        for (int i = 0; i < parentTrans.childCount; i++)
        {
            var childTrans = parentTrans.GetChild(i);
            switch (childTrans.name)
            {
                case "FamilyIcon":
                    _familyIconImage = childTrans.GetComponent<Image>();
                    break;
                case "Icon":
                    _headRootGO = childTrans.gameObject;
                    _head = childTrans.Find("Head").GetComponent<HeadImage>();
                    _headClicker = childTrans.Find("Bg").GetComponent<HeadClickUtils>();
                    _starNumText = childTrans.Find("StarNum/Text").GetComponent<Text>(); ;
                    break;
                case "Content":
                    _nameAndSex = childTrans.Find("Name").GetComponent<NickAndIconsUtil>();
                    _msgText = childTrans.Find("Msg").GetComponent<Text>();
                    break;
            }
        }
    }

    /// <summary>
    /// The event subscription is paired with its removal in OnDisable, and every enable starts a
    /// new countdown loop.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener("OnWantedUse", OnWantedUsed);
        StartCoroutine(SetCountDownText());
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("OnWantedUse", OnWantedUsed);
    }

    /// <summary>
    /// Polls CountDownText once a second, so the label can trail the data by up to a second; before
    /// SetItem is called the write is skipped.
    /// </summary>
    IEnumerator SetCountDownText()
    {
        var wait = new WaitForSeconds(1);
        while (true)
        {
            if(_messageData != null)
            {
                _countDownText.text = _messageData.CountDownText;
            }
            yield return wait;
        }
    }

    public void SetItem(MessageData data)
    {
        // Assigned first because every helper below reads this field.
        _messageData = data;

        SetRightIconImage();
        SetSex();

        _timeText.text = _messageData.timeString;

        // Spaces become no-break spaces, so the Text component does not wrap the message at those
        // spaces.
        _msgText.text = _messageData.msg.Replace(" ", "\u00A0");

        // The label's parent is the whole star badge, so the badge hides as a unit; the number is
        // written only when the badge is shown.
        _starNumText.transform.parent.gameObject.SetActive(_messageData.IsShowStarNum());
        if (_messageData.IsShowStarNum())
        {
            _starNumText.text = _messageData.starNum.ToString();
        }

        SetHead();

        SetButton();

        // The clicker receives the same sub-message list that SetPetIcon draws from.
        _itemClicker.SetupSubMsg(_messageData.subMessageList);
        SetPetIcon();

        SetGuideTarget();
    }

    /// <summary>
    /// The sprite comes from the open message center window by key. If that window has no instance,
    /// the previous sprite stays. SetNativeSize then resizes the image to the sprite's pixel size.
    /// </summary>
    void SetRightIconImage()
    {
        var win = MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIMessageCenter);
        if (null != win)
        {
            _rightIconImage.sprite = (win as UIMessageCenter).GetSprite(_messageData.iconKey);
            _rightIconImage.SetNativeSize();
        }
    }

    /// <summary>
    /// A sex of 1 maps to male and 2 to female, and the name is shifted 24 units right to make room
    /// for the icon. For example, sex 2 gives a female icon with the name at x 24. Any other value
    /// shows no sex icon and puts the name back at x 0.
    /// </summary>
    void SetSex()
    {
        var inf = new NickAndIconsUtil.NickInfo(_messageData.ShowName);
        if (_messageData.sex == 1 || _messageData.sex == 2)
        {
            _nameAndSex.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 24f;
            inf.SetSex(_messageData.sex == 1 ? SexClassify.Sex.male : SexClassify.Sex.female);
        }
        else
        {
            _nameAndSex.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        _nameAndSex.Init(inf);
    }

    void SetHead()
    {
        // Exactly one of the player head or the family icon is shown. Union messages use the union
        // flag scaled to 0.8; other messages look up headPic as a sprite key and show it at native
        // size.
        if (_messageData.HeadNeedStarAndBound())
        {
            _headRootGO.SetActive(true);
            _head.SetHead(0, _messageData.headPic);
            _familyIconImage.gameObject.SetActive(false);
        }
        else
        {
            _headRootGO.SetActive(false);
            _familyIconImage.gameObject.SetActive(true);

            if (_messageData.IsUnionType())
            {
                _familyIconImage.sprite = Global.GetUnionFlag((_messageData as MessageData_Union).unionIcon);
                _familyIconImage.transform.localScale = Vector3.one * 0.8f;
            }
            else
            {
                _familyIconImage.sprite = (MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UIMessageCenter) as UIMessageCenter).GetSprite(_messageData.headPic);
                _familyIconImage.transform.localScale = Vector3.one;
                _familyIconImage.SetNativeSize();
            }
        }

        // The head click is bound only when uid parses to a positive number: "1024" binds, "0"
        // does not. The factory lambda builds CheckIslandInfo at click time from whatever
        // _messageData holds then. Its open action reshows the message center, and its close
        // action closes it.
        if (!string.IsNullOrEmpty(_messageData.uid) && int.Parse(_messageData.uid) > 0)
        {
            _headClicker.Init(int.Parse(_messageData.uid),
                () =>
                {
                    var info = new CheckIslandInfo(int.Parse(_messageData.uid), _messageData.name,
                        _messageData.headPic,
                        _messageData.isVip, _messageData.starNum);
                    info.CheckJumpInfo.SetOpenPanel(new Action[]
                    {
                        () =>
                        {
                            CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.ShowByClick(false));
                        }
                    });
                    info.CheckJumpInfo.SetClosePanel(new Action[]
                    {
                        () =>
                        {
                            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
                        }
                    });
                    return info;
                }, null);
        }
        // Overwritten on every SetItem call, so after a list is filled it holds the head of the
        // last row bound.
        Global.currentFriendsHeadData.head = 0;
        Global.currentFriendsHeadData.headUrl = _messageData.headPic;
    }

    void SetButton()
    {
        _handleButtonText.text = _messageData.GetHandleButtonText();

        _wantedButtonGO.SetActive(_messageData.canBeWanted);
        _handleButtonGO.SetActive(_messageData.IsShowHandleButton());
        _askButtonGO.SetActive(_messageData.IsAskType());

        // A row is "special" when any of the three buttons shows, and a special row hides the
        // right icon and time. For example, canBeWanted alone gives the wanted button, the special
        // background and no time.
        var isSpecial = _messageData.canBeWanted
            || _messageData.IsShowHandleButton()
            || _messageData.IsAskType();

        _specialBgGO.SetActive(isSpecial);
        _normalBgGO.SetActive(!isSpecial);
        _rightContentGO.SetActive(!isSpecial);
    }

    void SetPetIcon()
    {
        // i carries over between the loops: the first fills min(slots, sub-messages) images and
        // the second hides the rest. For example, 3 slots with 1 sub-message shows slot 0 and
        // hides slots 1 and 2.
        int i = 0;
        for (; i < Mathf.Min(_petImageList.Count, _messageData.subMessageList.Count); i++)
        {
            _petImageList[i].sprite = _messageData.subMessageList[i].IconSprite;
            _petImageList[i].gameObject.SetActive(true);
        }

        for (; i < _petImageList.Count; i++)
        {
            _petImageList[i].gameObject.SetActive(false);
        }
    }

    void SetGuideTarget()
    {
        switch (_messageData.type)
        {
            case MessageDataType.CarnivalBomb:
                // Registers the guide target only on the bomb-victim row that is the same object
                // as the entry at the manager's reported index; every other row registers nothing.
                if (_messageData.IsBombBoomVictimMsg() && _messageData == MonoSingleton<MessageCenterMgr>.Instance.messageDataList[MonoSingleton<MessageCenterMgr>.Instance.GetBombBoomVictimMsgIndex()])
                {
                    GuideMgr.Instance.SetTarget(GuideTargetID.CarnivalBombBoomMsg, _normalBgGO.transform, GuideTargetType.UI);
                }
                break;
            default:
                break;
        }
    }

    #region 点击事件
    
    void OnWantedButtonClick()
    {
        // The click is reported before branching, so every press is counted. Guests without wanted
        // access go to account binding. With no wanted items left, the buy window opens flagged to
        // use the item at once. Otherwise the use window opens.
        MonoSingleton<MessageCenterMgr>.Instance.ReportClickWanted(_messageData.WantedType);
    
        if (Global.isGuest && !Global.GuestOpenWanted)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));
        }
        else if (Global.userData.Wanted.Value <= 0)
        {
            UIWantedBuy.UseImmediately = true;
            CoroutineProxy.Start(UIWantedBuy.Show(_messageData.uid, _messageData.name, new ReportModules(ReportPrimaryModuleID.msgCenter)));
        }
        else
        {
            CoroutineProxy.Start(UIWantedUse.Show(_messageData.uid, _messageData.name));
        }
    }

    void OnAskButtonClick()
    {
        // The request is sent only when the ask message carries a URL; OnAskCallback runs once the
        // manager's Ask coroutine calls it back.
        if (!string.IsNullOrEmpty((_messageData as MessageData_Ask).askUrl))
        {
            CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.Ask((_messageData as MessageData_Ask).id, OnAskCallback));
        }
    }

    /// <summary>
    /// Hides the button, closes the message center, asks listeners to refresh the notice count and
    /// then opens the ask URL.
    /// </summary>
    void OnAskCallback()
    {
        _askButtonGO.SetActive(false);

        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
        EventCenter.Invoke("UpdateNoticeNum", null);

        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl((_messageData as MessageData_Ask).askUrl);
    }

    void OnHandleButtonClick()
    {
        if (_messageData != null)
        {
            _messageData.OnClickHandleButton(OnGetRewardCallback);
        }
    }

    void OnGetRewardCallback(bool success)
    {
        // Only a successful handle result is forwarded to the manager; a failed one leaves the row
        // unchanged.
        if (success)
        {
            MonoSingleton<MessageCenterMgr>.Instance.OnGetMessageReward(_messageData);
        }
    }

    /// <summary>
    /// The payload is the uid string of the wanted target. On the matching row, the wanted option
    /// is cleared, the buttons and background are rebuilt, and the right icon switches to the
    /// "wanted" sprite key.
    /// </summary>
    void OnWantedUsed(object obj)
    {
        var uid = (string)obj;
        if (uid.Equals(_messageData.uid))
        {
            _messageData.canBeWanted = false;
            SetButton();

            _messageData.iconKey = "wanted";
            SetRightIconImage();
        }
    }

    #endregion
}
