/*
 * Rebuilds the prop list each time it opens and closes once an item is picked. The chosen id is
 * then passed on to onChoose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITradePropChoose : MonoBehaviour
{
    [SerializeField]
    private Transform _content;
    [SerializeField]
    private GameObject _itemPrefab;

    public void Show(List<TradePropItemData> items, PropChooseSource chooseSrc, int otherChoosePropId, Action<int> onChoose)
    {
        for (int i = _content.childCount - 1; i >= 0; i--)
        {
            // Old items are destroyed before the new ones are added. Destroy takes effect at the
            // end of the frame.
            Destroy(_content.GetChild(i).gameObject);
        }
        foreach (TradePropItemData item in items)
        {
            GameObject go = Instantiate(_itemPrefab, _content, false);
            // Each item gets the source and the other side's choice, and its pick callback hides
            // the chooser before reporting.
            go.GetComponent<TradePropChooseItem>().InitData(item, propId =>
            {
                // Hiding first lets onChoose reopen the chooser without it being closed again
                // afterwards.
                Hide();
                onChoose(propId);
            }, chooseSrc, otherChoosePropId);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
