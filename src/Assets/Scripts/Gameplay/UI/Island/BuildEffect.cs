/*
 * Plays a one-shot build animation with a sound under this object, then removes itself. Play wraps
 * starting the PlayInternal coroutine in a GameTask and starts listening for camera status
 * changes. On first use PlayInternal loads and instantiates the effect prefab. It then runs the
 * Spine animation once and, when it completes, destroys the effect and this component and calls
 * CompleteTask. CompleteTask completes the task and drops the camera listener, and it is also
 * reached early when the camera leaves island status.
 */
#region Using Directives

using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using util;

#endregion

public class BuildEffect : MonoBehaviour
{
    private GameAssetRequest effectRequest;
    private GameObject effect;
    private SkeletonGraphic skeleton;
    private GameTask task;

    public void Play()
    {
        // The task is built only on the first Play call and reused by later calls.
        this.task = this.task ?? new GameTask(delegate {
            base.StartCoroutine(this.PlayInternal());
        });
        this.task.Invoke();
        EventCenter.AddListener("CameraStatus", new UnityAction<object>(this.OnCameraChanged));
    }

    private IEnumerator PlayInternal()
    {
        if (this.effect == null)
        {
            this.effectRequest = GameAssets.LoadAsync<GameObject>("Effects/Effect_Build/BuildEffect");
            yield return this.effectRequest;
            GameObject prefab = this.effectRequest.asset as GameObject;
            this.effect = UnityEngine.Object.Instantiate<GameObject>(prefab);
            this.skeleton = this.effect.GetComponentInChildren<SkeletonGraphic>();
            this.skeleton.transform.localScale = Vector3.one * 1.15f;
            this.effect.SetActive(false);
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // object instead of its world pose.
            this.effect.transform.SetParent(this.transform, false);
        }
        yield return new WaitForEndOfFrame();
        AudioPlayer.Play("BuildEffect.mp3");
        this.effect.SetActive(true);
        this.skeleton.ChangeAnimation("animation", false, 1f);
        this.StartCoroutine(this.PlayBuildAudio());
        yield return this.skeleton.WaitForCompletion();
        this.effect.SetActive(false);
        UnityEngine.Object.Destroy(this.effect);
        // Destroying this component also stops PlayBuildAudio, so the guide clip only plays if the
        // animation runs longer than 1.6 seconds.
        UnityEngine.Object.Destroy(this);
        this.CompleteTask();
    }

    private void OnCameraChanged(object args)
    {
        if ((Global.Camera.Status != CameraStatus.Island) && (this.task != null))
        {
            this.CompleteTask();
        }
    }

    public void CompleteTask()
    {
        this.task.Complete();
        EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(this.OnCameraChanged));
    }

    private IEnumerator PlayBuildAudio()
    {
        yield return new WaitForSeconds(1.6f);
        if (!Global.userData.IsOnNoviceGuide && (Global.islandData.islandId == 1))
        {
            GuideAudioPlayer.Instance.PlayBuildFinishAudio();
        }
    }

    /// <summary>
    /// Runs after Destroy(this) at the end of the effect and releases the asset that PlayInternal
    /// loaded, if a load was started.
    /// </summary>
    private void OnDestroy()
    {
        if (this.effectRequest != null)
        {
            this.effectRequest.Unload();
        }
    }
}
