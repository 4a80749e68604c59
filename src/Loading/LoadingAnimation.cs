/*
 * Plays a Spine intro each time the object is enabled, then switches to a looping animation;
 * playing reports whether the intro is still running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class LoadingAnimation : MonoBehaviour
{
    SkeletonGraphic skeleton;

    bool mPlaying;

    void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
    }

    void OnEnable()
    {
        // Kept invisible until the end of the current frame, when the intro starts.
        UIUtils.SetAlpha(skeleton, 0f);
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        mPlaying = true;
        //等一帧再开始动画
        yield return new WaitForEndOfFrame();
        UIUtils.SetAlpha(skeleton, 1f);
        skeleton.ChangeAnimation("chuchang", false, 1f);
        yield return skeleton.WaitForCompletion();
        skeleton.ChangeAnimation("loop", true, 1f);
        mPlaying = false;
    }

    public bool playing
    {
        get { return mPlaying; }
    }
}
