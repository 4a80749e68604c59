/*
 * Builds the bomb rule window once on awake from localized string arrays. InitUI wires the Close
 * button and hands the Content scroll group and its template child "0" to InitRuleUI. Each title
 * becomes a cloned section that holds numbered tip lines read from a per-title key. Sections are
 * inserted so they appear in title order above the template.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XLua;

// ReSharper disable once CheckNamespace

/// <summary>
/// 炸弹活动 规则说明
/// </summary>
[Hotfix]
public class UICarnivalBombRule : UIWin
{
    #region 变量声明

    #endregion

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        // Only direct children of Container named Close or Content are handled.
        Transform container = _transform.Find("Container");
        for (int i = 0, count = container.childCount; i < count; i++)
        {
            var child = container.GetChild(i);
            switch (child.name)
            {
                case "Close":
                    Button btn = child.GetComponent<Button>();
                    btn.onClick.AddListener(() => { Close(); });
                    break;
                case "Content":
                    var parent = child.Find("Scroll/Group");
                    var prefab = parent.Find("0").gameObject;
                    InitRuleUI(parent, prefab);
                    break;
            }
        }
    }

    /// <summary>
    /// 初始化规则界面详细内容
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="ruleItemPrefab"></param>
    private void InitRuleUI(Transform parent, GameObject ruleItemPrefab)
    {
        string[] tipsTitle = Language.GetArray("Carnival.Bomb.Rule.Title");
        int length = tipsTitle.Length;
        // The loop runs in reverse because CreateRuleItem moves each new section to the front.
        // With titles A, B, C, section C is placed first, then B before it, then A, giving A, B, C
        // followed by the template.
        for (int i = length - 1; i >= 0; i--)
        {
            CreateRuleItem(parent, ruleItemPrefab, tipsTitle[i], i);
        }
    }
    /// <summary>
    /// 创建含有标题的规则文字
    /// </summary>
    /// <param name="prefab">规则txt预设</param>
    /// <param name="parent">规则txt的父节点</param>
    /// <param name="title">标题</param>
    /// <param name="index">标题key</param>
    private void CreateRuleItem(Transform parent, GameObject prefab, string title, int index)
    {
        Action<Transform, string, int> tipsFunc = (tipsTrans, tipsString, tipsIndex) =>
        {
            // Tip numbers are shown 1-based, so index 0 displays 1.
            tipsTrans.Find("Index/Text").GetComponent<Text>().text = (tipsIndex + 1).ToString();
            tipsTrans.Find("Content").GetComponent<Text>().text = tipsString;
        };

        var obj = Instantiate(prefab);
        obj.SetActive(true); // 实例化之后不知道为什么会没有激活
        var objTrans = obj.transform;
        objTrans.SetParent(parent,false);
        objTrans.SetAsFirstSibling();
        objTrans.Find("Title").GetComponent<Text>().text = title;

        // 设置txt
        string[] tipsStr = Language.GetArray(string.Format("Carnival.Bomb.Rule.Tips{0}_", index));
        int length = tipsStr.Length;
        // Section index 0 reads the key Carnival.Bomb.Rule.Tips0_. If there are no tips, the
        // section keeps its child "0" with the template text unchanged.
        if (length <= 0)
        {
            return;
        }

        // The section's child "0" holds the first tip. Each further tip clones it and is appended
        // at the end of the section, so the lines follow array order.
        var txtObj = objTrans.Find("0").gameObject;

        tipsFunc(txtObj.transform, tipsStr[0], 0);
        for (int i = 1; i < length; i++)
        {
            var nextInfoTrans = Instantiate(txtObj).transform;
            nextInfoTrans.SetParent(objTrans,false);
            tipsFunc(nextInfoTrans, tipsStr[i], i);
        }
    }
}
