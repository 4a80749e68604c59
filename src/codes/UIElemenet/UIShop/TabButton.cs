/*
 * Holds one tab's button and its selected image; TabGroup toggles that image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButton : MonoBehaviour
{
    public Button button;
    public RectTransform selectedImage;
}
