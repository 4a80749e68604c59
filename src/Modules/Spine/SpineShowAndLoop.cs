/*
 * Each time the component is enabled, plays the show animation once on its SkeletonGraphic, waits
 * for it to finish, then switches to the looping animation.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

public class SpineShowAndLoop : MonoBehaviour {

    SkeletonGraphic mSpine;
    /// <summary>
    /// Looks up the SkeletonGraphic on first use and caches it.
    /// </summary>
    SkeletonGraphic spine
    {
        get
        {
            if (mSpine == null)
                mSpine = GetComponent<SkeletonGraphic>();
            return mSpine;
        }
    }
    [SerializeField]
    private string show;
    [SerializeField]
    private string loop;

    private void OnEnable()
    {
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        spine.ChangeAnimation(show, false);
        yield return spine.WaitForCompletion();
        spine.ChangeAnimation(loop, true);
    }


}
