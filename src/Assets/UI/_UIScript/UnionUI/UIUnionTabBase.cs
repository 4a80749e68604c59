/*
 * Base for union tabs that show and hide only by setting the `CanvasGroup` alpha, starting hidden.
 * Overrides of `OnAwake` must call the base, or `_canvasGroup` stays null.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIUnionTabBase : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    void Awake()
    {
        OnAwake();
    }
    protected virtual void OnAwake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0;
    }

    public virtual void Show()
    {
        _canvasGroup.alpha = 1;
    }

    protected virtual void Hide()
    {
        _canvasGroup.alpha = 0;
    }
}
