/*
 * Pins the object to the shared height positionY or returns it to the local position it had at
 * Start. This runs every LateUpdate, so it applies after the frame's movement.
 */
using UnityEngine;

//技能特效移动的限制位置
public class IslandEffectLimiter : MonoBehaviour
{
    public static float positionY = 0;
    private Vector3 localPosition;
    private Transform _transform;

    void Start()
    {
        _transform = transform;
        localPosition = _transform.localPosition;
    }

    void LateUpdate()
    {
        // && binds tighter than ||. The height is set when the object is above positionY, or when
        // it is at or below it and its local y has dropped under the starting value.
        if (_transform.position.y > positionY || _transform.position.y <= positionY && _transform.localPosition.y < localPosition.y)
        {
            _transform.position = new Vector3(_transform.position.x, positionY, _transform.position.z);
        }
        else
        {
            _transform.localPosition = localPosition;
        }
    }
}
