/*
 * Toggles an outline on the price text to mark whether the price is affordable.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;
using util;

#endregion

public class PriceStyleManager : MonoBehaviour
{
    public void UpdateData(bool afford)
    {
        Outline component = base.gameObject.GetComponent<Outline>();
        if (afford)
        {
            // The outline is created on the first affordable call, with a fixed colour and an
            // offset of 1.5 right and down. Later calls only enable or disable it and never remove
            // it.
            if (component == null)
            {
                component = base.gameObject.AddComponent<Outline>();
                Color32 color = new Color32(0xb9, 0x51, 0, 0xff);
                component.effectColor = color;
                component.effectDistance = new Vector2(1.5f, -1.5f);
            }
            else
            {
                component.enabled = true;
            }
        }
        else if (component != null)
        {
            component.enabled = false;
        }
    }
}
