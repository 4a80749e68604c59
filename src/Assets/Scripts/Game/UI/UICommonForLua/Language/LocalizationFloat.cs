/*
 * Sets one float on this object on Start: a RectTransform size, a LayoutElement preferred size or
 * a local scale axis, chosen per language. languages and values are parallel arrays, and the entry
 * at the current language's index is used. A language missing from the list, or a NaN entry, falls
 * back to the value the object had before Start, which is captured before anything is written.
 */
#region using

using UnityEngine;
using UnityEngine.UI;
using XLuaTest;


#endregion
public class LocalizationFloat : MonoBehaviour
{
    /// <summary>
    /// Localized language list.
    /// </summary>
    public string[] languages;

    /// <summary>
    /// Localized float value.
    /// </summary>
    public float[] values;

    /// <summary>
    /// Chooses which property Start writes and which one GetDefaultValueInternal reads back as the
    /// default.
    /// </summary>
    public Type type = Type.SizeDeltaX;

    /// <summary>
    /// NaN marks the default as not yet cached; Start fills it in.
    /// </summary>
    float mDefaultValue = float.NaN;

    #region Public Mtehod

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // cache the default value
        mDefaultValue = GetDefaultValueInternal();
        switch (type)
        {
            case Type.PreferredWidth:
            case Type.PreferredHeight:
                // Without a LayoutElement, the preferred types change nothing.
                LayoutElement element = GetComponent<LayoutElement>();
                if (element != null)
                {
                    switch (type)
                    {
                        case Type.PreferredWidth:
                            element.preferredWidth = GetValue();
                            break;
                        case Type.PreferredHeight:
                            element.preferredHeight = GetValue();
                            break;
                    }
                }
                break;
            case Type.SizeDeltaX:
            case Type.SizeDeltaY:
                // Without a RectTransform, the size types change nothing.
                RectTransform trans = transform as RectTransform;
                if (trans != null)
                {
                    switch (type)
                    {
                        case Type.SizeDeltaX:
                            trans.sizeDelta = new Vector2(GetValue(), trans.sizeDelta.y);
                            break;
                        case Type.SizeDeltaY:
                            trans.sizeDelta = new Vector2(trans.sizeDelta.x, GetValue());
                            break;
                    }
                }
                break;
            case Type.ScaleX:
            case Type.ScaleY:
            case Type.ScaleZ:
                switch (type)
                {
                    case Type.ScaleX:
                        transform.localScale = new Vector3(GetValue(), transform.localScale.y, transform.localScale.z);
                        break;
                    case Type.ScaleY:
                        transform.localScale = new Vector3(transform.localScale.x, GetValue(), transform.localScale.z);
                        break;
                    case Type.ScaleZ:
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, GetValue());
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Localized Value
    /// </summary>
    public float GetValue()
    {
        // values must be at least as long as languages, since the language's index is used into
        // values directly.
        int index = System.Array.IndexOf(languages, Language.CurrentLanguage);
        if (index < 0 || float.IsNaN(values[index]))
            return defaltValue;
        return values[index];
    }
    #endregion

    #region Private Method

    /// <summary>
    /// Tthe default float value.
    /// </summary>
    public float defaltValue
    {
        get
        {
            // Outside play mode the default is read live each time instead of from the cache.
            if (float.IsNaN(mDefaultValue) || !Application.isPlaying)
                return GetDefaultValueInternal();
            return mDefaultValue;
        }
    }

    /// <summary>
    /// Returns the default float value.
    /// </summary>
    private float GetDefaultValueInternal()
    {
        // Preferred types are not read back, so their default is 0: PreferredWidth with no
        // matching language sets preferredWidth to 0.
        RectTransform trans = transform as RectTransform;
        float value = 0;
        if (trans != null)
        {
            switch (type)
            {
                case Type.SizeDeltaX:
                    value = trans.sizeDelta.x;
                    break;
                case Type.SizeDeltaY:
                    value = trans.sizeDelta.y;
                    break;
            }
        }
        switch (type)
        {
            case Type.ScaleX:
                value = transform.localScale.x;
                break;
            case Type.ScaleY:
                value = transform.localScale.y;
                break;
            case Type.ScaleZ:
                value = transform.localScale.z;
                break;
        }
        return value;
    }

    #endregion

    /// <summary>
    /// Values are grouped in hundreds by kind, but Start and GetDefaultValueInternal switch on the
    /// members, not the numbers.
    /// </summary>
    public enum Type
    {
        SizeDeltaX = 101,
        SizeDeltaY,
        PreferredWidth = 203,
        PreferredHeight,
        ScaleX = 301,
        ScaleY,
        ScaleZ,
    }
}
