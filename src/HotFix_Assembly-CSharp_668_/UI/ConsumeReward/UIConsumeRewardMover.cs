/*
 * Scrolls a row of reward preview items to the left without end, moving each item that leaves on
 * the left to the right end and filling it with the next rare reward. Clean stops the motion and
 * lays the items out one width apart. Init fills the items and starts the motion.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIConsumeRewardMover : MonoBehaviour
{
    private const float speed = 50;
    private const int itemWidth = 112;

    private int _initedNum;
    private bool _inited;

    private List<RectTransform> _itemList = new List<RectTransform>();

    void Awake()
    {
        var items = GetComponentsInChildren<RewardPreviewItem>();
        for (int i = 0, max = items.Length; i < max; i++)
        {
            _itemList.Add(items[i].transform as RectTransform);
        }
    }

    public void Clean()
    {
        _inited = false;

        for (int i = 0, max = _itemList.Count; i < max; i++)
        {
            _itemList[i].anchoredPosition = Vector2.right * itemWidth * i;
            (_itemList[i].GetChild(0) as RectTransform).sizeDelta = Vector2.zero;
        }
    }

    public void Init()
    {
        for (int i = 0, max = _itemList.Count; i < max; i++)
        {
            SetItem(_itemList[i]);
        }

        _inited = true;
    }

    private void SetItem(RectTransform item)
    {
        // Wraps the running reward index, which Clean does not reset. With three rare rewards and
        // four items, Init assigns 0, 1, 2, 0, and the first recycled item gets 1.
        _initedNum %= ConsumeMgr.Instance.RareRewardsCount;

        item.GetComponent<RewardPreviewItem>().SetItem(ConsumeMgr.Instance.GetRareReward(_initedNum));

        _initedNum++;
    }

    void Update()
    {
        if (!_inited)
        {
            return;
        }
        for (int i = 0, max = _itemList.Count; i < max; i++)
        {
            _itemList[i].anchoredPosition += Vector2.left * speed * Time.deltaTime;
        }

        // An item is recycled once it has moved a full 112 width past the left edge, about 2.24
        // seconds at speed 50. It is placed one width right of the item at index 3 and then moved
        // to the end of the list.
        if (_itemList[0].anchoredPosition.x <= -itemWidth)
        {
            SetItem(_itemList[0]);
            _itemList[0].anchoredPosition = _itemList[3].anchoredPosition + Vector2.right * itemWidth;
            _itemList.Add(_itemList[0]);
            _itemList.RemoveAt(0);
        }
    }
}
