/*
 * Holds union configuration, of which only the level table is filled here: Init asks the config
 * center for FamilyLevel.bytes, and the loaded entries are indexed by level for lookups. Until
 * that request completes, lookups return null and the count is 0.
 */
using LitJson;
using pb;
using System.Collections.Generic;
using UnityEngine;

public class UnionConfig : CSharpSingleton<UnionConfig>
{
    //战团晚餐物资配置：<晚餐类型，物资列表>
    public Dictionary<int, List<UnionMaterailItemData>> DinnerConfig;

    //战团物资兑换比例
    public Dictionary<UnionMaterailType, int> MateExchangeConfig;

    //晚餐奖励列表：
    public List<UnionTaskRewardData> DinnerRewardList;

    //战团升级配置:
    public Dictionary<int, FamilyLevelConfig> _unionLevelConfigs;
    
    public UnionConfig()
    {
        DinnerConfig = new Dictionary<int, List<UnionMaterailItemData>>();
        MateExchangeConfig = new Dictionary<UnionMaterailType, int>();
        DinnerRewardList = new List<UnionTaskRewardData>();
        _unionLevelConfigs = new Dictionary<int, FamilyLevelConfig>();
    }

    //请求配置服务器：
    public void Init()
    {
        SetRequestConfig();
    }

    //请求配置服务器：
    private void SetRequestConfig()
    {
        CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("FamilyLevel.bytes", SetupFamilyLevelConfig, null, false));
    }
    
    void SetupFamilyLevelConfig(object configObject)
    {
        // A null result keeps any previously loaded table.
        if (configObject == null)
        {
            return;
        }
        _unionLevelConfigs.Clear();

        FamilyLevelConfigAry config = (FamilyLevelConfigAry)configObject;
        for (int i = 0, length = config.ary.Count; i < length; i++)
        {
            FamilyLevelConfig familyLevelConfig = config.ary[i];
            // Dictionary.Add throws if two entries share a level.
            _unionLevelConfigs.Add(familyLevelConfig.level, familyLevelConfig);
        }
    }

    public FamilyLevelConfig GetUnionLevelConfigByLevel(int level)
    {
        if (_unionLevelConfigs.ContainsKey(level))
        {
            return _unionLevelConfigs[level];
        }
        return null;
    }

    /// <summary>
    /// Returns the number of level entries, which equals the highest level only when levels run
    /// from 1 without gaps.
    /// </summary>
    public int GetUnionLevelMaxCount()
    {
        return _unionLevelConfigs.Count;
    }
}
