/*
 * Holds reward entries read from JSON arrays or protobuf reward items and passes them to display
 * code. RewardDetailData is one entry: a property key, a sub key, a min–max count and an image
 * name that falls back to the user's property image. RewardData keeps an ordered list of entries
 * and drops any whose key is not in PropertyNames.GetPropertyNames(). It offers lookup and
 * removal, plus three ways to show the list: a chained coroutine, a plain callback, or filling
 * RewardPreviewItem objects. OptionalRewardData pairs a RewardData with a handler that requests
 * the chosen rewards, the number that may be picked and a callback parameter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RewardDetailData
{
    public string propertyKey;

    /// <summary>
    /// 准确奖励数 或 随机奖励的最小数
    /// </summary>
    public long minNum;

    /// <summary>
    /// 随机奖励时的最大值，实际数量在该范围随机
    /// </summary>
    public long maxNum;

    /// <summary>
    /// Extra parameter read from "param". Merge treats entries with a different subKey as different
    /// rewards, and RewardItem passes it to the wheel skin lookup for wheelSkin rewards.
    /// </summary>
    public int subKey;

    /// <summary>
    /// 宝箱类要特殊显示的图片资源名
    /// </summary>
    private string _specialImg;

    /// <summary>
    /// Returns only the lower bound, so a ranged reward reports its minimum; e.g. a 5 to 10 reward
    /// gives 5.
    /// </summary>
    public long Num
    {
        get
        {
            return minNum;
        }
    }

    public string specialImg
    {
        get
        {
            // Filled lazily: when the data gave no image name, the user's property image ID for
            // propertyKey is read once and cached as a string.
            if (string.IsNullOrEmpty(_specialImg))
            {
                _specialImg = Global.userData.GetUserPropertyData(propertyKey).ImageID.ToString();
            }
            return _specialImg;
        }
    }

    public RewardDetailData()
    {
        propertyKey = string.Empty;
    }

    public RewardDetailData(string rewardKey, int min, int max, int specificParam = 0)
    {
        propertyKey = string.Empty;
        this.propertyKey = rewardKey;
        this.subKey = specificParam;
        this.minNum = min;
        this.maxNum = max;
    }

    /// <summary>
    /// 解析每个奖励
    /// </summary>
    /// <param name="json"></param>
    public RewardDetailData(LitJson.JsonData json)
    {
        propertyKey = string.Empty;
        this.propertyKey = JsonUtils.GetString(json, "type", string.Empty);
        this.subKey = JsonUtils.GetInt(json, "param", 0);
        this._specialImg = JsonUtils.GetString(json, "img", string.Empty);
        // num is read as an int, while maxNum is read as a long that falls back to minNum, so an
        // entry with num 5 and no maxNum becomes 5 to 5 and IsRangeValue is false.
        this.minNum = JsonUtils.GetInt(json, "num", 0);
        this.maxNum = JsonUtils.GetLong(json, "maxNum", minNum);
    }

    public RewardDetailData(pb.CommonRewardItem reward)
    {
        propertyKey = string.Empty;
        this.propertyKey = reward.type;
        this.minNum = reward.num;
        // A maxNum of 0 counts as not set and makes the reward fixed; e.g. num 3 and maxNum 0 give
        // 3 to 3.
        this.maxNum = reward.maxNum != 0 ? reward.maxNum : reward.num;
        this.subKey = reward.param;
        this._specialImg = reward.img;
    }

    /// <summary>
    /// 显示为随机数的最小值和最大值之间的随意一个值
    /// 如有固定数值，和最小随机数相同
    /// </summary>
    /// <returns></returns>
    public bool IsRangeValue()
    {
        // The default constructor leaves both bounds at 0, so an empty entry is not a range.
        return minNum != maxNum;
    }

    /// <summary>
    /// 与另外一个Reward合并，如果key不相同，则合并无意义
    /// </summary>
    /// <param name="reward"></param>
    public void Merge(RewardDetailData reward)
    {
        // Both subKey and propertyKey must match or nothing changes. Matching entries add both
        // bounds; e.g. 5–10 merged with 3–3 becomes 8–13.
        if (reward.subKey != subKey || !reward.propertyKey.Equals(propertyKey))
            return;
        minNum += reward.minNum;
        maxNum += reward.maxNum;
    }
}

/// <summary>
/// 奖励数据，客户端可共享
/// </summary>
public class RewardData
{
    /// <summary>
    /// 按显示优先级排序好的列表
    /// </summary>
    private List<RewardDetailData> _rewardList = new List<RewardDetailData>();

    public RewardData()
    {
        Parse(new LitJson.JsonData());
    }

    public RewardData(string key, int value, int specificParam = 0)
    {
        // A count of zero or less creates no entry, so RewardCount stays 0.
        if (value > 0)
            _rewardList.Add(new RewardDetailData(key, value, value, specificParam));
    }

    public RewardData(List<RewardDetailData> rewardList)
    {
        // Keeps the caller's list itself, not a copy, so changes made through this object or
        // through the caller's reference are seen by both.
        _rewardList = rewardList;
    }

    public RewardData(RewardDetailData rewardDetailData)
    {
        if (rewardDetailData == null)
            return;
        _rewardList.Add(rewardDetailData);
    }

    /// <summary>
    /// 由客户端分配好显示优先级后，解析数据到内存中来
    /// </summary>
    /// <param name="json"></param>
    public RewardData(LitJson.JsonData json)
    {
        Parse(json);
    }

    /// <summary>
    /// pb
    /// </summary>
    /// <param name="rewardList"></param>
    public RewardData(List<pb.CommonRewardItem> rewardList)
    {
        Parse(rewardList);
    }

    /// <summary>
    /// 解析详细数据
    /// </summary>
    /// <param name="json"></param>
    private void Parse(LitJson.JsonData json)
    {
        // Null, non-array or empty input adds nothing.
        if (json == null || !json.IsArray || json.Count <= 0)
            return;
        List<string> propertyNames = PropertyNames.GetPropertyNames();

        for (int i = 0, count = json.Count; i < count; ++i)
        {
            // Entries whose type is not a known property name are skipped. The rest are appended
            // in array order, after any entries already held.
            string propertyKey = JsonUtils.GetString(json[i], "type", string.Empty);

            //将非法的奖励内容剔除
            if (!propertyNames.Contains(propertyKey))
                continue;

            _rewardList.Add(new RewardDetailData(json[i]));
        }
    }

    private void Parse(List<pb.CommonRewardItem> rewardList)
    {
        // A null list adds nothing; otherwise the same key filtering as the JSON path applies.
        if (rewardList == null)
            return;
        List<string> propertyNames = PropertyNames.GetPropertyNames();

        for (int i = 0; i < rewardList.Count; ++i)
        {
            //将非法的奖励内容剔除
            if (!propertyNames.Contains(rewardList[i].type))
                continue;

            _rewardList.Add(new RewardDetailData(rewardList[i]));
        }
    }

    /// <summary>
    /// Appends to the current list instead of replacing it. An entry with an existing key is added
    /// separately, not merged.
    /// </summary>
    public void AddReward(LitJson.JsonData json)
    {
        Parse(json);
    }

    public void AddReward(List<pb.CommonRewardItem> rewardList)
    {
        Parse(rewardList);
    }

    public int RewardCount
    {
        get
        {
            return _rewardList.Count;
        }
    }

    public int PieceCount
    {
        get
        {
            int num = 0;
            for (int i = 0, count = _rewardList.Count; i < count; ++i)
            {
                // Sums the lower bound of every "piece" entry, cast to int per entry.
                if (_rewardList[i].propertyKey.Equals("piece"))
                    num += (int)_rewardList[i].Num;
            }
            return num;
        }
    }

    public RewardDetailData GetRewardByIndex(int index)
    {
        // An out-of-range index returns a new empty entry (empty key, counts 0) instead of null,
        // and that entry is not added to the list.
        if (index < 0 || index >= _rewardList.Count)
            return new RewardDetailData();
        return _rewardList[index];
    }

    public bool SetRewardByIndex(int index, RewardDetailData detailData)
    {
        // A bad index or a null entry returns false and leaves the list unchanged.
        if (index < 0 || index >= _rewardList.Count || detailData==null)
        {
            return false;
        }
        _rewardList[index] = detailData;
        return true;
    }

    public bool IsContainReward(string propertyKey)
    {
        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            if (_rewardList[i].propertyKey.Equals(propertyKey))
                return true;
        }

        return false;
    }

    public List<RewardDetailData> GetRewardsByType(string propertyKey)
    {
        List<RewardDetailData> detailDataList = new List<RewardDetailData>();

        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            if (_rewardList[i].propertyKey.Equals(propertyKey))
                detailDataList.Add(_rewardList[i]);
        }
        return detailDataList;
    }

    public void RemoveRewardByType(string propertyKey)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = _rewardList.Count - 1; i >= 0; --i)
        {
            if (_rewardList[i].propertyKey.Equals(propertyKey))
                _rewardList.RemoveAt(i);
        }
    }

    #region 协程显示奖励内容

    public delegate IEnumerator ShowRewardCoroutine(int index, RewardDetailData reward);

    public IEnumerator Show(ShowRewardCoroutine showRewardCoroutine)
    {
        // The count is taken once at the start. Each yielded enumerator runs to its end inside the
        // caller's coroutine before the next reward is shown.
        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            yield return showRewardCoroutine(i, _rewardList[i]);
        }
    }

    #endregion

    #region 直接调用，显示奖励内容

    public delegate void ShowRewardHandler(int index, RewardDetailData reward);

    public void ShowReward(ShowRewardHandler showRewardHandler)
    {
        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            showRewardHandler(i, _rewardList[i]);
        }
    }

    /// <summary>
    /// 填入预加载好的，并显示在预览界面的Item
    /// 最大显示6个
    /// </summary>
    /// <param name="itemList"></param>
    public void ShowForRewardPreviewItem(List<RewardPreviewItem> itemList)
    {
        // Items are filled in order. When there are more rewards than items, a warning is logged
        // and the extra rewards are not shown.
        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            if (i >= itemList.Count)
            {
                Debug.LogWarning("Too many reward to preview, reward num = " + _rewardList.Count +  ",  item num = " + itemList.Count);
                break;
            }

            itemList[i].SetItem(_rewardList[i]);
        }

        // Hides the leftover items; e.g. 4 rewards and 6 items set items 0–3 and hide 4–5. When
        // rewards outnumber items, this loop does not run.
        for (int i = _rewardList.Count, count = itemList.Count; i < count; ++i)
        {
            itemList[i].HideItem();
        }
    }
    /// <summary>
    /// 通过自动预加载Item实现
    /// 为了节省内存，奖励预览的最大数为6
    /// </summary>
    public void ShowByAutoLoadPreviewItem(GameObject previewItemPrefab, Transform parentTrans, List<RewardPreviewItem> itemList)
    {
        for (int i = 0, count = _rewardList.Count; i < count; ++i)
        {
            // Missing items are instantiated from the prefab under parentTrans and appended to the
            // caller's list, so the list grows and can be reused on the next call; e.g. 8 rewards
            // with 6 items creates 2.
            if (i >= itemList.Count)
            {
                Transform transform = GameObject.Instantiate(previewItemPrefab).transform;
                transform.SetParent(parentTrans, false);
                itemList.Add(transform.GetComponent<RewardPreviewItem>());
            }
            itemList[i].SetItem(_rewardList[i]);
        }

        for (int i = _rewardList.Count, count = itemList.Count; i < count; ++i)
        {
            itemList[i].HideItem();
        }
    }

    #endregion
}

/// <summary>
/// 可选奖励
/// </summary>
public class OptionalRewardData
{
    /// <summary>
    /// Receives the chosen property keys, a caller-supplied parameter and a callback that takes the
    /// JSON result.
    /// </summary>
    public delegate void RequestOptionalRewardEventHandler(HashSet<string> selectedPropertyKeySet, object callbackParam, Action<LitJson.JsonData> requestResultCallback);

    public RewardData rewardData;
    public RequestOptionalRewardEventHandler onRequestOptionalReward;
    public int canSelectNum; //可选的内容数
    public object specificParam; //特殊参数，回调使用

    public OptionalRewardData(LitJson.JsonData json, RequestOptionalRewardEventHandler requestRewardHandler, int selectNum, object callbackParam)
    {
        // Built with the same key filtering as RewardData, so unknown reward types are not offered
        // for selection.
        rewardData = new RewardData(json);
        onRequestOptionalReward = requestRewardHandler;
        canSelectNum = selectNum;
        specificParam = callbackParam;
    }
}
