/*
 * Drives the friend-help card flow on the wheel, from fetching gift status through card pick, the
 * trip to a friend's island, the swipe that uses the card, and the return to the wheel.
 * ReadyForHelp stores the server data and loads assets, and StartHelp shows the cards and runs a
 * countdown. Picking a card, by hand or on timeout, leads to ToSpin when the data is limited and
 * to ToIsland otherwise. On the island an upward swipe posts the help request, and the result
 * panel's confirm calls Back, which undoes the listeners and panels added along the way.
 * FriendHelpAction does the visual work, and this class sequences it.
 */
using Facebook.Unity;
using Lean;
using LitJson;
using pb;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class FriendHelpMgr : MonoSingleton<FriendHelpMgr>
{
    /// <summary>
    /// Four card types, the same 1 to 4 range that RandomSort walks.
    /// </summary>
    private const int CountOfCards = 4;

    /// <summary>
    /// Same value as the literal checked in OnChangeItem.
    /// </summary>
    private const int UnlockHandbookLighthenNum = 2;

    private GameObject _emojiItemGO;

    private FriendHelpResultData _resultData;

    private FriendHelpInfoData _data;

    private FriendHelpGiftData _helpGiftData;

    private Coroutine _countDownCoroutine;

    /// <summary>
    /// Order of card types as shown after a pick; empty until RandomSort runs.
    /// </summary>
    private List<FriendHelpType> _cardList = new List<FriendHelpType>();

    private Coroutine _useGuideCoroutine;

    public int SelectBuildingIndex { get; private set; }

    public int SelectIndex { get; private set; }

    /// <summary>
    /// Stays None until ReadyForHelp has stored data.
    /// </summary>
    public FriendHelpType SelectType
    {
        get
        {
            if (this._data == null)
            {
                return FriendHelpType.None;
            }
            return this._data.Type;
        }
    }

    public IslandData CurrentIslandData
    {
        get
        {
            return MonoSingleton<AttackIslandMgr>.Instance.currentIslandData;
        }
    }

    public bool HasGift
    {
        get
        {
            return this._helpGiftData != null && this._helpGiftData.HasNext;
        }
    }

    /// <summary>
    /// Does nothing while a gift is still pending, so an unclaimed gift is never overwritten by
    /// newer data.
    /// </summary>
    public void RefreshGift(JsonData json)
    {
        if (this.HasGift)
        {
            return;
        }
        if (this._helpGiftData == null)
        {
            this._helpGiftData = new FriendHelpGiftData(json);
        }
        else
        {
            this._helpGiftData.ParseJson(json);
        }
    }

    public string GetGiftHeadUrl()
    {
        if (this._helpGiftData == null)
        {
            return string.Empty;
        }
        return this._helpGiftData.PicUrl;
    }

    public void Preprocess()
    {
        base.StartCoroutine(this.RequestGiftData());
    }

    /// <summary>
    /// Removes itself first, so a failed request followed by several RequestSuccess events starts
    /// only one retry each time.
    /// </summary>
    private void RequestGiftDataDelegate(object args = null)
    {
        EventCenter.RemoveListener("RequestSuccess", new UnityAction<object>(this.RequestGiftDataDelegate));
        base.StartCoroutine(this.RequestGiftData());
    }

    private IEnumerator RequestGiftData()
    {
        HTTPOperation operation = HTTP.Submit("friendHelp/helpInfo", false);
        yield return operation;
        FriendHelpInfoRsp rsp = operation.GetProtoData() as FriendHelpInfoRsp;
        // A missing or failed reply waits for the next RequestSuccess event and then asks again.
        if (rsp == null || rsp.ret != 0)
        {
            EventCenter.AddListener("RequestSuccess", new UnityAction<object>(this.RequestGiftDataDelegate));
        }
        else if (this._helpGiftData == null)
        {
            this._helpGiftData = new FriendHelpGiftData(rsp);
        }
        else
        {
            this._helpGiftData.ParseProto(rsp);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        EventCenter.AddListener("WheelChangeItem", new UnityAction<object>(this.OnChangeItem));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("WheelChangeItem", new UnityAction<object>(this.OnChangeItem));
    }

    private void OnChangeItem(object args)
    {
        // Fires only while exactly two handbook entries are lit.
        if (HandbookMgr.Instance.LightenNum == 2)
        {
            // Declared before assignment so the closure can call Complete on the task it belongs
            // to.
            GameTask task = null;
            task = new GameTask(new UnityAction(delegate
            {
                GameStateUtils.ActiveLoadingUntil(this.RequestGuide());
                task.Complete();
            }), -10, () => Global.Camera.Status == CameraStatus.Play && !Wheel.OnSuperWheel);
            task.Invoke();
        }
    }

    private IEnumerator RequestGuide()
    {
        HTTPOperation operation = HTTP.Submit("friendHelp/guide/", false);
        yield return operation;
        JsonData json = operation.GetJsonData();
        // On success the unlock guide starts and energy values are taken from the same reply.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.HelpUnlock, new object[0]);
            Global.wheelData.ParseEnergyData(json);
        }
    }

    public void Reward()
    {
        GameStateUtils.ActiveLoadingUntil(this.RequestReward());
    }

    private IEnumerator RequestReward()
    {
        HTTPOperation operation = HTTP.Submit("friendHelp/reward/", false);
        yield return operation;
        FriendHelpRewardRsp rsp = operation.GetProtoData() as FriendHelpRewardRsp;
        // A null reply means no parsable reply and shows the bad-network notice; a nonzero code
        // clears the gift, and one specific code also shows a no-reward tip.
        if (rsp == null)
        {
            NetUtils.BadNetwork();
        }
        else if (rsp.ret == 0)
        {
            MonoSingleton<RewardMgr>.Instance.DisplayReward(new RewardDisplayInfo(rsp.data).SetBottomText(this.FormatRewardTip(rsp.name, rsp.type)));
            this._helpGiftData.ParseProto(rsp);
        }
        else
        {
            this._helpGiftData.SetEmpty();
            if (rsp.ret == 144908)
            {
                TopTip.Show(Language.GetText("WheelHelp.NoReward", true), 2f, null);
            }
        }
    }

    private string FormatRewardTip(string name, int type)
    {
        // The type picks the text key, e.g. type 3 reads "WheelHelp.Reward.tips.3", and the name
        // then fills its {0} slot.
        return string.Format(Language.GetText(string.Format("WheelHelp.Reward.tips.{0}", type), true), name);
    }

    public IEnumerator TryRequestUnfinishOnLogin(Action<JsonData> callback)
    {
        HTTPOperation operation = HTTP.Submit("friendHelp/getTarget", false);
        yield return operation;
        // The callback gets the reply's JSON whether or not the request succeeded, so it must
        // check the result itself.
        callback(operation.GetJsonData());
    }

    /// <summary>
    /// Entry point of a help round and must come before StartHelp; input stays disabled until the
    /// card assets finish loading.
    /// </summary>
    public void ReadyForHelp(JsonData json, int multiple)
    {
        WheelButton.Instance.KeepAutoPlay(true);
        this._data = new FriendHelpInfoData(json);
        this._data.SortFriendList();
        GameStateUtils.DisableInputUntil(MonoSingleton<FriendHelpAction>.Instance.LoadAsset());
    }

    public void StartHelp()
    {
        this.AddListener();
        base.StartCoroutine(this.ShowCard());
    }

    private void AddEvent()
    {
        LeanTouch.OnFingerSwipe += new Action<LeanFinger>(this.OnFingerSwipe);
    }

    private void RemoveEvent()
    {
        LeanTouch.OnFingerSwipe -= new Action<LeanFinger>(this.OnFingerSwipe);
    }

    /// <summary>
    /// A selected tab (index 0 or above) means the slider panel is open, so the above-UI camera
    /// drops to depth 0 and any pending use guide is cancelled; closing it restarts the guide timer
    /// and raises the depth to 3.
    /// </summary>
    private void OnSliderPanelTabChange(int index)
    {
        TabGroup tabGroup = AttackTargetPanel.Instance.GetTabGroup();
        if (tabGroup.SelectedIndex >= 0)
        {
            Global.aboveUICamera.depth = 0f;
            this.StopGuideUse();
        }
        else
        {
            this.GuideUse();
            Global.aboveUICamera.depth = 3f;
        }
    }

    private void StopGuideUse()
    {
        if (this._useGuideCoroutine != null)
        {
            base.StopCoroutine(this._useGuideCoroutine);
            this._useGuideCoroutine = null;
        }
    }

    private void GuideUse()
    {
        // Starts the timer only when no guide is running and none is already pending.
        if (!GuideMgr.Instance.IsGuideing && this._useGuideCoroutine == null)
        {
            this._useGuideCoroutine = base.StartCoroutine(this.GuideUseInternal());
        }
    }

    private IEnumerator GuideUseInternal()
    {
        yield return Yielders.GetWaitForSeconds(3f);
        GuideMgr.Instance.ActiveGuide(GuideID.FriendHelpUseGuide, new object[0]);
    }

    private IEnumerator ShowCard()
    {
        // Cards cannot be shown until FriendHelpAction reports it has finished initialising.
        yield return new WaitUntil(() => MonoSingleton<FriendHelpAction>.Instance.IsInitial);
        MonoSingleton<FriendHelpAction>.Instance.ShowCard();
        // No countdown runs during the unlock guide, so the guide controls when a card is picked.
        if (!GuideMgr.Instance.IsGuideingById(GuideID.HelpUnlock))
        {
            this._countDownCoroutine = base.StartCoroutine(this.CountDown());
        }
    }

    private IEnumerator CountDown()
    {
        int seconds = 10;
        MonoSingleton<FriendHelpAction>.Instance.SetCountDown(seconds);
        // Shows 10 first, then counts down once a second; when it reads 0, ten seconds in, card
        // index 0 is picked automatically through the same event a manual pick uses.
        while (seconds-- >= 0)
        {
            yield return Yielders.GetWaitForSeconds(1f);
            MonoSingleton<FriendHelpAction>.Instance.SetCountDown(seconds);
            if (seconds == 0)
            {
                EventCenter.Invoke("SelectWheelHelpCard", 0);
            }
        }
    }

    /// <summary>
    /// Tears down in order: auto play off, card listener off, panels hidden, emoji destroyed,
    /// FriendHelpAction's return awaited, tab listener removed, then the island manager reset.
    /// </summary>
    public IEnumerator Back()
    {
        WheelButton.Instance.KeepAutoPlay(false);
        this.RemoveListener();
        AttackTargetPanel.Hide();
        AttackTargetUser.Hide();
        CoroutineProxy.Start(EmojiHelper.DestroyItem(this._emojiItemGO));
        yield return MonoSingleton<FriendHelpAction>.Instance.Back();
        TabGroup tabGroup = AttackTargetPanel.Instance.GetTabGroup();
        tabGroup.onChanged -= new UnityAction<int>(this.OnSliderPanelTabChange);
        MonoSingleton<AttackIslandMgr>.Instance.Reset();
    }

    private void AddListener()
    {
        EventCenter.AddListener("SelectWheelHelpCard", new UnityAction<object>(this.OnSelectCard));
    }

    private void RemoveListener()
    {
        EventCenter.RemoveListener("SelectWheelHelpCard", new UnityAction<object>(this.OnSelectCard));
    }

    private void OnSelectCard(object args)
    {
        // The event argument must be a boxed int card index.
        this.SelectIndex = (int)args;
        this.RandomSort();
        base.StartCoroutine(this.SelectCard());
        // A manual pick stops the countdown so it cannot fire a second selection.
        if (this._countDownCoroutine != null)
        {
            base.StopCoroutine(this._countDownCoroutine);
        }
        MonoSingleton<FriendHelpAction>.Instance.SetCountDown(0);
    }

    private void RandomSort()
    {
        this._cardList.Clear();
        // Collects every type from 1 to 4 except the server-chosen one, which gives three when
        // SelectType is in that range.
        for (int i = 1; i < 5; i++)
        {
            FriendHelpType friendHelpType = (FriendHelpType)i;
            if (friendHelpType != this.SelectType)
            {
                this._cardList.Add(friendHelpType);
            }
        }
        // A comparer that returns a random -1, 0 or 1 scrambles the other three types.
        this._cardList.Sort((FriendHelpType a, FriendHelpType b) => UnityEngine.Random.Range(-1, 2));
        // The chosen type always lands where the player tapped, e.g. SelectType 2 at index 1 with
        // shuffled {4,1,3} gives {4,2,1,3}.
        this._cardList.Insert(this.SelectIndex, this.SelectType);
    }

    public IEnumerator SelectCard()
    {
        yield return MonoSingleton<FriendHelpAction>.Instance.SelectCard();
        yield return MonoSingleton<FriendHelpAction>.Instance.PrepareToIsland();
        // During the unlock guide the flow stops after the island transition, leaving the next
        // step to the guide.
        if (GuideMgr.Instance.IsGuideingById(GuideID.HelpUnlock))
        {
            yield break;
        }
        // Reads _data directly, so ReadyForHelp must have run first.
        if (this._data.IsLimit)
        {
            yield return this.ToSpin();
        }
        else
        {
            yield return this.ToIsland();
        }
    }

    public bool IsLimit()
    {
        return this._data != null && this._data.IsLimit;
    }

    public IEnumerator ToIsland()
    {
        // The panel starts showing while the camera moves to the island, and both are awaited
        // before the tab listener is attached.
        Coroutine showPanel = base.StartCoroutine(AttackTargetPanel.Show(3f, this._data, this._data.randomTargetData));
        // The swipe listener exists only while the island is shown, added when it appears and
        // removed before it hides.
        MonoSingleton<AttackIslandMgr>.Instance.OnShowIslandComplete = new Action(this.AddEvent);
        MonoSingleton<AttackIslandMgr>.Instance.BeforeHideIsland = new Action(this.RemoveEvent);
        yield return MonoSingleton<FriendHelpAction>.Instance.MoveToIsland(this._data.randomIslandData);
        yield return showPanel;
        TabGroup tabGroup = AttackTargetPanel.Instance.GetTabGroup();
        tabGroup.onChanged += new UnityAction<int>(this.OnSliderPanelTabChange);
        this.GuideUse();
    }

    public IEnumerator ToSpin()
    {
        MonoSingleton<FriendHelpAction>.Instance.UnloadAsset();
        MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(this._data.rewardJson).SetBottomText(this._data.GetFailMsg()).Display();
        // Waits until RewardMgr reports a reward display before auto play is switched off.
        yield return new WaitUntil(() => MonoSingleton<RewardMgr>.Instance.IsDisplayingReward());
        WheelButton.Instance.KeepAutoPlay(false);
    }

    public FriendHelpFailType GetFailType()
    {
        return this._data.GetLimitType();
    }

    public void OnFingerSwipe(LeanFinger finger)
    {
        Vector2 swipeDelta = finger.SwipeDelta;
        Vector2 startScreenPosition = finger.StartScreenPosition;
        // Accepts only swipes more upward than sideways, starting in the lower 40% of the screen,
        // e.g. at 1920 height a start at 700 (0.36) passes and one at 800 (0.42) does not.
        if (swipeDelta.y > Mathf.Abs(swipeDelta.x))
        {
            if (startScreenPosition.y / Utils.GetResolution().y < 0.4f)
            {
                if (!this.AttackTargetPanelSliderPanelVisible())
                {
                    if (Global.Camera.Status == CameraStatus.Help)
                    {
                        // Unsubscribes before the request so further swipes cannot send it twice.
                        LeanTouch.OnFingerSwipe -= new Action<LeanFinger>(this.OnFingerSwipe);
                        this.TryUseCard();
                    }
                }
            }
        }
    }

    private bool AttackTargetPanelSliderPanelVisible()
    {
        // False when the panel does not exist, so a swipe can still go through.
        return !(AttackTargetPanel.Instance == null) && AttackTargetPanel.Instance.GetTabGroup().SelectedIndex >= 0;
    }

    private void TryUseCard()
    {
        base.StartCoroutine(this.RequestUsage());
        MonoSingleton<FriendHelpAction>.Instance.PlayPrepareToUseCard();
    }

    private void OnRequestUsageCallback(FriendHelpRsp data)
    {
        // A null reply re-subscribes the swipe so the player can try again, while a server error
        // ends the round through DisposeFailMsg.
        if (data == null)
        {
            NetUtils.BadNetwork();
            this.ResetUsageStatus();
        }
        else if (data.ret != 0)
        {
            MonoSingleton<FriendHelpAction>.Instance.ResetUse();
            this.DisposeFailMsg(data);
        }
        else
        {
            this._resultData = new FriendHelpResultData(data, InteractType.help, this.CurrentIslandData);
            // The result is shown only after the success effect calls back.
            base.StartCoroutine(MonoSingleton<FriendHelpAction>.Instance.PlayUseSuccEff(delegate
            {
                base.StartCoroutine(this.ShowResult());
            }));
            AttackTargetPanel.Hide();
        }
    }

    private void ResetUsageStatus()
    {
        LeanTouch.OnFingerSwipe += new Action<LeanFinger>(this.OnFingerSwipe);
        MonoSingleton<FriendHelpAction>.Instance.ResetUse();
    }

    private IEnumerator RequestUsage()
    {
        HTTPOperation operation = HTTP.Submit("friendHelp/help", this.FormatWWWForm(), false);
        yield return operation;
        this.OnRequestUsageCallback(operation.GetProtoData() as FriendHelpRsp);
    }

    private WWWForm FormatWWWForm()
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("type", (int)this._data.Type);
        wwwForm.AddField("fUid", this.CurrentIslandData.uid);
        // Repair also sends the most damaged building, stored in SelectBuildingIndex and sent
        // one-based, e.g. index 0 goes out as 1.
        if (this._data.Type == FriendHelpType.Repair)
        {
            this.SelectBuildingIndex = this.CurrentIslandData.GetMaxValueDamageBuildingIndex();
            wwwForm.AddField("index", this.SelectBuildingIndex + 1);
        }
        return wwwForm;
    }

    private void DisposeFailMsg(FriendHelpRsp data)
    {
        Debug.LogError("FailToUseCard :" + data.ret);
        TopTip.Show(Language.GetText("WheelHelp.FailToUseCommonTip", true), 2f, null);
        MonoSingleton<RewardMgr>.Instance.DisplayReward(new RewardDisplayInfo(data.data));
        // After the error tip and any returned reward, the round ends and control goes back to the
        // wheel.
        this.BackToWheel();
    }

    public IEnumerator ShowResult()
    {
        yield return AttackTargetUser.Show(MonoSingleton<AttackIslandMgr>.Instance.currentIslandData, 0);
        // Short pause after the user panel appears, before the emoji, bet effect and confirm
        // panel.
        yield return Yielders.GetWaitForSeconds(0.2f);
        this.ShowEmoji();
        this.ShowBetEff();
        base.StartCoroutine(ConfirmPanel.Show(this.FormatParms()));
        Global.userData.Money.ResumeValue();
    }

    private void ShowEmoji()
    {
        // Skips the emoji when the user panel or its container is gone; Back destroys whatever
        // item is kept here.
        if (null == AttackTargetUser.mInstance || null == AttackTargetUser.mInstance.container)
        {
            return;
        }
        this._emojiItemGO = EmojiHelper.LoadItem(AttackTargetUser.mInstance.container.transform, Vector3.zero, this._resultData.GetEmojiStatus());
    }

    private void ShowBetEff()
    {
        // Only results with a multiple above 1 get the bet effect.
        if (this._resultData.multiple > 1)
        {
            base.StartCoroutine(BetAttackPrizeEff.Show(this._resultData.multiple, 3f));
        }
    }

    private ConfirmParms FormatParms()
    {
        ConfirmParms confirmParms = this._resultData.GetConfirmParms();
        // Confirming the result is what ends the round and returns to the wheel.
        confirmParms.OnConfirm = new UnityAction(this.BackToWheel);
        confirmParms.showShare = false;
        return confirmParms;
    }

    public bool CanHelp(AttackTargetData data)
    {
        // Repair targets need something to repair as well as no limit; every other type only needs
        // no limit.
        if (this.SelectType == FriendHelpType.Repair)
        {
            return data.canRepair && !data.limit;
        }
        return !data.limit;
    }

    private void BackToWheel()
    {
        base.StartCoroutine(this.Back());
    }

    public FriendHelpType GetTypeInList(int index)
    {
        // Out-of-range indexes, and any index before RandomSort has run, give None.
        if (this._cardList.Count > index)
        {
            return this._cardList[index];
        }
        return FriendHelpType.None;
    }

    public bool IsFullGift()
    {
        return this._helpGiftData != null && this._helpGiftData.IsFull;
    }
}
