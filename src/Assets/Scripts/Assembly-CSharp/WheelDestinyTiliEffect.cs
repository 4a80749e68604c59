/*
 * Plays the energy reward: the object starts hidden and appears only when PlayEffect runs, and
 * sounds are timed against the Spine animation. Energy is reported in two steps so the base reward
 * and the multiplier bonus animate separately.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using XLua;

public class WheelDestinyTiliEffect : MonoBehaviour, WheelDestinyEffectService
{
    [SerializeField]
    private SkeletonGraphic _spine;

    private void Awake()
    {
        // Hidden on Awake so the instantiated prefab shows nothing until the manager calls
        // PlayEffect.
        base.gameObject.SetActive(false);
    }

    public IEnumerator PlayEffect()
    {
        yield return new WaitForEndOfFrame();
        base.gameObject.SetActive(true);
        this._spine.ChangeAnimation("animation", false, 1f);
        AudioPlayer.Play("Destiny_Tili_Words.mp3");
        AudioPlayer.Play("Destiny_Tili_Show.mp3");
        yield return Yielders.GetWaitForSeconds(1f);
        AudioPlayer.Play("Destiny_Tili_Action.mp3");
        yield return Yielders.GetWaitForSeconds(1.2f);
        // Captured so the full total can be sent after the first, reduced update.
        long energy = Global.userData.Energy.realValue;
        // Holds back the multiplier share: with energy 50 and Multiple 3 this sends 48; with
        // Multiple 1 it already sends 50.
        EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", (int)Global.userData.Energy.realValue - BetData.Multiple + 1 }));
        yield return this._spine.WaitForCompletion();
        this._spine.gameObject.SetActive(false);
        // Animates the base reward amount, truncated from long to int.
        yield return Wheel.Instance.wheelEffect.EnergyTextAni((int)MonoSingleton<WheelDestinyMgr>.Instance.GetRewardNum());
        if (BetData.Multiple > 1)
        {
            yield return Yielders.GetWaitForSeconds(0.1f);
            // Sends the full captured total, then animates the remaining Multiple - 1, for example
            // 2 when Multiple is 3.
            EventCenter.Invoke("AddEnergy", Utils.Hash(new object[] { "energy", (int)energy }));
            yield return Wheel.Instance.wheelEffect.EnergyTextAni(BetData.Multiple - 1);
        }
    }
}
