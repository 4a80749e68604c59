/*
 * Plays the visual and audio feedback for a wheel spin result, covering coin bursts,
 * star-multiplied money, energy gains, and the steal, shield, carnival, help and destiny outcomes.
 * OnEnable registers event-center listeners and OnDisable removes them, and those listeners route
 * messages to the handlers here. PlayEffect, or the AddEnergyEffect event, passes a Hashtable to
 * the Prize coroutine. Prize picks an effect from the "stype" key, waits, and hands a second
 * Hashtable to HidePrize for cleanup. Wheel.Instance.SetPlaying marks the wheel busy while an
 * effect runs, and shield animations go to the wheel's bet effect when BetData.Multiple is above
 * 1.
 */
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WheelEffect : MonoBehaviour
{
    public GameObject MoneyAni;
    public Text levelText;
    public Text xText;
    public Text MoneyText;
    public CanvasGroup xImgCanvasGroup;
    public CanvasGroup starMoneyTextCanvasGroup;
    public Text Text_addEnergy;
    [HideInInspector]
    public Text Text_addEnergySuperWheel;
    public FadeImage border;
    public GameObject head;
    public Transform tiliEffectTrans;
    public GameObject cashkingHeadEffect;
    public GameObject Shield;
    public WheelDynamicTexts dynamicTexts;
    public GameObject energyEffectPrefab;
    public GameObject[] Coins;
    public GameObject shieldEffect;
    public GameObject _destinyEff;

    public Animator multipleAnimator;
    public GameObject xImgMultiple;
    public Text xImgMultipleText;

    /// <summary>
    /// Clone of energyEffectPrefab, created on the first read of energyEffect and reused on every
    /// read after that.
    /// </summary>
    private GameObject _mEnergyEffect;
    /// <summary>
    /// Holds the energy-text animation last started by shieldToSpinAni, so a repeat call can stop
    /// it before starting another.
    /// </summary>
    internal Coroutine coroutine;
    /// <summary>
    /// 超级转盘放大的马赛克
    /// </summary>
    public GameObject _starEffect;
    /// <summary>
    /// Each read first moves the clone back to the prefab's world position and then adds 0.45 units
    /// up on the super wheel, so the offset is recomputed on every read and never piles up.
    /// </summary>
    protected GameObject energyEffect
    {
        get
        {
            if (null == _mEnergyEffect)
            {
                _mEnergyEffect = Instantiate(energyEffectPrefab);
            }
            _mEnergyEffect.transform.position = energyEffectPrefab.transform.position;
            if (Wheel.OnSuperWheel)
                _mEnergyEffect.transform.position += Vector3.up * 0.45f;
            return _mEnergyEffect;
        }
    }
    /// <summary>
    /// Playback id returned when Prize starts the shield win sound; ShieldFly uses it to pause and
    /// resume that sound during the novice guide.
    /// </summary>
    protected int shieldAudioId;

    /// <summary>
    /// Starts with the border shown; OnStealStatus later fades it in or forces it visible, and
    /// OnSeparateHead fades it out.
    /// </summary>
    void Awake()
    {
        border.visible = true;
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable, so a disabled wheel gets no
    /// events; the head effect is re-evaluated on each enable.
    /// </summary>
    protected virtual void OnEnable()
    {
        EventCenter.AddListener("StealSeparateHead", OnSeparateHead);
        EventCenter.AddListener("StealStatus", OnStealStatus);
        EventCenter.AddListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.AddListener("AddEnergyEffect", AddEnergyEffect);
        EventCenter.AddListener("TiliEffect", TiliEffect);
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
        EventCenter.AddListener("GuideStepChanged", OnGuideStepChanged);
        EventCenter.AddListener("ShowStealEffectOnWheel", ShowStealAnimation);
        PopupMgr.Instance.OnPopupActive += OnPopupActive;
        SetCashkingEffectActive();
    }

    protected virtual void OnDisable()
    {
        EventCenter.RemoveListener("StealSeparateHead", OnSeparateHead);
        EventCenter.RemoveListener("StealStatus", OnStealStatus);
        EventCenter.RemoveListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.RemoveListener("AddEnergyEffect", AddEnergyEffect);
        EventCenter.RemoveListener("TiliEffect", TiliEffect);
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
        EventCenter.RemoveListener("GuideStepChanged", OnGuideStepChanged);
        EventCenter.RemoveListener("ShowStealEffectOnWheel", ShowStealAnimation);
        PopupMgr.Instance.OnPopupActive -= OnPopupActive;
    }

    void OnCameraChanged(object args)
    {
        SetCashkingEffectActive();
    }

    void OnGuideStepChanged(object args)
    {
        SetCashkingEffectActive();
    }

    void OnPopupActive(bool value)
    {
        SetCashkingEffectActive();
    }

    /// <summary>
    /// The head effect shows only when the camera is in Play status, the guide is past step 4 or no
    /// novice guide runs, and PopupMgr reports PopupActive as true. For example, in Play status at
    /// guide step 3 during the novice guide, it stays hidden.
    /// </summary>
    private void SetCashkingEffectActive()
    {
        var isActive = Global.Camera.Status == CameraStatus.Play &&
            (Global.userData.Guide > 4 || !Global.userData.IsOnNoviceGuide) && PopupMgr.Instance.PopupActive;
        cashkingHeadEffect.SetActive(isActive);
    }

    /// <summary>
    /// Returns early when the wheel has no item list yet; otherwise it fills the dynamic labels
    /// from that list and sends the saved bet multiple to WheelMultipleChange listeners.
    /// </summary>
    public void SetValueText()
    {
        if (Global.wheelData.items == null)
        {
            return;
        }

        dynamicTexts.Init(Global.wheelData.items, 1);

        EventCenter.Invoke("WheelMultipleChange", BetData.SavedMultiple);
    }

    /// <summary>
    /// Expects a Hashtable in the same shape that PlayEffect takes, and runs the same Prize
    /// sequence.
    /// </summary>
    protected void AddEnergyEffect(object obj)
    {
        var hash = (Hashtable)obj;
        StartCoroutine(Prize(hash));
    }

    protected void TiliEffect(object o)
    {
        StartCoroutine(PopAni(o));
    }

    /// <summary>
    /// Slides the energy marker along a V-shaped path over 50 frames. x runs from start through 0
    /// to end, while y moves from startY to endY at the middle energy and back to startY. Progress
    /// runs from the optional "start" value to "energy", or to the current energy when "energy" is
    /// absent.
    /// </summary>
    IEnumerator PopAni(object o)
    {
        var hash = (Hashtable)o;
        var currentEnergy = Global.userData.Energy.ValueInt;
        var cumulationEnergy = 0f;
        var start = -0.166f;
        var end = 0.186f;
        var startY = -0.365f;
        var endY = -0.4f;
        float middle = Global.wheelData.MaxEnergy / 2;
        var offset = 0f;
        var localP = new Vector3(0, 0, -0.2f);

        if (hash.ContainsKey("start"))
        {
            cumulationEnergy = (int)hash["start"];
        }

        if (hash.ContainsKey("energy"))
        {
            currentEnergy = (int)hash["energy"];
        }

        // Sets an equal step per frame. For example, a start of 20 and an energy of 70 give an
        // offset of 1, so cumulationEnergy reaches 70 on the last of the 50 frames.
        offset = (currentEnergy - cumulationEnergy) / 50;
        tiliEffectTrans.gameObject.SetActive(true);

        for (int i = 0; i < 50; i++)
        {
            cumulationEnergy += offset;

            // Picks the first half of the V up to half of MaxEnergy and the second half after it.
            // With MaxEnergy 100 and cumulationEnergy 25, the first branch runs with a factor of
            // 0.5.
            if (cumulationEnergy <= Global.wheelData.MaxEnergy / 2)
            {
                localP.x = EasingCurves.linear(start, 0, cumulationEnergy / middle);
                localP.y = EasingCurves.linear(startY, endY, cumulationEnergy / middle);
            }
            else
            {
                localP.x = EasingCurves.linear(0, end, (cumulationEnergy - middle) / middle);
                localP.y = EasingCurves.linear(endY, startY, (cumulationEnergy - middle) / middle);
            }
            localP.z = -0.2f;
            tiliEffectTrans.localPosition = localP;
            yield return null;
        }
        localP.x = EasingCurves.linear(0, end, (Mathf.RoundToInt(cumulationEnergy) - middle) / middle);
        localP.y = EasingCurves.linear(endY, startY, (Mathf.RoundToInt(cumulationEnergy) - middle) / middle);
        // Holds the marker for 1.2 seconds after the last frame, then hides it.
        yield return new WaitForSeconds(1.2f);
        tiliEffectTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the border out and passes the head object to StealCopyHead listeners.
    /// </summary>
    void OnSeparateHead(object args)
    {
        border.FadeOut();
        EventCenter.Invoke("StealCopyHead", head);
    }

    /// <summary>
    /// Prepare fades the border in and starts the delayed head effect, Ready only forces the border
    /// visible, and any other status is ignored.
    /// </summary>
    void OnStealStatus(object args)
    {
        var status = (StealStatus)(int)args;
        if (status == StealStatus.Prepare)
        {
            border.FadeIn();
            StartCoroutine(HeadEffect());
        }
        if (status == StealStatus.Ready)
        {
            border.visible = true;
        }
    }

    /// <summary>
    /// With a bet multiple above 1, the wheel's bet-effect component runs its own version of the
    /// animation; otherwise this component's virtual version runs.
    /// </summary>
    protected void ShieldToSpin(object o)
    {
        if (BetData.Multiple > 1)
            StartCoroutine(Wheel.Instance.wheelBetEffect.shieldToSpinAni(o));
        else
            StartCoroutine(shieldToSpinAni(o));
    }

    /// <summary>
    /// Only a "source" of "Wheel" triggers the energy update; any other source, or none, just waits
    /// one second and ends.
    /// </summary>
    public virtual IEnumerator shieldToSpinAni(object o)
    {
        var hash = (Hashtable)o;
        yield return new WaitForSeconds(1f);
        if (hash.ContainsKey("source") && (string)hash["source"] == "Wheel")
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", Global.userData.Energy.ValueInt));
            yield return new WaitForSeconds(0.2f);
            // Stops a text animation that is still running, so two coroutines never toggle the
            // same label at once.
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            // Passing 1 makes the label read "#+1".
            coroutine = StartCoroutine(EnergyTextAni(1));
        }
    }


    /// <summary>
    /// Uses the same multiple-based hand-off as ShieldToSpin.
    /// </summary>
    public virtual void ShieldRotateFinished()
    {
        if (BetData.Multiple > 1)
            StartCoroutine(Wheel.Instance.wheelBetEffect.ShieldFly());
        else
            StartCoroutine(ShieldFly());
    }

    /// <summary>
    /// During the novice guide, the shield sound is paused for the guide's configured pause time
    /// and resumed before the shield flies.
    /// </summary>
    protected virtual IEnumerator ShieldFly()
    {
        var shield = Shield.gameObject;
        if (Global.userData.IsOnNoviceGuide)
        {
            AudioPlayer.Instance.Pause(this.shieldAudioId);
            yield return new WaitForSeconds(GuideMgr.Instance.wheelAnimationPauseTime);
            AudioPlayer.Instance.UnPause(this.shieldAudioId);
            yield return 0;
        }
        var fly = new Hashtable();
        // ShieldFly listeners receive the shield's world position under the "position" key; the
        // shield is hidden one frame after the event fires.
        fly["position"] = shield.transform.position;
        EventCenter.Invoke("ShieldFly", fly);
        Wheel.Instance.SetPlaying(false);
        yield return null;
        shield.SetActive(false);
    }

    /// <summary>
    /// Finds the child by name on every call, shows it 0.55 seconds later, and hides it after 4
    /// seconds.
    /// </summary>
    IEnumerator HeadEffect()
    {
        var effect = transform.FindChild("CashkingHeadEffect").gameObject;
        yield return new WaitForSeconds(0.55f);
        effect.SetActive(true);
        yield return new WaitForSeconds(4f);
        effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for spin results. The Hashtable needs a "stype" string and, depending on that
    /// value, "typeId", "value", "islandDatas", "tmpEnergy" or "energy".
    /// </summary>
    public virtual void PlayEffect(Hashtable ht)
    {
        StartCoroutine(Prize(ht));
    }

    /// <summary>
    /// Works in three phases: start the effect for stype and choose a wait, wait and clear the
    /// playing flag, then schedule cleanup. "shield" and "tili" skip the clear after the wait; tili
    /// clears the flag in HidePrize and the shield in ShieldFly.
    /// </summary>
    IEnumerator Prize(Hashtable ht)
    {
        var stype = (string)ht["stype"];
        // A missing typeId defaults to 0, which falls through to the default money branch.
        var typeId = !ht.ContainsKey("typeId") ? 0 : (int)ht["typeId"];
        long value = 0;
        // The value may arrive boxed as int or long, and each is handled separately because
        // unboxing a boxed int straight to long throws. Any other type leaves the value at 0.
        if (ht.ContainsKey("value"))
        {
            if (ht["value"].GetType() == typeof(int))
                value = Convert.ToInt64((int)ht["value"]);
            else if (ht["value"].GetType() == typeof(long))
                value = (long)ht["value"];
        }

        GameObject effect = null;
        var delay = 1f;
        var needSmallEffect = false;
        Animation DNAset = null;
        // Marks the wheel busy before any effect starts; most kinds clear the flag after the wait
        // below.
        Wheel.Instance.SetPlaying(true);
        switch (stype)
        {
            // The star count-up runs inline and is awaited here, so no extra wait follows it.
            case "starMutiple":
                effect = Coins[2];
                effect.SetActive(false);
                yield return StarMoneyEffect(value, effect);
                delay = 0;
                break;
            case "money":
                var goldSound = string.Empty;
                // Maps the prize tier to a coin effect and a sound; tiers not listed, including
                // the default 0, use Coins[1] with the large sound.
                switch (typeId)
                {
                    case 1:
                        goldSound = "WheelGoldSmall.mp3";
                        effect = Coins[0];
                        break;
                    case 5:
                        goldSound = "WheelGoldNormal.mp3";
                        effect = Coins[0];
                        break;
                    case 8:
                        goldSound = "WheelGoldMed.mp3";
                        effect = Coins[1];
                        break;
                    case 6:
                        goldSound = "WheelGoldGood.mp3";
                        effect = Coins[1];
                        break;
                    case 10:
                        goldSound = "WheelGoldGreat.mp3";
                        effect = Coins[2];
                        break;
                    case 3:
                        goldSound = "WheelGoldLarge.mp3";
                        effect = Coins[1];
                        break;
                    case 11:
                        goldSound = "WheelGoldGreat.mp3";
                        effect = Coins[3];
                        break;
                    default:
                        goldSound = "WheelGoldLarge.mp3";
                        effect = Coins[1];
                        break;
                }
                // Turning the effect off and back on a frame later restarts it, even if it is
                // still active from an earlier win.
                effect.SetActive(false);
                yield return 0;
                effect.SetActive(true);
                AudioPlayer.Play(goldSound);
                delay = 0;
                Global.userData.Money.ResumeValue();
                break;
            case "fire":
                delay = 3f;
                AttackController.Instance.MoveToAttack();
                break;
            case "steal":
                effect = transform.FindChild("Steal").gameObject;
                effect.SetActive(true);
                delay = 6f;
                AudioPlayer.Play("WheelWinSteal.mp3");
                // islandDatas must hold an IslandData array, or the cast throws.
                EventCenter.Invoke("Steal", (IslandData[])ht["islandDatas"]);
                break;
            case "tili":
                effect = energyEffect;
                Text_addEnergy.gameObject.SetActive(false);
                // Prepares the label but keeps it hidden; EnergyTextAni(0) shows it later, reusing
                // this text. Without tmpEnergy the label is empty.
                Text_addEnergy.text = ht.ContainsKey("tmpEnergy") ? "#+" + (int)ht["tmpEnergy"] : string.Empty;
                delay = 2.9f;
                effect.SetActive(true);
                AudioPlayer.Play("WheelWinSpins.mp3");
                break;
            case "shield":
                delay = 0.1f;
                break;
            case "carnival":
                // Carnival types other than boom and gainCoin do nothing here.
                switch (MonoSingleton<CarnivalMgr>.Instance.CurrentType)
                {
                    case "boom":
                        {
                            BombAttackController.Enter();
                        }
                        break;
                    case "gainCoin":
                        {
                            StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.OpenCollectCoinsWin());
                        }
                        break;
                }
                break;
            case "help":
                {
                    MonoSingleton<FriendHelpMgr>.Instance.StartHelp();
                }
                break;
            case "destiny":
                {
                    // Turning the effect off and back on restarts it.
                    _destinyEff.SetActive(false);
                    _destinyEff.SetActive(true);
                    MonoSingleton<WheelDestinyMgr>.Instance.PlayEff();
                }
                break;
        }

        // Carnival, help, destiny and any stype not listed keep the default one-second wait; money
        // and star wins skip the wait entirely.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        if (stype != "shield" && stype != "tili")
        {
            Wheel.Instance.SetPlaying(false);
        }

        // effect is still null for the fire, carnival, help and destiny kinds.
        var prizeItem = Utils.Hash("stype", stype, "obj", effect);
        switch (stype)
        {
            case "money":
                break;
            case "starMutiple":
                // Hides the coin effect 1.5 seconds after the star sequence has finished.
                prizeItem.Add("delay", 1.5f);
                StartCoroutine(HidePrize(prizeItem));
                break;
            case "fire":
                break;
            case "steal":
                if (DNAset != null)
                {
                    DNAset.Stop();
                }
                // HidePrize hides the steal object with no delay here, and Prize then waits 2 more
                // seconds before the energy check.
                StartCoroutine(HidePrize(prizeItem));
                yield return new WaitForSeconds(2f);
                break;
            case "tili":
                if (needSmallEffect)
                {
                    prizeItem.Add("NewIsland", true);
                }
                else
                {
                    // Unless NewIsland is set, ht must carry an int "energy" for tili, or the
                    // unbox throws.
                    prizeItem.Add("energy", (int)ht["energy"]);
                }
                prizeItem.Add("delay", 1f);
                StartCoroutine(HidePrize(prizeItem));
                yield return new WaitForSeconds(1f);
                yield return null;
                break;
            case "shield":
                // The shield appears only after the 0.1-second wait, and its sound id is stored
                // for ShieldFly.
                shieldEffect.SetActive(true);
                effect = Shield.gameObject;
                effect.SetActive(true);
                this.shieldAudioId = AudioPlayer.Play("WheelWinShield.mp3");
                break;
        }

        // Every result except a shield runs the energy check at the end.
        if (stype != "shield")
        {
            CoroutineProxy.Start(CSharpSingleton<ShortCutManager>.Instance.CheckEnergy(new ReportModules(ReportPrimaryModuleID.play)));
        }
    }

    /// <summary>
    /// Reads delay, stype and obj with defaults of 0, empty and null, waits, then finishes by
    /// stype. An empty or "money" stype only waits.
    /// </summary>
    IEnumerator HidePrize(Hashtable ht)
    {
        // delay must be boxed as a float; a boxed double would fail this unbox.
        var delay = !ht.ContainsKey("delay") ? 0 : (float)ht["delay"];
        var stype = !ht.ContainsKey("stype") ? string.Empty : (string)ht["stype"];
        var gobj = !ht.ContainsKey("obj") ? null : (GameObject)ht["obj"];
        yield return new WaitForSeconds(delay);
        switch (stype)
        {
            case "money":
                break;
            case "starMutiple":
                gobj.SetActive(false);
                break;
            case "tili":
                {
                    // The usual tili path sends the energy to AddEnergy with a noeffect flag,
                    // clears the playing flag, and shows the label for 2 seconds before hiding the
                    // effect.
                    if (!ht.ContainsKey("NewIsland"))
                    {
                        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", (int)ht["energy"], "noeffect", 1));
                        Wheel.Instance.SetPlaying(false);
                        yield return EnergyTextAni(0);
                    }
                    else
                    {
                        yield return new WaitForSeconds(2f);
                    }
                    gobj.SetActive(false);
                    break;
                }
            case "steal":
                gobj.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// A nonzero count rewrites the label as "#+count", while 0 keeps the text Prize prepared. On
    /// the super wheel the mirror label is used, and nothing shows if it is unassigned.
    /// </summary>
    public virtual IEnumerator EnergyTextAni(int count = 0)
    {
        if (count != 0)
            Text_addEnergy.text = "#+" + count;
        if (Wheel.OnSuperWheel)
        {
            if (Text_addEnergySuperWheel != null)
            {
                Text_addEnergySuperWheel.text = Text_addEnergy.text;
                // Turning the label off and back on restarts it before the 2-second hold.
                Text_addEnergySuperWheel.gameObject.SetActive(false);
                Text_addEnergySuperWheel.gameObject.SetActive(true);
                yield return new WaitForSeconds(2f);
                Text_addEnergySuperWheel.gameObject.SetActive(false);
            }
        }
        else
        {
            Text_addEnergy.gameObject.SetActive(false);
            Text_addEnergy.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            Text_addEnergy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restarts Coins[2], the same effect used for star wins and typeId 10, together with its
    /// sound.
    /// </summary>
    public void PlayGoldEff()
    {
        Coins[2].SetActive(false);
        Coins[2].SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");
    }
    /// <summary>
    /// 播放金币增长特效1 （星星*转盘倍数 + 金币增长）
    /// </summary>
    /// <param name="starMultiple"></param>
    /// <param name="moneyEffect">需要播放的金币特效动画对象</param>
    /// <returns></returns>
    IEnumerator StarMoneyEffect(long starMultiple, GameObject moneyEffect)
    {
        // The parent of xText acts as the multiplier panel; it stays hidden during the star
        // count-up and is reused for the "*multiple" stage.
        RectTransform rectTransForm = xText.transform.parent as RectTransform;
        rectTransForm.gameObject.SetActive(false);
        MoneyAni.SetActive(true);
        _starEffect.SetActive(true);
        AudioPlayer.Play("WheelStarShow.mp3");

        long showstarCount = 0;
        long totalStarCount = Global.userData.stars;
        levelText.gameObject.SetActive(true);
        // Sets the count-up length in frames: a targetFrameRate of 60 gives 72 frames. A
        // targetFrameRate of -1 rounds to -1, so the loop is skipped and the total shows at once.
        int frame = Mathf.RoundToInt(Application.targetFrameRate * 1.2f);

        levelText.text = "0";
        levelText.GetComponent<Animator>().enabled = true;
        AudioPlayer.Play("WheelStarEffect.mp3");

        for (int i = 0; i < frame; i++)
        {
            // Counts up from 0 to the star total. The last loop frame reaches only (frame-1)/frame
            // of the way, so the exact total is set after the loop.
            int value = (int)Mathf.Round(Mathf.Lerp(showstarCount, totalStarCount, i / (float)frame));
            levelText.text = value.ToString();
            yield return 0;
        }
        levelText.text = totalStarCount.ToString();
        levelText.GetComponent<Animator>().enabled = false;
        levelText.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(0.18f);
        levelText.gameObject.SetActive(false);

        xText.text = "*" + starMultiple;
        var targetPos = rectTransForm.localPosition;
        // Moves the panel to z -2.75 and tweens it back to its layout position in 0.1 seconds.
        rectTransForm.localPosition = new Vector3(targetPos.x, targetPos.y, -2.75f);
        xImgCanvasGroup.alpha = 1;
        rectTransForm.gameObject.SetActive(true);

        AudioPlayer.Play("WheelStarx100.mp3");
        rectTransForm.DOLocalMove(targetPos, 0.1f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.9f);
        xImgCanvasGroup.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        var activeScale = MoneyText.rectTransform.localScale;
        starMoneyTextCanvasGroup.alpha = 1;
        // The money shown is the star count times the multiple: 40 stars at a multiple of 100
        // formats 4000.
        MoneyText.text = Utils.FormatNum(Global.userData.stars * starMultiple);
        MoneyText.gameObject.SetActive(true);

        AudioPlayer.Play("WheelStarCoin.mp3");
        // Tweens the money text to 1.3 times its current scale; that scale is saved and restored
        // at the end, so repeated runs do not compound the growth.
        var goldScaleTween = MoneyText.rectTransform.DOScale(1.3f * activeScale, 0.5f).SetEase(Ease.OutCubic);

        moneyEffect.SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");

        Global.userData.Money.ResumeValue();
        yield return goldScaleTween.WaitForCompletion();

        var starMoneyTextFadeTween = starMoneyTextCanvasGroup.DOFade(0, 0.3f);
        yield return starMoneyTextFadeTween.WaitForCompletion();
        MoneyText.gameObject.SetActive(false);
        rectTransForm.gameObject.SetActive(false);
        // Restores the position and scale so the next run starts from the layout values.
        rectTransForm.localPosition = targetPos;
        MoneyText.rectTransform.localScale = activeScale;
        _starEffect.SetActive(false);
        MoneyAni.SetActive(false);
    }

    /// <summary>
    /// 播放金币增长特效2（X*倍数 + 金币增长）
    /// </summary>
    /// <param name="multiple"> 金币增长倍数 </param>
    /// <param name="minGold">金币基础值</param>
    /// <returns></returns>
    public IEnumerator MinGoldPrize(int multiple, long minGold)
    {
        // Follows the same stages as StarMoneyEffect but shows the base gold first and then the
        // animated multiplier. The total is minGold × multiple × BetData.Multiple: 500 × 2 × 3
        // gives 3000, and the badge reads "*6".
        RectTransform rectTransForm = xText.transform.parent as RectTransform;
        xImgMultipleText.text = "*" + multiple * BetData.Multiple;
        rectTransForm.gameObject.SetActive(false);
        MoneyAni.SetActive(true);
        xText.text = minGold.ToString();
        var targetPos = rectTransForm.localPosition;
        rectTransForm.localPosition = new Vector3(targetPos.x, targetPos.y, -2.75f);
        xImgCanvasGroup.alpha = 1;
        rectTransForm.gameObject.SetActive(true);

        AudioPlayer.Play("WheelStarx100.mp3");
        rectTransForm.DOLocalMove(targetPos, 0.1f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.63f);
        // Enabling the animator plays the multiplier badge 0.63 seconds after the panel lands.
        multipleAnimator.enabled = true;
        AudioPlayer.Play("Wheel_bet_star.mp3");
        yield return new WaitForSeconds(0.97f);

        xImgCanvasGroup.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        var activeScale = MoneyText.rectTransform.localScale;
        starMoneyTextCanvasGroup.alpha = 1;
        MoneyText.text = Utils.FormatNum(minGold * multiple * BetData.Multiple);
        MoneyText.gameObject.SetActive(true);

        AudioPlayer.Play("WheelStarCoin.mp3");
        var goldScaleTween = MoneyText.rectTransform.DOScale(1.3f * activeScale, 0.5f).SetEase(Ease.OutCubic);

        // Unlike the star path, this uses Coins[2] directly and leaves it on for 0.5 seconds after
        // the text fades.
        Coins[2].SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");

        Global.userData.Money.ResumeValue();
        yield return goldScaleTween.WaitForCompletion();

        var starMoneyTextFadeTween = starMoneyTextCanvasGroup.DOFade(0, 0.3f);
        yield return starMoneyTextFadeTween.WaitForCompletion();
        MoneyText.gameObject.SetActive(false);
        rectTransForm.gameObject.SetActive(false);
        rectTransForm.localPosition = targetPos;
        MoneyText.rectTransform.localScale = activeScale;

        //最后把元素还原
        MoneyAni.SetActive(false);
        multipleAnimator.enabled = false;
        xImgMultiple.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        Coins[2].SetActive(false);
        // Clears the wheel's playing flag itself, only at the very end of the sequence.
        Wheel.Instance.SetPlaying(false);
    }

    //窃取成功的动画
    private void ShowStealAnimation(object args)
    {
        // Shows the steal object and hides it through HidePrize after 6 seconds, without the sound
        // or the Steal event that the steal case in Prize sends.
        GameObject gobj = transform.FindChild("Steal").gameObject;
        gobj.SetActive(true);
        Hashtable prizeItem = Utils.Hash("stype", "steal", "obj", gobj, "delay", 6.0f);
        StartCoroutine(HidePrize(prizeItem));
    }
}
