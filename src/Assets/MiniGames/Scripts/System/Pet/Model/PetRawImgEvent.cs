/*
 * Forwards drags, presses and releases on this object as "PetRawImg" events tagged with the parent
 * UIPet2nd's id, so listeners can tell which pet was touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PetRawImgEvent : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private UIPet2nd pet2nd;

    private void Awake()
    {
        // Handlers read pet2nd.id, so a UIPet2nd must sit on this object or an ancestor.
        pet2nd = GetComponentInParent<UIPet2nd>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal pointer movement scales by 0.7, so a 10-pixel rightward drag sends rotate 7.
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "rotate", eventData.delta.x * 0.7f));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "pointerDown", true));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        EventCenter.Invoke("PetRawImg", Utils.Hash("id", pet2nd.id, "pointerUp", true));
    }
}
