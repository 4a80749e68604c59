/*
 * Jitters a UI element's local position, z rotation or scale every frame while the component is
 * enabled, around the values it had at Awake. Shake picks the kind and enables the component, and
 * disabling it restores all three values. It also shakes from the start if it is enabled in the
 * scene.
 */
using UnityEngine;

public class UIShaker : MonoBehaviour
{
    public enum ShakeType
    {
        Position,
        Rotation,
        Scale,
    }

    [SerializeField]
    private ShakeType _type = ShakeType.Position;
    [SerializeField]
    private float _range = 5f;

    private Vector3 _originPosition;
    private Vector3 _originEuler;
    private Vector3 _originScale;

    private void Awake()
    {
        // Captured only once. If the object is moved after Awake, a shake snaps it back to these
        // values.
        _originPosition = transform.localPosition;
        _originEuler = transform.localEulerAngles;
        _originScale = transform.localScale;
    }

    public void Shake(ShakeType type)
    {
        _type = type;
        enabled = true;
    }

    private void Update()
    {
        float offset = Random.Range(-_range, _range);
        switch (_type)
        {
            case ShakeType.Position:
                // x and y each get their own random offset within plus or minus _range.
                transform.localPosition = _originPosition + new Vector3(offset, Random.Range(-_range, _range), 0f);
                break;
            case ShakeType.Rotation:
                // The rotation offset is in degrees about z.
                transform.localEulerAngles = _originEuler + new Vector3(0f, 0f, offset);
                break;
            case ShakeType.Scale:
                // Range is treated as a percentage here, so a range of 5 scales between 0.95 and
                // 1.05 times the original.
                transform.localScale = _originScale * (1f + offset * 0.01f);
                break;
        }
    }

    private void OnDisable()
    {
        transform.localPosition = _originPosition;
        transform.localEulerAngles = _originEuler;
        transform.localScale = _originScale;
    }
}
