/*
 * Shows a reward multiplier badge. Labels read "X" plus the multiple, the badge objects appear
 * only when the multiple exceeds 1, and a child OntimeCallback hides them again at the expiry.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PuzzleMultipleRewardDisplay : MonoBehaviour
{
    [SerializeField] private GameObject[] _objs;

    [SerializeField] private Text[] _texts;

    public void SetMultiple(PuzzleData.MultipleInfo multipleInfo)
    {
        // The true argument includes inactive children in the search.
        OntimeCallback callback = GetComponentInChildren<OntimeCallback>(true);
        VisibleObjs(multipleInfo.Multiple > 1);
        foreach (Text text in _texts)
        {
            text.text = "X" + multipleInfo.Multiple;
        }

        if (multipleInfo.Multiple > 1)
        {
            // Nothing is scheduled for a multiple of 1 or less, so the hidden badge just keeps its
            // "X1" text.
            callback.AddEvent(HideDelegate, (long)multipleInfo.Expire);
        }
    }

    private void VisibleObjs(bool active)
    {
        foreach (GameObject obj in _objs)
        {
            obj.SetActive(active);
        }
    }

    private void HideDelegate()
    {
        VisibleObjs(false);
    }
}
