/*
 * Builds a report panel that places up to six related users around the player's own head and fills
 * it from a userRelation/get server response. It can also capture the panel as an image for
 * sharing. OnAwake clones the head templates into fixed Pos# slots and collects the arrow and text
 * children by index, so index i in every list refers to the same position. OnOpen starts the
 * request, and its result drives OnRequestDataResult. Sharing runs through a coroutine that
 * switches the panel to its capture look, waits for the capture into the placeholder rect, shares
 * where the client allows it, and then restores the normal look.
 */
using pb;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRelationNetReport : UIWin
{
    /// <summary>
    /// One value is used for the capture, the share call, the open report and the subType of the
    /// reward request.
    /// </summary>
    private const TencentShareType ShareType = TencentShareType.RelationNetReport;

    /// <summary>
    /// This is the number of relation slots. OnRequestDataResult indexes the arrow, empty-arrow and
    /// text lists from 0 to 5, so each container needs at least six children.
    /// </summary>
    private const int MAX_ITEM_COUNT = 6;
    /// <summary>
    /// A relation type whose hundreds digit equals this value (500 to 599) is drawn with the empty
    /// head and empty arrow instead of the normal ones.
    /// </summary>
    private const int SPECIAL_CATEGORY_ID = 5;

    /// <summary>
    /// Indexed by wordID - 1 in RefreshMyTitle.
    /// </summary>
    [SerializeField] private Sprite[] _labelSpriteArr;
    /// <summary>
    /// Indexed by the integer parsed from the name of each Pos# slot's first child.
    /// </summary>
    [SerializeField] private Sprite[] _headBgSpriteArr;

    [SerializeField] private Image _imageMyLabel;

    [SerializeField] private Button _buttonShare;
    [SerializeField] private Button _buttonSaveImage;
    [SerializeField] private Button _buttonClose;
    [SerializeField] private Text _textPanelTips;

    [SerializeField] private RectTransform _rtPhotoSizePlaceHolder;

    // User heads panel
    [SerializeField] private GameObject _objUserHeadTemplete;
    [SerializeField] private GameObject _objEmptyUserHeadTemplete;
    [SerializeField] private RectTransform _rtContainerArrows;
    [SerializeField] private RectTransform _rtContainerEmptyArrows;
    [SerializeField] private RectTransform _rtContainerTexts;

    // Panel logo
    [SerializeField] private GameObject _objGameLogo;

    [SerializeField] private UIRelationNetReportUserHead _componentUserHeadOfMe;

    /// <summary>
    /// Filled once in OnAwake; entry i is parented under Pos#i when that slot exists.
    /// </summary>
    private UIRelationNetReportUserHead[] _userHeadItemList;
    private UIRelationNetReportUserHead[] _emptyUserHeadItemList;
    /// <summary>
    /// Filled from container children in hierarchy order, so child i must belong to slot i.
    /// </summary>
    private List<GameObject> _normalArrowList;
    private List<GameObject> _emptyArrowList;
    private List<Text> _relationTextList;

    public UIRelationNetReport()
    {
        _normalArrowList = new List<GameObject>();
        _emptyArrowList = new List<GameObject>();
        _relationTextList = new List<Text>();
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // 这里添加监听
        _buttonShare.onClick.AddListener(OnButtonShareClick);
        _buttonClose.onClick.AddListener(OnButtonCloseClick);
        // The save-image button runs the same capture-and-share path as the share button.
        _buttonSaveImage.onClick.AddListener(OnButtonShareClick);

        // The share button is shown only when Global.platform matches, and save-image only on the
        // international build. SwitchShareStateEnv reapplies the platform rule for the share
        // button.
        MapUtil.SetGameObjectActiveStateSafe(Global.platform == Platform.Tencent, _buttonShare.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(Global.IsInternationalVersion, _buttonSaveImage.gameObject);

        // Starts in the normal look: close button visible, logo hidden.
        SwitchShareStateEnv(false);

        // The centre head always shows the local user from Global.userData rather than server
        // data.
        _componentUserHeadOfMe.RefreshData(Global.userData.head, Global.userData.headUrl, null, Global.userData.nick);

        // 克隆
        MapUtil.DuplicateMonoBehaviourToArray<UIRelationNetReportUserHead>(ref _userHeadItemList, MAX_ITEM_COUNT,
            _objUserHeadTemplete, "UserHead#", (int index, UIRelationNetReportUserHead item) =>
            {
                // 设置位置
                var pos = _objUserHeadTemplete.transform.parent.FindChild("Pos#" + index);
                // If no Pos# slot exists for this index, the clone is neither moved nor hidden
                // here.
                if (pos != null)
                {
                    // 把头像放在正确的位置
                    MapUtil.ResetParentAndTransformToRaw(item.gameObject, pos.gameObject);

                    // 设置背景
                    var bgOfPos = pos.transform.GetChild(0);
                    // A child name that does not parse leaves bgIndex at 0, so the slot uses the
                    // first sprite. For example, a child named "2" picks _headBgSpriteArr[2].
                    int bgIndex = 0;
                    if (bgOfPos != null)
                    {
                        int.TryParse(bgOfPos.name, out bgIndex);
                        item.SetBgSprite(_headBgSpriteArr[bgIndex]);
                    }

                    // 设置文字位置
                    var relationTextPos = pos.transform.FindChild("NamePos");

                    // Label and user-name positions are copied from marker children, so each
                    // slot's layout is set in the scene.
                    if (relationTextPos != null)
                    {
                        item.SetRelationNameLabelContainerPos(relationTextPos.localPosition);
                    }

                    // 设置文字位置
                    var userNamePos = pos.transform.FindChild("UserNamePos");

                    if (userNamePos != null)
                    {
                        item.SetUserNamePos(userNamePos.localPosition);
                    }

                    // 隐藏
                    item.gameObject.SetActive(false);
                }
            });


        // Empty heads are cloned the same way but only placed and hidden; they get no background
        // or label positions.
        MapUtil.DuplicateMonoBehaviourToArray<UIRelationNetReportUserHead>(ref _emptyUserHeadItemList, MAX_ITEM_COUNT,
            _objEmptyUserHeadTemplete, "EmptyUserHead#", (int index, UIRelationNetReportUserHead item) =>
            {
                // 设置位置
                var pos = _objEmptyUserHeadTemplete.transform.parent.FindChild("Pos#" + index);
                if (pos != null)
                {
                    // 把头像放在正确的位置
                    MapUtil.ResetParentAndTransformToRaw(item.gameObject, pos.gameObject);

                    // 隐藏
                    item.gameObject.SetActive(false);
                }
            });

        // 箭头
        if (_rtContainerArrows != null)
        {
            for (int i = 0; i < _rtContainerArrows.childCount; i++)
            {
                _normalArrowList.Add(_rtContainerArrows.GetChild(i).gameObject);
            }
        }
        // 空位置的箭头
        if (_rtContainerEmptyArrows != null)
        {
            for (int i = 0; i < _rtContainerEmptyArrows.childCount; i++)
            {
                _emptyArrowList.Add(_rtContainerEmptyArrows.GetChild(i).gameObject);
            }
        }
        // 文字
        if (_rtContainerTexts != null)
        {
            for (int i = 0; i < _rtContainerTexts.childCount; i++)
            {
                // Each child is expected to carry a Text, because OnRequestDataResult writes entry
                // i directly.
                _relationTextList.Add(_rtContainerTexts.GetChild(i).gameObject.GetComponent<Text>());
            }
        }

        // 隐藏模板头像
        _objUserHeadTemplete.SetActive(false);
        // Templates are hidden after cloning so that only the clones ever show.
        _objEmptyUserHeadTemplete.SetActive(false);
    }

    /// <summary>
    /// Posts an empty form, waits for the operation, then hands the decoded proto object to
    /// OnRequestDataResult, which checks its type.
    /// </summary>
    private IEnumerator RequestData()
    {
        var form = new WWWForm();
        HTTPOperation operation = HTTP.Submit("userRelation/get", form, true);
        yield return operation;
        OnRequestDataResult(operation.GetProtoData());
    }

    private void OnRequestDataResult(object rawData)
    {
        // If the object is not a UserRelationShipRsp, the loop still fills all six slots with
        // relationType 0. That gives category 0, so normal heads with empty names appear.
        UserRelationShipRsp response = rawData as UserRelationShipRsp;

        RefreshMyTitle(response != null ? response.wordID : 0);

        // Slots past personList.Count use 500, whose category 5 shows the empty placeholder. With
        // four people, for example, slots 4 and 5 show empty heads.
        const int DEFAULT_RELATION_TYPE = 500;
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            int relationType = 0;
            string headPicHash = string.Empty;
            bool isReversed = false;
            string name = string.Empty;

            if (response != null)
            {
                relationType = i >= response.personList.Count ? DEFAULT_RELATION_TYPE : response.personList[i].relationType;
                headPicHash = i >= response.personList.Count ? null : response.personList[i].fbPic;
                // A pointer of 2 flips the arrow, showing its "lr" child instead of "rl".
                isReversed = i < response.personList.Count && response.personList[i].pointer == 2;
                name = i >= response.personList.Count ? string.Empty : response.personList[i].name;
            }

            // Integer division keeps the hundreds digit: 203 gives category 2 and a normal slot,
            // while 512 gives 5 and an empty slot.
            int categoryId = relationType / 100;

            // Text keys are built from the raw type, for example "Relation.203.Name" and
            // "Relation.203.Desc".
            string relationNameKey = "Relation." + relationType + ".Name";
            string relationDescKey = "Relation." + relationType + ".Desc";

            string relationName;
            Language.TryGetText(relationNameKey, out relationName);

            string relationDesc;
            Language.TryGetText(relationDescKey, out relationDesc);

            _relationTextList[i].text = relationDesc;

            // Each pair of normal and empty arrows and heads is toggled opposite, so only one of
            // each pair is visible per slot.
            bool isNormalItem = categoryId != SPECIAL_CATEGORY_ID;
            _normalArrowList[i].SetActive(isNormalItem);
            _emptyArrowList[i].SetActive(!isNormalItem);

            var arrow = isNormalItem ? _normalArrowList[i] : _emptyArrowList[i];
            // Each arrow needs children named lr and rl; showing exactly one of them gives the
            // direction.
            arrow.transform.FindChild("lr").gameObject.SetActive(isReversed);
            arrow.transform.FindChild("rl").gameObject.SetActive(!isReversed);

            _userHeadItemList[i].gameObject.SetActive(isNormalItem);
            _emptyUserHeadItemList[i].gameObject.SetActive(!isNormalItem);

            if (isNormalItem)
            {
                // headId is passed as 0, so the head comes from the picture hash.
                _userHeadItemList[i].RefreshData(0, headPicHash, relationName, name);
            }
            else
            {
                _emptyUserHeadItemList[i].RefreshData(0, headPicHash, relationName, name);
            }
        }
    }

    /// <summary>
    /// wordID is 1-based: 1 maps to the first sprite. Zero, negatives or values past the array
    /// length clear the sprite and hide the label.
    /// </summary>
    private void RefreshMyTitle(int wordID)
    {
        if (_imageMyLabel != null)
        {
            Sprite labelSprite = null;
            if (_labelSpriteArr != null && wordID > 0 && wordID <= _labelSpriteArr.Length)
                labelSprite = _labelSpriteArr[wordID - 1];
            _imageMyLabel.sprite = labelSprite;
            _imageMyLabel.gameObject.SetActive(labelSprite != null);
        }
    }


    #region Event Methods

    protected override void OnOpen(object openParams)
    {
        // The request runs on every open, so the slots refresh each time the window is shown.
        StartCoroutine(RequestData());

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.RelationNetReport, ShareOpenType.Initiative);
    }

    protected override void OnWinDestroy()
    {
        // 这里移除监听
        _buttonShare.onClick.RemoveListener(OnButtonShareClick);

        base.OnWinDestroy();
    }

    private void OnButtonShareClick()
    {
        // The capture finishes before ShareToPlatformAutomatically runs.
        StartCoroutine(PrepareAndShareToFriendInCoroutine(ShareToPlatformAutomatically));
    }

    /// <summary>
    /// Reports a share with type 6 and the share type's enum name. A ret of 0 resets the message
    /// bottle and shows any reward found under "data".
    /// </summary>
    private static void SendGetShareRewardReq()
    {
        var form = new WWWForm();
        form.AddField("type", 6);
        form.AddField("subType", ShareType.ToString());
        HTTP.Submit("report/share", form, delegate (LitJson.JsonData json, object pbObj)
         {
             int ret = JsonUtils.GetRequestRet(json);

             if (ret == 0)
             {
                 RelationNetMessageBottleController.ResetMessageBottleStateAndHide();
                 LitJson.JsonData rewardData = JsonUtils.GetJson(json, "data");
                 if (rewardData != null)
                 {
                     MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly(rewardData);
                 }
             }
         });
    }

    private void ShareToPlatformAutomatically()
    {
        // The share call is made only in these client environments, but the normal look is
        // restored right after the call in every case, not in the callback.
        if (Global.isQQ || Global.isWeiXin)
        {
            CSharpSingleton<ShareMgr>.Instance.Share(ShareType, OnShareTencentCallBack);
        }

        SwitchShareStateEnv(false);
    }

    private void OnShareTencentCallBack(FriendShareResult result)
    {
        // Only a successful result is handled; on failure nothing is shown or reported.
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ", true), 2);

            RelationNetMessageBottleController.ResetMessageBottleStateAndHide();

            // DA.
            ReportHelper.ReportAction(new ReportOptionalData(ReportAction.ShareSucc, ReportOperationType.Active,
                 new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.userRelation)), null);
        }
    }

    /// <summary>
    /// With toShare true, the share and close buttons are hidden and the logo is shown, so the
    /// captured image has the logo and not the controls.
    /// </summary>
    private void SwitchShareStateEnv(bool toShare)
    {
        _buttonShare.gameObject.SetActive(!toShare && Global.platform == Platform.Tencent);
        _buttonClose.gameObject.SetActive(!toShare);
        _objGameLogo.SetActive(toShare);
    }

    private IEnumerator PrepareAndShareToFriendInCoroutine(System.Action onCaptureScreenComplete)
    {
        // The look is switched before the yield so that the capture sees it. The callback runs
        // only after the CaptureImage enumerator completes.
        SwitchShareStateEnv(true);
        yield return CSharpSingleton<ShareMgr>.Instance.CaptureImage(ShareType, _rtPhotoSizePlaceHolder);
        onCaptureScreenComplete();
    }

    private void OnButtonCloseClick()
    {
        // Closing reports a Close result and clears the share data before the window closes.
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);

        Close();
    }
    #endregion
}
