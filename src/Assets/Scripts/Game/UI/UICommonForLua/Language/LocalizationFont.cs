/*
 * Replaces a Text's font with the localized font named by _fontName, which it asks the I18NManager
 * singleton for once that singleton has initialised. The font it holds is handed back through
 * ReturnBackRes before a new one is fetched and again on destroy, and onLocalFontSetSucc fires
 * after each successful swap.
 */
#region using

using System;
using Module.I18N;
using UnityEngine;
using UnityEngine.UI;
using XLuaTest;

#endregion

public class LocalizationFont : MonoBehaviour
{
    public string _fontName;
    private Font _font;

    public event Action onLocalFontSetSucc;

    private void Start()
    {
        ResetFontByI18N();
    }

    private void ResetFontByI18N()
    {
        // When the manager is not ready yet, ResetFont waits on onInitializeComplete, and
        // OnDestroy unsubscribes it.
        if (CSharpSingleton<I18NManager>.Instance.Initialized)
            ResetFont(true);
        else
            CSharpSingleton<I18NManager>.Instance.onInitializeComplete += ResetFont;
    }

    public void ResetFont(bool initSucc)
    {
        Text text = GetComponent<Text>();
        // An empty _fontName leaves the font untouched; a null query result releases the old font
        // but keeps the Text's current one.
        if (!string.IsNullOrEmpty(_fontName))
        {
            ReturnBackFont();
            _font = CSharpSingleton<I18NManager>.Instance.QueryLocalizedFont(_fontName);
            
            if (_font != null)
            {
                text.font = _font;
                if (onLocalFontSetSucc != null)
                {
                    onLocalFontSetSucc();
                }
            }
        }
    }

    private void ReturnBackFont()
    {
        if (_font != null)
        {
            CSharpSingleton<I18NManager>.Instance.ReturnBackRes(_font);
            _font = null;
        }
    }

    private void OnDestroy()
    {
        CSharpSingleton<I18NManager>.Instance.onInitializeComplete -= ResetFont;
        ReturnBackFont();
    }
}
