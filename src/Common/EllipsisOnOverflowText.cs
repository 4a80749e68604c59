/*
 * Shortens the string shown by the Text component on this object until its measured preferred
 * width fits MaxWidth, cutting characters from the end and appending an ellipsis suffix. Awake
 * finds the Text. When no positive MaxWidth is set, Awake takes the rect's sizeDelta.x as the
 * limit and turns on automatic sizing, so each later RectTransform size change refreshes the limit
 * and refits. Assigning text stores the full source and fits it at once, and UpdateText refits the
 * stored source. Nothing is fitted while no Text component is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class EllipsisOnOverflowText : MonoBehaviour
{
    [SerializeField]
    private string _ellipsisText = "..";

    [SerializeField]
    private float _maxWidth;

    [SerializeField]
    private string _text = string.Empty;

    private Text _textTarget;

    private string _sourceText;

    private bool _detectSizeAutomatically;

    private void Awake()
    {
        this._textTarget = GetComponent<Text>();
        // A MaxWidth below Mathf.Epsilon, such as the default 0, counts as unset.
        if (this._textTarget != null && this.MaxWidth < Mathf.Epsilon)
        {
            this.MaxWidth = this._textTarget.rectTransform.sizeDelta.x;
            this._detectSizeAutomatically = true;
        }
        // _sourceText is only filled by the text setter, so this refit covers text that was
        // assigned before Awake found the Text component.
        if (!string.IsNullOrEmpty(this._sourceText))
        {
            this.CheckAndSetText(this._sourceText);
        }
    }

    void OnRectTransformDimensionsChange()
    {
        if (this._detectSizeAutomatically)
        {
            this.MaxWidth = this._textTarget.rectTransform.sizeDelta.x;
            UpdateText();
        }
    }

    public string text
    {
        set
        {
            this._sourceText = this._text = value;
            this.CheckAndSetText(value);
        }
        get
        {
            return _sourceText;
        }

    }

    public void UpdateText() 
    {
        this.CheckAndSetText(this._sourceText);
    }

    private void CheckAndSetText(string sourceText)
    {
        if (this._textTarget != null)
        {
            string result = sourceText;
            // Widths are measured at the rect's current width and divided by pixelsPerUnit so they
            // compare with MaxWidth in rect units.
            TextGenerationSettings settings = this._textTarget.GetGenerationSettings(new Vector2(this._textTarget.rectTransform.rect.size.x, 0));
            float preferredWidth = this._textTarget.cachedTextGenerator.GetPreferredWidth(result, settings) / this._textTarget.pixelsPerUnit;
            if (preferredWidth > this.MaxWidth)
            {
                // The coarse pass drops 128 characters at a time while the shortened string plus
                // ellipsis is still at least MaxWidth. For example, a too-wide 300-character
                // string can drop to 172 and then to 44, and once fewer than 128 characters remain
                // the fine pass takes over.
                int num = 128;
                bool flag = false;
                while (!flag)
                {
                    if (result.Length - num >= 0)
                    {
                        string text = result.Substring(0, result.Length - num);
                        string str = text + this._ellipsisText;
                        preferredWidth = this._textTarget.cachedTextGenerator.GetPreferredWidth(str, settings) / this._textTarget.pixelsPerUnit;
                        if (preferredWidth >= this.MaxWidth)
                        {
                            result = text;
                            continue;
                        }
                    }
                    // The fine pass removes one character before each measurement and stops at the
                    // first length whose text plus ellipsis fits. If the string empties first, it
                    // is shown empty with no ellipsis.
                    while(result.Length > 0)
                    {
                        result = result.Substring(0, result.Length - 1);
                        string str = result + this._ellipsisText;
                        preferredWidth = this._textTarget.cachedTextGenerator.GetPreferredWidth(str, settings) / this._textTarget.pixelsPerUnit;
                        if (preferredWidth <= this.MaxWidth)
                        {
                            result += this._ellipsisText;
                            break;
                        }
                    }
                    flag = true;
                }
            }
            this._textTarget.text = result;
        }
    }

    public float MaxWidth
    {
        set
        {
            this._maxWidth = value;
        }
        get
        {
            return this._maxWidth;
        }
    }

    public bool DetectSizeAutomatically
    {
        set
        {
            this._detectSizeAutomatically = value;
        }
        get
        {
            return this._detectSizeAutomatically;
        }
    }
}
