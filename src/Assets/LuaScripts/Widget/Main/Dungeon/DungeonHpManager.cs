/*
 * Sets an HP bar's width in proportion to remaining over total HP and shows "remain/total" text.
 * The bar's width on the first update is kept as the full-health size.
 */
using UnityEngine;
using XLua;
using UnityEngine.UI;
using LitJson;
[Hotfix]
public class DungeonHpManager : MonoBehaviour
{
    public GameObject hpObj;
    public Text Hp;
    public float totalHp = 0;
    public int remainHp = 0;
    private float maxSize = 0;
    private RectTransform _hpRect;

    void Awake()
    {
        _hpRect = hpObj.GetComponent<RectTransform>();
    }

    public void UpdateLength()
    {
        // A total HP of zero or less leaves the bar and the text unchanged.
        if (totalHp <= 0) { return; }
        if (maxSize == 0)
        {
            maxSize = _hpRect.sizeDelta.x;
        }
        Vector2 sizeDel = new Vector2(maxSize * (remainHp / totalHp), _hpRect.sizeDelta.y);
        hpObj.transform.GetComponent<RectTransform>().sizeDelta = sizeDel;
        Hp.text = string.Format("{0}/{1}", remainHp, totalHp);
    }
}
