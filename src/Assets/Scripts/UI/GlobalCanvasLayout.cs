/*
 * On Awake, reparents this object under CanvasSingleton's canvas, keeping its local transform
 * values.
 */
using UnityEngine;

public class GlobalCanvasLayout : MonoBehaviour
{
    void Awake()
    {
        transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }
}
