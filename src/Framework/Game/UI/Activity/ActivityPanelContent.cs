/*
 * Builds the activity list's item views from a data list handed in through Init, and lets other
 * code refresh an item or scroll to one. Items are created on the first enable that finds data,
 * stored by activity id, and destroyed by OnClose, which also resets the flag so the next enable
 * builds them again. MoveToActivityItem turns an item's position among the shown activities into a
 * vertical scroll position, tweens there, and shows a detail text once the tween has had time to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ActivityPanelContent : MonoBehaviour
{
    private const float MoveToItemDurtion = 0.4f; //移动到指定活动item的时长
    private const int PrePageItemCount = 3;//每页的item数量
    [SerializeField] private Transform _itemParentTrans;//活动item的父级
    [SerializeField] private GameObject _actItemGo;
    [SerializeField] private ScrollRect _scroll;
    //业务字段
    private List<ActivityData> _dataList;
    private Dictionary<string, ActivityItem> _allActItemDic;//所有活动item，key:活动id，value:活动item
    private bool _isInit;//是否初始化过了

    /// <summary>
    /// Both collections start empty, so an enable that comes before Init finds nothing to build and
    /// returns.
    /// </summary>
    public ActivityPanelContent()
    {
        _dataList = new List<ActivityData> ();
        _allActItemDic = new Dictionary<string, ActivityItem> ();
    }

    private void OnEnable ()
    {
        if (!_isInit)
        {
            // Returning here leaves _isInit false, so a later enable tries again; it also skips
            // the scroll reset below.
            if (_dataList == null || _dataList.Count <= 0) return;
            for (int i = 0; i < _dataList.Count; i++)
            {
                CreateActItem (_dataList[i]);
            }
            _isInit = true;
        }
        // On every enable the list tweens back to the top (1 is the top in Unity's vertical
        // normalized position).
        _scroll.DOVerticalNormalizedPos (1, 0.1f);
    }

    public void Init(List<ActivityData> dataList)
    {
        _dataList = dataList;
    }

    private ActivityItem CreateActItem ( ActivityData data )
    {
        // The component type depends on the activity id, so it is added at run time rather than
        // stored on the prefab.
        var item = GoAddCompoent(Object.Instantiate (_actItemGo).gameObject, data.id);
        // The last argument is true only when the list holds exactly one activity.
        item.Init (data, _itemParentTrans, _dataList.Count == 1);
        // A duplicate id replaces the earlier entry in the lookup.
        _allActItemDic[data.id] = item;
        return item;
    }

    private ActivityItem GoAddCompoent(GameObject go, string actID)
    {
        switch (actID)
        {
            // Only the "box" id gets the OnlineBoxActivityItem subclass; every other id gets the
            // base ActivityItem.
            case "box":
                return go.AddComponent<OnlineBoxActivityItem>();
            default:
                return go.AddComponent<ActivityItem>();
        }
    }

    public void RefreshItem ( object obj )
    {
        // The argument must be a string or null, because any other type fails this cast; empty or
        // unknown ids are ignored.
        var actId = (string) obj;
        if (string.IsNullOrEmpty (actId) || !_allActItemDic.ContainsKey (actId))
        {
            return;
        }
        _allActItemDic[actId].RefreshItem ();
    }

    public void OnClose()
    {
        foreach (var act in _allActItemDic.Values)
        {
            Destroy(act.gameObject);
        }
        // Clearing the lookup and the flag makes the next OnEnable rebuild every item from the
        // current _dataList.
        _allActItemDic.Clear ();
        _isInit = false;
    }

    #region - 移动scroll的活动item显示在可见范围内

    public void MoveToActivityItem(string actDataId)
    {
        //1.滚动
        var scrollVerPos = GetAutoMoveScrollNormalizedPosition (actDataId);
        // OnComplete sets the exact end value once the tween finishes.
        _scroll.DOVerticalNormalizedPos (scrollVerPos, MoveToItemDurtion)
               .OnComplete (() => { _scroll.verticalNormalizedPosition = scrollVerPos; });

        //2.展示该活动的详细（因为当前需求是展示运营类活动，故该需求只做展示运营活动的细节，下续所有节目活动都一并做）
        StartCoroutine (WaitShowDetail (actDataId));
    }

    private IEnumerator WaitShowDetail(string actDataId)
    {
        // The extra 0.2 seconds after the scroll duration lets the detail appear only once the
        // scroll has settled.
        yield return new WaitForSeconds (MoveToItemDurtion + 0.2f);//0.6f

        //只有当活动时运营的时候，才显示活动item的详细，当前需求是高级的运营活动，故加此判断
        if (MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID (actDataId).operation == ActivityDataOperationType.Drop)
        {
            // The indexer assumes an item was created for this id.
            _allActItemDic[actDataId].ShowDetailDesc ();
        }
    }

    /// <summary>
    /// Counts only activities whose IsShow is true; hidden ones take no place in the list.
    /// </summary>
    private int GetShowItemCount()
    {
        var resCount = 0;
        for (var i = 0; i < _dataList.Count; i++)
        {
            if (!_dataList[i].IsShow) continue;
            resCount++;
        }
        return resCount;
    }

    /// <summary>
    /// Example: 7 shown items give moveCount 4 and a step of 0.25; the third shown item (index 2)
    /// gives 1 - 0.5 = 0.5; the seventh gives 1.5, clamped to 1, so 0, the bottom. With 4 or fewer
    /// shown items the step is 1, so every item after the first maps to 0.
    /// </summary>
    private float GetAutoMoveScrollNormalizedPosition(string actDataId)
    {
        //因为最后一页不会动，故减去显示活动item的个数（如3个），再求
        var moveCount = GetShowItemCount () - PrePageItemCount;

        //最终一个item滚动到顶部时，_scroll.verticalNormalizedPosition为0
        //先求每个item滚动的数量
        var disToScroll = 1 / (float)Mathf.Clamp(moveCount, 1, int.MaxValue);
        //再求当前的actDataId对应的item是第几个
        int scrollToTop = 0;
        for (var i = 0; i < _dataList.Count; i++)
        {
            if (!_dataList[i].IsShow) continue;
            // Breaking before the increment gives a zero-based index among shown items; an id that
            // is not found counts all shown items and lands at the bottom.
            if (_dataList[i].id == actDataId) break;
            scrollToTop++;
        }
        //最后求滚动多少比例
        var scrollValue = 1 - (float)Mathf.Clamp01((float)(scrollToTop * disToScroll));
        return scrollValue;
    }
    #endregion

}
