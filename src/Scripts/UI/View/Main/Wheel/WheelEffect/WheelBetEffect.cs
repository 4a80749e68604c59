/*
 * Plays the on-screen reward for a wheel result, chosen by the "stype" string in the Hashtable
 * given to PlayEffect. BetPrize works in two passes: the first switch starts visuals, sounds and
 * events and picks a wait time, and after that wait a second switch schedules HidePrize with a
 * per-type delay to switch the effect object off again. Wheel.Instance.SetPlaying(true) is set at
 * the start; for every type but "shield" it is cleared right after the wait, and "shield" clears
 * it inside its own later branch. StarMoneyEffect runs the star-count and multiplier animation
 * inline for "starMutiple", and the energy-text coroutines are shared by the "tili" path and the
 * shield-to-spin event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class WheelBetEffect : WheelEffect
{
    [SerializeField] Animator starAnimator;
    [SerializeField] Text _betShieldText;
    /// <summary>
    /// Each listener added here is removed in OnDisable with the same name and handler, so
    /// enable/disable cycles keep the registrations paired.
    /// </summary>
    protected override void OnEnable()
    {
        EventCenter.AddListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.AddListener("AddEnergyEffect", AddEnergyEffect);
        EventCenter.AddListener("TiliEffect", TiliEffect);
    }
    protected override void OnDisable()
    {
        EventCenter.RemoveListener("WheelShieldToSpin", ShieldToSpin);
        EventCenter.RemoveListener("AddEnergyEffect",AddEnergyEffect);
        EventCenter.RemoveListener("TiliEffect", TiliEffect);
    }

    public override void PlayEffect(Hashtable ht)
    {
        // The coroutine runs on this MonoBehaviour, so deactivating its GameObject stops the
        // effect part-way and can leave the wheel's playing flag set.
        StartCoroutine(BetPrize(ht));
    }
    IEnumerator BetPrize(Hashtable ht)
    {
        var stype = (string)ht["stype"];
        // A missing typeId reads as 0 and is matched against the WheelEffectType cases like any
        // other value.
        var typeId = ht.ContainsKey("typeId") ? (int)ht["typeId"] : 0;
        long value = 0;
        // The boxed value is type-checked because unboxing a boxed int straight to long throws; an
        // int 100 becomes 100L, and any other boxed type leaves value at 0.
        if (ht.ContainsKey("value"))
            if (ht["value"].GetType() == typeof(int))
                value = Convert.ToInt64((int)ht["value"]);
            else if (ht["value"].GetType() == typeof(long))
                value = (long)ht["value"];

        GameObject effectObj = null;
        float waitTime = 1.0f;
        bool IsNewIslands = false;
        Animation anim = null;
        string voice = null;
        Wheel.Instance.SetPlaying(true);
        // Each case may set effectObj and waitTime; effectObj is later handed to HidePrize, which
        // switches it off.
        switch (stype)
        {
            case "starMutiple":
                effectObj = Coins[2];
                effectObj.SetActive(false);
                // The whole star animation runs before BetPrize continues, so waitTime is then set
                // to 0 and no extra pause follows.
                yield return StarMoneyEffect(value, effectObj);
                waitTime = 0;
                break;
            case "money":
                EventCenter.Invoke("WheelPlayBetRewardEffect", ht);
                voice = string.Empty;
                // typeId only selects the sound and which of Coins[0..2] plays; an unlisted id
                // gets the same choice as RandomCoin.
                switch (typeId)
                {
                    case (int)WheelEffectType.Coin:
                        voice = "WheelGoldSmall.mp3";
                        effectObj = Coins[0];
                        break;
                    case (int)WheelEffectType.NoobCoin:
                        voice = "WheelGoldNormal.mp3";
                        effectObj = Coins[0];
                        break;
                    case (int)WheelEffectType.BetCoin:
                        voice = "WheelGoldMed.mp3";
                        effectObj = Coins[1];
                        break;
                    case (int)WheelEffectType.SuperCoin:
                        voice = "WheelGoldGood.mp3";
                        effectObj = Coins[1];
                        break;
                    case (int)WheelEffectType.WheelCoin:
                        voice = "WheelGoldGreat.mp3";
                        effectObj = Coins[2];
                        break;
                    case (int)WheelEffectType.RandomCoin:
                        voice = "WheelGoldLarge.mp3";
                        effectObj = Coins[1];
                        break;
                    default:
                        voice = "WheelGoldLarge.mp3";
                        effectObj = Coins[1];
                        break;
                }
                // Switching off first, then on after 0.8 s, restarts the effect even when it was
                // still active from an earlier spin.
                effectObj.SetActive(false);

                yield return new WaitForSeconds(0.8f);
                effectObj.SetActive(true);
                AudioPlayer.Play(voice);
                waitTime = 0;
                Global.userData.Money.ResumeValue();
                break;
            case "prize":
                break;
            case "fire":
                // Nothing is hidden for "fire"; the 3 s wait only keeps the wheel locked while the
                // attack move starts.
                waitTime = 3.0f;
                AttackController.Instance.MoveToAttack();
                break;
            case "steal":
                // The effect is the child named "Steal"; the 6 s wait covers its animation before
                // the second switch stops and hides it.
                effectObj = transform.FindChild("Steal").gameObject;
                effectObj.SetActive(true);
                anim = effectObj.GetComponent<Animation>();
                if (anim != null)
                    anim.Play();
                waitTime = 6.0f;
                AudioPlayer.Play("WheelWinSteal.mp3");
                EventCenter.Invoke("Steal", (IslandData[])ht["islandDatas"]);
                break;
            case "tili":
                effectObj = energyEffect;
                Text_addEnergy.gameObject.SetActive(false);
                // The text is prepared but kept hidden until EnergyTextAni shows it; for example
                // tmpEnergy 5 with BetData.Multiple 3 gives "#+15", and a missing key gives an
                // empty string.
                Text_addEnergy.text = ht.ContainsKey("tmpEnergy") ? "#+" + ((int)ht["tmpEnergy"] * BetData.Multiple).ToString() : string.Empty;
                waitTime = 2.9f;
                effectObj.SetActive(true);
                AudioPlayer.Play("WheelWinSpins.mp3");
                break;
            case "shield":
                // With BetData.Multiple 2 the label reads "*2"; the shield animation itself starts
                // in the second switch.
                _betShieldText.text = "*" + BetData.Multiple;
                waitTime = 0.1f;
                break;
            case "carnival":
                // Carnival types other than "boom" and "gainCoin" do nothing here.
                switch (MonoSingleton<CarnivalMgr>.Instance.CurrentType)
                {
                    case "boom":
                        BombAttackController.Enter();
                        break;
                    case "gainCoin":
                        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.OpenCollectCoinsWin());
                        break;
                }
                break;
            case "help":
                MonoSingleton<FriendHelpMgr>.Instance.StartHelp();
                break;
            case "destiny":
                // Off-then-on restarts the destiny effect from its first frame.
                _destinyEff.SetActive(false);
                _destinyEff.SetActive(true);
                MonoSingleton<WheelDestinyMgr>.Instance.PlayEff();
                break;
            default:
                break;
        }

        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);
        if (stype != "shield")//在shield转完之后再解锁
            Wheel.Instance.SetPlaying(false);
        // p carries the type and the effect object to HidePrize; cases below add a "delay" in
        // seconds, boxed as float, which HidePrize unboxes.
        var p = Utils.Hash("stype", stype, "obj", effectObj);
        switch (stype)
        {
            case "money":
                p.Add("delay", 2.5f);
                StartCoroutine(HidePrize(p));
                break;
            case "starMutiple":
                p.Add("delay", 1.5f);
                StartCoroutine(HidePrize(p));
                break;
            case "prize":
                break;
            case "fire":
                break;
            case "steal":
                // The steal object is hidden with no delay, then BetPrize waits 2 s more before
                // the energy check.
                if (anim != null)
                    anim.Stop();
                StartCoroutine(HidePrize(p));
                yield return new WaitForSeconds(2f);
                break;
            case "tili":
                // Without "NewIsland", ht must hold "energy" as a boxed int, or the cast throws.
                if (IsNewIslands)
                    p.Add("NewIsland", true);
                else
                    p.Add("energy", (int)ht["energy"]);
                p.Add("delay", 1.0f);
                StartCoroutine(HidePrize(p));
                break;
            case "shield":
                // The shield keeps the wheel locked for 1.5 s of its animation, then unlocks; when
                // shield equals preShield an extra 2.2 s passes before the coroutine ends.
                effectObj = Shield.gameObject;
                effectObj.SetActive(false);
                effectObj.SetActive(true);
                shieldAudioId = AudioPlayer.Play("WheelWinShield.mp3");
                yield return Yielders.GetWaitForSeconds(1.5f);
                Wheel.Instance.SetPlaying(false);
                if (Global.islandData.shield == Global.islandData.preShield)
                    yield return Yielders.GetWaitForSeconds(2.2f);
                break;
            default:
                break;
        }
        // Runs only for non-shield results, after all waits above, so the energy check follows the
        // end of the effect.
        if (stype != "shield")//在shield转完之后再解锁
            CoroutineProxy.Start(CSharpSingleton<ShortCutManager>.Instance.CheckEnergy(new ReportModules(ReportPrimaryModuleID.play)));//转盘（含超级转盘）结束检测是否提示体力不足弹窗
    }

    protected override IEnumerator ShieldFly()
    {
        var floatingObj = Shield.gameObject;

        // During the novice guide the shield sound is paused for the guide's set pause time, then
        // resumed where it stopped.
        if(Global.userData.IsOnNoviceGuide)
        {
            AudioPlayer.Instance.Pause(shieldAudioId);
            yield return new WaitForSeconds(GuideMgr.Instance.wheelAnimationPauseTime);
            AudioPlayer.Instance.UnPause(shieldAudioId);
            yield return 0;
        }

        Hashtable opar = new Hashtable();
        // The fly-out starts from the world position of the shield's first child; the shield is
        // hidden 1.5 s after the event is raised.
        var coinTransform = floatingObj.transform.GetChild(0);
        opar["position"] = coinTransform.position;
        EventCenter.Invoke("ShieldFly", opar);
        yield return Yielders.GetWaitForSeconds(1.5f);
        floatingObj.SetActive(false);
    }

    public override IEnumerator shieldToSpinAni(object o)
    {
        yield return new WaitForSeconds(1f);

        var ht = (Hashtable)o;
        // Only a Hashtable whose "source" is "Wheel" does anything; other sources just end after
        // the 1 s wait.
        if (ht.ContainsKey("source") && (string)ht["source"] == "Wheel")
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", Global.userData.Energy.ValueInt));
            yield return new WaitForSeconds(0.2f);
            // Stopping the previous text coroutine keeps two runs from toggling the same label; a
            // missing or non-positive energy shows "#+1".
            if (coroutine != null)
                StopCoroutine(coroutine);
            var add = ht.ContainsKey("energy") && (int)ht["energy"] > 0 ? (int)ht["energy"] : 1;
            coroutine = StartCoroutine(EnergyTextAni(add));
        }
    }
    public override IEnumerator EnergyTextAni(int count = 0)
    {
        // A count of 0 keeps the current text, such as the "#+" value set in the "tili" branch.
        if (count != 0)
            Text_addEnergy.text = "#+" + count.ToString();
        if (Wheel.OnSuperWheel)
        {
            // On the super wheel the text is copied to its own label; when that label is not
            // assigned, nothing is shown.
            if (Text_addEnergySuperWheel != null)
            {
                Text_addEnergySuperWheel.text = Text_addEnergy.text;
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
    public override void ShieldRotateFinished()
    {
    }

    IEnumerator HidePrize(Hashtable ht)
    {
        // A missing delay means 0; obj may be null only for types that never touch it below.
        var delay = ht.ContainsKey("delay") ? (float)ht["delay"] : 0;
        var stype = ht.ContainsKey("stype") ? (string)ht["stype"] : string.Empty;
        var obj = ht.ContainsKey("obj") ? (GameObject)ht["obj"] : null;
        yield return new WaitForSeconds(delay);
        switch (stype)
        {
            case "money":
            case "starMutiple":
                obj.SetActive(false);
                break;
            case "tili":
                if (!ht.ContainsKey("NewIsland"))
                {
                    // Adds the stored energy with "noeffect", then shows the "+" text; the object
                    // is hidden once that 2 s text run ends.
                    EventCenter.Invoke("AddEnergy", Utils.Hash("energy", (int)ht["energy"], "noeffect", 1));
                    yield return EnergyTextAni();
                }
                else
                    yield return new WaitForSeconds(2f);

                obj.SetActive(false);
                break;
            case "steal":
                obj.SetActive(false);
                break;

        }
    }



    /// <summary>
    /// ★x100
    /// </summary>
    IEnumerator StarMoneyEffect(long starMultiple, GameObject moneyEffect)
    {
        // Plays in order: star counter, multiplier label dropping in, multiplier animation, then
        // the coin total growing and fading, and finally restores every changed object.
        var textParentTrans = xText.transform.parent as RectTransform;
        xImgMultipleText.text = "*" + BetData.Multiple;
        textParentTrans.gameObject.SetActive(false);
        MoneyAni.SetActive(true);
        _starEffect.SetActive(true);
        starAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("bet"));
        AudioPlayer.Play("WheelStarShow.mp3");

        #region 星星数量数字涨值动画
        long levelTextStrat = 0;
        long levelTextEnd = Global.userData.stars;
        levelText.gameObject.SetActive(true);
        // Frame count is targetFrameRate × 1.2, so 60 fps gives 72 frames; a negative
        // targetFrameRate (the Unity default is -1) gives -1, the loop is skipped and the text
        // jumps straight to the total.
        int levelTextFrame = Mathf.RoundToInt(Application.targetFrameRate * 1.2f); 
        
        levelText.text = 0.ToString();
        levelText.GetComponent<Animator>().enabled = true;
        AudioPlayer.Play("WheelStarEffect.mp3");
        for (int nFrame = 0; nFrame < levelTextFrame; nFrame++)
        {
            // t stays below 1 inside the loop, so the final value is written after it; with 500
            // stars and 72 frames, frame 36 shows 250.
            int nLevelNum = (int)Mathf.Round(Mathf.Lerp(levelTextStrat, levelTextEnd, (float)nFrame / (float)levelTextFrame));
            levelText.text = nLevelNum.ToString();
            yield return null;
        }

        levelText.text = levelTextEnd.ToString();
        
        levelText.GetComponent<Animator>().enabled = false;
        levelText.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.18f);
        #endregion

        levelText.gameObject.SetActive(false);
        xText.text = "*" + starMultiple;
        var localTransform = textParentTrans.localPosition;
        // The label starts at z -2.75 and tweens back to its saved position in 0.1 s.
        textParentTrans.localPosition = new Vector3(localTransform.x, localTransform.y, -2.75f);
        xImgCanvasGroup.alpha = 1;

        textParentTrans.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarx100.mp3");
        textParentTrans.DOLocalMove(localTransform, 0.1f).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(0.63F);

        multipleAnimator.enabled = true;
        AudioPlayer.Play("Wheel_bet_star.mp3");
        yield return new WaitForSeconds(0.97f);

        xImgCanvasGroup.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.1f);

        //*100后彩币涨值到当前数值
        var text3OldScale = MoneyText.rectTransform.localScale;
        starMoneyTextCanvasGroup.alpha = 1;
        // Shown amount is stars × starMultiple × BetData.Multiple, for example 40 × 100 × 2 = 8000
        // before formatting.
        MoneyText.text = Utils.FormatNum(Global.userData.stars * starMultiple * BetData.Multiple);
        MoneyText.gameObject.SetActive(true);
        AudioPlayer.Play("WheelStarCoin.mp3");
        var newScale = 1.3f * text3OldScale;
        // WaitForCompletion gives a yield instruction, so the coin effect and money update below
        // start while the scale tween is still running.
        var text3ScaleTween = MoneyText.rectTransform.DOScale(newScale, 0.5f).SetEase(Ease.OutCubic).WaitForCompletion();
        moneyEffect.SetActive(true);
        AudioPlayer.Play("WheelGoldExcellent.mp3");
        Global.userData.Money.ResumeValue();
        yield return text3ScaleTween;

        var text3Tween = starMoneyTextCanvasGroup.DOFade(0, 0.3f).WaitForCompletion();
        yield return text3Tween;

        MoneyText.gameObject.SetActive(false);
        textParentTrans.gameObject.SetActive(false);
        // Position and scale are put back so the next run starts from the same layout.
        textParentTrans.localPosition = localTransform;
        MoneyText.rectTransform.localScale = text3OldScale;
        MoneyAni.SetActive(false);
        _starEffect.SetActive(false);
        multipleAnimator.enabled = false;
        xImgMultiple.SetActive(false);
    }
    IEnumerator AniDelay(GameObject obj, bool Active, float delay = 0, float frame = 0)
    {
        yield return new WaitForSeconds(delay);
        // After the time delay it waits frame − 1 more frames, for example 2 frames when frame is
        // 3, and none when frame is 1 or less.
        for (int i = 1; i < frame; i++)
        {
            yield return null;
        }
        obj.SetActive(Active);
    }
}
