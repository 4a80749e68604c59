/*
 * Builds and runs reward popups. RewardDisplayInfo collects the rewards and the property values to
 * apply, from reward JSON, from a CommonRewardData, or from one key and amount, and is set up
 * through chained setters. It is then either passed to RewardMgr for display, or applied to the
 * user data at once. The strategy classes animate each reward item in and out. The IsComplete flag
 * fires the completion callback and notifies RewardMgr once per change to true.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System;
using pb;

/// <summary>
/// The item flies from where it was placed to the anchor origin, and returns to BornPosition when
/// hidden.
/// </summary>
public class DisplayRewardStrategy_FlyIn : DisplayRewardStrategy
{
    public DisplayRewardStrategy_FlyIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : 
        base(itemPrefabGO, displayWin) { }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        // Starting both parts at scale zero lets the scale-up tweens be seen.
        item.imageRootTrans.localScale = Vector3.zero;
        item.numText.transform.localScale = Vector3.zero;
        item.imageRootTrans.DOScale(item.ImageScale, .4f).SetEase(Ease.OutBack);
        item.GetComponent<RectTransform>()
            .DOAnchorPos3D(Vector3.zero, .3f).SetEase(Ease.OutCubic)
            .OnComplete(() =>
            {
                // This runs only after the 0.3s move ends, so the number pops out once the item
                // has landed.
                item.numText.transform.DOScale(item.TextSacle, .15f).SetEase(Ease.OutBack);
            });
        // The coroutine ends at once; the DOTween tweens keep running on their own.
        yield break;
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans,
        Action onHideDone)
    {
        // Staggers the items, so the item at index 2 starts hiding after 0.2s.
        yield return new WaitForSeconds(0.1f * index);
        if (isLast)
        {
            // The box starts shrinking 0.3s after the last item begins and is gone at 0.45s.
            boxTrans.DOScale(0, .15f).SetDelay(0.3f); // 直接缩放到0，避免需要再进行一次关闭动画
        }
        item.imageRootTrans.DOScale(Vector3.zero, .3f).SetEase(Ease.InBack);
        // A zero duration hides the number instantly instead of animating it.
        item.numText.transform.DOScale(Vector3.zero, 0f).SetEase(Ease.Linear);
        item.GetComponent<RectTransform>().DOAnchorPos3D(item.BornPosition, .3f).SetEase(Ease.InBack);
        // 0.5s outlasts the 0.3s item tweens and the 0.45s box tween, so onHideDone runs after
        // they finish.
        yield return new WaitForSeconds(.5f);
        onHideDone();
    }
}

/// <summary>
/// The item snaps to its local origin and only the icon scales up.
/// </summary>
public class DisplayRewardStrategy_ScaleIn : DisplayRewardStrategy
{
    public DisplayRewardStrategy_ScaleIn(GameObject itemPrefabGO, UIDisplayReward displayWin) : 
        base(itemPrefabGO, displayWin) { }

    public override IEnumerator ShowItemAppear(RewardItem item)
    {
        item.transform.localPosition = Vector3.zero;
        item.iconImage.transform.DOScale(item.ImageScale, 0.3f).SetEase(Ease.OutBack);
        yield break;
    }

    public override IEnumerator HideItem(RewardItem item, int index, bool isLast, Transform boxTrans,
        Action onHideDone)
    {
        var time = 0.2f;
        // Clearing the number keeps it from showing while the item shrinks.
        item.numText.text = string.Empty;
        item.transform.DOScale(Vector3.zero, time).SetEase(Ease.OutCubic);
        // Waits exactly the tween length before reporting the hide as done.
        yield return new WaitForSeconds(time);
        onHideDone();
    }
}

public class RewardDisplayInfo
{
    /// <summary>
    /// Maps a property key to the value written into user data by ModifyProperty; the "vip" key
    /// holds remaining VIP seconds.
    /// </summary>
    public Dictionary<string, long> realValueDict;
    public RewardData commonRewardData;
    public OptionalRewardData optionalRewardData;
    public float delay;
    public float autoCloseSecond; // >0时将自动关闭弹窗
    public bool isLoginVipReward;
    public bool canShare;
    public Action<bool> onShare;
    public bool shareDefaultToggle;
    public bool showBox;
    public string boxSpineName;
    public string shadowTitle;
    /// <summary>
    /// When set, GetDisplayCommonRewardStrategy skips the single-item PopIn strategy.
    /// </summary>
    private bool _useBubbleItem;
    public float maskAlpha;
    public string customBottomTip;

    /// <summary>
    /// Keys of properties reported as over their limit; a non-empty list drives the overflow tips.
    /// </summary>
    private List<string> _overflowPropertyList;
    private Action _onDisplayComplete;
    private bool _isComplete;

    /// <summary>
    /// The setter acts only on a real change. Setting it to true invokes the callback and then
    /// RewardMgr.OnDisplayComplete, so repeated true assignments notify only once.
    /// </summary>
    public bool IsComplete
    {
        get { return _isComplete; }
        set
        {
            if (_isComplete == value)
            {
                return;
            }

            _isComplete = value;
            if (_isComplete)
            {
                if (_onDisplayComplete != null)
                {
                    _onDisplayComplete();
                }

                MonoSingleton<RewardMgr>.Instance.OnDisplayComplete(this);
            }
        }
    }

    public RewardDisplayInfo(JsonData rewardJson)
    {
        realValueDict = new Dictionary<string, long>();
        _overflowPropertyList = new List<string>();
        // Runs before parsing, so a null JSON still leaves a fully defaulted instance.
        InitData();

        if (rewardJson == null)
        {
            commonRewardData = new RewardData();
            return;
        }

        // 缓存奖励显示前real数据
        CacheRealValue(rewardJson);

        // 设置当前显示后的数值溢出状态
        SetupOverflowList(JsonUtils.GetArray(rewardJson, "isChange"));

        // 解析奖励数据
        commonRewardData = new RewardData(JsonUtils.GetJson(rewardJson, "reward"));
    }

    /// <summary>
    /// Piece and baby entries are skipped. If a type repeats, the later amount overwrites the
    /// earlier one in realValueDict.
    /// </summary>
    public RewardDisplayInfo(CommonRewardData data)
    {
        realValueDict = new Dictionary<string, long>();
        _overflowPropertyList = new List<string>();
        InitData();

        if (data == null)
        {
            commonRewardData = new RewardData();
            return;
        }

        // 缓存real值
        for (int i = 0, count = data.amount.Count; i < count; i++)
        {
            var item = data.amount[i];
            // 忽略碎片和宝宝
            if (item.type.EqualsAny("piece", "baby"))
            {
                continue;
            }

            realValueDict[item.type] = item.num;
        }

        // 解析奖励数据
        commonRewardData = new RewardData(data.reward);

        // The field now refers to data.isChange rather than the list created above.
        _overflowPropertyList = data.isChange;
    }

    /// <summary>
    /// For "vip" the amount is taken as days: a value of 3 adds 3 × 86400 = 259200 seconds to
    /// LeftSecond. Other keys store the current Value plus the amount.
    /// </summary>
    public RewardDisplayInfo(string propertyKey, int value)
    {
        realValueDict = new Dictionary<string, long>();
        _overflowPropertyList = new List<string>();
        InitData();
        if (propertyKey.Equals("vip"))
        {
            // 特殊处理vip道具
            realValueDict[propertyKey] = Global.userData.Vip.LeftSecond + value * 86400;
        }
        else
        {
            realValueDict[propertyKey] = Global.userData.GetUserPropertyData(propertyKey).Value + value;
        }

        // 解析奖励数据
        commonRewardData = new RewardData(propertyKey, value, 0);
    }

    /// <summary>
    /// Copies a value only for keys that exist in userPropertyDict and appear in the JSON. Piece
    /// and baby are excluded, and a non-object JSON leaves the dictionary empty.
    /// </summary>
    private void CacheRealValue(JsonData rewardJson)
    {
        if (!rewardJson.IsObject)
        {
            return;
        }

        foreach (var key in Global.userData.userPropertyDict.Keys)
        {
            // 忽略碎片和宝宝
            if (key.EqualsAny("piece", "baby"))
            {
                continue;
            }

            if (!rewardJson.Keys.Contains(key))
            {
                continue;
            }

            realValueDict[key] = JsonUtils.GetLong(rewardJson, key);
        }
    }

    /// <summary>
    /// Each JSON entry is stored through ToString. A null or empty array leaves the list unchanged.
    /// </summary>
    private void SetupOverflowList(JsonData[] overflowJsons)
    {
        if (overflowJsons == null || overflowJsons.Length <= 0)
        {
            return;
        }

        for (int i = 0, count = overflowJsons.Length; i < count; i++)
        {
            _overflowPropertyList.Add(overflowJsons[i].ToString());
        }

    }

    /// <summary>
    /// On a new instance, IsComplete is already false, so this assignment is a no-op and fires no
    /// callbacks.
    /// </summary>
    private void InitData()
    {
        delay = 0;
        autoCloseSecond = 0;
        IsComplete = false;
        isLoginVipReward = false;
        canShare = false;
        shareDefaultToggle = false;
        showBox = false;
        _useBubbleItem = false;
        maskAlpha = 0.6f;
    }

    public bool HasRewardToDisplay()
    {
        // && binds tighter than ||, so this is true when either the common rewards or the optional
        // rewards have at least one entry.
        return commonRewardData != null && commonRewardData.RewardCount > 0
               || optionalRewardData != null && optionalRewardData.rewardData != null &&
               optionalRewardData.rewardData.RewardCount > 0;
    }

    /// <summary>
    /// showBox takes priority and uses prefab 1 (FlyIn). Otherwise a single plain reward uses
    /// prefab 0 (PopIn); for example, one reward without the bubble or login-VIP flags gives PopIn.
    /// Everything else uses prefab 2 (ScaleIn).
    /// </summary>
    public DisplayRewardStrategy GetDisplayCommonRewardStrategy(List<GameObject> itemPrefabList, UIDisplayReward displayWin)
    {
        if (showBox)
        {
            return new DisplayRewardStrategy_FlyIn(itemPrefabList[1], displayWin);
        }

        if (!_useBubbleItem && !isLoginVipReward && commonRewardData.RewardCount == 1)
        {
            return new DisplayRewardStrategy_PopIn(itemPrefabList[0], displayWin);
        }
        return new DisplayRewardStrategy_ScaleIn(itemPrefabList[2], displayWin);
    }

    public RewardDisplayInfo Display()
    {
        MonoSingleton<RewardMgr>.Instance.DisplayReward(this);
        return this;
    }

    /// <summary>
    /// With needDisplay false, no UI is shown and the values are applied immediately.
    /// </summary>
    public RewardDisplayInfo Display(bool needDisplay)
    {
        if (needDisplay)
        {
            return Display();
        }

        ModifyPropertyDirectly();
        return this;
    }

    /// <summary>
    /// First writes the real values, then calls ResumeValue on each property. Marking complete then
    /// fires the callback and RewardMgr, and the overflow tip is shown last.
    /// </summary>
    public void ModifyPropertyDirectly()
    {
        // 修改道具
        ModifyProperty();
        // 还原开始修改前数据
        ResumeProperty();

        IsComplete = true;
        ShowOverflowTips();
    }

    public void ModifyProperty()
    {
        // 更新数值
        foreach (var propertyKey in this.realValueDict.Keys)
        {
            // VIP has no entry in the property path; its seconds go straight to Vip.LeftSecond.
            if (propertyKey.Equals("vip"))
            {
                //  vip数据特殊处理
                Global.userData.Vip.LeftSecond = realValueDict[propertyKey];
            }
            else
            {
                Global.userData.GetUserPropertyData(propertyKey).realValue = realValueDict[propertyKey];
            }
        }
    }

    public void ResumeProperty()
    {
        // 还原开始修改前数据
        foreach (var propertyKey in this.realValueDict.Keys)
        {
            // Calls ResumeValue for every key written by ModifyProperty, in the same key set.
            Global.userData.GetUserPropertyData(propertyKey).ResumeValue();
        }
    }

    /// <summary>
    /// Polls once per frame, so it must be driven from a coroutine until IsComplete becomes true.
    /// </summary>
    public IEnumerator WaitForComplete()
    {
        while (!IsComplete)
        {
            yield return null;
        }
    }

    public RewardDisplayInfo SetDelay(float displayDelay)
    {
        delay = displayDelay;
        return this;
    }

    public RewardDisplayInfo SetAutoCloseTime(float second)
    {
        autoCloseSecond = second;
        return this;
    }

    public RewardDisplayInfo PlayLoginVipReward()
    {
        isLoginVipReward = true;
        return this;
    }

    /// <summary>
    /// Setting showBox makes the FlyIn strategy win over every other choice.
    /// </summary>
    public RewardDisplayInfo MultipleWithBox(string title = "", string boxName = "box3")
    {
        shadowTitle = title;
        boxSpineName = boxName;
        showBox = true;
        return this;
    }

    public RewardDisplayInfo SetCompleteCallback(Action callback)
    {
        _onDisplayComplete = callback;
        return this;
    }

    public RewardDisplayInfo SetBottomText(string msg)
    {
        customBottomTip = msg;
        return this;
    }

    public RewardDisplayInfo SetShareCallback(Action<bool> callback, bool defaultToggleValue)
    {
        // Whether sharing is offered comes from the global flag, not from whether a callback is
        // supplied.
        canShare = !Global.IsHideShareEntry;
        onShare = callback;
        shareDefaultToggle = defaultToggleValue;
        return this;
    }

    public RewardDisplayInfo SetOptionalReward(JsonData json, OptionalRewardData.RequestOptionalRewardEventHandler requestRewardHandler, int canSelectNum = 1, object callbackParam = null)
    {
        optionalRewardData = new OptionalRewardData(json, requestRewardHandler, canSelectNum, callbackParam);
        return this;
    }

    /// <summary>
    /// The default of 0.8 here differs from the 0.6 set by InitData.
    /// </summary>
    public RewardDisplayInfo SetMaskAlpha(float alpha = 0.8f)
    {
        maskAlpha = alpha;
        return this;
    }

    public RewardDisplayInfo SetUseBubbleItem()
    {
        _useBubbleItem = true;
        return this;
    }

    public bool IsPropertyOverflow()
    {
        return _overflowPropertyList.Count > 0;
    }

    // 显示奖励超出上限提示
    public void ShowOverflowTips()
    {
        if (!IsPropertyOverflow())
        {
            return;
        }

        // Shows a top tip naming every overflowed property; GetOverflowTips below returns similar
        // text instead of showing it.
        TopTip.Show(string.Format(Language.GetText("GameLimit.Tips.OverflowAtReward"), 
            PropertyUtils.GetNameText(_overflowPropertyList)));
    }

    // 获取被删减道具上限提示文本
    public string GetOverflowTips()
    {
        if (!IsPropertyOverflow())
        {
            // An empty string lets callers append the result unconditionally.
            return string.Empty;
        }

        return string.Format(Language.GetText("GameLimit.Tips.CutoffOverflowReward"),
            PropertyUtils.GetNameText(_overflowPropertyList));
    }
}
