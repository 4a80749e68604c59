/*
 * Plays the subtract-money reward sequence. It has the same popup, digit-spin and Spine structure
 * as the add-money effect, but it also runs a parallel gold fly-back on _effNode and pushes the
 * current energy at the end. Unlike the add-money path it calls neither the gold effect nor
 * Money.ResumeValue.
 */
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using XLua;

public class WheelDestinySubMoneyEffect : MonoBehaviour, WheelDestinyEffectService
{
    [SerializeField]
    private Animator[] _animators;

    private Popup _popUp;

    [SerializeField]
    private SkeletonGraphic _spine;

    [SerializeField]
    private RectTransform _effNode;

    private void Awake()
    {
        this._popUp = base.GetComponentInChildren<Popup>(true);
    }

    public IEnumerator PlayEffect()
    {
        CoroutineProxy.Start(this._popUp.Show(0.6f));
        yield return new WaitForEndOfFrame();
        AudioPlayer.Play("Destiny_SubMoney_Words.mp3");
        AudioPlayer.Play("Destiny_SubMoney_Show.mp3");
        AudioPlayer.Play("Destiny_SubMoney_Action.mp3");
        // Runs on its own alongside the Spine sequence, using _effNode as its transform.
        CoroutineProxy.Start(UIMain.GoldFlyBackCoroutine(this._effNode, 3.2f, 0.25f));
        this._spine.ChangeAnimation("appear", false, 1f);
        for (int i = 0; i < this._animators.Length; i++)
        {
            this._animators[i].speed = UnityEngine.Random.Range(0.9f, 1f);
            this._animators[i].SetTrigger("change");
        }
        yield return this._spine.WaitForCompletion();
        // Here "rotate" plays once and "loop" repeats, the opposite of the add-money effect.
        this._spine.ChangeAnimation("rotate", false, 1f);
        yield return this._spine.WaitForCompletion();
        this._spine.ChangeAnimation("loop", true, 1f);
        // Stops the digits from the last to the first, waiting 0.15 seconds after each trigger
        // rather than before it.
        for (int j = this._animators.Length - 1; j >= 0; j--)
        {
            this._animators[j].SetTrigger("stop");
            yield return Yielders.GetWaitForSeconds(0.15f);
        }
        yield return this._spine.WaitForCompletion();
        // A short pause after the Spine completes, before the popup hides.
        yield return Yielders.GetWaitForSeconds(0.6f);
        yield return this._popUp.Hide();
        EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", (int)Global.userData.Energy.realValue }));
        if (BetData.Multiple > 1)
        {
            yield return Wheel.Instance.wheelEffect.EnergyTextAni(BetData.Multiple - 1);
        }
    }
}
