using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PressHandler : MonoBehaviour, IPointerDownHandler
{
	[System.Serializable]
	public class ButtonPressEvent : UnityEvent { }

	/// <summary>
	/// Callback executed when the pointer is pressed down.
	/// </summary>
	public ButtonPressEvent OnPress = new ButtonPressEvent();
 

	public void OnPointerDown(PointerEventData eventData)
	{
		OnPress.Invoke();
	}


}
