/*
 * Relays the end of a rotation animation to parent objects as ShieldRotateFinished.
 */
using UnityEngine;

public class ShieldRotate : MonoBehaviour
{
    public ShieldRotate()
    {
    }

    public void RotateFinished()
    {
        base.SendMessageUpwards("ShieldRotateFinished");
    }
}
