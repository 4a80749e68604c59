/*
 * Drives the on-screen controls of the slingshot scene. It slides the side buttons in and out,
 * shows the shot and bottle counts, runs the exchange countdown and the windbell countdown, and
 * shows the invite button and the message red point. All displayed state is read from view.data.
 * It reacts to event-center messages and to the shared extra-UI visibility flag, which it
 * subscribes to in OnEnable and drops in OnDisable. OnEnter and OnEnterFriend switch the button
 * set between the own yard and a friend's yard. Using a bottle posts a request, then plays a timed
 * coroutine that refreshes the windbell.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using ReportData;

public class AngryBirdMainUI : MonoBehaviour {
#pragma warning disable 0649
    public RectTransform message; // 会话按钮
    public RectTransform helpBtn; // 规则按钮
    public RectTransform friend; // 好友按钮
    public RectTransform returnBtn; // 退出好友院子按钮
    public RectTransform exitBtn; // 退出按钮
    public RectTransform bird; // 打枪按钮
    public RectTransform birdIcon;
    public RectTransform magicStick; // 宝瓶按钮
    public RectTransform clickMe;
    public Text birdCount; // 打枪数量
    public Text magicStickCount; // 宝瓶数量
    public Text remainTime; // 剩余时间
    public Text remainLabel;
    public Text _clickMeText;

    public GameObject disableBtns;
    public GameObject disableAll;
    public GameObject magicStickEffect;
    public GameObject messageRedPoint;

    // 兑换
    public Text exchangeGiftText;
    public Text exchangeGiftTime;
    public RectTransform exchangeGiftBtn;
    public GameObject exchangeClickArea;

    public AngryBirdView view;

    public RectTransform CronyRect;//拉宾按钮
    public GameObject crony;
    public Text CronyNum;

    public Text angrybirdNameText;
#pragma warning restore 0649

    /// <summary>
    /// Static, so it is shared by every instance. It records the last state given to
    /// SetBtnsVisible, so a repeated call snaps the buttons instead of tweening them; OnDisable
    /// resets it to false.
    /// </summary>
    private static bool visible = false;
    public static bool Visible {
        get {
            return visible;
        }
    }

    /// <summary>
    /// -1 means the hint has never popped, so the first OnEnter may always show it.
    /// </summary>
    float clickMeLastShowTime = -1;

    /// <summary>
    /// The call below snaps every side button to its hidden position with no tween and leaves the
    /// static flag false.
    /// </summary>
    void Awake() {
        disableBtns.SetActive(false);
        disableAll.SetActive(false);
        messageRedPoint.SetActive(false);
        magicStickEffect.SetActive(false);
        remainTime.gameObject.SetActive(false);
        remainLabel.gameObject.SetActive(false);
        angrybirdNameText.gameObject.SetActive(false);
        crony.gameObject.SetActive(false);
        SetBtnsVisible(false, false);
    }

    void OnEnable() {
        remainTime.text = string.Empty;
        StartCoroutine(SetMutliGifts());

        EventCenter.AddListener("ShotBirdChanged", OnShotBirdChanged);
        EventCenter.AddListener("MagicStickChanged", OnMagicStickChanged);
        EventCenter.AddListener("RefreshAngryBirdMsgRedPoint", RefreshRedPoint);
        EventCenter.AddListener("CronyInviteFinish",CronyInviteFinish);
        GameStateMgr.Instance.UIExtraVisible.OnValueChanged += OnVisibleChanged;
        // Invoked once by hand so the buttons match the current flag right away. Because the
        // static flag was reset on disable, a true value here slides the buttons in with a tween.
        OnVisibleChanged(GameStateMgr.Instance.UIExtraVisible);
    }

    /// <summary>
    /// Removes exactly the four listeners and the delegate added in OnEnable, so an enable/disable
    /// cycle leaves no extra handlers.
    /// </summary>
    void OnDisable() {
        visible = false;
        EventCenter.RemoveListener("ShotBirdChanged", OnShotBirdChanged);
        EventCenter.RemoveListener("MagicStickChanged", OnMagicStickChanged);
        EventCenter.RemoveListener("RefreshAngryBirdMsgRedPoint", RefreshRedPoint);
        EventCenter.RemoveListener("CronyInviteFinish", CronyInviteFinish);
        GameStateMgr.Instance.UIExtraVisible.OnValueChanged -= OnVisibleChanged;
    }

    void OnVisibleChanged(bool value) {
        SetBtnsVisible(value, true);
    }

    float _updateTime = 0;
    void Update() {
        // Throttles the exchange countdown to about once per second. _updateTime starts at 0, so
        // the first update happens once Time.time reaches 1.
        if (Time.time - _updateTime >= 1) {
            UpdateExchangeGiftTime();
            _updateTime = Time.time;
        }
    }

    public void OnClickCronyBtn() {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UICrony, null, CronyType.AngryBird));
    }

    /// <summary>
    /// When the exchange is offline, it shows zero time and hides its button, reward entry and
    /// click area. Otherwise it rewrites the countdown only when needShowRemainTime is set,
    /// clearing the plain text label.
    /// </summary>
    void UpdateExchangeGiftTime() {
        if (!view.data.IsExchangeOnline) {
            exchangeGiftTime.text = "00:00:00";
            exchangeGiftBtn.gameObject.SetActive(false);
            view.reward.entry.gameObject.SetActive(false);
            exchangeClickArea.SetActive(false);
            return;
        }
        if (view.data.needShowRemainTime) {
            exchangeGiftTime.text = Utils.SecondToHMS(view.data.ExchangeGiftRemainTime);
            exchangeGiftText.text = string.Empty;
        }
    }

    void SetBtnsVisible(bool value, bool animation) {
        // Shown buttons sit at x = -50 and hidden ones at 60; the exit and return buttons use 0
        // and -100. For example, going from hidden to shown with animation tweens helpBtn from 60
        // to -50 over Config.MainUITweenDuration.
        float x = value ? -50f : 60;
        float exitX = value ? 0 : -100f;
        // Snaps instead of tweening when the state is unchanged or animation is off. The message
        // button is never moved here.
        if (visible == value || !animation) {
            SetAnchorPosX(exchangeGiftBtn, x);
            SetAnchorPosX(helpBtn, x);
            SetAnchorPosX(exitBtn, exitX);
            SetAnchorPosX(returnBtn, exitX);
            SetAnchorPosX(friend, x);
            SetAnchorPosX(bird, x);
            SetAnchorPosX(CronyRect, x);
            SetAnchorPosX(magicStick, x);
        }
        else {
            exchangeGiftBtn.DOAnchorPosX(x, Config.MainUITweenDuration);
            helpBtn.DOAnchorPosX(x, Config.MainUITweenDuration);
            exitBtn.DOAnchorPosX(exitX, Config.MainUITweenDuration);
            returnBtn.DOAnchorPosX(exitX, Config.MainUITweenDuration);
            friend.DOAnchorPosX(x, Config.MainUITweenDuration);
            bird.DOAnchorPosX(x, Config.MainUITweenDuration);
            CronyRect.DOAnchorPosX(x, Config.MainUITweenDuration);
            magicStick.DOAnchorPosX(x, Config.MainUITweenDuration);
        }
        visible = value;
    }

    public void SetGuiding(bool guiding) {
        // During a guide these buttons are hidden. The exchange button also needs the exchange to
        // be online.
        exchangeGiftBtn.gameObject.SetActive(!guiding && view.data.IsExchangeOnline);
        helpBtn.gameObject.SetActive(!guiding);
        friend.gameObject.SetActive(!guiding);
        magicStick.gameObject.SetActive(!guiding);
        birdCount.gameObject.SetActive(!guiding);
    }

    public void SetRemainTimeActive() {
        // The countdown shows only in the player's own scene while the windbell refresh time is
        // flagged. Its text is cleared on every toggle so an old value does not flash.
        bool active = view.data.isSelfSecne && view.data.showWindbellRefreshTime;
        if (remainTime.gameObject.activeSelf != active) {
            remainTime.gameObject.SetActive(active);
            remainTime.text = string.Empty;
        }
        if (remainLabel.gameObject.activeSelf != active) {
            if (!active) {
                // When the label hides, the name text takes its place, but only in the
                // international version.
                angrybirdNameText.gameObject.SetActive(Global.IsInternationalVersion);
            }
            remainLabel.gameObject.SetActive(active);
        }
    }


    /// <summary>
    /// 铃铛刷新时间倒计时
    /// </summary>
    public void UpdateWindbellTime(int remainSeconds) {
        // Does nothing while the countdown is hidden. TimeSpan.Hours drops whole days, so 3725 s
        // gives 01:02:05 but 90000 s gives 01:00:00.
        if (remainTime.gameObject.activeSelf) {
            TimeSpan span = new TimeSpan(0, 0, remainSeconds);
            var hour = span.Hours.ToString().PadLeft(2, '0');
            var minute = span.Minutes.ToString().PadLeft(2, '0');
            var second = span.Seconds.ToString().PadLeft(2, '0');
            remainTime.text = hour + ":" + minute + ":" + second;
        }
    }

    public void ShowClickMe() {
        clickMe.gameObject.SetActive(view.data.IsExchangeOnline);
        _clickMeText.text = Language.GetText("AngryBird.main.clickMe", true);
        // Timeline: the hint waits 3 s at scale 0, grows over 0.15 s, stays 3 s, shrinks over 0.1
        // s, then is deactivated. The tween also runs when the exchange is offline and the object
        // is already inactive.
        clickMe.localScale = Vector3.zero;
        clickMe.DOScale(1, 0.15f)
            .SetDelay(3)
            .OnComplete(() => {
                clickMe.DOScale(0, 0.1f)
                .SetDelay(3)
                .OnComplete(() => {
                    clickMe.gameObject.SetActive(false);
                });
            });
    }

    public void SetBtnsEnable(bool value) {
        // The blocking overlay stays on while guide steps remain (guideLeftTimes > 0), even when
        // value is true.
        disableBtns.SetActive(!value || view.data.guideLeftTimes > 0);
    }

    /// <summary>
    /// 进院子界面回调
    /// </summary>
    public void OnEnter() {
        returnBtn.gameObject.SetActive(false);
        exitBtn.gameObject.SetActive(true);
        magicStick.gameObject.SetActive(true);
        SetBtnsEnable(true);
        SetRemainTimeActive();
        birdCount.text = view.data.ShotBirdCount.ToString();
        magicStickCount.text = view.data.MagicStickCount.ToString();
        messageRedPoint.SetActive(ShowRedPoint);
        exchangeClickArea.SetActive(view.data.IsExchangeOnline);
        exchangeGiftBtn.gameObject.SetActive(view.data.IsExchangeOnline);
        exchangeGiftText.gameObject.SetActive(!view.data.needShowRemainTime);
        exchangeGiftTime.gameObject.SetActive(view.data.needShowRemainTime);

        // clickMeLastShowTime is updated only when the hint is actually shown. So with the
        // exchange offline, the next online entry can pop it at once.
        if (clickMeLastShowTime < 0 || Time.time - clickMeLastShowTime > 60) { // 1分钟之内最多只弹一次
            if (view.data.IsExchangeOnline) {
                clickMeLastShowTime = Time.time;
                ShowClickMe();
            }
        }
        ShowCronyBtn();
    }

    void CronyInviteFinish(object obj) {
        ShowCronyBtn();
    }

    /// <summary>
    /// 显示拉宾按钮
    /// </summary>
    void ShowCronyBtn() {
        // Without invite data the button is hidden. With data, it shows only if inviting is
        // allowed, ShotBird is 0 and CurrentNum < MaxNum. For example, 2/5 with zero shots is
        // shown and 5/5 is hidden.
        CronyInviteData data = CSharpSingleton<CronyMgr>.Instance.GetCronyInviteItem(CronyType.AngryBird);
        if (data != null) {
            CronyNum.text = data.CurrentNum + "/" + data.MaxNum;
            crony.gameObject.SetActive(CSharpSingleton<CronyMgr>.Instance.CanInviteByType(CronyType.AngryBird) && 
                                       Global.userData.ShotBird.ValueInt == 0 &&
                                       data.CurrentNum < data.MaxNum);
        } else {
            crony.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 进好友院子界面回调
    /// </summary>
    public void OnEnterFriend() {
        // Only swaps the exit buttons, hides the bottle and re-evaluates the countdown; counts and
        // exchange widgets keep their own-yard state.
        returnBtn.gameObject.SetActive(true);
        exitBtn.gameObject.SetActive(false);
        magicStick.gameObject.SetActive(false);
        SetRemainTimeActive();
    }

    void OnShotBirdChanged(object args) {
        // The event argument's ToString becomes the count text. The invite button is rechecked
        // because it depends on ShotBird being 0.
        birdCount.text = args.ToString();
        ShowCronyBtn();
    }

    void OnMagicStickChanged(object args) {
        magicStickCount.text = args.ToString();
    }

    public void OnMessageClick() {
        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.AngryBirdMsgPanel, null, null));
    }

    public void OnHelpClick() {
        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.AngryBirdHelpPanel, null, null));
    }

    public void OnFriendClick() {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.AngryBirdFriendPanel, null, null));
    }

    public void OnReturnClick() {
        CoroutineProxy.Start(view.context.ExitFriend());
    }

    public void OnExitClick() {
        GameStateUtils.DisableInputUntil(view.context.Exit());
    }

    public void OnExchangeClick() {
        CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.AngryBirdExchangePanel, null, null));
    }

    public void OnBirdClick() {
        QuickBuyProp.Buy("snowBall", new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.slingshot));
    }

    public void OnMagicStickClick() {
        // With zero or fewer bottles it opens the quick purchase. Otherwise a confirm dialog calls
        // OnUseMagicStick on acceptance.
        if (view.data.MagicStickCount <= 0) {
            QuickBuyProp.Buy("magicBottle", new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.slingshot));
            return;
        }
        string des = Language.GetText("AngryBird.main.useMagicStick", true);
        PropertyDialogContext.Instance.Show("magicBottle", des, OnUseMagicStick);
    }

    void OnUseMagicStick() {
        // Posts with no form body; the loading indicator stays up for the life of the request.
        var req = HTTP.Submit("slingshot/useMagicBottle/", (WWWForm)null, OnUseMagicStickRet, true);
        GameStateUtils.ActiveLoadingUntil(req);
    }

    void OnUseMagicStickRet(LitJson.JsonData json, object protoData) {
        var code = JsonUtils.GetRequestRet(json);
        // Only a return code of 0 proceeds; any other code leaves the dialog open and data
        // unchanged. view.data is updated before the coroutine starts, so it reads the new
        // windbell state.
        if (code == 0) {
            json = JsonUtils.GetJson(json, "data");
            view.data.OnUseMagicStick(json);
            StartCoroutine(UseMagicStick());
            PropertyDialogContext.Instance.Hide();
        }
    }

    /// <summary>
    /// Timeline from start: touch is blocked until 0.6 s, then the windbell refresh runs; the scene
    /// brightens at 2.6 s and the effect turns off at 5.6 s.
    /// </summary>
    public IEnumerator UseMagicStick() {
        AudioPlayer.Play("AngryBirdUseMagicStick.mp3");
        view.dragon.SetShellVisible(view.data.windbellData.isDragon);
        view.windbell.SetSuperGift(view.data.windbellData.superGiftId);
        view.DarkScene(true);
        magicStickEffect.SetActive(true);
        view.slingshot.touchEnabled = false;
        yield return new WaitForSeconds(0.6f);
        view.slingshot.touchEnabled = true;
        view.context.OnWindbellRefresh();
        yield return new WaitForSeconds(2f);
        view.DarkScene(false);
        yield return new WaitForSeconds(3f);
        magicStickEffect.SetActive(false);
    }

    public void OnLoadBird() {
        birdIcon.localScale = Vector3.zero;
        birdIcon.DOScale(1, 0.5f)
            .SetEase(Ease.OutBack);
    }

    void SetAnchorPosX(RectTransform target, float x) {
        target.anchoredPosition = new Vector2(x, target.anchoredPosition.y);
    }

    /// <summary>
    /// 多倍领取奖励的Ui特效展示
    /// </summary>
    bool _isInMultipleReward;
    /// <summary>
    /// Polls once per second with a single reused WaitForSeconds and acts only when the
    /// multiple-reward flag changes. The field starts false, so nothing happens until the flag
    /// first turns true. The hint is kept hidden while guide steps remain.
    /// </summary>
    IEnumerator SetMutliGifts() {
        var wait = new WaitForSeconds(1); // 轮询间隔
        while (true) {
            if (_isInMultipleReward != view.data.MultipleInfo.IsInMultipleReward) {
                _isInMultipleReward = view.data.MultipleInfo.IsInMultipleReward;
                clickMe.gameObject.SetActive(view.data.IsExchangeOnline && _isInMultipleReward && view.data.guideLeftTimes <= 0);
                _clickMeText.text = string.Format(Language.GetText("AngryBird.main.clickMe.multiGifts", true), view.data.MultipleInfo.multipleNum);
            }
            yield return wait;
        }
    }

    private bool ShowRedPoint {
        get {
            // True when any of the three message kinds has a positive count.
            return view.data.redPointMarkDic[(int)MsgType.AngryBird_Msg] > 0 ||
                view.data.redPointMarkDic[(int)MsgType.AngryBird_ShareDrop] > 0 ||
                view.data.redPointMarkDic[(int)MsgType.AngryBird_Social] > 0;
        }
    }

    void RefreshRedPoint(object obj) {
        messageRedPoint.SetActive(ShowRedPoint);
    }
}
