/*
 * Manages a loading overlay whose prefab is loaded and instantiated on the first Show, then
 * reused. Show and Hide are coroutines that wait until the overlay's intro animation finishes, so
 * callers should yield on them. The asset request is unloaded when this component is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingPage : MonoBehaviour
{
    GameObject loading;
    GameAssetRequest request;
    LoadingAnimation animation;
    Text txtProgress;

    bool mVisible;

    public float progress
    {
        set
        {
            if (txtProgress != null)
            {
                if (!txtProgress.gameObject.activeSelf)
                {
                    txtProgress.gameObject.SetActive(true);
                }

                value = Mathf.Clamp01(value);
                // Clamped, then truncated: 0.456 shows 45%, and 1.3 shows 100%.
                txtProgress.text = string.Format("{0}%", (int)(value * 100));
            }
        }
    }

    void OnDestroy()
    {
        loading = null;
        if (request != null)
        {
            request.Unload();
        }
    }

    public IEnumerator Show()
    {
        mVisible = true;
        if (loading == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Common/LoadingPage");
            // Input stays disabled while the prefab loads.
            yield return GameStateUtils.DisableInputUntil(request);
            GameObject asset = request.asset as GameObject;
            loading = GameObject.Instantiate(asset) as GameObject;
            animation = loading.GetComponentInChildren<LoadingAnimation>();

            txtProgress = loading.transform.FindChild("progress").GetComponent<Text>();
        }

        ProgressHide();

        loading.SetActive(true);

        // Waits for the intro, which enabling the overlay starts, to finish.
        while (animation.playing)
        {
            yield return null;
        }
    }

    public IEnumerator Hide()
    {
        mVisible = false;
        if (loading != null)
        {
            // A Hide during the intro waits until the intro completes.
            while (animation.playing)
            {
                yield return null;
            }
            loading.SetActive(false);
        }
        // Also runs before the first Show, when txtProgress is null and nothing happens.
        ProgressHide();
    }

    public bool visible
    {
        get { return mVisible; }
    }

    public void ProgressHide()
    {
        if (txtProgress != null)
        {
            txtProgress.text = string.Empty;
            txtProgress.gameObject.SetActive(false);
        }
    }
}
