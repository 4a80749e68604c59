/*
 * Shows a dungeon reward multiplier: the _objs are visible only when the multiple exceeds 1, each
 * text reads "X" plus the multiple, and SetMultipleExpire hands HideDelegate and the expiry to
 * OntimeCallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonMultipleRewardDisplay : MonoBehaviour
{
    [SerializeField]
    GameObject[] _objs;

    [SerializeField]
    Text[] _texts;

    public void SetMultipleExpire(DungeonMultipleInfo multipleInfo)
    {
        if (multipleInfo == null)
        {
            return;
        }

        SetMultiple(multipleInfo.Multiple);

        // A multiple of 1 or less is already hidden by SetMultiple, so no hide callback is
        // registered.
        if (multipleInfo.Multiple > 1)
        {
            OntimeCallback.AddEvent(gameObject, HideDelegate, multipleInfo.Expire).ClearOnDisable = false;
        }
    }

    public void SetMultiple(int multiple)
    {
        SetVisible(multiple > 1);
        // Text updates even when hidden; a multiple of 1 writes "X1" to inactive objects.
        SetText(multiple);
    }

    void SetVisible(bool active)
    {
        foreach (GameObject item in _objs)
        {
            item.SetActive(active);
        }
    }

    void SetText(int multiple)
    {
        foreach (Text item in _texts)
        {
            item.text = "X" + multiple;
        }
    }

    void HideDelegate()
    {
        SetVisible(false);
    }
}
