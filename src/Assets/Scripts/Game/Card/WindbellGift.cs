/*
 * Animates one gift on the windbell with Spine expressions. It idles on "daiji", switches to
 * "jingya", "xiao" or "ku" on request, and falls back to "daiji" after five completed loops of
 * "xiao" or "ku". It also scales in on appearance with a DOTween tween.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class WindbellGift : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    private Vector3 initScale;

    private void Awake()
    {
        // Captured from the gift's own transform, then applied to the child skeleton's transform
        // in OnAppear.
        initScale = transform.localScale;
        skeletonAnimation.Initialize(false);
        // 0.2 s crossfades between the expressions, only in the directions listed.
        skeletonAnimation.state.Data.SetMix("daiji", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "daiji", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "ku", 0.2f);
        skeletonAnimation.state.Data.SetMix("jingya", "xiao", 0.2f);
        skeletonAnimation.state.Data.SetMix("ku", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("ku", "daiji", 0.2f);
        skeletonAnimation.state.Data.SetMix("xiao", "jingya", 0.2f);
        skeletonAnimation.state.Data.SetMix("xiao", "daiji", 0.2f);
    }

    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so the handler is attached once per enable;
        // enabling also restarts the idle loop.
        skeletonAnimation.state.Complete += OnComplete;
        PlayStandBy();
    }

    private void OnDisable()
    {
        skeletonAnimation.state.Complete -= OnComplete;
    }

    public void OnAppear(bool animation, float delay)
    {
        // With animation, the skeleton starts at zero scale and grows to initScale over 0.5 s with
        // an OutBack overshoot after the given delay; otherwise it snaps to initScale.
        skeletonAnimation.transform.localScale = animation ? Vector3.zero : initScale;
        if (animation)
            skeletonAnimation.transform.DOScale(initScale, 0.5f).SetDelay(delay).SetEase(Ease.OutBack);
    }

    public void PlayFear()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "jingya" : "jingya", true);
    }

    public void PlayLaugh()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "xiao" : "xiao", true);
    }

    public void PlayCry()
    {
        skeletonAnimation.state.SetAnimation(0, "ku", true);
    }

    public void PlayStandBy()
    {
        skeletonAnimation.state.SetAnimation(0, UnityEngine.Random.value < 0.5f ? "daiji" : "daiji", true);
    }

    private void OnComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // "jingya" is not checked here, so it keeps looping until another call replaces it.
        if (loopCount >= 5 && skeletonAnimation.AnimationName.EqualsAny("xiao", "ku"))
            PlayStandBy();
    }
}
