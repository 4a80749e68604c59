/*
 * Holds a union's task and dinner-progress state, parsed from one server JSON object by InitData.
 * InitData rebuilds the fixed task-finish cost table, the task list, the current dinner index,
 * three dinner-stage costs, the refresh price, personal and union material stocks, three exchange
 * rates and three reward tiers. Setting CurrentDinnerIndex raises UnionDinerIndexUpdate, so
 * InitData notifies listeners as well. IsCanReward checks the union stock against the next stage's
 * cost and also requires a personal contribution. The per-stage and per-type tables use keys 1 to
 * 3.
 */
using System.Collections.Generic;
using LitJson;

public class UnionTaskData
{
    /// <summary>
    /// GetTaskData returns this same instance, and InitTask clears and refills it in place, so a
    /// list obtained earlier reflects later reloads.
    /// </summary>
    private List<UnionTaskInfoData> TaskList;
    public UnionMaterailData TotalMaterailData;
    public UnionMaterailData SelfMaterailData;
    public Dictionary<int, UnionMaterailData> DinnerConfig;
    public Dictionary<UnionMaterailType, int> MateExchangeConfig;
    public List<UnionTaskRewardData> DinnerRewardList;
    public Dictionary<int, UnionMaterailData> TaskFinishMaterailConfig;

    public UnionTaskData()
    {
        TaskList = new List<UnionTaskInfoData>();
        TotalMaterailData = new UnionMaterailData();
        SelfMaterailData = new UnionMaterailData();
        DinnerConfig = new Dictionary<int, UnionMaterailData>();
        MateExchangeConfig = new Dictionary<UnionMaterailType, int>();
        DinnerRewardList = new List<UnionTaskRewardData>();
        TaskFinishMaterailConfig = new Dictionary<int, UnionMaterailData>();
    }

    /// <summary>
    /// IsCanReward requires this to be true, so a player with no materials of their own can never
    /// claim a reward.
    /// </summary>
    public bool IsHaveContri => SelfMaterailData.IsHaveMaterail();

    private int _currentDinnerIndex;

    public int CurrentDinnerIndex
    {
        get { return _currentDinnerIndex; }
        // Raises the event on every assignment, even when the value is unchanged.
        set
        {
            _currentDinnerIndex = value;
            EventCenter.Invoke("UnionDinerIndexUpdate", _currentDinnerIndex);
        }
    }

    public List<UnionTaskInfoData> GetTaskData()
    {
        return TaskList;
    }

    public void SetCurrentDinnerIndex(int index = 0)
    {
        CurrentDinnerIndex = index;
    }

    private void InitTask(JsonData json)
    {
        TaskList.Clear();
        var jsonDatas = JsonUtils.GetArray(json, "task");
        for (var i = 0; i < jsonDatas.Length; i++)
        {
            var taskData = new UnionTaskInfoData();
            taskData.InitData(jsonDatas[i]);
            // Index is the 1-based position in the JSON array, so the third entry gets Index 3.
            taskData.Index = i + 1;
            TaskList.Add(taskData);
        }
    }

    /// <summary>
    /// 企业数据
    /// </summary>
    /// <param name="json"></param>
    public void InitData(JsonData json)
    {
        // This table does not depend on the JSON, so it is rebuilt before any field is parsed.
        InitTaskFinishMaterailConfig();

        // The dinner index is set right after this, so its event fires before dinnerCfg and the
        // material stocks are parsed, and listeners still see the previous data.
        InitTask(json);

        //当前进度
        CurrentDinnerIndex = JsonUtils.GetInt(json, $"dinner", 0);

        //进度配置
        InitDinnerConfig(JsonUtils.GetJson(json, $"dinnerCfg"));

        //刷新任务花费
        UnionDefine.UpdateTaskNeedDiamandNum = JsonUtils.GetInt(json, $"refresh", 0);

        //个人拥有调味料
        SelfMaterailData.SetMaterailList(JsonUtils.GetJson(json, "userDinner"));

        //企业拥有调味料
        TotalMaterailData.SetMaterailList(JsonUtils.GetJson(json, "fyDinner"));

        //主菜转换配置
        InitExchangeConfig(JsonUtils.GetJson(json, $"foodCtb"));

        //进度奖励配置
        InitDinnerRewardList(JsonUtils.GetJson(json, $"dinnerReward"));
    }

