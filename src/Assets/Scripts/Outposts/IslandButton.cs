/*
 * Island selection button that pops in with a scale tween. It hides either with a spin-and-shrink
 * tween or instantly. Awake leaves it inactive, scaled to zero and not clickable. Show and Hide
 * check mVisible, so repeated calls do nothing. A click raises "IslandButtonClick" with the index,
 * plays a disappear effect shared by all buttons, hides the button instantly and raises
 * "AttackSelect". Subclasses extend OnShow and HideEffects.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IslandButton : MonoBehaviour
{
    [HideInInspector]
    public int index;
    [HideInInspector]
    public bool HasBomb;
    public UnityAction<int> OnClick;
    [HideInInspector]
    public Button button;
    /// <summary>
    /// Static, so the timings apply to every button.
    /// </summary>
    public static float showDuration = 0.3f;
    public static float hideDuration = 0.4f;
    protected Image icon;
    protected Animator animator;

    protected bool mVisible;

    void Awake()
    {
        button = GetComponent<Button>();
        icon = button.GetComponent<Image>();
        gameObject.SetActive(false);
        button.interactable = false;
        transform.localScale = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;

        animator = GetComponent<Animator>();
        // Kept off until the show tween ends; OnShowComplete switches it on.
        animator.enabled = false;
        HideEffects();

        button.onClick.AddListener(OnClickInternal);
    }

    protected virtual void HideEffects()
    {
    }

    /// <summary>
    /// One effect object shared by every button, created on the first click.
    /// </summary>
    private static GameObjectProxy buttonDisappear;

    void OnDestroy()
    {
        // Destroying any button destroys the shared effect.
        if (buttonDisappear != null)
        {
            buttonDisappear.Destroy();
        }
    }

    public void OnClickInternal()
    {
        // Clicks are ignored while a skill effect is playing.
        if (UISkillSelector.isPlayingEffect)
        {
            return;
        }
        EventCenter.Invoke("IslandButtonClick", index);
        ClickEffect();
        AudioPlayer.Play("IslandButtonShow.mp3");
        // Instant hide, so the hide tween and hide sound are skipped.
        Hide(false);
        EventCenter.Invoke("AttackSelect", null);
    }

    private void ClickEffect()
    {
        if (buttonDisappear == null)
        {
            buttonDisappear = new GameObjectProxy("IslandButton/IslandButtonDisappear");
        }
        buttonDisappear.position = transform.position;
        // Placed at the button's position and attached to the camera.
        buttonDisappear.SetParent(Global.Camera.CameraComponent.transform);
        buttonDisappear.SetActive(true);
    }

    public void Show(params object[] args)
    {
        if (mVisible)
        {
            return;
        }
        mVisible = true;
        OnShow(args);
    }

    protected virtual void OnShow(object[] args)
    {
        HideEffects();
        gameObject.SetActive(true);
        AudioPlayer.Play("IslandButtonShow.mp3");
        // Killing the running tweens keeps a pending hide from calling OnHideComplete and
        // deactivating the button after it is shown.
        DOTween.Kill(transform);
        animator.enabled = false;
        // Scales up from the current scale, which is zero after Awake or any finished hide.
        transform.DOScale(1, showDuration).OnComplete(OnShowComplete);
    }

    public void StopTween()
    {
        DOTween.Kill(transform);
    }

    protected void OnShowComplete()
    {
        animator.enabled = true;
        // The button only becomes clickable once it is fully shown.
        button.interactable = true;
    }

    public void Hide(bool animation)
    {
        if (!mVisible)
        {
            return;
        }
        mVisible = false;
        button.interactable = false;
        // Stops a running show tween so that OnShowComplete cannot make the button clickable
        // again.
        DOTween.Kill(transform);

        if (animation)
        {
            animator.enabled = false;
            // Spins a full turn about z while shrinking over the same duration.
            transform.DOLocalRotate(Vector3.forward * 360, hideDuration, RotateMode.FastBeyond360);
            transform.DOScale(0, hideDuration).OnComplete(OnHideComplete);
            AudioPlayer.Play("IslandButtonHide.mp3");
        }
        else
        {
            transform.localScale = Vector3.zero;
            transform.localEulerAngles = Vector3.zero;
            gameObject.SetActive(false);
        }
    }

    void OnHideComplete()
    {
        gameObject.SetActive(false);

        // Scale is already zero; only the rotation needs resetting for the next show.
        transform.localEulerAngles = Vector3.zero;
    }

    public bool visible { get { return mVisible; } }
}
