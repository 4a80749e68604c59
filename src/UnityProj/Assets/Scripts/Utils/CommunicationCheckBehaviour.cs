/*
 * Forwards Unity's application pause and resume message to subscribers of a plain C# event.
 */
using System;
using UnityEngine;

public class CommunicationCheckBehaviour : MonoBehaviour 
{
    public event Action<bool> OnApplicationPauseEvent;
    private void OnApplicationPause(bool pause)
    {
        if (OnApplicationPauseEvent != null)
        {
            OnApplicationPauseEvent(pause);
        }
    }
}
