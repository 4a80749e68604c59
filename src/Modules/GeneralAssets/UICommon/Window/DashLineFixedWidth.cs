/*
 * Whenever the parent's width has changed, checked each frame, resizes this dash image to the
 * smallest whole number of sprite widths that covers the parent width minus the horizontal insets
 * read in Start, and centres it with equal left and right offsets.
 */
using UnityEngine;
using XLua;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class DashLineFixedWidth : MonoBehaviour 
{
    RectTransform rectTransform;
    float offsetWidth;
    float imageWidth;
    float width;
    void Start()
    {
        this.rectTransform = transform as RectTransform;
        offsetWidth = rectTransform.offsetMin.x - rectTransform.offsetMax.x;
        Image image = GetComponent<Image>();
        imageWidth = image.sprite.textureRect.width;
    }

    void Update()
    {
        OnWidthChanged();
    }

    void OnWidthChanged()
    {
        RectTransform parentTransform = transform.parent as RectTransform;
        if(parentTransform != null)
        {
            if(width != parentTransform.rect.width)
            {
                width = parentTransform.rect.width;
                // For example, a parent width of 107, insets of 5 and a sprite width of 10 give
                // ceil(10.2)*10 = 110, so both offsets become -1.5 and the line overhangs. With
                // anchors spanning the parent, the resulting width equals w.
                float w = Mathf.Ceil((width - offsetWidth) / imageWidth) * imageWidth;
                rectTransform.offsetMin = new Vector2((width - w) * 0.5f, rectTransform.offsetMin.y);
                rectTransform.offsetMax = new Vector2(-(width - w) * 0.5f, rectTransform.offsetMax.y);
            }
        }
    }
}
