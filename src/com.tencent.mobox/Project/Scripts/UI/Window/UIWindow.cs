/*
 * A window whose InitWindow only activates its object; NowLayer is public.
 */
using UnityEngine;

public class UIWindow : MonoBehaviour
{
    public int NowLayer;

    public void InitWindow()
    {
        gameObject.SetActive(true);
    }
}
