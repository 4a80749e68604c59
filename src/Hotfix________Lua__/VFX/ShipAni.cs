/*
 * Rotates the object from start to dest euler angles over totalFrame frames, then starts over,
 * updating only every third frame.
 */
using UnityEngine;

public class ShipAni : MonoBehaviour
{
    public Vector3 dest;
    public Vector3 start;

    float frame;
    public int totalFrame = 1000;


    Material mat;

    void Awake()
    {
        mat = transform.GetComponentInChildren<MeshRenderer>(true).material;
    }

    float percent
    {
        set
        {
            transform.localEulerAngles = Vector3.Lerp(start, dest, value);
            // The setter runs only on multiples of 3, so alpha changes on every 300th frame.
            if (frame % 100 == 0)
            {
                mat.SetFloat("_Alpha", 1 - value * 0.5f);
            }
        }
    }

    void Update()
    {
        frame += 1;
        if (frame % 3 == 0)
        {
            // frame is a float, so the division is fractional; frame 300 of 1000 gives 0.3 and an
            // alpha of 0.85.
            percent = frame / totalFrame;
        }
        
        // frame reaches totalFrame + 1 before wrapping to 0.
        if(frame > totalFrame)
        {
            frame = 0;
        }
    }

    void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
