/*
 * Forwards UI pointer presses on this object to the attack controller's Handle method and pointer
 * releases to its PointUp method.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DungeonClickController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public DungeonAttackController controller;

    public void OnPointerDown(PointerEventData eventData)
    {
        controller.Handle();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        controller.PointUp();
    }
}
