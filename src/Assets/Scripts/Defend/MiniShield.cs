using UnityEngine;

public class MiniShield : MonoBehaviour
{
    public float scale = 1f;
}
