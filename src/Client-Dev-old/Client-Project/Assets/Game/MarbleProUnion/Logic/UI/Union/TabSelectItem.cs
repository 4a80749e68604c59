/*
 * Base for tab pages; TabSelectMain calls these empty virtual Show and Hide hooks when switching.
 */
using UnityEngine;

public class TabSelectItem : MonoBehaviour
{
    public virtual void Show()
    {
    }

    public virtual void Hide()
    {
    }
}
