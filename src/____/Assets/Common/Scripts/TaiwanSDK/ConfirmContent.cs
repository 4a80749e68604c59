/*
 * Lays out a confirm message as UI Text objects cloned from two prefabs. Text inside square
 * brackets uses the custom prefab and the rest uses the default one. SetContent stores its input,
 * reads the container size, destroys earlier Text objects and parses the string into pieces. It
 * then places the pieces left to right in 40-unit rows, splits any piece that wraps, and shifts
 * them all vertically. If the container has no size yet, Start runs the stored call again once it
 * does.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text.RegularExpressions;

/// <summary>
/// One parsed piece of the message; isCustomFont picks the prefab, and a piece whose str is exactly
/// "\n" is a line break, not visible text.
/// </summary>
public class ConfirmContentItem
{
    [XLua.GenHotfix]
    public ConfirmContentItem(string str, bool isCustomFont)
    {
        this.str = str;
        this.isCustomFont = isCustomFont;
    }

    public string str;
    public bool isCustomFont;
}

public class ConfirmContent : MonoBehaviour
{
    const string NamePlaceholderText = "<PlaceholderText_{0}>";


    [SerializeField]
    GameObject defaultText;
    [SerializeField]
    GameObject customText;
    const float LineHeight = 40;

    List<Text> _texts = new List<Text>();

    Vector2 _contentSize;
    string _content;
    List<string> _nameList;

    [XLua.GenHotfix]
    public static string GetNamePlaceholderText(int index)
    {
        return string.Format(NamePlaceholderText, index);
    }

    [XLua.GenHotfix]
    void Start()
    {
        // The size is read again because SetContent may already have run before layout, found a
        // zero rect and returned early with _content and _nameList kept.
        _contentSize = (transform as RectTransform).rect.size;
        if (!string.IsNullOrEmpty(_content))
        {
            SetContent(_content, _nameList);
        }
    }

    [XLua.GenHotfix]
    public void SetContent(string content, List<string> nameList = null)
    {
        _content = content;
        _nameList = nameList;

        // 设置Size
        _contentSize = (transform as RectTransform).rect.size;

        if (Vector2.zero == _contentSize)
        {
            // Container没有初始化完成
            return;
        }

        // 先重置数据
        Resetdata();

        List<ConfirmContentItem> listOfData = new List<ConfirmContentItem>();

        // A false result means either the whole text is already shown as one default piece (no
        // brackets), or an unpaired bracket was found, which leaves nothing shown and skips
        // SetPosition.
        if (!ParseContent(content, listOfData, nameList))
        {
            return;
        }

        // 根据创建的字符，创建text，拼接起来
        Vector2 nextPos = Vector2.zero;

        // The list can grow during this loop because a wrapped piece is cut and its remainder
        // inserted at i + 1; the 1000 guard stops it if that keeps happening.
        for (int i = 0; i < listOfData.Count; i++)
        {
            // 检测代码异常死循环的就为
            if (i > 1000)
            {
                Debug.LogError("[ConfirmContent]:死循环了");
                break;
            }

            if (listOfData[i].str == "\n")
            {
                //换行
                nextPos = new Vector2(0, nextPos.y - LineHeight);
                continue;
            }

            // 处理缩进问题
            var textComponent = CreatText(listOfData[i].isCustomFont);
            textComponent.text = listOfData[i].str;

            // Width is capped at the container width, and height is one LineHeight per container
            // width needed: preferredWidth 250 in a 200-wide container gives 200 by ceil(1.25) *
            // 40 = 80.
            var seize = new Vector2(
                textComponent.preferredWidth > _contentSize.x ? _contentSize.x : textComponent.preferredWidth,
                Mathf.CeilToInt(textComponent.preferredWidth / _contentSize.x) * LineHeight);
            textComponent.rectTransform.sizeDelta = seize;

            // seize.x超过最大X宽度的话应该换行
            if (nextPos.x + seize.x > _contentSize.x)
            {
                nextPos = new Vector2(0, nextPos.y - LineHeight);
            }
            


            // Rebuilding now fills cachedTextGenerator for this text and size so its lines can be
            // read below.
            textComponent.Rebuild(CanvasUpdate.PreRender);

            if (textComponent.cachedTextGenerator.lines.Count > 1)
            {
                // lines[1].startCharIdx is where the second rendered line begins; the text before
                // it stays here and the rest becomes a new default-font piece at i + 1, placed on
                // a later pass.
                var curLineCountInfo = textComponent.cachedTextGenerator.lines[1];
                var index = curLineCountInfo.startCharIdx;

                var strNew = textComponent.text.Substring(index);
                var strOld = textComponent.text.Substring(0, index);

                var sub = new string[] { "<color=#", "</color>" };

                var regex1 = new Regex(sub[0]);
                MatchCollection subCollection = regex1.Matches(strOld);
                var count1 = subCollection.Count;

                regex1 = new Regex(sub[1]);
                subCollection = regex1.Matches(strOld);
                var count2 = subCollection.Count;

                // One more "<color=#" than "</color>" in the kept part means a color run was cut,
                // so the kept part is closed and 15 characters from the last opening tag
                // ("<color=#", six hex digits, ">") are put before the remainder.
                if (count1 == count2 + 1)
                {
                    //处于颜色区域中间，需要补齐
                    strOld = strOld + sub[1];
                    strNew = strOld.Substring(strOld.LastIndexOf(sub[0]), 15) + strNew;
                }

                listOfData.Insert(i + 1, new ConfirmContentItem(strNew, false));

                textComponent.text = strOld;
                seize = new Vector2(
                textComponent.preferredWidth > _contentSize.x ? _contentSize.x : textComponent.preferredWidth,
                Mathf.CeilToInt(textComponent.preferredWidth / _contentSize.x) * LineHeight);
                textComponent.rectTransform.sizeDelta = seize;
            }

            textComponent.rectTransform.anchoredPosition = nextPos;
            nextPos.x += seize.x;

            _texts.Add(textComponent);
        }

        // 设置位置
        SetPosition(nextPos);
    }

    [XLua.GenHotfix]
    void Resetdata()
    {
        if (_texts.Count > 0)
        {
            foreach (var item in _texts)
            {
                Destroy(item.gameObject);
            }

            _texts.Clear();
        }
    }

    [XLua.GenHotfix]
    private bool ParseContent(string content, List<ConfirmContentItem> listOfData, List<string> nameList)
    {
        // With no pair of brackets there is nothing to split, so the whole string with names
        // restored becomes one default Text the size of the container.
        if (!content.Contains("[") || !content.Contains("]"))
        {
            // 宝物，黑鱼，当前金币不能开船
            var textComponent = CreatText(false);
            textComponent.text = RestoreNames(content, nameList);
            textComponent.rectTransform.sizeDelta = _contentSize;
            _texts.Add(textComponent);
            return false;
        }

        // 按行切割
        var strArray = content.Split('\n');

        // Each non-empty line yields its pieces and then a "\n" item, so empty lines add no row.
        // For "Cost [100] coins\nOK" this gives "Cost ", custom "100", " coins", "\n", "OK" after
        // the last break is removed.
        for (int i = 0; i < strArray.Length; i++)
        {
            if (string.IsNullOrEmpty(strArray[i]))
            {
                continue;
            }

            if (strArray[i].Contains("[") && strArray[i].Contains("]"))
            {
                // 金币的文本item
                var colorArray = strArray[i].Split('[');

                if (colorArray.Length == 0)
                {
                    return false;
                }

                listOfData.Add(new ConfirmContentItem(RestoreNames(colorArray[0], nameList), false));

                int length = colorArray.Length;
                for (int j = 1; j < length; j++)
                {
                    // Each part after a '[' must hold exactly one ']'; a missing or extra one
                    // gives a split length other than 2 and parsing ends with false.
                    var str = colorArray[j].Split(']');
                    if (str.Length != 2)
                    {
                        return false;
                    }

                    // Empty brackets or empty following text add no piece; bracketed text keeps
                    // any name marker, since only plain parts go through RestoreNames.
                    if (!string.IsNullOrEmpty(str[0]))
                    {
                        listOfData.Add(new ConfirmContentItem(str[0], true));
                    }

                    if (!string.IsNullOrEmpty(str[1]))
                    {
                        listOfData.Add(new ConfirmContentItem(RestoreNames(str[1], nameList), false));
                    }
                }
            }
            else
            {
                // 没有金币的文本item
                listOfData.Add(new ConfirmContentItem(RestoreNames(strArray[i], nameList), false));
            }

            listOfData.Add(new ConfirmContentItem("\n", false));
        }

        if (listOfData.Count > 0)
        {
            //移除最后一个换行
            listOfData.RemoveAt(listOfData.Count - 1);
        }

        return true;
    }

    /// <summary>
    /// Returns the text unchanged for a null or empty list; otherwise entry i replaces every
    /// "&lt;PlaceholderText_i&gt;", and a marker whose entry is null stays as it is.
    /// </summary>
    [XLua.GenHotfix]
    string RestoreNames(string text, List<string> nameList)
    {
        if (nameList == null || nameList.Count <= 0)
        {
            return text;
        }

        int index = 0;
        int length = nameList.Count;
        for (; index < length; index++)
        {
            if (nameList[index] == null)
            {
                continue;
            }

            string namePlaceholderText = GetNamePlaceholderText(index);
            text = text.Replace(namePlaceholderText, nameList[index]);
        }

        return text;
    }

    [XLua.GenHotfix]
    void SetPosition(Vector2 position)
    {
        // position.y is the final row offset, for example -40 after one break; with a 200-high
        // container and a 40-high last piece, (200 - 40 - 40) / 2 = 60 is subtracted from every
        // piece's y.
        if (_texts.Count > 0)
        {
            // 计算Y轴偏移值
            var y = (_contentSize.y + position.y - _texts[_texts.Count - 1].rectTransform.sizeDelta.y) / 2;
            foreach (var item in _texts)
            {
                // 统一Y的偏移量
                item.rectTransform.anchoredPosition = new Vector2(item.rectTransform.anchoredPosition.x, item.rectTransform.anchoredPosition.y - y);
            }
        }
    }

    [XLua.GenHotfix]
    Text CreatText(bool isCustomFont)
    {
        var go = Instantiate(isCustomFont ? customText : defaultText);
        // worldPositionStays false keeps the prefab's local layout values under this container.
        go.transform.SetParent(transform, false);
        var textComponent = go.GetComponent<Text>();
        return textComponent;
    }
}
