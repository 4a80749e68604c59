/*
 * Logs each call from an animation event and relays it to parent objects as AnimationEvent.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviour
{
    public void Listener()
    {
        Debug.Log("Listener called");
        base.SendMessageUpwards("AnimationEvent");
    }
}
