/*
 * Adds click sounds and a press animation to a UI button. Pointer down plays a click and, if the
 * button is enabled and interactable, enables the child Animator and fires Pressed; while the
 * pointer stays down, entering or leaving the object plays a sound again. Update drops the
 * Animator unless it sits on this same object with a controller named "Button". After release,
 * once it is back in Normal, Update disables it and restores the scale captured in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIClickAudio : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    static Texture2D cursor;
    private bool isPointerDown;
    private Animator ani;
    private Button btn;
    private Vector3 initScale;
    private string mAnimatorName;

    /// <summary>
    /// The controller name is cached on the first read while the animator is enabled. When there is
    /// no controller, it returns empty and caches nothing.
    /// </summary>
    private string animatorName
    {
        get
        {
            if (string.IsNullOrEmpty(mAnimatorName) && ani.enabled)
            {
                if (ani.runtimeAnimatorController == null)
                {
                    Debug.LogError("runtimeAnimatorController is Null : " + ani.gameObject.name);
                    return string.Empty;
                }

                mAnimatorName = ani.runtimeAnimatorController.name;
            }

            return mAnimatorName;
        }
    }

    void Awake()
    {
        if (null == ani) ani = GetComponentInChildren<Animator>(true);

        if (null == btn) btn = GetComponent<Button>();

        initScale = transform.localScale;
    }

    void Update()
    {
        // Once cleared, ani stays null for the component's life, so later presses play sounds
        // only.
        if (null == ani || animatorName != "Button" || ani.transform != transform) ani = null;

        if (null == ani) return;

        if (!isPointerDown && ani.enabled)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("Normal"))
            {
                ani.enabled = false;
                // The disabled animator leaves its last pose, so the scale is reset by hand.
                transform.localScale = initScale;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        EnableAnimator();
        isPointerDown = true;
        AudioPlayer.Play("UIClick.mp3");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isPointerDown) AudioPlayer.Play("UIClick.mp3");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isPointerDown) AudioPlayer.Play("UIClickOn.mp3");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }

    private void EnableAnimator()
    {
        if (null == ani || null == btn || !btn.enabled || !btn.interactable)
            return;

        ani.enabled = true;
		// Clears any pending Highlighted trigger before firing Pressed.
		ani.ResetTrigger(StringToIDHelper.Instance.GetStateID("Highlighted"));
        ani.SetTrigger(StringToIDHelper.Instance.GetStateID("Pressed"));
    }
}
