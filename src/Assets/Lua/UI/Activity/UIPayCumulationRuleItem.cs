/*
 * Fills one rule row with its number and text.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UIPayCumulationRuleItem : MonoBehaviour
{
    [SerializeField]
    private Text _num;
    [SerializeField]
    private Text _content;

    public void Init(int num, string content)
    {
        _num.text = num.ToString();
        _content.text = content;
    }
}
