/*
 * Shows one numbered row: SetData writes the index and the content into two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_NoticeBoardContentItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ImageIndex;
    [SerializeField]
    private Text m_Index;
    [SerializeField]
    private Text m_Content;


    public void SetData(int index, string content)
    {
        m_Index.text = index.ToString();
        m_Content.text = content;
    }
}
