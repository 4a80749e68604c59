/*
 * Sends "buyItem" up the hierarchy with this object's name.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public void buy()
    {
        SendMessageUpwards("buyItem", gameObject.name);
    }
}
