/*
 * Spawns one reward item per reward entry under the display window, plays an appear step for each,
 * and later hides and destroys them. LoadRewardItems stores the anchor list, output item list and
 * click callback in fields that ShowRewardCoroutine and CreateRewardItem read, so it must run
 * first. ShowItemAppear and HideItem are empty hooks that subclasses override to animate.
 * HideRewards runs HideItem for every non-null item at once and waits for each to report done
 * before destroying them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisplayRewardStrategy
{
    public DisplayRewardStrategy(GameObject itemPrefabGO, UIDisplayReward displayWin)
    {
        _itemPrefabGO = itemPrefabGO;
        _displayWin = displayWin;
    }


    GameObject _itemPrefabGO;
    UIDisplayReward _displayWin;


    List<Transform> _itemAnchorTransList;
    List<RewardItem> _rewardItemList;
    Action<RewardItem> _onClickItem;



    /// <summary>  加载奖励  </summary>
    public IEnumerator LoadRewardItems(RewardData rewardData,
        List<Transform> itemAnchorTransList,
        List<RewardItem> itemList,
        Action onLoadItemDone,
        Action<RewardItem> onClickItem)
    {
        _itemAnchorTransList = itemAnchorTransList;
        _rewardItemList = itemList;
        _onClickItem = onClickItem;
        // ShowRewardCoroutine is handed to rewardData.Show as the per-reward callback, and
        // onLoadItemDone only fires after Show finishes.
        yield return rewardData.Show(ShowRewardCoroutine);
        if (onLoadItemDone != null) onLoadItemDone();
    }

    IEnumerator ShowRewardCoroutine(int index, RewardDetailData reward)
    {
        // A reward beyond the anchor count is logged and skipped, so no item is created for it.
        if (index >= _itemAnchorTransList.Count)
        {
            Debug.LogError("Reward count > anchor count, at index = " + index);
            yield break;
        }

        RewardItem item = CreateRewardItem(index);
        yield return ShowItem(item, reward);
        // Adds a 0.15 second pause after each item before the next reward is shown.
        yield return new WaitForSeconds(0.15f);
    }

    RewardItem CreateRewardItem(int index)
    {
        Transform item = GameObject.Instantiate(_itemPrefabGO).transform;
        item.SetParent(_displayWin.transform, false);
        // With worldPositionStays false the item keeps its prefab layout, then it is placed at the
        // parent's anchor point while InitItem receives its target anchor.
        item.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        RewardItem itemCom = item.GetComponent<RewardItem>();
        itemCom.InitItem(index, _itemAnchorTransList[index], _onClickItem);
        _rewardItemList.Add(itemCom);
        return itemCom;
    }

    IEnumerator ShowItem(RewardItem item, RewardDetailData reward)
    {
        // Data is set before OnAppear, and OnAppearActionDone runs only after the appear hook
        // completes.
        item.SetItem(reward);
        item.OnAppear();
        yield return ShowItemAppear(item);
        item.OnAppearActionDone();
    }




    /// <summary>  隐藏奖励（打开宝箱）  </summary>
    public IEnumerator HideRewards(List<RewardItem> itemList, Action OnHideItemDone)
    {
        // Null entries count as done at once, and the others count when their HideItem invokes its
        // callback, so the wait ends only when every item has reported.
        int itemDoneCount = 0;
        int itemCount = itemList.Count;

        for (int i = 0; i < itemList.Count; i++)
        {
            if (null == itemList[i])
            {
                itemDoneCount++;
            }
            else
            {
                // isLast is true only for the final index in the list.
                CoroutineProxy.Start(HideItem(itemList[i], i, i == itemList.Count - 1,
                    _displayWin.boxSpine.transform, () =>
                    {
                        itemDoneCount++;
                    }));
            }
        }

        while (itemDoneCount < itemList.Count)
        {
            yield return null;
        }

        // Null entries are skipped because there is no object to destroy.
        for (int i = 0; i < itemCount; i++)
        {
            if (null != itemList[i])
                GameObject.Destroy(itemList[i].gameObject);
        }

        itemList.Clear();

        if (null != OnHideItemDone)
            OnHideItemDone();

    }


    public virtual IEnumerator ShowItemAppear(RewardItem item)
    {
        yield return null;
    }

    public virtual IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans, Action onHideDone)
    {
        yield return null;
    }
}
