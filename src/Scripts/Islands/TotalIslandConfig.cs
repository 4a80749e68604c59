/*
 * Builds a map from planet id to island config out of "Planet.bytes" in ConfigCenterMgr. This
 * happens on first access, not at construction. Each PlanetConfig is wrapped in an
 * IslandConfigObject that exposes building, shield, energy and price values. The coefficient
 * config is requested separately by a coroutine. GetCoefficient then scans that list on every
 * call.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using pb;

public class TotalIslandConfig
{
    /// <summary>
    /// Stays null until IslandConfigDict is first read.
    /// </summary>
    private Dictionary<int, IslandConfigObject> _islandConfigDict;
    private Dictionary<int, IslandConfigObject> IslandConfigDict
    {
        get
        {
            if (_islandConfigDict == null)
            {
                SetupConfig();
            }
            return _islandConfigDict;
        }
    }


    /// <summary>
    /// 设置岛屿配置
    /// </summary>
    private void SetupConfig()
    {
        var islandConfigFile = (PlanetConfigAry)ConfigCenterMgr.Instance.GetConfig("Planet.bytes");

        _islandConfigDict = new Dictionary<int, IslandConfigObject>();

        for (int i = 0, length = islandConfigFile.ary.Count; i < length; i++)
        {
            // If two entries share a planetId, the later one replaces the earlier one.
            _islandConfigDict[(int)islandConfigFile.ary[i].planetId] = new IslandConfigObject(islandConfigFile.ary[i]);
        }
    }

    /// <summary>
    /// Reads island 1; the dictionary indexer throws if there is no id 1.
    /// </summary>
    public int BuildingNum { get { return IslandConfigDict[1].BuildingNum; } }

    public IslandConfigObject GetIslandConfig(int islandID)
    {
        if (IslandConfigDict.ContainsKey(islandID))
        {
            return IslandConfigDict[islandID];
        }
        else
        {
            Debug.LogError("No config for islandID : ", islandID);
            // Falls back to the highest id present, e.g. keys 1, 2 and 5 give island 5. An empty
            // map or a highest id of 0 or less gives null.
            int loopNum = -1;
            foreach (var islandId in IslandConfigDict.Keys)
            {
                loopNum = islandId > loopNum ? islandId : loopNum;
            }
            return loopNum <= 0 ? null : IslandConfigDict[loopNum];
        }
    }

    public IEnumerator SetupCoefficientConfig()
    {
        // Waits until the request finishes; the completion callback does nothing.
        yield return ConfigCenterMgr.Instance.RequestConfig("Coefficient.bytes", null, () => 
        {
        }, false);
    }

    public float GetCoefficient(int islandId)
    {
        var islandConfigFile = ConfigCenterMgr.Instance.GetConfig("Coefficient.bytes") as CoefficientConfigAry;
        if(islandConfigFile == null || islandConfigFile.ary == null)
        {
            Debug.LogWarning("No island coeffiecient config");
            return 0;
        }

        for (var i = 0; i < islandConfigFile.ary.Count; i++)
        {
            if(islandConfigFile.ary[i].planetId == islandId)
            {
                // Stored as a percentage, e.g. 150 gives 1.5.
                return islandConfigFile.ary[i].coefficient / 100f;
            }
        }
        Debug.LogWarning("No island coeffiecient config for islandId = "+ islandId);
        // A missing config or island id yields 0 rather than an error.
        return 0;
    }
}


/// <summary>
/// 单个岛屿配置
/// </summary>
public class IslandConfigObject
{
    private PlanetConfig _islandConfig;
    public IslandConfigObject(PlanetConfig config)
    {
        _islandConfig = config;
    }


    /// <summary>
    /// 获取建筑的最大等级
    /// </summary>
    public int BuildingMaxLevel { get { return (int)_islandConfig.buildingLength; } }

    public int BuildingNum { get { return (int)_islandConfig.buildingNum; } }

    public int MaxShield { get { return (int)_islandConfig.shield.max; } }


    /// <summary>
    /// 获取功能说明中的建筑序号
    /// </summary>
    public int HandBookBuildingIndex { get { return (int)_islandConfig.handBook; } }

    public PlanetTiliItem GetEnergyRecoverConfig()
    {
        return _islandConfig.tili;
    }

    /// <summary>
    /// 获取建筑的价格
    /// </summary>
    public int GetBuildingPrice(int index, int level)
    {
        // Base price for the building index and level, times the current rate, truncated by the
        // int cast. For example, 1000 at a rate of 0.85 gives 850.
        return (int)(_islandConfig.price[index].buildingPrice[level] * MonoSingleton<IslandCurseMgr>.Instance.GetCurrentRate());
    }
}
