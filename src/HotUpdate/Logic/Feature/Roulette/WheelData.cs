/*
 * Holds wheel session state parsed from server JSON: energy caps and recovery rates, the next
 * recovery time, the steal target and the wheel items. The caps and rates have separate VIP
 * values, chosen by the user's current VIP status on each read. Parse fills items, so it must run
 * before SetChangeItem or the lookups. SetChangeItem copies in the differing normal-wheel config
 * items and records which slots changed. The lookup helpers return a placeholder item when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using LitJson;
using pb;

public class WheelData
{
    public BasicInfo cashKing;
    public BasicInfo guideCashking;

    public int energyUpdateTime;
    //能量恢复的下一次时间点
    public int nextEnergyTime;

    /// <summary>
    /// These defaults apply only until Parse overwrites them from the energy recover config.
    /// </summary>
    private int _maxEnergy = 50;
    private int _maxEnergyVIP = 70;

    private int _recover;
    private int _recoverVIP;

    public int MaxEnergy
    {
        get { return Global.userData.Vip.Status != VIPStatus.vip ? _maxEnergy : _maxEnergyVIP; }
    }

    public int Recover
    {
        get { return Global.userData.Vip.Status != VIPStatus.vip ? _recover : _recoverVIP; }
    }

    public WheelItem[] items;
    private int _changedItemIndex; //由Diffusion模式产生的要替换到轮上的位置
    /// <summary>
    /// This is 0 until ResetChangedIndex sets it to -1. SetChangeItem leaves it unchanged when no
    /// changed slot is isolated.
    /// </summary>
    public int ChangedItemIndex
    {
        get { return _changedItemIndex; }
        private set { _changedItemIndex = value; }
    }
    private List<int> _changedList;
    public List<int> ChangedList
    {
        get { return _changedList; }
        private set { _changedList = value; }
    }

    public SuperWheelDataBase superWheelData = new SuperWheelDataBase();

    public void Parse(JsonData json)
    {
        if (json == null)
        {
            UnityEngine.Debug.Log("[WheelData] Json is null");
            return;
        }

        var conf = Global.islandData.config.GetEnergyRecoverConfig();
        _maxEnergy = (int)conf.max;
        _maxEnergyVIP = (int)conf.vipMax;
        _recover = (int)conf.recover;
        _recoverVIP = (int)conf.vipRecover;

        Global.userData.Energy.Value = JsonUtils.GetInt(json, "tili");
        nextEnergyTime = JsonUtils.GetInt(json, "time"); //获取下一次恢复时间

        var target = JsonUtils.GetJson(json, "stealTarget");
        var king = new BasicInfo();
        // If stealTarget is missing, an empty BasicInfo is still stored below.
        if (target != null)
        {
            king.name = JsonUtils.GetString(target, "name");
            king.money = JsonUtils.GetLong(target, "money");
            king.cur_pic = JsonUtils.GetInt(target, "cur_pic", 1);
            king.fbpic = JsonUtils.GetString(target, "fbpic");
            king.union_flag = JsonUtils.GetInt(target, "icon");
            king.union_name = JsonUtils.GetString(target, "familyName");
        }
        //如果是新手指引期间，且指引进度未完成偷取岛的指引，存储数据至guideCashking
        if (Global.userData.IsOnNoviceGuide && Global.userData.Guide <= 18)
        {
            guideCashking = king;
        }
        else
        {
            cashKing = king;
        }

        HandbookMgr.Instance.SetLoginLightPlant(json);
        // The item set is picked by wheel type and by a level equal to the lit count plus one.
        items = Global.wheelConfigs.GetWheelItems(Wheel.IsCarnivalWheel ? WheelType.Carnival : WheelType.Normal, HandbookMgr.Instance.LightenNum + 1);

        // 解析轮盘皮肤数据
        MonoSingleton<WheelSkinMgr>.Instance.ParseOnlineSkinData(json);
    }

    /// <summary>
    /// Diffusion模式下的替换item设定
    /// </summary>
    public void SetChangeItem()
    {
        // The comparison is always against Normal config, slot by slot, so items_ must be at least
        // as long as items. Matching slots keep their existing objects.
        var items_ = Global.wheelConfigs.GetWheelItems(WheelType.Normal, HandbookMgr.Instance.LightenNum + 1);
        ChangedList = new List<int>();
        for (int i = 0, len = items.Length; i < len; i++)
        {
            if (items_[i].type.Equals(items[i].type) && items_[i].value == items[i].value)
                continue;
            items[i] = items_[i];
            ChangedList.Add(i);
        }

        //计算在此列表中并不相邻的项的index值
        for (int i = 0, count = ChangedList.Count; i < count; i++)
        {
            // Neighbours wrap around the wheel. With 8 items and changed slots [0,3,4], slot 0 has
            // neighbours 7 and 1, and neither is in the list, so slot 0 is chosen. With [3,4]
            // only, no slot is chosen.
            int last = ChangedList[i] > 0 ? ChangedList[i] - 1 : items.Length - 1;
            int next = ChangedList[i] < items.Length - 1 ? ChangedList[i] + 1 : 0;
            if (!ChangedList.Contains(last) && !ChangedList.Contains(next))
            {
                ChangedItemIndex = ChangedList[i];
                break;
            }
        }
    }

    /// <summary>
    /// The result is written to Global.wheelData, not necessarily this instance. Unlike Parse,
    /// cur_pic has no default of 1 here.
    /// </summary>
    public void GuideCashking(JsonData stealInfo)
    {
        var king = new BasicInfo();
        king.name = JsonUtils.GetString(stealInfo, "name");
        king.cur_pic = JsonUtils.GetInt(stealInfo, "cur_pic");
        king.fbpic = JsonUtils.GetString(stealInfo, "fbpic");
        king.money = JsonUtils.GetLong(stealInfo, "money");
        king.union_flag = JsonUtils.GetInt(stealInfo, "icon");
        king.union_name = JsonUtils.GetString(stealInfo, "familyName");

        Global.wheelData.cashKing = king;
    }

    /// <summary>
    /// 重置轮盘记录数据
    /// </summary>
    public void ResetChangedIndex()
    {
        // -1 marks that no isolated changed slot is recorded.
        ChangedItemIndex = -1;
        ChangedList = new List<int>();
    }

    public void ParseEnergyData(JsonData json)
    {
        var energy = JsonUtils.GetInt(json, "tili");
        // The energy is not stored here. It is only broadcast as an "AddEnergy" event.
        EventCenter.Invoke("AddEnergy", Utils.Hash("energy", energy));
    }

	/// <summary>
	/// The first item of the given type wins. With no match, it returns a new item with id -1, an
	/// empty type and int.MaxValue.
	/// </summary>
	public WheelItem GetItemFromType(string type)
    {
        WheelItem item = null;
        foreach (var wheelItem in items)
        {
            if (wheelItem.type == type)
            {
                item = wheelItem;
                break;
            }
        }
        if (item == null)
            item = new WheelItem(-1, "", int.MaxValue);
        return item;
    }

    /// <summary>
    /// Picks the lowest value among "money" items, and the strict less-than keeps the earliest item
    /// on ties. With no money items, the placeholder has value int.MaxValue.
    /// </summary>
    public WheelItem GetMinGoldItem()
    {
        WheelItem item = null;
        foreach (var wheelItem in items)
        {
            if (wheelItem.type == "money")
            {
                if (item == null || wheelItem.value < item.value)
                {
                    item = wheelItem;
                }
            }
        }
        if (item == null)
            item = new WheelItem(-1, "", int.MaxValue);
        return item;
    }

    /// <summary>
    /// The greater-or-equal test keeps the latest item on ties. With no money items, the
    /// placeholder has value int.MinValue.
    /// </summary>
    public WheelItem GetMaxGoldItem()
    {
        WheelItem item = null;
        foreach (var wheelItem in items)
        {
            if (wheelItem.type == "money")
            {
                if (item == null || wheelItem.value >= item.value)
                {
                    item = wheelItem;
                }
            }
        }
        if (item == null)
            item = new WheelItem(-1, "", int.MinValue);
        return item;
    }
}
