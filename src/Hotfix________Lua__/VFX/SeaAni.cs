/*
 * Scrolls the sea texture vertically over time, and tints it once in Awake according to the local
 * hour.
 */
using UnityEngine;
using System;

public class SeaAni : MonoBehaviour
{
    private Material mat;
    public Vector2 scroll;
    public Color baitian;
    public Color huanghun;
    public Color wanshang;
    
    void Awake()
    {
        mat = Utils.GetSharedMaterial(transform.GetComponent<MeshRenderer>());

        SetSeaColor_ByTime();
    }

    void Update()
    {
        float deltaTime = Time.timeSinceLevelLoad;
        
        // IEEERemainder keeps the offset within half of scroll.y either side of zero. For example,
        // time 7, scroll (0.1, 0.5): 0.7 remainder 0.5 gives 0.2.
        mat.SetTextureOffset("_MainTex", new Vector2(0, (1f * (float)Math.IEEERemainder(deltaTime * scroll.x, scroll.y))));
    }
    
    private void SetSeaColor_ByTime()
    {
        var now = DateTime.Now;
        // Hours are shifted by one: local 6:00–16:59 gives day, 17:00–20:59 gives dusk, and any
        // other hour gives night.
        int hour = now.Hour + 1;
        if (hour > 6 && hour < 18)
        {
            mat.SetColor("_Lightness", baitian);
        }
        else if (hour >= 18 && hour <= 21)
        {
            mat.SetColor("_Lightness", huanghun);
        }
        else
        {
            mat.SetColor("_Lightness", wanshang);
        }
            
    }
}
