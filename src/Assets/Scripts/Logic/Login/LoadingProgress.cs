/*
 * Drives a loading bar by widening a mask RectTransform from a near-zero width to the width it had
 * at Awake, and rotates localized tips every eight seconds while enabled. SetProgress fixes a
 * target and a per-frame speed, Update steps progress toward that target, and the progress setter
 * resizes the mask and fires a one-shot finish callback at 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour
{
    public RectTransform mask;
    public Text tips;
    public CanvasGroup canvasGroup;
    public Text describe;
    private string[] tipsTexts = null;
    private Rect startRect;
    private float mProgress;
    private float expectProgress;
    private float speed;
    private float minSpeed = 0.005f;

    private float maxFrameCount = 40;
    private float minFrameCount = 15;
    private float minMaskWidth = 0.01f;

    private System.Action _onFinishCallack = null;

    private void Awake()
    {
        // The full rect is captured before the mask is shrunk, and all later widths are fractions
        // of it.
        startRect = mask.rect;
        mask.sizeDelta = new Vector2(minMaskWidth, startRect.height);
    }

    private void OnEnable()
    {
        canvasGroup.alpha = 1f;
        if (null != tips)
        {
            StartCoroutine(ShowTips());
        }
    }

    private void OnDisable()
    {
        if (null == tips)
        {
            return;
        }
        tips.text = string.Empty;
    }

    private IEnumerator ShowTips()
    {
        int lastIndex = -1;
        int tipsType = PlayerPrefs.GetInt("IslandId", 1);
        // Polls each frame until Language is ready and an island range has supplied a tip array.
        while (null == tipsTexts)
        {
            if (Language.IsInitialized)
            {
                if (tipsType >= 1 && tipsType <= 3)
                {
                    tipsTexts = Language.GetArray("Login.island0_2tips");
                }
                else if (tipsType >= 4 && tipsType <= 6)
                {
                    tipsTexts = Language.GetArray("Login.island3_5tips");
                }
                else if (tipsType >= 7)
                {
                    tipsTexts = Language.GetArray("Login.island6_tips");
                }
            }
            yield return null;
        }

        // Islands 1 to 3 draw their first tip from at most the first four entries; later draws use
        // the whole array.
        int len = tipsType >= 1 && tipsType <= 3 ? Mathf.Min(4, tipsTexts.Length) : tipsTexts.Length;
        while (true)
        {
            int index = UnityEngine.Random.Range(0, len);
            // Re-rolls in the same frame to avoid repeating the last tip; an array with one tip
            // may repeat.
            if (index == lastIndex && len > 1)
            {
                continue;
            }

            lastIndex = index;
            tips.text = tipsTexts[lastIndex];
            yield return new WaitForSeconds(8f);
            len = tipsTexts.Length;
        }
    }

    private void Update()
    {
        if (expectProgress > progress)
        {
            progress = Mathf.Min(expectProgress, progress + speed);
        }
    }

    public void SetProgress(float value)
    {
        TweenProgress(value);
    }

    public float progress
    {
        get { return mProgress; }
        set
        {
            mProgress = Mathf.Clamp01(value);
            mask.sizeDelta = new Vector2(Mathf.Max(startRect.width * mProgress, minMaskWidth), startRect.height);
            if (mProgress >= 1f && _onFinishCallack != null)
            {
                _onFinishCallack();
                _onFinishCallack = null;
            }
        }
    }

    public void SetFinishCallback(System.Action onFinish)
    {
        _onFinishCallack = onFinish;
    }

    private void TweenProgress(float value)
    {
        expectProgress = Mathf.Clamp01(value);
        float count = Mathf.Lerp(maxFrameCount, minFrameCount, expectProgress);
        // The frame count falls from 40 to 15 as the target rises. For example, target 0.5 from 0
        // gives a count of 27.5 and a speed of about 0.018 per frame, with a floor of 0.005.
        speed = Mathf.Max((expectProgress - mProgress) / count, minSpeed);
    }

    private void Reset()
    {
        mProgress = 0f;
        expectProgress = 0f;
    }

    public void ResetProgress()
    {
        // Zeroing expectProgress stops Update from chasing the old target; the setter then redraws
        // the mask at minimum width.
        Reset();
        progress = 0f;
    }

    public void SetDescribe(string info)
    {
        if (null != describe)
        {
            describe.text = info;
        }
    }
}
