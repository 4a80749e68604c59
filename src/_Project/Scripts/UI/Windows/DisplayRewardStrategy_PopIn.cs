/*
 * Pop-in variant: items appear instantly at their parent's origin, and hiding waits for the item's
 * BeforeHide coroutine before reporting completion.
 */
using System;
using System.Collections;
using UnityEngine;

public class DisplayRewardStrategy_PopIn : DisplayRewardStrategy
{
    public DisplayRewardStrategy_PopIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : base(itemPrefabGO, displayWin)
    {
    }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        item.transform.localPosition = Vector3.zero;
        yield break;
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return item.BeforeHide();
        // Without this call, HideRewards would never count this item as done.
        onHideDone();
    }
}
