/*
 * Turtle pet with id 3. Its skill optionally waits a delay, then plays sound, scale animation and
 * the ShowTime rise, and enables its child sphere collider. Timed skill and happy motions follow,
 * and the turtle destroys itself about 6.03 s later (0.2 + 0.716 + 2.117 + 3).
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System;

public class Turtle : PetModel
{
    protected override void Awake()
    {
        base.Awake();
        id = 3;
    }

    //播放拉开动画
    public override IEnumerator PlayUIDetailShowMotion()
    {
        PlayUIDetailShowMotion(new Vector3(0.28f, -0.43f, -0.24f), 1f, 0.7f);
        animator.speed = 1.5f;
        yield return new WaitForSeconds(3.5f);
    }

    /// <summary>
    /// This evaluates to (0, 1.3, -0.86561).
    /// </summary>
    public static readonly Vector3 attckPosition = new Vector3(0, 1.3f, 0f) + new Vector3(0, 0, -0.86561f);
    public override IEnumerator UseSkill(Hashtable ht = null)
    {
        // The delay applies only when the boxed value is a float; an int or double stored under
        // "delay" is ignored.
        if (ht != null && ht.ContainsKey("delay") && ht["delay"] is float)
        {
            yield return new WaitForSeconds((float)ht["delay"]);
        }
        AudioPlayer.Play("PetTurtleSkill.mp3");
        PlayAnimScale();
        // The rise is started without waiting, so it runs alongside the rest of the sequence.
        StartCoroutine(ShowTime());
        GetComponentInChildren<SphereCollider>().enabled = true;
        yield return new WaitForSeconds(0.2f);
        PlaySkillMotion();
        yield return new WaitForSeconds(0.716f);
        StopAnimScale();
        yield return new WaitForSeconds(2.117f);
        PlayHappyMotion();
        yield return new WaitForSeconds(3f);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public override IEnumerator ShowTime()
    {
        // The turtle starts one unit below attckPosition, turned 180° about Y, and rises linearly
        // to it over 0.18 s.
        transform.localPosition = attckPosition + Vector3.down;
        transform.localEulerAngles = Vector3.up * 180;
        transform.DOLocalMove(attckPosition, 0.18f).SetEase(Ease.Linear);
        yield break;
    }
}
