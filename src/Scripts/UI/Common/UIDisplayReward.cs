/*
 * Shows a reward popup that walks one RewardDisplayInfo through stages in a fixed order: VIP
 * gifts, then common rewards, then optional rewards the player must pick. Each close click hides
 * the current items through the active DisplayRewardStrategy and shows the next stage that has
 * data. When no stage is left, the display is finished and RewardMgr is asked for the next queued
 * info, or the window closes. Optional rewards end with a request handler; its callback marks the
 * display Completed and runs the close path again. An auto-close timer can jump to Completed,
 * skipping any stages not yet shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIDisplayReward : UIWin
{
    /// <summary>
    /// Indices into _itemPrefabList; VIP gifts use index 0 and optional rewards use the bubble
    /// prefab.
    /// </summary>
    public const int ItemPrefabIndex_Light = 0;
    public const int ItemPrefabIndex_Star = 1;
    public const int ItemPrefabIndex_Bubble = 2;

    // 特效动画中的指定事件
    private const string SpineEventName_ShowReward = "show_reward";

    #region Inspector member.
    /// <summary>
    /// Item prefabs handed to the display strategies; indexed by the ItemPrefabIndex constants.
    /// </summary>
    [SerializeField]
    private List<GameObject> _itemPrefabList = new List<GameObject>();
    #endregion

    #region Cached member.
    /// <summary> 背景图片 </summary>
    private FadeImage _fadeMask;
    /// <summary> 领取VIP礼物时的顶部标题 </summary>
    private GameObject _vipTitleGO;
    /// <summary> 底部标题 </summary>
    private Text _shadowTitleForeText;
    /// <summary> 底部标题 </summary>
    private Text _shadowTitleBackText;
    /// <summary> Close和Renew按钮组的根对象 </summary>
    private GameObject _buttonRootGO;
    /// <summary> VIP续费按钮 </summary>
    private GameObject _renewButtonGO;
    /// <summary> 右下角关闭按钮，点击后关闭界面 </summary>
    private Button _closeButton;
    /// <summary> 奖励内容的根对象，抽象出来是为了做箱子特效 </summary>
    private Transform _rewardRootTrans;
    /// <summary> 奖励内容的根对象，在奖品数量大于3时激活，用于存放第一行内容 </summary>
    private GameObject _rewardTopRootGO;
    /// <summary> 奖励物品的放置锚点列表 </summary>
    private List<Transform> _itemAnchorTransList;
    /// <summary> 顶部提示文字 </summary>
    private Text _topTipsText;
    /// <summary> 底部提示文字 </summary>
    private Text _bottomTipsText;
    /// <summary> 分享开关 </summary>
    private Toggle _shareToggle;
    /// <summary> 箱子特效Spine动画 </summary>
    [HideInInspector]
    public DynamicSpine boxSpine;
    #endregion

    /// <summary>
    /// Strategy of the stage now on screen; HideRewards uses it, so it must be the one that loaded
    /// the current items.
    /// </summary>
    private DisplayRewardStrategy _displayStrategy;
    private RewardDisplayInfo _displayParams;
    private DisplayStatus _currentDisplayStatus;
    private List<RewardItem> _rewardItemList;
    private HashSet<string> _selectRewardPropertyKeySet;
    private Coroutine _autoCloseCoroutine;

    /// <summary>
    /// Readonly values are set in the constructor; MaxRewardPerRow decides when the second (top)
    /// row is shown.
    /// </summary>
    private readonly int MaxRewardPerRow;
    private readonly Vector3 RewardRootPos_WithBox;
    private readonly Vector3 RewardRootPos_NoBox;

    /// <summary>
    /// Member order matters: ShowRewardsByStatus compares the integer values, so a stage is only
    /// entered while the current status is lower than it.
    /// </summary>
    enum DisplayStatus
    {
        None,
        Vip,                    // 特殊显示状态，领取VIP礼包
        CommonReward,           // 显示普通奖励
        OptionalReward,         // 可选奖励需要等待玩家点击选择才会进入到下一个显示状态
        Completed               // 奖品展示完
    }

    /// <summary> 构造函数 </summary>
    public UIDisplayReward()
    {
        _itemAnchorTransList = new List<Transform>();
        _rewardItemList = new List<RewardItem>();
        _selectRewardPropertyKeySet = new HashSet<string>();
        MaxRewardPerRow = 3;
        RewardRootPos_WithBox = new Vector3(0, 140.0f, 0);
        RewardRootPos_NoBox = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Looks up the child objects once, before any BeginDisplay call uses them.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    /// <summary> 初始化UI组件，主要是脚本绑定不方便的复杂UI根对象获取 </summary>
    private void InitUI()
    {
        // Children are matched by exact name; a child whose name is not listed is skipped and its
        // field stays unset.
        for (int i = 0; i < _transform.childCount; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Mask":
                    _fadeMask = child.GetComponent<FadeImage>();
                    break;
                case "VipTitle":
                    _vipTitleGO = child.gameObject;
                    break;
                case "ShadowTitle":
                    _shadowTitleBackText = child.Find("Background").GetComponent<Text>();
                    _shadowTitleForeText = child.Find("Foreground").GetComponent<Text>();
                    break;
                case "Buttons":
                    _buttonRootGO = child.gameObject;
                    _closeButton = child.Find("Close").GetComponent<Button>();
                    _closeButton.onClick.AddListener(OnClickClose);
                    _renewButtonGO = child.Find("Renew").gameObject;
                    _renewButtonGO.GetComponent<Button>().onClick.AddListener(OnClickRenew);
                    break;
                case "RewardRoot":
                    _rewardRootTrans = child;
                    _topTipsText = child.Find("TopTips").GetComponent<Text>();
                    // RewardBottom anchors are added first, so the lowest list indices fill the
                    // bottom row before any slot in RewardTop.
                    InitRewardRoot(child.Find("RewardBottom"));
                    _rewardTopRootGO = InitRewardRoot(child.Find("RewardTop"));
                    break;
                case "BottomTips":
                    _bottomTipsText = child.GetComponent<Text>();
                    break;
                case "ShareToggle":
                    _shareToggle = child.GetComponent<Toggle>();
                    break;
                case "BoxSpine":
                    boxSpine = child.GetComponent<DynamicSpine>();
                    break;
            }
        }
    }

    /// <summary>
    /// Appends each child's "Anchor" transform to _itemAnchorTransList and returns the root so the
    /// caller can toggle it.
    /// </summary>
    private GameObject InitRewardRoot(Transform rootTrans)
    {
        for (int i = 0; i < rootTrans.childCount; i++)
        {
            _itemAnchorTransList.Add(rootTrans.GetChild(i).Find("Anchor"));
        }
        return rootTrans.gameObject;
    }

    private void OnClickClose()
    {
        // Hiding the buttons first stops further clicks while the hide animation runs.
        _buttonRootGO.SetActive(false);
        StartCoroutine(HandleCloseClick());
    }

    /// <summary>
    /// Runs for close clicks, auto close and the optional-reward callback, which sets Completed
    /// first so this path ends the display.
    /// </summary>
    IEnumerator HandleCloseClick()
    {
        // 如果是可选奖励，需要向服务器请求奖励内容
        if (_currentDisplayStatus == DisplayStatus.OptionalReward)
        {
            // 如果选择完毕，要关闭界面
            if (_selectRewardPropertyKeySet.Count >= _displayParams.optionalRewardData.canSelectNum)
            {
                if (_displayParams.optionalRewardData.onRequestOptionalReward != null)
                {
                    _displayParams.optionalRewardData.onRequestOptionalReward(
                        _selectRewardPropertyKeySet,
                        _displayParams.optionalRewardData.specificParam,
                        OnRequestOptionalRewardCallback);
                }
                else
                {
                    Debug.LogError("No handler for optional reward !");
                    yield return HideRewards();
                    _fadeMask.FadeOut();
                    Close(null);
                }
            }
            yield break;
        }

        // After the hide finishes, ShowRewardsByStatus moves to the next stage; false means a
        // stage was found and the window stays open.
        yield return HideRewards();

        bool isNoneReward = ShowRewardsByStatus();
        if (isNoneReward == false) yield break;

        OnDisplayComplete();

        _fadeMask.FadeOut();
        // The window is reused for the next queued reward info; only when none is left is it
        // closed.
        RewardDisplayInfo nextDisplayInfo = MonoSingleton<RewardMgr>.Instance.GetNextRewardDisplayInfo();
        if (nextDisplayInfo != null)
        {
            BeginDisplay(nextDisplayInfo);
        }
        else
        {
            Close(null);
        }
    }

    /// <summary>
    /// Parses the "data" node of the server reply into a RewardDisplayInfo before marking the
    /// display Completed.
    /// </summary>
    private void OnRequestOptionalRewardCallback(LitJson.JsonData resultJson)
    {
        var data = JsonUtils.GetJson(resultJson, "data");
        RewardDisplayInfo info = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(data);
        info.ModifyProperty();

        // Completed is above every stage, so the rerun close path finds nothing more to show and
        // ends the display.
        _currentDisplayStatus = DisplayStatus.Completed;
        StartCoroutine(HandleCloseClick());
    }

    /// <summary>
    /// Finishes the current info: resumes its properties, reports the share toggle, flags it
    /// complete and stops the pending auto-close timer.
    /// </summary>
    private void OnDisplayComplete()
    {
        _displayParams.ResumeProperty();

        // The share state is reported only if the toggle would have been visible in the final
        // status.
        if (NeedShowShareToggle && _displayParams.onShare != null)
            _displayParams.onShare(_shareToggle.isOn);
        _displayParams.IsComplete = true;

        if (_autoCloseCoroutine != null)
        {
            // The timer runs on CoroutineProxy, so it is stopped there, not through this
            // component.
            CoroutineProxy.Stop(_autoCloseCoroutine);
            _autoCloseCoroutine = null;
        }
    }

    private void OnClickRenew()
    {
        CoroutineProxy.Start(HandleRenewClick());
    }

    /// <summary>
    /// Completes the display and closes the window before opening the VIP privilege view.
    /// </summary>
    IEnumerator HandleRenewClick()
    {
        OnDisplayComplete();
        yield return HideRewards();
        _fadeMask.FadeOut();
        Close(null);
        VIPMgr.ShowPrivilege();
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // openParams must be a RewardDisplayInfo; the cast throws otherwise.
        BeginDisplay((RewardDisplayInfo)openParams);
    }

    /// <summary>
    /// Started through CoroutineProxy, so the StopAllCoroutines call below halts this component's
    /// loading and hiding coroutines without ending this one.
    /// </summary>
    IEnumerator AutoCloseCoroutine()
    {
        // 如果有自动关闭时间（大于0），并且不是可选奖励界面，需要自动关闭
        if (_displayParams.autoCloseSecond > 0 && _displayParams.optionalRewardData == null)
        {
            yield return new WaitForSeconds(_displayParams.autoCloseSecond);
            StopAllCoroutines();
            // Setting Completed makes the following close path skip every remaining stage and
            // finish at once.
            _currentDisplayStatus = DisplayStatus.Completed;
            OnClickClose();
        }
    }

    /// <summary> 开始显示，注意正式显示之前有一个前奏性事件 </summary>
    private void BeginDisplay(RewardDisplayInfo displayParams)
    {
        _displayParams = displayParams;
        _currentDisplayStatus = DisplayStatus.None;
        _fadeMask.maxAlpha = _displayParams.maskAlpha;
        _rewardItemList.Clear();
        _selectRewardPropertyKeySet.Clear();

        // UI stays hidden until the strategy finishes loading and calls SetUIContent.
        ShowUIContent(false);
        ShowRewardsByStatus();

        if (_shareToggle != null)
        {
            _shareToggle.isOn = _displayParams.shareDefaultToggle;
        }

        _autoCloseCoroutine = CoroutineProxy.Start(AutoCloseCoroutine());
    }

    /// <summary> 展示或隐藏界面的所有UI组件 </summary>
    private void ShowUIContent(bool show)
    {
        // Each element is shown only when show is true and its own condition holds, so show=false
        // hides everything.
        _vipTitleGO.SetActive(show && _displayParams.isLoginVipReward);
        _shadowTitleBackText.enabled = _shadowTitleForeText.enabled = show;
        _buttonRootGO.SetActive(show);
        _renewButtonGO.SetActive(show && NeedShowRenewButton);
        _renewButtonGO.GetComponentInChildren<Text>().text = Language.GetText("UI.VIP.carryOn1");
        _topTipsText.enabled = show;
        _bottomTipsText.enabled = show;
        _shareToggle.gameObject.SetActive(show && NeedShowShareToggle);
        //play box anim
        boxSpine.gameObject.SetActive(show && _displayParams.showBox && _currentDisplayStatus == DisplayStatus.CommonReward);
    }

    bool NeedShowRenewButton
    {
        get
        {
            // True only for a login VIP reward once "official" payment data is back, on the day's
            // first entry, with fewer than 3 VIP days left.
            return _displayParams.isLoginVipReward &&
                PaymentData.IsDataBack("official") &&
                Global.userData.dailyFirstIn &&
                Global.userData.Vip.LeftDays < 3;
        }
    }

    bool NeedShowShareToggle
    {
        get
        {
            if (!_displayParams.canShare)
                return false;

            // && binds tighter than ||: common rewards allow sharing only when there is no
            // optional stage; the optional and completed states always allow it once canShare is
            // set.
            return _currentDisplayStatus == DisplayStatus.CommonReward && _displayParams.optionalRewardData == null ||
                _currentDisplayStatus == DisplayStatus.OptionalReward ||
                _currentDisplayStatus == DisplayStatus.Completed;
        }
    }

    /// <summary> 根据状态显示奖励内容 </summary>
    private bool ShowRewardsByStatus()
    {
        int stateLevel = (int)_currentDisplayStatus;

        // VIP礼包
        if (stateLevel < (int)DisplayStatus.Vip && _displayParams.commonRewardData.IsContainReward("vip"))
        {
            // VIP rewards are copied out and removed so the common-reward stage does not show them
            // a second time.
            var tempData = new RewardData(_displayParams.commonRewardData.GetRewardsByType("vip"));
            // 一定要同时将VIP奖励从数据中剔除
            _displayParams.commonRewardData.RemoveRewardByType("vip");
            ShowRewards(DisplayStatus.Vip, new DisplayRewardStrategy_PopIn(_itemPrefabList[0], this), tempData);
            return false;
        }
        // 普通奖励
        if (stateLevel < (int)DisplayStatus.CommonReward && _displayParams.commonRewardData.RewardCount > 0)
        {
            // The common stage is the only one that may open a box, using the box flag and name
            // from the display info.
            ShowRewards(DisplayStatus.CommonReward, _displayParams.GetDisplayCommonRewardStrategy(_itemPrefabList, this), _displayParams.commonRewardData, _displayParams.showBox, _displayParams.boxSpineName);
            return false;
        }
        // 可选奖励
        if (stateLevel < (int)DisplayStatus.OptionalReward && _displayParams.optionalRewardData != null)
        {
            ShowRewards(DisplayStatus.OptionalReward, new DisplayRewardStrategy_ScaleIn(_itemPrefabList[ItemPrefabIndex_Bubble], this), _displayParams.optionalRewardData.rewardData);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the box animation config: "show" first, then "open", then "loop" repeating; for a box
    /// named X the paths are Common_Reward/Spine_X/X_Material and X_SkeletonData.
    /// </summary>
    private DynamicSpineConfig GetBoxSpineConfig(string boxName, Action<string> eventHandler = null) {
        string materialPath = string.Format("Common_Reward/Spine_{0}/{1}_Material", boxName, boxName);
        string skeletonPath = string.Format("Common_Reward/Spine_{0}/{1}_SkeletonData", boxName, boxName);
        DynamicSpineConfig config = new DynamicSpineConfig(materialPath, skeletonPath, "show", false);
        config.AddFollowUpAnimation(new SpineAnimationNode("open", false));
        config.AddFollowUpAnimation("loop", true);
        config.SetEventHandler(eventHandler);
        return config;
    }

    /// <summary>
    /// Records the stage and strategy, places the reward root, fades the mask in and loads the
    /// items, after the box animation when showBox is set.
    /// </summary>
    private void ShowRewards(DisplayStatus status, DisplayRewardStrategy strategy, RewardData rewardData, bool showBox = false, string boxName = "")
    {
        this._currentDisplayStatus = status;
        this._displayStrategy = strategy;

        // With a box the reward root is raised 140 units; otherwise it sits at the origin.
        _rewardRootTrans.localPosition = showBox ? RewardRootPos_WithBox : RewardRootPos_NoBox;


        _fadeMask.FadeIn();
        SetupAnchor(rewardData);
        if (!showBox)
            StartCoroutine(_displayStrategy.LoadRewardItems(rewardData, _itemAnchorTransList, _rewardItemList, SetUIContent, OnClickRewardItem));
        else {
            AudioPlayer.Play("RewardsBox_OpenBox.mp3");
            boxSpine.transform.localScale = Vector3.one;
            // With a box, items load only when the animation fires the "show_reward" event; the
            // event name must match the Spine data.
            Action<string> eventHandler = (eventName) => {
                if (eventName == SpineEventName_ShowReward) {
                    StartCoroutine(_displayStrategy.LoadRewardItems(rewardData, _itemAnchorTransList, _rewardItemList, SetUIContent, OnClickRewardItem));
                }
            };
            StartCoroutine(boxSpine.Play(GetBoxSpineConfig(boxName, eventHandler), false));
        }
    }

    /// <summary> 隐藏显示锚点，并且在奖励内容只有1个或2个时，设置Top根物体的显示状态为隐藏 </summary>
    private void SetupAnchor(RewardData rewardData)
    {
        // Shows the first rewardCount anchor slots and hides the rest; with 2 rewards only indices
        // 0 and 1 are active.
        int rewardCount = rewardData.RewardCount;
        // 隐藏显示锚点
        for (int i = 0; i < _itemAnchorTransList.Count; i++)
        {
            _itemAnchorTransList[i].parent.gameObject.SetActive(i < rewardCount);
        }
        // 设置Top根物体的显示状态，根物体下的物品都隐藏即等于隐藏根物体，可以起到调整奖励内容垂直位置的作用
        _rewardTopRootGO.SetActive(rewardCount > MaxRewardPerRow);
    }

    /// <summary>
    /// Passed to the strategy as its callback once items are loaded; shows the UI and fills the
    /// texts for the current stage.
    /// </summary>
    private void SetUIContent()
    {
        ShowUIContent(true);

        if (_vipTitleGO.activeSelf)
        {
            var titleTrans = _vipTitleGO.transform;
            titleTrans.localScale = Vector3.zero;
            // The VIP title pops in from scale zero over 0.3 seconds with an overshoot ease.
            titleTrans.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }
        bool isCommonState = _currentDisplayStatus == DisplayStatus.CommonReward;
        _shadowTitleBackText.text = _shadowTitleForeText.text = isCommonState ? _displayParams.shadowTitle : string.Empty;

        // The bottom tip priority is VIP days left, then the overflow tip, then a custom tip, else
        // empty.
        if (_displayParams.isLoginVipReward)
        {
            _bottomTipsText.text = string.Format(Language.GetText("UI.MultipleRewards.vip"), Global.userData.Vip.LeftDays);
        }
        else if (_displayParams.IsPropertyOverflow())
        {
            _bottomTipsText.text = _displayParams.GetOverflowTips();
        }
        else if (!string.IsNullOrEmpty(_displayParams.customBottomTip))
        {
            _bottomTipsText.text = _displayParams.customBottomTip;
        }
        else
        {
            _bottomTipsText.text = string.Empty;
        }

        bool isOptionalState = _currentDisplayStatus == DisplayStatus.OptionalReward;
        _topTipsText.text = isOptionalState ? string.Format(Language.GetText("RewardsBox.SelectOptionalRewardTips"), _displayParams.optionalRewardData.canSelectNum) : string.Empty;
        // In the optional stage Close stays locked until enough rewards are selected.
        Utils.SetButtonLocked(_closeButton, isOptionalState && _selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum, true);

        _displayParams.ShowOverflowTips();
    }

    /// <summary>
    /// 展示隐藏时的策略可能不止一个，因此再共同处理完之后回调.
    /// 该方法主要用于面板关闭之前的过场动画.
    /// </summary>
    IEnumerator HideRewards()
    {
        // The strategy hides the items and calls back to hide the rest of the UI.
        yield return _displayStrategy.HideRewards(_rewardItemList, () => ShowUIContent(false));
    }

    /// <summary>
    /// Clicks are ignored outside the optional stage; the selection set holds PropertyKey values.
    /// </summary>
    private void OnClickRewardItem(RewardItem clickedItem)
    {
        if (_currentDisplayStatus != DisplayStatus.OptionalReward) return;

        if (clickedItem.IsSelected)
        {
            clickedItem.SetUnSelected();
            _selectRewardPropertyKeySet.Remove(clickedItem.PropertyKey);
        }
        else
        {
            // Adds while below canSelectNum; once full, a click on another item is ignored unless
            // canSelectNum is 1.
            if (_selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum)
            {
                clickedItem.SetOnSelected();
                _selectRewardPropertyKeySet.Add(clickedItem.PropertyKey);
            }
            else if (_displayParams.optionalRewardData.canSelectNum == 1)
            {
                // With a single pick, clicking another item clears every selection and selects it,
                // so the choice switches in one click.
                for (int i = 0; i < _rewardItemList.Count; i++)
                {
                    _rewardItemList[i].SetUnSelected();
                }
                _selectRewardPropertyKeySet.Clear();
                clickedItem.SetOnSelected();
                _selectRewardPropertyKeySet.Add(clickedItem.PropertyKey);
            }
        }

        // Rechecks the lock after each change: with canSelectNum 2 and one pick, Close stays
        // locked.
        Utils.SetButtonLocked(_closeButton, _currentDisplayStatus == DisplayStatus.OptionalReward && _selectRewardPropertyKeySet.Count < _displayParams.optionalRewardData.canSelectNum, true);
    }
}
