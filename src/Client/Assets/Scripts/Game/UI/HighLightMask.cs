/*
 * Each LateUpdate, moves this RectTransform onto the target and copies the target's rect size;
 * with no target set it leaves itself unchanged.
 */
using UnityEngine;

public class HighLightMask : MonoBehaviour
{
    private RectTransform _target;

    public void SetTarget(RectTransform target)
    {
        _target = target;
    }

    private void LateUpdate()
    {
        if (_target == null)
        {
            return;
        }
        RectTransform rect = transform as RectTransform;
        rect.position = _target.position;
        rect.sizeDelta = _target.rect.size;
    }
}
