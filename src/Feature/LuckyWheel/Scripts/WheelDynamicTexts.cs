/*
 * Finds and caches the localization text components under this object, including inactive ones. It
 * fills them in child order from wheel item data and sets icons from a serialized array at the
 * same index. The indexer logs an error and returns null for an index out of range, and GetPos
 * returns the parent transform of a text as its slot position.
 */
using UnityEngine;

public class WheelDynamicTexts : MonoBehaviour
{
    WheelLocalizationText[] _txts;
    public WheelLocalizationText[] txts
    {
        get
        {
            if (_txts == null)
            {
                // The search runs only on first access. Children added later are not picked up
                // unless the cache is cleared.
                _txts = gameObject.GetComponentsInChildren<WheelLocalizationText>(true);
            }
            return _txts;
        }
    }
    /// <summary>
    /// Index值调用
    /// </summary>
    public WheelLocalizationText this[int index]
    {
        get
        {
            if (index < 0 || index >= txts.Length)
            {
                Debug.LogError("get wheelDynamicText out of range");
                return null;
            }
            return txts[index];
        }
    }
    public Transform GetPos(int index)
    {
        var txt = this[index];
        if (txt == null)
        {
            return null;
        }
        return txt.transform.parent;
    }

    /// <summary>
    /// 初始化传入数据对象
    /// </summary>
    public void Init(WheelItem[] datas, int multiple = 1)
    {
        // The count filled is the smaller of the two lengths. For example, 12 items and 10 texts
        // fill only 10.
        for (int i = 0, len = Mathf.Min(datas.Length, txts.Length); i < len; i++)
        {
            txts[i].SetContent(new BetItemData(datas[i].id, datas[i].type, datas[i].value, multiple));
            // iconsSetter uses the same index, so it needs at least as many entries as the texts
            // being filled.
            iconsSetter[i].SetIcon(datas[i].GetSpecificType());
        }
    }

    public void Init(SuperWheelItemData[] datas)
    {
        for (int i = 0, len = Mathf.Min(datas.Length, txts.Length); i < len; i++)
        {
            txts[i].SetContent(datas[i]);
        }
    }

    [SerializeField] private WheelItemIconSetter[] iconsSetter;

    public void InitAniText(BetItemData[] datas, WheelLocalizationText[] texts)
    {
        // The bound comes from the length of Global.wheelData.items, not from datas, so datas must
        // have at least that many entries.
        for (int i = 0, len = Mathf.Min(Global.wheelData.items.Length, texts.Length); i < len; i++)
        {
            texts[i].SetContent(datas[i]);
        }
    }
}
