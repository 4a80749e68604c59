/*
 * Plays the add-money reward sequence as a coroutine: it shows the popup, spins the digit
 * animators against the Spine animation, stops them, plays the gold effect, and restores the money
 * value. It then hides the popup and pushes the current energy. The manager yields on PlayEffect,
 * so its unload waits for the whole sequence.
 */
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using XLua;

public class WheelDestinyAddMoneyEffect : MonoBehaviour, WheelDestinyEffectService
{
    [SerializeField]
    private Animator[] _animators;

    private Popup _popUp;

    [SerializeField]
    private SkeletonGraphic _spine;

    private void Awake()
    {
        this._popUp = base.GetComponentInChildren<Popup>(true);
    }

    public IEnumerator PlayEffect()
    {
        // Started separately so the popup's 0.6 second show runs alongside the sounds and
        // animations below.
        CoroutineProxy.Start(this._popUp.Show(0.6f));
        yield return new WaitForEndOfFrame();
        AudioPlayer.Play("Destiny_AddMoney_Words.mp3");
        AudioPlayer.Play("Destiny_AddMoney_Show.mp3");
        AudioPlayer.Play("Destiny_AddMoney_Action.mp3");
        this._spine.ChangeAnimation("appear", false, 1f);
        for (int i = 0; i < this._animators.Length; i++)
        {
            // A random speed of 0.9 to 1 per animator keeps the digits from spinning in lockstep.
            this._animators[i].speed = UnityEngine.Random.Range(0.9f, 1f);
            this._animators[i].SetTrigger("change");
        }
        yield return this._spine.WaitForCompletion();
        this._spine.ChangeAnimation("rotate", true, 1f);
        yield return this._spine.WaitForCompletion();
        // Stops the digits from the last animator to the first, waiting 0.1 seconds before each,
        // so with 8 animators the stop takes about 0.8 seconds.
        for (int j = this._animators.Length - 1; j >= 0; j--)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
            this._animators[j].SetTrigger("stop");
        }
        yield return this._spine.WaitForCompletion();
        this._spine.ChangeAnimation("loop", false, 1f);
        yield return this._spine.WaitForCompletion();
        this._spine.ChangeAnimation("loop", false, 1f);
        yield return this._spine.WaitForCompletion();
        Wheel.Instance.wheelEffect.PlayGoldEff();
        // Runs only after the gold effect starts, so the displayed money changes at the end of the
        // animation rather than when the data was parsed.
        Global.userData.Money.ResumeValue();
        yield return this._popUp.Hide();
        EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", (int)Global.userData.Energy.realValue }));
        // With a multiplier above 1, also animates the extra Multiple - 1 energy, for example 2
        // when Multiple is 3.
        if (BetData.Multiple > 1)
        {
            yield return Wheel.Instance.wheelEffect.EnergyTextAni(BetData.Multiple - 1);
        }
    }
}
