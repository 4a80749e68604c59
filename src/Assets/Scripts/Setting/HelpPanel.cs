/*
 * Grows a help entry's question and answer texts, their parent boxes and the row's layout height,
 * so each text fits its preferred height once the item starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HelpListItem : MonoBehaviour
{
    public Text questionText;
    public Text answerText;
    private LayoutElement layout;

    void Start()
    {
        layout = GetComponent<LayoutElement>();

        // Only growth is applied: a preferredHeight of 80 against a current 50 gives an offset of
        // 30, while a smaller preference gives 0.
        Vector2 questionOffset = new Vector2(0, Mathf.Max(questionText.preferredHeight - questionText.rectTransform.sizeDelta.y, 0));
        Vector2 answerOffset = new Vector2(0, Mathf.Max(answerText.preferredHeight - answerText.rectTransform.sizeDelta.y, 0));

        questionText.rectTransform.sizeDelta += questionOffset;
        answerText.rectTransform.sizeDelta += answerOffset;

        var p1 = questionText.rectTransform.parent as RectTransform;
        p1.sizeDelta += questionOffset;

        var p2 = answerText.rectTransform.parent as RectTransform;
        p2.sizeDelta += answerOffset;
        layout.preferredHeight += questionOffset.y + answerOffset.y;
    }
}
