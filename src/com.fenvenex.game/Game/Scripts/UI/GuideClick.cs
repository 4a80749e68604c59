/*
 * Shows a pointer (content) over a guide target after a delay and keeps it placed on that target
 * every frame. Show sets showTime, Update turns content on once Time.time passes it, and Hide
 * resets showTime to float.MaxValue, which also serves as the hidden marker. Reposition works out
 * the target's point for the space content is placed in, chosen by the target's Canvas render
 * mode. It recomputes only when the target's world position has changed since the last placement.
 */
using UnityEngine;

public class GuideClick : MonoBehaviour
{
    public Transform content;

    float showTime = float.MaxValue;

    bool mVisible;

    private GuideClickTarget mTarget = null;

    Vector3 targetPosition;
    private void Awake()
    {
        content.gameObject.SetActive(false);
        // A sentinel position, reset whenever the target is set, so the next Reposition does not
        // skip the target as unmoved.
        targetPosition = -1000.0f * Vector3.one;
    }
    
    private void Update()
    {
        // This runs every frame, but the visible setter acts only when the value changes.
        visible = Time.time > showTime;

        Reposition();
    }

    private void Reposition()
    {
        // Skips when content is inactive, so a hidden pointer is not moved, and also when the
        // target's world position equals the last one placed.
        if (mTarget != null && mTarget.transform != null && content.gameObject.activeSelf && targetPosition != mTarget.transform.position)
        {
            bool topLevelPanel = false;

            RectTransform rt = mTarget.transform as RectTransform;
            Camera camera = null;
            if (rt != null)
            {
                var root = rt.GetComponentInParent<Canvas>();

                if (root != null)
                {
                    // On an overlay canvas the world point already is a screen point and is used
                    // as is. A camera canvas uses its own camera, and a world-space canvas uses
                    // the global game camera.
                    if (root.renderMode == RenderMode.ScreenSpaceOverlay)
                    {
                        topLevelPanel = true;
                    }
                    else if (root.renderMode == RenderMode.ScreenSpaceCamera)
                    {
                        camera = root.worldCamera;
                    }
                    else if (root.renderMode == RenderMode.WorldSpace)
                    {
                        camera = Global.Camera.CameraComponent;
                    }
                }

                // The rect center plus localOffset, both in the target's local space, converted to
                // world space.
                Vector3 pos2 = rt.TransformPoint((Vector3)rt.rect.center + mTarget.localOffset);

                content.position = topLevelPanel || camera == null ? pos2 : camera.WorldToScreenPoint(pos2);
            }
            else
            {

                // For a non-UI target, the offset is added in the parent's local space, and the
                // point is then projected to the screen by the game camera.
                Vector3 localPosition = mTarget.transform.localPosition + mTarget.localOffset;

                Vector3 worldPosition = mTarget.transform.parent == null ? localPosition : mTarget.transform.parent.TransformPoint(localPosition);

                content.position = Global.Camera.CameraComponent.WorldToScreenPoint(worldPosition); ;
            }
            

            content.localScale = Vector3.one * mTarget.scale;

            // Recorded so that later frames skip Reposition until the target moves.
            targetPosition = mTarget.transform.position;
        }
    }

    public void Show(float delay=0)
    {
        showTime = Time.time + delay;
    }

    public void Show(GuideClickTarget target, float showDelay = 0)
    {
        // Assigning through the property resets the cached position and places the pointer at
        // once.
        this.target = target;

        showTime = Time.time + showDelay;
    }


    private void PlayAudio(string name)
    {
        GuideAudioPlayer.Instance.PlayAudio(name);
    }

    public void Hide()
    {
        showTime = float.MaxValue;
    }

    public bool hidden
    {
        get
        {
            return showTime == float.MaxValue;
        }
    }

    public GuideClickTarget target
    {
        get
        {
            return mTarget;
        }
        set
        {
            // Unity's bool check on the object is false once this component is destroyed, so
            // setting target then does nothing.
            if (!this)
            {
                return;
            }

            mTarget = value;

            targetPosition = -1000.0f * Vector3.one;

            Reposition();
        }
    }

    private bool visible
    {
        get
        {
            return mVisible;
        }
        set
        {
            if (mVisible == value)
            {
                return;
            }

            mVisible = value;
            content.gameObject.SetActive(mVisible);

            // Reassigning the same target resets targetPosition, so a pointer that has just become
            // visible is placed even if its target has not moved.
            target = mTarget;
        }
    }
}
