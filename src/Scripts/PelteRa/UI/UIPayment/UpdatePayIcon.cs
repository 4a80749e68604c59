/*
 * Swaps the image's sprite on UpdateIcon: the iOS sprite on an iPhone player, the other sprite
 * anywhere else.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdatePayIcon : MonoBehaviour
{
    [SerializeField] Image _icon;
    [SerializeField] Sprite _googleIcon;
    [SerializeField] Sprite _iosIcon;

    public void UpdateIcon()
    {
        _icon.sprite = Application.platform == RuntimePlatform.IPhonePlayer ? _iosIcon : _googleIcon;
    }
}
