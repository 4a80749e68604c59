/*
 * Rebuilds a row of assist head icons under the layout: every old child is removed, one prefab
 * copy is made per entry and filled with its star, id and url, and the new objects are handed to
 * the appear group as its items.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssistHeadDownload : MonoBehaviour
{
    [SerializeField] private GameObject assistHeadPrefab;
    [SerializeField] private Transform layout;
    [SerializeField] private UIGroupAppear appear;

    public void ShowHead(UIBadmanResultData.HeadData[] headData)
    {
        while (layout.childCount!=0)
        {
            // Destroy only takes effect later in the frame, so the child is also detached from the
            // layout; that is what lowers childCount and lets the loop end.
            Destroy(layout.GetChild(0).gameObject);
            layout.GetChild(0).SetParent(null);
        }

        if (headData == null || headData.Length == 0)
            return;
        List<UIBadmanAssistHead> Comps = new List<UIBadmanAssistHead>();
        List<GameObject> Gos = new List<GameObject>();
        for (int i = 0; i < headData.Length; i++)
        {
            GameObject go = Instantiate(assistHeadPrefab);
            go.transform.SetParent(layout, false);
            Comps.Add(go.GetComponentInChildren<UIBadmanAssistHead>(true));
            Comps[i].SetHead(headData[i].star, headData[i].headId, headData[i].headUrl);
            Gos.Add(go);
        }

        if (appear != null)
        {
            appear.items = Gos.ToArray();
        }
    }
}
