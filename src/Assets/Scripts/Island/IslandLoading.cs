/*
 * Shows loading progress as a localized percentage text and lets callers show or hide that text.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandLoading : MonoBehaviour
{
    /// <summary>
    /// Starts at -1 so the 0 set in Awake counts as a change and the text is written once.
    /// </summary>
    private float mProgress = -1f;

    public Text text;

    void Awake()
    {
        progress = 0f;
    }

    public float progress
    {
        set
        {
            value = Mathf.Clamp01(value);

            if (value != mProgress)
            {
                mProgress = value;
                // Turns the fraction into a whole percentage, e.g. 0.456 gives "46" in place of
                // {PROGRESS}.
                text.text = Language.GetText("Island.progress", true).Replace("{PROGRESS}", (mProgress * 100).ToString("F0"));
            }
        }

        get
        {
            return mProgress;
        }
    }

    public bool progressActive
    {
        set
        {
            text.gameObject.SetActive(value);
        }

        get
        {
            return text.gameObject.activeSelf;
        }
    }
}
