using UnityEngine;

public class Autorotation : MonoBehaviour
{
    public Vector3 eulerAnglesVelocity;

    private void Update()
    {
        transform.Rotate(eulerAnglesVelocity * Time.deltaTime);
    }
}
