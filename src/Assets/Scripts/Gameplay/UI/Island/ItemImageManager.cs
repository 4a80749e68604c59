/*
 * Switches an Image between its default material and the building sketch material, based on a
 * boolean entry in a data table.
 */
#region Using Directives

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using util;

#endregion

public class ItemImageManager : MonoBehaviour
{
    public string attr = "active";

    private void updateData(Hashtable data)
    {
        Image component = base.gameObject.GetComponent<Image>();
        if (component != null)
        {
            // A missing key counts the same as false, so only an explicit true clears the sketch.
            // The entry must be a boxed bool.
            if (data.ContainsKey(this.attr))
            {
                if ((bool) data[this.attr])
                {
                    component.material = null;
                }
                else
                {
                    component.material = UIIslandUpgrade.buildSketch;
                }
            }
            else
            {
                component.material = UIIslandUpgrade.buildSketch;
            }
        }
    }
}
