/*
 * Drives the wheel's show and hide transitions. Each Play coroutine re-enables and rebinds the
 * Animator, fires a trigger and restarts the matching effect object. It then waits until IsPlaying
 * turns false and calls Stop to switch everything off again. Callbacks can be registered once each
 * for three moments. Hide callbacks run inside PlayHideEffect, while the show-finish and
 * hide-finish lists run only when OnShowFinish or OnHideFinish is called from elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WheelGuideAnimator : MonoBehaviour
{
    [SerializeField]
    Animator _animator;

    [SerializeField]
    GameObject _showEff;

    [SerializeField]
    GameObject _hideEff;

    List<Action> _onHide = new List<Action>();
    List<Action> _onHideFinish = new List<Action>();
    List<Action> _onShowFinish = new List<Action>();

    void Awake()
    {
        // Starting stopped keeps the animator and both effect objects off until a Play coroutine
        // runs.
        Stop();
    }

    public IEnumerator PlayHideEffect()
    {
        AudioPlayer.Play("WheelSkinChange.mp3");
        _animator.enabled = true;
        // Rebind returns the animator to its initial state, so the trigger starts a fresh run even
        // if an earlier one stopped midway.
        _animator.Rebind();
        _animator.SetTrigger("hide");
        OnHide();
        // Deactivating first makes the effect restart even when it was already active.
        _hideEff.SetActive(false);
        _hideEff.SetActive(true);
        yield return new WaitWhile(IsPlaying);
        Stop();
    }

    public IEnumerator PlayShowEffect(float timeScale = 1)
    {
        _animator.enabled = true;
        var originTimeScale = _animator.speed;
        // Scales the current speed, so a speed of 1 with timeScale 0.5 plays at half speed; the
        // saved value is restored once the clip ends, before the 1.5 s hold.
        _animator.speed *= timeScale;
        _animator.Rebind();
        _animator.SetTrigger("show");
        _showEff.SetActive(false);
        _showEff.SetActive(true);
        yield return new WaitWhile(IsPlaying);
        _animator.speed = originTimeScale;
        yield return Yielders.GetWaitForSeconds(1.5f);
        Stop();
    }

    public bool IsPlaying()
    {
        // Layer 0 only; this is true while the animator is enabled and the current state's
        // normalized time is below 1, which a looping state passes after its first cycle.
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 && _animator.enabled;
    }

    public void MarkEventOnHide(Action onHide)
    {
        // Contains uses delegate equality, so registering the same callback again does not make it
        // fire twice.
        if (_onHide.Contains(onHide))
        {
            return;
        }
        _onHide.Add(onHide);
    }

    public void MarkEventOnHideFinish(Action onHideFinish)
    {
        if (_onHideFinish.Contains(onHideFinish))
        {
            return;
        }
        _onHideFinish.Add(onHideFinish);
    }

    public void MarkEventOnShowFinish(Action onShowFinish)
    {
        if (_onShowFinish.Contains(onShowFinish))
        {
            return;
        }
        _onShowFinish.Add(onShowFinish);
    }

    void OnHide()
    {
        if (_onHide != null)
        {
            for (int i = 0; i < _onHide.Count; i++)
            {
                // Null entries are skipped because the Mark methods accept null.
                if (_onHide[i] != null)
                {
                    _onHide[i]();
                }
            }
        }
    }

    public void OnShowFinish()
    {
        if (_onShowFinish != null)
        {
            for (int i = 0; i < _onShowFinish.Count; i++)
            {
                if (_onShowFinish[i] != null)
                {
                    _onShowFinish[i]();
                }
            }
        }
    }

    public void OnHideFinish()
    {
        if (_onHideFinish != null)
        {
            for (int i = 0; i < _onHideFinish.Count; i++)
            {
                if (_onHideFinish[i] != null)
                {
                    _onHideFinish[i]();
                }
            }
        }
    }

    public void Stop()
    {
        _animator.enabled = false;
        _showEff.SetActive(false);
        _hideEff.SetActive(false);
    }

}
