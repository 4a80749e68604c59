/*
 * Fades this mesh's material alpha linearly from 1 to 0 over lifeCycle seconds, then destroys the
 * object.
 */
using UnityEngine;

public class FadInOut : MonoBehaviour
{
    public float lifeCycle = 1f;

    private float _startTime;
    private Material _material;

    private void Start()
    {
        _startTime = Time.time;
        // Renderer.material gives this renderer its own material copy, so the fade does not touch
        // other objects that share the material.
        _material = GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        // For example, with lifeCycle 2, after 0.5 seconds percent is 0.25 and alpha is 0.75.
        float percent = (Time.time - _startTime) / lifeCycle;
        if (percent >= 1f)
        {
            Destroy(gameObject);
            return;
        }
        Color color = _material.color;
        color.a = 1f - percent;
        _material.color = color;
    }
}
