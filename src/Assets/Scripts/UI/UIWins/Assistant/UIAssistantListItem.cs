/*
 * Arranges one assistant row in one of two layouts. The layout moves the image, title and
 * description and sets the widths of the title and description. Each layout runs as a coroutine
 * and waits for the end of the frame. Only then does it size the title background from the title
 * width it set earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIAssistantListItem : MonoBehaviour
{
    public Image img;
    public Text title;
    public Text desc;
    public GameObject line;
    public Image titleBg;

    /// <summary>
    /// True picks ShowInfoLittle and false picks ShowInfoLong. Rows from five-sprite sets come in
    /// with false.
    /// </summary>
    public void SetData(bool isHight)
    {
        if (isHight)
            StartCoroutine(ShowInfoLittle());
        else
            StartCoroutine(ShowInfoLong());
    }

    IEnumerator ShowInfoLittle()
    {
        // The image and text are moved only on x; title and description keep their current y.
        img.transform.localPosition = new Vector3(-135, 0, 0);
        title.transform.localPosition = new Vector3(-36, title.transform.localPosition.y, 0);
        titleBg.transform.localPosition = new Vector3(-49, titleBg.transform.localPosition.y, 0);
        RectTransform titleRect = title.transform as RectTransform;
        titleRect.sizeDelta = new Vector2(280, titleRect.sizeDelta.y);
        desc.transform.localPosition = new Vector3(-36, desc.transform.localPosition.y, 0);
        RectTransform descRect = desc.transform as RectTransform;
        descRect.sizeDelta = new Vector2(280, descRect.sizeDelta.y);
        yield return new WaitForEndOfFrame();
        // The title width of 280 plus 20 of padding gives a background 300 wide.
        titleBg.rectTransform.sizeDelta = titleRect.sizeDelta + new Vector2(20, 0);
    }

    IEnumerator ShowInfoLong()
    {
        img.transform.localPosition = new Vector3(-172, 0, 0);
        title.transform.localPosition = new Vector3(-82, title.transform.localPosition.y, 0);
        titleBg.transform.localPosition = new Vector3(-112, titleBg.transform.localPosition.y, 0);
        RectTransform titleRect = title.transform as RectTransform;
        titleRect.sizeDelta = new Vector2(376, titleRect.sizeDelta.y);
        desc.transform.localPosition = new Vector3(-82, desc.transform.localPosition.y, 0);
        RectTransform descRect = desc.transform as RectTransform;
        descRect.sizeDelta = new Vector2(333, descRect.sizeDelta.y);
        yield return new WaitForEndOfFrame();
        // The title width of 376 plus 60 of padding gives a background 436 wide. The description
        // stays narrower, at 333.
        titleBg.rectTransform.sizeDelta = titleRect.sizeDelta + new Vector2(60, 0);
    }
}
