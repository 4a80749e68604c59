/*
 * Shows the settlement screen after a union competition round: the teams sorted by room rank, the
 * contribution gained, the other rewards, a countdown to the next round and a claim button for the
 * reward. OnOpen takes the model, the settlement notification and an auto-open flag. When
 * auto-opened, it plays an end effect for four seconds before fading the panel in, and after two
 * seconds it pops up the reward display if the reward is still unclaimed. A one-second repeating
 * invoke refreshes the countdown until the next state is reached or the panel closes. Closing
 * through OnClickCloseBtn first waits for any pending auto-open reward display.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using pb;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionSettlement : UIWin
{
    #region UI控件

    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    private Button _rewardBtn;

    [SerializeField]
    private Button _rankBtn;

    [SerializeField]
    private VirtualList _rankVirtuallist;

    [SerializeField]
    private Text _rewardLabel;

    [SerializeField]
    private Text _promoteTipsLabel;

    [SerializeField]
    private Text _contribetionLabel;

    [SerializeField]
    private Text _rewardBtnText;

    [SerializeField]
    private Image _rewardBtnImage;

    [SerializeField]
    private CanvasGroup _container;

    [SerializeField]
    private Text _nextCompetitionInfoText;

    [SerializeField]
    private UnionCompetitionPromotedEffect _PromotedEffect;

    private GameAssetRequest _effectRequest;

    private GameObject _endEffect;

    private bool _isRewarded;

    /// <summary>
    /// Set from the third open argument; when true, the reward display is pushed to the player
    /// after a delay or on close instead of waiting for a click.
    /// </summary>
    private bool _autoOpen;

    /// <summary>
    /// True only while ShowEndEffect runs; OnOpen checks it so a reopen during playback does not
    /// start a second effect.
    /// </summary>
    private bool _showEffecting;

    #endregion UI控件

    #region Private Fields

    private List<UnionCompetitionSettlementTeam> _rankList = new List<UnionCompetitionSettlementTeam>();

    private UnionCompetitionSettlementNotify _settlement;

    private UnionCompetitionModel _competitionModel;

    /// <summary>
    /// Reset on every open; GetReward sets it so the click, the delayed display and the close path
    /// show the reward at most once.
    /// </summary>
    private bool _rewardDisplaying;

    #endregion Private Fields

    #region override function

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnClickCloseBtn);
        _rewardBtn.onClick.AddListener(OnClickRewardBtn);
        _rankBtn.onClick.AddListener(OnClickRankBtn);
        _rankVirtuallist.OnRequestItem = OnRankRequestItem;
        // The panel starts invisible and becomes visible through ShowContainer's fade or InitInfo.
        _container.alpha = 0.0f;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _rewardDisplaying = false;
        // A null parameter still opens the panel with empty rewards and a disabled button, rather
        // than leaving it invisible.
        if (openParams == null)
        {
            InitInfo();
            Debug.LogError("[UIUnionCompetitionSettlement] openParams is Null");
            return;
        }
        _autoOpen = false;
        // Expected order is model, notification, auto-open flag; any other non-null type keeps the
        // model and notification from the previous open.
        if (openParams is object[])
        {
            var argument = (object[]) openParams;
            _competitionModel = (UnionCompetitionModel) argument[0];
            _settlement = (UnionCompetitionSettlementNotify) argument[1];
            _autoOpen = (bool) argument[2];
        }

        if (_settlement == null)
        {
            Debug.LogError("[UIUnionCompetitionSettlement] UnionCompetitionSettlementNotify is Null");
            InitInfo();
            return;
        }

        ShowTeamList();
        ShowRewardInfo(_settlement.rewardData != null ? _settlement.rewardData.reward : new List<CommonRewardItem>());
        _competitionModel.OnCompetitionResetEvent += OnCompetitionResetEvent;
        EventCenter.AddListener("UnionCompetitionSettlementTeamAdd",
            OnSettlementTeamAdd);
        SetRewardBtn(_autoOpen);

        // When auto-opened, the reward starts out claimable and the effect delays the fade-in.
        // Otherwise the button shows the claimed state and the panel fades in at once.
        if (_autoOpen && !_showEffecting)
        {
            SetRewardBtn(true);
            ShowEffect();
        }
        else
        {
            SetRewardBtn(false);
            ShowContainer();
        }
        // Runs the countdown immediately and then every second; SetNextCompeitionInfo cancels it
        // when the time left reaches zero.
        InvokeRepeating("ShowNextCompeitionInfo", 0, 1.0f);
        EventCenter.AddListener(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
        // The claim button is hidden when the notification carries no reward items.
        _rewardBtn.gameObject.SetActive(_settlement.rewardData != null && _settlement.rewardData.reward.Count != 0);
        // After two seconds, DelayShowReward shows the reward only if this was an auto-open and it
        // is still unclaimed.
        StartCoroutine(DelayShowReward(2));
    }

    /// <summary>
    /// Only the PrepareToExit and reset subscriptions are removed here; the team-add listener is
    /// removed in OnClickCloseBtn.
    /// </summary>
    protected override void OnClose()
    {
        EventCenter.RemoveListener(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
        if (_competitionModel != null)
            _competitionModel.OnCompetitionResetEvent -= OnCompetitionResetEvent;
    }

    #endregion override function

    #region 运营活动预领取奖励相关

    private void OnPrepareToExit(object arg0)
    {
        OnClickCloseBtn();
    }

    #endregion 运营活动预领取奖励相关

    #region 倒计时逻辑

    /// <summary>
    ///     如果本轮比赛结束, 需显示下一轮比赛的开始时间
    /// </summary>
    private void ShowNextCompeitionInfo()
    {
        // Passes the current round type so the countdown text key matches the round.
        SetNextCompeitionInfo(_competitionModel.ProcessInfo.GetCompetitionRoundType());
    }

    #endregion 倒计时逻辑

    private void OnCompetitionResetEvent()
    {
        OnClickCloseBtn();
    }

    #region RankList

    private void ShowTeamList()
    {
        // Copies the model's last settlement teams into a new list, so later sorting does not
        // reorder the model's dictionary.
        _rankList = new List<UnionCompetitionSettlementTeam>(_competitionModel.GetLastSettlementDic().Values);
        _rankList.Sort(SortRank);
        _rankVirtuallist.ClearList();
        _rankVirtuallist.Rebuild(_rankList.Count);
    }

    /// <summary>
    /// Orders teams by ascending room rank, so rank 1 is first, then rank 2.
    /// </summary>
    private int SortRank(UnionCompetitionSettlementTeam team1, UnionCompetitionSettlementTeam team2)
    {
        return (int) (team1.roomRank - team2.roomRank);
    }

    #endregion RankList

    #region 奖励结算相关

    /// <summary>
    ///     打开面板时, 参数有问题时显示的析构参数
    /// </summary>
    private void InitInfo()
    {
        _container.alpha = 1f;
        ShowRewardInfo(new List<CommonRewardItem>());
        SetRewardBtn(false);
        SetNextCompeitionInfo();
    }

    /// <summary>
    ///     显示下一轮比赛开始时间
    /// </summary>
    private void SetNextCompeitionInfo(EnumUnionCompetitionRoundType roundType = EnumUnionCompetitionRoundType.CompetitionRoundTypeNone)
    {
        // Without a model there is no process info to read, as happens when InitInfo runs before
        // any valid open.
        if (_competitionModel == null) return;
        var timeLeft = _competitionModel.ProcessInfo.GetTimeRemainsBeforeNextState();
        if (timeLeft <= 0)
        {
            _nextCompetitionInfoText.text =
                Language.GetText("UnionCompetition.settlement.start.tips" + (int) roundType);
            CancelInvoke("ShowNextCompeitionInfo");
        }
        else
        {
            if (_settlement == null) return;
            // Seconds left come from the notification's next-round time minus whole seconds
            // elapsed since it arrived. For example, 300 minus 45,500 ms / 1000 = 45 gives 255.
            var timeLeft2 = _settlement.nextCompTime - (long)(_competitionModel.GetLastSettlementNotifyElapsedTime() / 1000UL);
            _nextCompetitionInfoText.text = string.Format(
                Language.GetText("UnionCompetition.settlement.tips" + (int) roundType),
                Utils.GetCountdownString((int)timeLeft2));
        }
    }


    private void ShowContainer()
    {
        _container.DOFade(1, 0.3f);
    }

    private void ShowEffect()
    {
        StartCoroutine(ShowEndEffect());
        ShowPromotedEffect();
    }

    private IEnumerator ShowEndEffect()
    {
        _showEffecting = true;
        // The request is kept in a field so OnWinDestroy can unload the asset.
        _effectRequest = GameAssets.LoadAsync<GameObject>("UnionCompetition/UnionCompetitionEndEffect");
        yield return _effectRequest;
        _endEffect = Instantiate(_effectRequest.asset as GameObject);
        _endEffect.SetActive(true);
        AudioPlayer.Play("UnionCompetitionEndEffect.mp3");
        yield return new WaitForSeconds(4.0f);
        _endEffect.SetActive(false);
        // The effect is destroyed after its four seconds. OnWinDisable destroys it instead if the
        // window is disabled mid-playback.
        DestroyImmediate(_endEffect);
        ShowContainer();
        _showEffecting = false;
    }

    private void ShowPromotedEffect()
    {
        _PromotedEffect.gameObject.SetActive(true);
        _PromotedEffect.Init(_competitionModel, _settlement);
    }

    #endregion 奖励结算相关

    #region 奖励相关

    /// <summary>
    ///     领取按钮的状态
    ///     已领取
    ///     可领取
    /// </summary>
    private void SetRewardBtn(bool isRewarded)
    {
        // True means the reward can still be claimed. OnClickRewardBtn ignores clicks when it is
        // false, and GetReward sets it to false.
        _isRewarded = isRewarded;
        Utils.SetImageGreyStatus(_rewardBtnImage, _isRewarded);
        _rewardBtnText.text = !_isRewarded
            ? Language.GetText("UnionCompetition.btn.rewarded")
            : Language.GetText("UnionCompetition.btn.reward");
    }

    private void ShowRewardInfo(List<CommonRewardItem> rewardItem)
    {
        var rewardData = new RewardData(rewardItem);
        // Sums every contribution entry into one "+N" line; for entries of 30 and 20 it shows
        // "+50", and it shows "+0" for an empty list.
        var contributionList = rewardData.GetRewardsByType("contribution");
        long contributionNum = 0;
        for (int i = 0, length = contributionList.Count; i < length; i++)
        {
            contributionNum = contributionNum + contributionList[i].Num;
        }
        var contributionStr = string.Format("+{0}", contributionNum);
        _contribetionLabel.text = string.Format(Language.GetText("UnionCompetition.settlement.contribetion"), contributionStr);
        // Contribution is removed so the reward line describes only the remaining items.
        rewardData.RemoveRewardByType("contribution");
        _rewardLabel.text = string.Format(Language.GetText("UnionCompetition.settlement.reward"), PropertyUtils.GetRewardDescription(rewardData));
    }

    #endregion 奖励相关

    #region 更新联盟榜

    private void OnSettlementTeamAdd(object obj)
    {
        // Only an object array payload triggers a refresh. The notification is replaced with the
        // model's latest so rewards and the countdown use current data.
        if (obj is object[])
        {
            var lastSettlement = _competitionModel.GetLastSettlementData();
            _settlement = lastSettlement;
            ShowTeamList();
        }
    }

    #endregion 更新联盟榜

    #region Callback )

    /// <summary>
    /// Indexes into the sorted _rankList, so the count passed to Rebuild must match that list.
    /// </summary>
    private void OnRankRequestItem(VirtualListItem vItem)
    {
        var item = vItem.gameObject.GetComponent<UIUnionCompetitionSettlementItem>();
        item.SetData(_rankList[vItem.Index]);
    }

    private void OnClickCloseBtn()
    {
        // Removed before the close coroutine runs, so team additions arriving while the reward
        // display waits no longer rebuild the list.
        EventCenter.RemoveListener("UnionCompetitionSettlementTeamAdd", OnSettlementTeamAdd);
        StartCoroutine(ClosePanelIEnumeroator());
    }

    private IEnumerator ClosePanelIEnumeroator()
    {
        // An auto-open close with an unclaimed reward shows the reward display and waits for it
        // before closing.
        if (_autoOpen && _isRewarded)
        {
            yield return GetReward(); // 因为反正要伴随关闭, 无所谓这里显示了一下打开面板的时间
        }
        CancelInvoke("ShowNextCompeitionInfo");
        if (_rankVirtuallist != null)
        {
            _rankVirtuallist.ClearList();
        }
        Close(null);
        yield return new WaitForEndOfFrame();
        // Runs one frame after Close and stops any remaining coroutines on this window, including
        // the delayed reward.
        StopAllCoroutines();
    }
    
    /// <summary>
    ///     延迟显示奖励
    /// </summary>
    /// <param name="delayTime"></param>
    /// <returns></returns>
    private IEnumerator DelayShowReward(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (_autoOpen && _isRewarded)
        {
            yield return GetReward();
        }
    }

    private IEnumerator GetReward()
    {
        // The guard flag is set before the display starts, so a second call made while it runs
        // returns at once.
        if (_rewardDisplaying) yield break;
        _rewardDisplaying = true;
        var rewardDisplay = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(_settlement.rewardData);
        rewardDisplay.SetAutoCloseTime(30f);
        // The button switches to claimed before the display finishes; the display closes by itself
        // after 30 seconds.
        SetRewardBtn(false);
        yield return rewardDisplay.Display().WaitForComplete();
    }

    private void OnClickRewardBtn()
    {
        if (!_isRewarded) return;
        StartCoroutine(GetReward());
    }

    private void OnClickRankBtn()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionRanking));
    }

    #endregion Callback

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        //显示结算结果动效销毁
        if (_effectRequest != null) _effectRequest.Unload();
        StopAllCoroutines();
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        StopAllCoroutines();
        // Hidden again so the next open fades in or plays the effect from the start.
        _container.alpha = 0;
        _showEffecting = false;
        if (_endEffect != null) Destroy(_endEffect);
    }
}
