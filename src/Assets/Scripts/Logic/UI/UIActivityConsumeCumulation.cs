/*
 * Lists cumulative draw milestones in a scroll view. The rows are created once, one for each
 * ConsumeMgr.CumulationRewardsCount, and reused on later openings. Each opening reinitialises
 * every row with its index and scrolls so the first unclaimed milestone sits at the top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIActivityConsumeCumulation : UIWin
{
    #region 字段

    [SerializeField] private Button _btnClose;
    [SerializeField] private Text _txtCumulationTimes;
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private Transform _itemContainer;

    /// <summary>
    /// The list is filled on the first opening and kept afterward; its length, not the current
    /// reward count, decides how many rows RefreshPanel updates.
    /// </summary>
    private List<UIConsumeCumulationItem> _itemList = new List<UIConsumeCumulationItem>();

    #endregion
    
    #region unity回调

    protected override void OnAwake()
    {
        base.OnAwake();
        
        _btnClose.onClick.AddListener(() => Close());
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        
        Init();
        RefreshPanel();
    }

    #endregion
    
    #region 界面逻辑

    private void Init()
    {
        if (_itemList.Count > 0)
        {
            StartCoroutine(SetListPos());
            return;
        }
        
        var count = ConsumeMgr.Instance.CumulationRewardsCount;
        for (var i = 0; i < count; i++)
        {
            var item = Instantiate(_itemPrefab).GetComponent<UIConsumeCumulationItem>();
            item.transform.SetParent(_itemContainer, false);
            _itemList.Add(item);
        }

        StartCoroutine(SetListPos());
    }

    private IEnumerator SetListPos()
    {
        var count = ConsumeMgr.Instance.CumulationRewardsCount;
        // With zero or one milestone there is nothing to scroll, so the list is pinned to the top,
        // where verticalNormalizedPosition is 1.
        if (count <= 1)
        {
            _scrollRect.verticalNormalizedPosition = 1;
            yield break;
        }
        
        
        int index = 0;
        int target = 0;
        for (; index < count; index++)
        {
            if (!ConsumeMgr.Instance.IsClaimed(index))
            {
                target = index;
                break;
            }
        }
        
        // target stays 0 both when milestone 0 is unclaimed and when every milestone is claimed,
        // so both cases show the top.
        if (target == 0)
        {
            _scrollRect.verticalNormalizedPosition = 1;
            yield break;
        }
        
        // Waiting one frame lets layout size the new rows before their heights are read.
        yield return null;
        
        var itemHeight = (_itemList[0].transform as RectTransform).rect.height;
        var moveHeight = itemHeight * target;
        // The offset is a fraction of the scrollable range and assumes every row is as tall as row
        // 0: with 100-high rows, target 3, content 1000 and viewport 400, 1 - 300/600 gives 0.5.
        _scrollRect.verticalNormalizedPosition = 1 - moveHeight/(_scrollRect.content.rect.height - _scrollRect.viewport.rect.height);
    }

    private void RefreshPanel()
    {
        _txtCumulationTimes.text = string.Format(Language.GetText("UI.Consume.cumulationTimes"), ConsumeMgr.Instance.CumulationTimes);
        var count = _itemList.Count;
        for (var i = 0; i < count; i++)
        {
            _itemList[i].Init(i);
        }
    }
    
    #endregion
}
