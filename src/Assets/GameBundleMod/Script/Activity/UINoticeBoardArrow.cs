/*
 * Shows or hides a notice-board arrow button and points the arrow up or down for expanded or
 * collapsed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UINoticeBoardArrow : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private Transform _arrow;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void AddBtnEvent(UnityAction onClick)
    {
        gameObject.SetActive(true);
        // Each call adds one more listener, so calling twice makes one click run both handlers.
        _button.onClick.AddListener(onClick);
    }

    public void OnChangeArrow(bool isExpand)
    {
        // Expanded turns the arrow 180 degrees about z; collapsed resets it.
        _arrow.localEulerAngles = isExpand ? new Vector3(0f, 0f, 180f) : Vector3.zero;
    }
}