    /// <summary>
    /// 完成任务需要的材料
    /// </summary>
    private void InitTaskFinishMaterailConfig()
    {
        // Dictionary.Add throws on an existing key, so without this a second InitData would fail.
        TaskFinishMaterailConfig.Clear();

        // Keys 0 and 1 cost one AftEnergy each, key 2 one GoodMood, key 3 one Seasoning, and key 4
        // one GoodMood plus one Seasoning.
        var fireMaterail = new UnionMaterailData();
        var fireMaterailList = new List<UnionMaterailItemData>();
        fireMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.AftEnergy, 1));
        fireMaterail.SetMaterailList(fireMaterailList);
        TaskFinishMaterailConfig.Add(0, fireMaterail);

        var fastMaterail = new UnionMaterailData();
        var fastMaterailList = new List<UnionMaterailItemData>();
        fastMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.AftEnergy, 1));
        fastMaterail.SetMaterailList(fastMaterailList);
        TaskFinishMaterailConfig.Add(1, fastMaterail);

        var specialMaterail = new UnionMaterailData();
        var specialMaterailList = new List<UnionMaterailItemData>();
        specialMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.GoodMood, 1));
        specialMaterail.SetMaterailList(specialMaterailList);
        TaskFinishMaterailConfig.Add(2, specialMaterail);

        var foodSorceMaterail = new UnionMaterailData();
        var foodSorceMaterailList = new List<UnionMaterailItemData>();
        foodSorceMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.Seasoning, 1));
        foodSorceMaterail.SetMaterailList(foodSorceMaterailList);
        TaskFinishMaterailConfig.Add(3, foodSorceMaterail);

        var foodMaterail = new UnionMaterailData();
        var foodMaterailList = new List<UnionMaterailItemData>();
        foodMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.GoodMood, 1));
        foodMaterailList.Add(new UnionMaterailItemData(UnionMaterailType.Seasoning, 1));
        foodMaterail.SetMaterailList(foodMaterailList);
        TaskFinishMaterailConfig.Add(4, foodMaterail);
    }

    public UnionMaterailData GetTaskFInishMaterail(int taskId)
    {
        // An unknown id yields a fresh, unstored empty cost instead of null, so callers need no
        // null check.
        if (TaskFinishMaterailConfig.ContainsKey(taskId))
        {
            return TaskFinishMaterailConfig[taskId];
        }

        return new UnionMaterailData();
    }

    /// <summary>
    /// 企业奖励配置
    /// </summary>
    /// <param name="json"></param>
    public void InitDinnerRewardList(JsonData json)
    {
        DinnerRewardList.Clear();
        // Tiers are read from keys "1" to "3", and list position i holds tier i + 1.
        for (var i = 0; i < 3; i++)
        {
            var unionTaskRewardData = new UnionTaskRewardData();
            unionTaskRewardData.ParseData(JsonUtils.GetJson(json, $"{i + 1}"));
            DinnerRewardList.Add(unionTaskRewardData);
        }
    }

    /// <summary>
    /// 企业配置
    /// </summary>
    /// <param name="json"></param>
    private void InitExchangeConfig(JsonData json)
    {
        MateExchangeConfig.Clear();
        for (var i = 0; i < 3; i++)
        {
            // Each material type 1 to 3 is turned into its description string, and that string is
            // the JSON key for its rate; a missing key gives 0.
            var materailDesc = CSharpSingleton<UnionManager>.Instance.UUtils.GetMaterailDesc((UnionMaterailType) (i + 1));
            MateExchangeConfig.Add((UnionMaterailType) (i + 1), JsonUtils.GetInt(json, materailDesc, 0));
        }
    }

    private void InitDinnerConfig(JsonData json)
    {
        DinnerConfig.Clear();
        // Stage n's cost is read from JSON key "n" and stored under key n, so DinnerConfig has
        // keys 1 to 3.
        for (var i = 0; i < 3; i++)
        {
            var materailJson = JsonUtils.GetJson(json, $"{i + 1}");
            DinnerConfig.Add(i + 1, new UnionMaterailData(materailJson));
        }
    }

    private List<UnionMaterailItemData> GetMaterailList(JsonData json)
    {
        var taskMaterialList = new List<UnionMaterailItemData>();
        // Builds one item for each material type 1 to 3, each reading its amount under that type's
        // description key.
        for (var i = 0; i < 3; i++)
        {
            var unionMaterailData = new UnionMaterailItemData();
            var materailDesc = CSharpSingleton<UnionManager>.Instance.UUtils.GetMaterailDesc((UnionMaterailType) (i + 1));
            unionMaterailData.InitData(materailDesc, JsonUtils.GetInt(json, materailDesc));
            taskMaterialList.Add(unionMaterailData);
        }

        return taskMaterialList;
    }

    /// <summary>
    /// 企业当前进度是否可以领取奖励
    /// </summary>
    /// <returns></returns>
    public bool IsCanReward()
    {
        var isCanReward = true;
        // An index of 3 or more means all stages are claimed, so this raises UnionGetRewardFinish
        // and returns false without checking stock.
        if (_currentDinnerIndex >= 3)
        {
            EventCenter.Invoke("UnionGetRewardFinish");
            return false;
        }

        // SubMaterailList runs on a separate container rather than on TotalMaterailData.
        var temp = new UnionMaterailData();
        temp.AddMaterailList(TotalMaterailData.Materails);
        // Both branches equal index + 1: index 0 checks stage 1, and index 2 checks stage 3.
        temp.SubMaterailList(DinnerConfig[_currentDinnerIndex != 0 ? _currentDinnerIndex + 1 : 1].Materails);

        for (var i = 0; i < temp.Materails.Count; i++)
        {
            // A negative amount means the union lacks that material; the loop keeps going, but the
            // result stays false.
            if (temp.Materails[i].Num < 0)
            {
                isCanReward = false;
            }
        }

        return isCanReward && IsHaveContri;
    }
}
