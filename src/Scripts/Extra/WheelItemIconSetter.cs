/*
 * Shows the cached sprite for an item type at native size, or hides the Image when the cache has
 * none.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelItemIconSetter : MonoBehaviour
{
    [SerializeField]
    Image _img;

    void Awake()
    {
        // Replaces any serialized reference with the Image on this same object.
        _img = GetComponent<Image>();
    }

    public void SetIcon(string type)
    {
        var sprite = Wheel.Instance.RscCache.GetSprite(type);
        if (sprite != null)
        {
            _img.enabled = true;
            _img.sprite = sprite;
            _img.SetNativeSize();
        }
        else
        {
            _img.enabled = false;
        }
    }

}
