/*
 * Turns three public methods, which can be called by name such as from animation events, into C#
 * events for listeners. Each method raises its event only when a handler is subscribed, so a call
 * with no listeners does nothing.
 */
using UnityEngine;
using System;

public class UIMapAerialViewNewIslandAni : MonoBehaviour
{
    public event Action OnReachTarget;

    public event Action OnDropDownComplete;

    public event Action OnWantPlayAudio;

    public void OnFindNewIslandReachTarget()
    {
        if (OnReachTarget != null)
        {
            OnReachTarget();
        }
    }

    public void OnFindNewIslandDropDownComplete()
    {
        if (OnDropDownComplete != null)
        {
            OnDropDownComplete();
        }
    }

    public void OnFindNewIslandWantPlayAudio()
    {
        if (OnWantPlayAudio != null)
        {
            OnWantPlayAudio();
        }
    }
}
