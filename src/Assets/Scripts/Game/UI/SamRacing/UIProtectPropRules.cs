/*
 * Builds a rules page from localized string arrays: a list of section titles, plus one array of
 * lines per title. Keys and texts are loaded once in OnAwake. Each open lays out pooled items
 * under the content object, with one title item per section, followed by a new vertical-layout
 * container that holds that section's numbered lines. On disable the items go back to the pool and
 * the containers are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIProtectPropRules : UIWin
{
    [SerializeField] GameObject    _detailItemGo;
    [SerializeField] GameObject    _contentGo;
    [SerializeField] Button        _closeBtn;

    ObjectPool          _detailPool;
    List<GameObject>    _detailGoList;

    /// <summary>
    /// Holds the section container most recently created, which receives the line items for the
    /// current title.
    /// </summary>
    GameObject          _tempDeatilGo;

    /// <summary>
    /// Holds one string[] per title, in the same order as _rulesTitle.
    /// </summary>
    List<System.Array>  _rules = new List<System.Array>();
    string[]            _rulesTitle;

    public UIProtectPropRules()
    {
        _detailGoList = new List<GameObject>();
    }

    void SetRules(string ruleTitleKey)
    {
        _rulesTitle = Language.GetArray(ruleTitleKey);

        // Example: title index 2 reads the key "FunProp.Protect.Rules.title2.tip".
        string contentKeyFormat = ruleTitleKey + "{0}.tip";
        for (int i = 0; i < _rulesTitle.Length; i++)
        {
            string[] temp = Language.GetArray(string.Format(contentKeyFormat, i));
            _rules.Add(temp);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        SetRules("FunProp.Protect.Rules.title");

        // One pool, built from the detail item template, supplies both the title items and the
        // line items.
        _detailPool = new ObjectPool(_detailItemGo, 5, true);

        _closeBtn.onClick.AddListener( () => Close() );
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetRulesContent();
    }

    /// <summary>
    /// 设置规则描述内容
    /// </summary>
    void SetRulesContent()
    {
        // The title item is placed before its container, so each section's lines appear below
        // their title in sibling order.
        Transform curTrans;
        for (int i = 0, length = _rulesTitle.Length; i < length; i++)
        {
            GameObject temp = _detailPool.Retrive();
            curTrans = temp.transform;
            curTrans.SetParent(_contentGo.transform, true);
            curTrans.localScale = Vector3.one;
            curTrans.localPosition = Vector3.zero;
            curTrans.Find("orderNum").gameObject.SetActive(false);
            curTrans.Find("detail").GetComponent<Text>().text = _rulesTitle[i];
            // The container is created before the null check, so a section with no lines still
            // gets an empty container.
            CreateDeatilList();

            if (i >= _rules.Count || _rules[i] == null)
                continue;
            // The cast is needed because _rules stores its values as System.Array.
            string[] contentArray = (string[])_rules[i];
            for (int j = 0, length2 = contentArray.Length; j < length2; j++)
            {
                GameObject temp2 = _detailPool.Retrive();
                curTrans = temp2.transform;
                curTrans.SetParent(_tempDeatilGo.transform);
                curTrans.localScale = Vector3.one;
                curTrans.localPosition = Vector3.zero;
                // Section 0 hides its first line's number and counts from 0, while other sections
                // count from 1. Example: section 0 with lines a, b, c shows a unnumbered, then b
                // as "1" and c as "2"; section 1 shows "1", "2".
                if (i == 0 && j == 0)
                {
                    curTrans.Find("orderNum").gameObject.SetActive(false);
                }
                else
                {
                    curTrans.Find("orderNum").gameObject.SetActive(true);
                }
                string orderNum = (j + 1).ToString();
                if (i == 0)
                {
                    orderNum = j.ToString();
                }
                curTrans.Find("orderNum/num").GetComponent<Text>().text = orderNum;
                curTrans.Find("detail").GetComponent<Text>().text = contentArray[j];
            }
        }
    }

    void CreateDeatilList()
    {
        _tempDeatilGo = new GameObject("detailList");
        _tempDeatilGo.transform.SetParent(_contentGo.transform, true);
        _tempDeatilGo.transform.localScale = Vector3.one;
        _tempDeatilGo.transform.localPosition = Vector3.zero;

        VerticalLayoutGroup layout = _tempDeatilGo.AddComponent<VerticalLayoutGroup>();
        // Lines sit 6 apart, aligned left, and keep their own sizes.
        layout.spacing = 6f;
        layout.childAlignment = TextAnchor.MiddleLeft;
        layout.childForceExpandWidth = false;
        layout.childForceExpandHeight = false;
        _detailGoList.Add(_tempDeatilGo);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        // Items return to the pool, but the containers were created with new GameObject rather
        // than taken from the pool, so they are destroyed separately.
        _detailPool.Recycle();
        foreach (var go in _detailGoList)
        {
            Object.Destroy(go);
        }
    }

    protected override void OnWinDestroy()
    {
        // Releases the pool only when the window is destroyed; disable only recycles it.
        _detailPool.Destroy();
        _detailPool = null;
    }
}
