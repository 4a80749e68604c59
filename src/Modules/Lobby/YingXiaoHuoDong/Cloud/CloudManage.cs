/*
 * Shows and hides a cloud transition with a progress label, hint text and loading indicator. The
 * first Show loads the cloud prefab asynchronously, instantiates it and caches its animator and
 * child objects. Each Show then fires the "Close" trigger and waits out that state's length plus
 * 0.2 seconds, with isPlayOpenAni true meanwhile. Hide fires "Open", clears the labels and
 * deactivates the cloud one second later unless Show ran again. The label and loading setters do
 * nothing before the first Show has built the cloud.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using XLua;

public class CloudManage : MonoBehaviour
{
    Animator animator;
    GameAssetRequest request;
    GameObject cloud;
    Text progressText;
    Text hintText;

    public bool isPlayOpenAni { private set; get; }

    //动态加载问题
    void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
    }

    private bool mVisible;
    GameObject loading;
    public float progress
    {
        set
        {
            if (this.progressText != null)
            {
                if(!this.progressText.gameObject.activeSelf)
                    this.progressText.gameObject.SetActive(true);
                // The value is clamped to 0..1 and truncated to a whole percent, so 0.456 shows as
                // "45%". The label is reactivated if ProgressHide turned it off.
                value = Mathf.Clamp01(value);
                this.progressText.text = string.Format("{0}%", (int)(value * 100));
            }
        }
    }

    //YIELD_INSTRUCTION opera cloud
    public IEnumerator Show()
    {
        this.isPlayOpenAni = true;
        mVisible = true;

        if (cloud == null)
        {
            this.request = GameAssets.LoadAsync<GameObject>("Common/Cloud/Cloud");
            
            yield return GameStateUtils.DisableInputUntil(request);

            cloud = GameObject.Instantiate(request.asset as GameObject);
            cloud.name = "Cloud";
            animator = cloud.GetComponent<Animator>();
            progressText = cloud.transform.FindChild("progress").GetComponent<Text>();
            progressText.text = string.Empty;
            progressText.gameObject.SetActive(true);
            hintText = cloud.transform.FindChild("hinttext").GetComponent<Text>();
            hintText.text = string.Empty;
            hintText.gameObject.SetActive(true);
            loading = cloud.transform.FindChild("LoadingRoot").gameObject;
            loading.SetActive(false);
        }
        
        // Cancels a Deactive still pending from an earlier Hide so it cannot switch the reshown
        // cloud off.
        StopAllCoroutines();
        cloud.SetActive(true);
        animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Close"));
        // Waits one frame so the animator has entered the triggered state before its length is
        // read.
        yield return 0;

        float delay = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(delay + 0.2f);

        isPlayOpenAni = false;
        if (Debug.enabled) { Debug.LogFormat("Cloud is Show"); }
    }

    public void Hide()
    {
        mVisible = false;
        if (this.animator != null)
        {
            animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Open"));

            ProgressHide();
            if (this.hintText != null)
                this.hintText.text = string.Empty;
        }

        // Runs even when the cloud was never built, since Deactive checks the animator for null.
        StartCoroutine(Deactive());

        if (Debug.enabled) { Debug.LogFormat("Cloud is Hide"); }
    }

    IEnumerator Deactive()
    {
        yield return new WaitForSeconds(1f);
        // A Show within that second sets mVisible again and keeps the cloud active.
        if (this.animator != null && !mVisible)
            this.animator.gameObject.SetActive(false);
    }

    public bool visible { get { return mVisible; } }

    public void ProgressHide()
    {
        if (this.progressText != null)
        {
            this.progressText.text = string.Empty;
            this.progressText.gameObject.SetActive(false);
        }
    }

    public void ShowLoading(bool show)
    {
        if (loading != null)
            loading.SetActive(show);
    }

    public void SetHintText(string hint)
    {
        if (this.hintText != null)
            this.hintText.text = hint;
    }
}
