/*
 * Drives a single on-screen Spine effect. Initialize loads it once and instantiates it under the
 * UI camera, Play runs the show animation and then switches to a looping one, and Hide plays the
 * disappear animation. An extra effect object stays hidden until the delayed call set up in Play
 * turns it on.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Spine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CashKingEffect : MonoBehaviour
{
    public static CashKingEffect instance;
    /// <summary>
    /// Static so that OnDestroy can unload the asset that Initialize loaded.
    /// </summary>
    private static GameAssetRequest request;

    public SkeletonAnimation skeleton;
    public RoundHeadAttacher attacher;
    public GameObject effect;

    void Awake()
    {
        effect.SetActive(false);
        // 初始化骨骼动画
        skeleton.Initialize(false);
        // These mix times smooth each switch between the animations over 0.1 seconds.
        skeleton.state.Data.SetMix("show", "loop", 0.1f);
        skeleton.state.Data.SetMix("loop", "disappear", 0.1f);
        skeleton.state.Data.SetMix("show", "disappear", 0.1f);
    }

    void OnEnable()
    {
        effect.SetActive(false);
    }

    void OnDestroy()
    {
        request.Unload();
    }

    public static IEnumerator Initialize()
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Steal/CashKingEffect");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject) as GameObject;
            go.transform.SetParent(Global.uiCamera.transform, false);
            instance = go.GetComponent<CashKingEffect>();
        }
    }

    void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Unsubscribing first stops each completed cycle of the loop animation from calling this
        // handler again.
        skeleton.state.Complete -= OnAnimationComplete;
        skeleton.state.SetAnimation(0, "loop", true);
    }

    public void Play(float delayEff)
    {
        GameTimeCallback.AddEvent(this.gameObject, DelayCall, delayEff);
        skeleton.state.SetAnimation(0, "show", false);
        skeleton.state.Complete += OnAnimationComplete;
    }

    void DelayCall()
    {
        effect.SetActive(true);
    }

    public void Hide()
    {
        effect.SetActive(false);
        // Removing the handler keeps the completion of disappear, or of an unfinished show, from
        // starting the loop animation again.
        skeleton.state.Complete -= OnAnimationComplete;
        skeleton.state.SetAnimation(0, "disappear", false);
    }
}
