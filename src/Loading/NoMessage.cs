/*
 * Shows a message in a frame whose width grows with the text in fixed steps, and chooses the dark
 * or light background.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoMessage : MonoBehaviour
{
    private const float minWidth = 258f;
    private const float padding = 56f;
    private const float lineWidth = 14f;
    public RectTransform textFrame;
    public Text text;
    public Transform spine;
  
    public GameObject darkBg;
    public GameObject lightBg;

    void Awake()
    {
        textFrame.gameObject.SetActive(false);
    }

    public void SetText(string message, NoMessageWrapper.TextBgType textBgType)
    {
        if (!string.IsNullOrEmpty(message))
        {
            textFrame.gameObject.SetActive(true);
            text.text = message;
            float preferWidth = text.preferredWidth + padding;
            if (preferWidth < minWidth)
            {
                preferWidth = minWidth;
            }
            else
            {
                // Widths above the minimum round up in 14-unit steps: text 210 wide gives 266,
                // which is 8 over 258, so it rounds to 272; text under 202 wide gets 258.
                preferWidth = minWidth + (Mathf.CeilToInt((preferWidth - minWidth) / lineWidth) * lineWidth);
            }
            textFrame.sizeDelta = new Vector2(preferWidth, textFrame.sizeDelta.y);

            darkBg.SetActive(textBgType == NoMessageWrapper.TextBgType.Dark);
            lightBg.SetActive(textBgType == NoMessageWrapper.TextBgType.Light);
        }
        else
        {
            // A null or empty message hides the frame entirely.
            textFrame.gameObject.SetActive(false);
        }
    }
}
