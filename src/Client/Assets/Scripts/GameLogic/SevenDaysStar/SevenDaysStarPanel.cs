/*
 * Runs a seven-day star progress panel. On open it binds the star box data to the box views and
 * computes the slider fill. It then plays an intro: the top skeleton animation, the boxes one by
 * one, the slider tween and the close button pop. After the intro it requests fresh data.
 * Listeners added in OnAwake refresh one box after a reward claim and re-tween the slider when
 * stars change, and OnDestroy removes them. OnHide closes the window and resets every visual to
 * its hidden start state, so the next open replays the intro.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Dorsatec;

public class SevenDaysStarPanel : UIWin {

    public Transform TopSkeleton;
    public SkeletonGraphic Skeleton;
    public StarUpBox[] BoxList;
    public GameObject CloseObj;
    public Slider StarSlider;
    public Text RemainDayText;
    public Text StarNumText;
    public StarUpRewardShowPanel rewardShowPanel;
    /// <summary>
    /// Target slider value, filled by UpdateSliderValue and tweened to by SetSliderAndFish; each
    /// box adds up to a third of it.
    /// </summary>
    private float _slidervalue = 0;

    protected override void OnAwake() {
        base.OnAwake();
        ResetData();
        EventCenter.AddListener("StarUpGetBoxReward", OnUpdateBox);
        EventCenter.AddListener("StarChanged", OnStarChange);
    }
    void OnEnable() {
        // The countdown only starts if time remains when the panel is enabled; TimeCD then
        // reschedules itself.
        if (CSharpSingleton<SevenDaysStarData>.Instance.RemainCDtime.RemainTime > 0) {
            this.StartCoroutine(TimeCD());
        }
    }
    void OnStarChange(object obj) {
        UpdateSliderValue(CSharpSingleton<SevenDaysStarData>.Instance.starBoxData);
        CoroutineProxy.Start(SetSliderAndFish());
    }
    IEnumerator SetSliderAndFish() {
        yield return new WaitForEndOfFrame();
        // Tweens from the slider's current value to _slidervalue over one second, so changes
        // animate rather than jump.
        DOTween.To(() => StarSlider.value, x => { StarSlider.value = x; }, _slidervalue, 1);
    }
    void ResetData() {
        // Zero scale hides the close button and top skeleton until ShowSkeleton and ShowAllInfo
        // scale them back up.
        CloseObj.transform.localScale = Vector3.zero;
        for (var i = 0; i < BoxList.Length; i++) {
            BoxList[i].ResetData();
        }
        TopSkeleton.transform.localScale = Vector3.zero;
        Skeleton.ChangeAnimation("animation");
        Skeleton.enabled = false;

        _slidervalue = 0;
        StarSlider.value = 0;
    }
    void OnUpdateBox(object obj) {
        // The event payload is a 1-based box number; numbers beyond BoxList's length are ignored.
        int a = (int)obj;
        if (BoxList.Length < a) {
            return;
        }
        BoxList[a - 1].SetData(CSharpSingleton<SevenDaysStarData>.Instance.starBoxData[a - 1], a);
        BoxList[a - 1].UpdateState();
    }
    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        InitPanel();
        // The sequence is a 0.1 s delay, then the full intro, then the data request.
        StartCoroutine(ShowInfoIEnumerator());
        GuideAudioPlayer.Instance.PlayActAudio("starUp.mp3", 0);
    }
    IEnumerator ShowInfoIEnumerator() {
        yield return new WaitForSeconds(0.1f);
        yield return ShowAllInfo();
        yield return CSharpSingleton<SevenDaysStarData>.Instance.RequestData();
    }
    void ShowTopSkeleton() {
        StartCoroutine(ShowSkeleton(Skeleton));
    }
    IEnumerator ShowSkeleton(SkeletonGraphic skeleton) {
        skeleton.enabled = true;
        skeleton.ChangeAnimation("animation");
        yield return new WaitForEndOfFrame();
        skeleton.SetTime();
        skeleton.enabled = true;
        // The top container appears only after the animation has restarted on the next frame; once
        // the intro completes it switches to the looping animation.
        TopSkeleton.transform.localScale = Vector3.one;
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("animation_loop", true);
    }
    public void ShowRewardPanel(Transform boxTran, RewardData rewardData) {
        rewardShowPanel.ShowRewardPanel(boxTran, rewardData);
    }
    private void InitPanel() {
        List<StarBoxData> _boxData = CSharpSingleton<SevenDaysStarData>.Instance.starBoxData;
        // BoxList must have at least as many entries as starBoxData, and box numbers passed on are
        // 1-based.
        for (var i = 0; i < _boxData.Count; i++) {
            BoxList[i].ParentPanel = this;
            BoxList[i].SetData(_boxData[i], i + 1);
        }
        UpdateSliderValue(_boxData);

        RemainDayText.text = string.Format(Language.GetText("UI.SevenDaysStar.remainDay"), CSharpSingleton<SevenDaysStarData>.Instance.RemainDay);
    }

    void UpdateSliderValue(List<StarBoxData> boxData) {
        _slidervalue = 0;
        // Each box adds a full third once reached; the first unreached box adds a partial third
        // and stops the loop. With thresholds 10, 20 and 30, origin 0 and 25 stars: 1/3 + 1/3 +
        // (25-20)/((30-20)*3) ≈ 0.833. The first box measures progress from OriginationStar.
        for (var i = 0; i < boxData.Count; i++) { 
            if (Global.userData.stars >= boxData[i].star) {
                _slidervalue += 1f / 3;
            } else {
                if (i == 0) {
                    _slidervalue += (Global.userData.stars * 1f - CSharpSingleton<SevenDaysStarData>.Instance.OriginationStar) / ((boxData[i].star - CSharpSingleton<SevenDaysStarData>.Instance.OriginationStar) * 3);
                } else {
                    _slidervalue += (Global.userData.stars - boxData[i - 1].star) * 1f / ((boxData[i].star - boxData[i - 1].star) * 3);
                }
                break;
            }
        }
        // Shows current stars over the third box's threshold, so starBoxData needs at least three
        // entries.
        StarNumText.text = string.Format("{0}/{1}", Global.userData.stars, boxData[2].star);
    }
    /// <summary>
    /// Runs once per second by starting a fresh copy of itself; when time runs out only the day
    /// text remains.
    /// </summary>
    IEnumerator TimeCD() {
        yield return new WaitForSeconds(1);
        if (CSharpSingleton<SevenDaysStarData>.Instance.RemainCDtime.RemainTime > 0) {
            var tempText = string.Format(Language.GetText("UI.SevenDaysStar.remainDay"), CSharpSingleton<SevenDaysStarData>.Instance.RemainDay);
            RemainDayText.text = string.Format("{0} {1}", tempText, Utils.SecondToHMS(CSharpSingleton<SevenDaysStarData>.Instance.RemainCDtime.RemainTime));
            StartCoroutine(TimeCD());
        } else {
            RemainDayText.text = string.Format(Language.GetText("UI.SevenDaysStar.remainDay"), CSharpSingleton<SevenDaysStarData>.Instance.RemainDay);
        }
    }

    public void OnClickToBuilding() {
        OnHide();
        // Runs on CoroutineProxy rather than this panel, since OnHide has already closed it.
        CoroutineProxy.Start(Go2Build());
    }
    IEnumerator Go2Build() {
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel)) {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
        }
        // Moves the camera to the island if it is playing or heading to play, or waits while it is
        // already heading there. The upgrade UI opens only when the camera ends on the island.
        if (Global.Camera.Status == CameraStatus.Play || Global.Camera.Status == CameraStatus.ToPlay) {
            yield return Global.Camera.Play(CameraStatus.Island);
        } else if (Global.Camera.Status == CameraStatus.ToIsland) {
            while (Global.Camera.Status != CameraStatus.Island) {
                yield return 0;
            }
        }
        if (Global.Camera.Status == CameraStatus.Island) {
            UIIslandUpgrade.Show();
        }
    }

    public void OnClickToGold() {
        // Clicks do nothing unless the "mineShell" activity is open.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell"))
            return;
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel)) {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
        }
        OnHide();
        SavingPotMgr.Enter();
    }
    IEnumerator ShowAllInfo() {
        ShowTopSkeleton();

        yield return new WaitForSeconds(0.3f);
        for (var i = 0; i < BoxList.Length; i++) {
            BoxList[i].ShowBox();
            yield return new WaitForSeconds(0.07f);
        }
        // Started separately so the slider tween runs alongside the close button pop.
        StartCoroutine(SetSliderAndFish());
        yield return new WaitForSeconds(0.2f);
        CloseObj.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
        yield return null;
    }

    public void OnHide() {
        // Reports CanGetReard to the "starUp" activity entry before closing and resetting.
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("starUp", CSharpSingleton<SevenDaysStarData>.Instance.CanGetReard);
        Close();
        ResetData();
        GuideAudioPlayer.Instance.StopActAudio();
    }

    private void OnDestroy() {
        EventCenter.RemoveListener("StarUpGetBoxReward", OnUpdateBox);
        EventCenter.RemoveListener("StarChanged", OnStarChange);
    }
}
