/*
 * Turns a horizontal swipe on this object into a role change on the linked UIHandbook.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIHandbookSlider : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler
{
    #region bind var
    [SerializeField] private UIHandbook _uiHandbook;
    #endregion
    private Vector2 _fingerPos = Vector2.zero;

    public void OnPointerDown(PointerEventData eventData)
    {
        _fingerPos = eventData.position;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Drag(eventData.position);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Drag(eventData.position);
    }

    private void Drag(Vector2 pos)
    {
        // Vector2.zero marks no press pending; resetting it prevents exit and up from both firing.
        if (_fingerPos == Vector2.zero)
        {
            return;
        }

        Vector2 distance = pos - _fingerPos;
        _fingerPos = Vector2.zero;
        // The swipe must exceed 80 pixels; a -100 swipe calls OnRoleChange(true).
        if (Mathf.Abs(distance.x) <= 80)
        {
            return;
        }

        _uiHandbook.OnRoleChange(distance.x < 0);
    }
}
