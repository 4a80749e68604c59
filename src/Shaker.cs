/*
 * Jitters the object's local position each frame by a random offset within plus or minus
 * positionRange, around where it stood when Shake was first called. Stop puts it back, and
 * repeated Shake calls keep the first saved position.
 */
using UnityEngine;

public class Shaker : MonoBehaviour
{
    public Vector3 positionRange = new Vector3(0.1f, 0.1f, 0f);

    private bool _shaking;
    private Vector3 _originalPosition;

    public void Shake()
    {
        if (!_shaking)
        {
            _originalPosition = transform.localPosition;
            _shaking = true;
        }
    }

    public void Stop()
    {
        if (_shaking)
        {
            _shaking = false;
            transform.localPosition = _originalPosition;
        }
    }

    private void Update()
    {
        if (!_shaking)
        {
            return;
        }
        transform.localPosition = _originalPosition + new Vector3(
            Random.Range(-positionRange.x, positionRange.x),
            Random.Range(-positionRange.y, positionRange.y),
            Random.Range(-positionRange.z, positionRange.z));
    }
}
