/*
 * Fades in a Spine guide character each time it is enabled. On the first guide showing it plays
 * animation "1" once and waits for it to finish; otherwise it fades in over 0.3 s. Both paths then
 * loop animation "2".
 */
using DG.Tweening;
using System.Collections;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonGraphic))]
public class GuideRole : MonoBehaviour
{
    private SkeletonGraphic skeleton;

    private void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
        // The 0.1 s mix smooths the switch from "1" to "2" that Play makes after the one-shot
        // finishes.
        skeleton.AnimationState.Data.SetMix("1", "2", 0.1f);
    }

    private void OnEnable()
    {
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        // Alpha starts at 0 so the character is not visible before its fade. On the first showing,
        // DOFade(1, 0) snaps it visible after 0.1 s.
        UIUtils.SetAlpha(skeleton, 0);
        if (GuideMgr.Instance.GetIsFirstShowGuide())
        {
            skeleton.ChangeAnimation("1", false, 1f);
            skeleton.enabled = true;
            skeleton.DOFade(1, 0).SetDelay(0.1f);
            yield return skeleton.WaitForCompletion();
        }
        else 
        {
            skeleton.DOFade(1, 0.3f).SetDelay(0.2f);
        }
        skeleton.ChangeAnimation("2", true, 1f);
        skeleton.enabled = true;
    }

    public void Hide()
    {
        // The skeleton is still null if Hide runs before this object's Awake, for example when the
        // dialog hides an inactive role.
        if (skeleton == null)
            return;
        UIUtils.SetAlpha(skeleton, 0);
        skeleton.enabled = false;
    }
}
