using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class RaycastHelper : MonoBehaviour, IPointerClickHandler
{
    public Action OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null)
        {
            OnClick();
        }
    }
}
