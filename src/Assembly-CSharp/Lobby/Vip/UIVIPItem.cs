/*
 * Sets the item's child text, and shows and sets the localized icon only when a non-empty icon key
 * is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVIPItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _iconGO;

    [SerializeField]
    private LocalizationSprite _icon;

    public void Init(string str, string icon = null)
    {
        Text text = GetComponentInChildren<Text>();
        text.text = str;

        _iconGO.SetActive(!string.IsNullOrEmpty(icon));
        if (_iconGO.activeSelf)
            _icon.SetSprite(icon);
    }
}
