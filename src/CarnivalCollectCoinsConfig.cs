/*
 * Loads the carnival coin-collecting settings from two separately delivered config objects and
 * answers timing and drop queries from them. SetupEmitterConfig stores the emitter count and a
 * list of timed phases, while SetupItemConfig builds each item's slice of a cumulative drop-rate
 * range. IsConfigBack becomes true only after both setups have succeeded. GetEmissionGapSecond
 * then maps elapsed time to a phase, and GetRandomDropItem draws a weighted item from those
 * slices.
 */
using System;
using System.Collections.Generic;
using XLua;
using pb;

//nt领取金币
[Hotfix]
public class CarnivalCollectCoinsConfig {

    #region RuntimeInit
    /// <summary>
    /// A failed setup clears its own flag but keeps any data loaded earlier.
    /// </summary>
    private bool _isEmitterConfigBack;
    private bool _isItemConfigBack;
    private List<GainCoinLauncherItem> _emitterSpeedList = new List<GainCoinLauncherItem>();//发射器频率
    private int _totalDropRate;
    private List<CarnivalCollectCoinsItemConfig> _itemConfigList = new List<CarnivalCollectCoinsItemConfig>();
    #endregion

    #region RuntimeData
    public bool IsConfigBack {
        get {
            return _isEmitterConfigBack && _isItemConfigBack;
        }
    }

    /// <summary>发射器个数</summary>
    public int EmitterNum { get; private set; }
    /// <summary>发射持续时间</summary>
    public int TotalMilliSecond { get; private set; }
    /// <summary>掉落列表中最大金币数</summary>
    public int LargestMoneyItemValue { get; private set; }
    #endregion

    public void SetupEmitterConfig(object configObject) {
        CarnivalGainCoinConfigAry configAry = configObject as CarnivalGainCoinConfigAry;
        if (configAry == null || configAry.ary == null || configAry.ary.Count <= 0) {
            _isEmitterConfigBack = false;
            return;
        }

        // Only the first entry of the array is used.
        CarnivalGainCoinConfig config = configAry.ary[0];
        EmitterNum = config.launcher;
        _emitterSpeedList = config.freInfo;
        TotalMilliSecond = 0;
        // Phase times are summed, so phases of 1000 and 2000 ms give a TotalMilliSecond of 3000.
        for (int i = 0, length = _emitterSpeedList.Count; i < length; i++) {
            TotalMilliSecond += _emitterSpeedList[i].time;//累计毫秒
        }
        _isEmitterConfigBack = true;
    }

    public void SetupItemConfig(object configObject) {
        CarnivalGainCoinItemConfigAry configAry = configObject as CarnivalGainCoinItemConfigAry;
        if (configAry == null || configAry.ary == null || configAry.ary.Count <= 0) {
            _isItemConfigBack = false;
            return;
        }

        LargestMoneyItemValue = 0;
        _totalDropRate = 0;
        // The list is cleared so that a repeated setup rebuilds the ranges instead of appending to
        // them.
        _itemConfigList.Clear();
        for (int i = 0, length = configAry.ary.Count; i < length; i++) {
            CarnivalGainCoinItemConfig config = configAry.ary[i];

            // Each item starts its range at the running total before its own rate is added. Rates
            // of 50, 30 and 20 give [0,50), [50,80) and [80,100).
            _itemConfigList.Add(new CarnivalCollectCoinsItemConfig(config, _totalDropRate));

            _totalDropRate += config.rate;
            if (config.type.Equals("money") && config.num > LargestMoneyItemValue) {
                LargestMoneyItemValue = config.num;
            }
        }
        _isItemConfigBack = true;
    }

    /// <summary>
    /// Walks the cumulative phase times to the first phase ending at or after the elapsed time, and
    /// converts its frequency from milliseconds to seconds. With phases (1000 ms, 500) and (2000
    /// ms, 250), an elapsed time of 1500 gives 0.25 s.
    /// </summary>
    public float GetEmissionGapSecond(int pastMilliSecond) {
        int configCount = _emitterSpeedList.Count;
        int counter = 0;
        for (int i = 0; i < configCount; i++) {
            counter += _emitterSpeedList[i].time;
            if (counter >= pastMilliSecond) {
                return _emitterSpeedList[i].frequency / 1000.0f;
            }
        }
        // Past the last phase the last frequency keeps applying, and with no phases the gap is 1
        // second.
        return configCount <= 0 ? 1.0f : _emitterSpeedList[configCount - 1].frequency / 1000.0f;
    }

    /// <summary>掉落物品为空则返回null</summary>
    public CarnivalCollectCoinsItemConfig GetRandomDropItem() {
        // The integer Range excludes its upper bound, so each slice is hit with probability rate
        // divided by the total.
        int random = UnityEngine.Random.Range(0, _totalDropRate);
        for (int i = 0, length = _itemConfigList.Count; i < length; i++) {
            if (_itemConfigList[i].MinRateNum <= random && _itemConfigList[i].MaxRateNum > random) {
                // An item typed "empty" uses up its share of the probability but yields null.
                return _itemConfigList[i].Type.Equals(CarnivalCollectCoinsItemConfig.Empty) ? null : _itemConfigList[i];
            }
        }
        return null;
    }
}

/// <summary>嘉年华收集金币物品配置</summary>
[Hotfix]
public class CarnivalCollectCoinsItemConfig {
    public const string Empty = "empty";
    public const string Bomb = "boom";

    #region RuntimeData
    /// <summary>id必要字段</summary>
    public string Id { get; private set; }
    /// <summary>物品类型</summary>
    public string Type { get; private set; }
    /// <summary>数量</summary>
    public int Num { get; private set; }
    /// <summary>参数</summary>
    public int Param { get; private set; }
    /// <summary>物品下落所需毫秒数</summary>
    private float _dropTime;
    /// <summary>缩放</summary>
    public float Scale { get; private set; }
    /// <summary>随机掉落率区间最小值</summary>
    public int MinRateNum { get; private set; }
    /// <summary>随机掉落率区间最大值</summary>
    public int MaxRateNum { get; private set; }
    #endregion

    public CarnivalCollectCoinsItemConfig(CarnivalGainCoinItemConfig config, int preItemsRateNum) {
        Id = config.id.ToString();
        Type = config.type;
        Num = config.num;
        Param = config.param;
        _dropTime = config.speed;
        // Scale is stored as a percentage, so 150 becomes 1.5.
        Scale = config.scale / 100.0f;
        MinRateNum = preItemsRateNum;
        MaxRateNum = preItemsRateNum + config.rate;
    }

    /// <summary>附带随机性的物品下落所需毫秒数</summary>
    public float DropTime {
        get {
            // The integer Range picks a multiplier from -3 to 2. A base of 1200 ms therefore gives
            // 900 to 1400 ms in 100 ms steps.
            float singlePercent = _dropTime / 12.0f;//误差百分之8.3333333333
            int maxPercent = 3;//25%
            float error = singlePercent * UnityEngine.Random.Range(-maxPercent, maxPercent);//类型范围为 [-range, range)
            return _dropTime + error;
        }
    }
}

/// <summary>
/// Bomb here has the same value as CarnivalCollectCoinsItemConfig.Bomb.
/// </summary>
[Hotfix]
public class CarnivalType {
    /// <summary>时空炸弹</summary>
    public const string Bomb = "boom";
    /// <summary>嘉年华挂机收取金币</summary>
    public const string CollectCoins = "gainCoin";
}
