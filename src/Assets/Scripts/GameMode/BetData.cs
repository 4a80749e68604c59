/*
 * Keeps the bet multiplier table and the player's chosen multiple. Init creates the single
 * instance and requests the "BetMultiple.bytes" config. On success it keeps only the rows whose
 * version code equals the highest code not above the app's own, and reads the VIP multiple from
 * them; on failure it retries on the next "RequestSuccess" event. Static queries then return the
 * largest multiple unlocked by planet rows up to the current island, raised to the VIP multiple
 * while VIP time remains. Until the config arrives, the planet and max queries return 2 when the
 * "bet" activity is open and 1 otherwise, while UnlockedMultiple and SavedMultiple return 1.
 */
using System.Collections.Generic;
using pb;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PathologicalGames;

public class BetData
{
    public const bool VERSION_LIMIT = false;
    /// <summary>
    /// Taken from the first vip row of the filtered config, and 0 when there is none, so Mathf.Max
    /// in UnlockedMultiple then keeps the planet value.
    /// </summary>
    public static int VipUnlockedMultiple;

    private static BetData _instance;

    /// <summary>
    /// Holds the full download with rows of every version; IsDataBack treats non-null here as
    /// loaded, even when no row matched the version.
    /// </summary>
    private BetMultipleConfigAry _originConfig;
    /// <summary>
    /// Holds only the rows of the chosen config version; every multiple lookup scans this list.
    /// </summary>
    private List<BetMultipleConfig> _ary = new List<BetMultipleConfig>();

    enum UnlockCondition
    {
        planet,
        vip
    }

    public static BetItemData[] Datas;

    public BetData()
    {
    }

    /// <summary>
    /// Rewritten on every read of UnlockedMultiple, so it only holds the last computed value.
    /// </summary>
    private static int s_unlockedMultiple = 1;
    private static int s_multiple = 1;

    /// <summary>
    /// Ignores condition type. For example, with the activity open and rows of x3 and x5, it
    /// returns 5; rows at or below the floor of 2 never lower it.
    /// </summary>
    public static int GetMaxMultiple
    {
        get
        {
            var ret = MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet") ? 2 : 1;

            if (!IsDataBack) return ret;

            for (int i = 0; i < _instance._ary.Count; i++)
            {
                if (_instance._ary[i].multiple > ret)
                {
                    ret = (int) _instance._ary[i].multiple;
                }
            }
            return ret;
        }
    }

    public static bool UnlockNewMultipleOnCurrentIsland
    {
        get
        {
            if (!IsDataBack || !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet"))
                return false;

            // For example, with planet rows (1, x3) and (4, x5) and current island 4, island 3
            // gives 3 and island 4 gives 5, so the result is true.
            return GetMultipleByPlanetId(Global.islandData.islandId - 1) < GetMultipleByPlanetId(Global.islandData.islandId);
        }
    }

    /// <summary>
    /// Example: with rows (planet 1, x3) and (planet 5, x10), planetId 4 matches only the first row
    /// and returns 3. The starting floor means a row can only raise the result.
    /// </summary>
    public static int GetMultipleByPlanetId(int planetId)
    {
        int ret = MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet") ? 2 : 1;
        if (!IsDataBack) return ret;
        for (int i = 0; i < _instance._ary.Count; i++)
        {
            if (_instance._ary[i].conditionType == UnlockCondition.planet.ToString()
                && _instance._ary[i].planet <= planetId
                && ret < _instance._ary[i].multiple)
            {
                ret = (int) _instance._ary[i].multiple;
            }
        }
        return ret;
    }

    public static int UnlockedMultiple
    {
        get
        {
            s_unlockedMultiple = 1;
            if (IsDataBack && MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet"))
            {
                if (Global.userData.Vip.LeftSecond > 0)
                    s_unlockedMultiple = Mathf.Max(VipUnlockedMultiple,
                        GetMultipleByPlanetId(Global.islandData.islandId));
                else
                    s_unlockedMultiple = GetMultipleByPlanetId(Global.islandData.islandId);
            }

            return s_unlockedMultiple;
        }
    }

    public static int Multiple
    {
        get { return s_multiple; }
    }

    /// <summary>
    /// Must run before the other queries are useful. VipUnlockedMultiple is cleared so no value
    /// from an earlier load applies while the new download is pending.
    /// </summary>
    public static void Init()
    {
        _instance = new BetData();

        VipUnlockedMultiple = 0;
        _instance.RequestConfig();
    }
    
    public void RequestConfig(object args = null)
    {
        // Detaches the retry listener first, so each failure leaves at most one pending retry;
        // args is unused and only matches the listener signature.
        EventCenter.RemoveListener("RequestSuccess", RequestConfig);
        CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("BetMultiple.bytes", OnDownloadConfigSuc,
            OnDownloadConfigFail));
    }

    /// <summary>
    /// If no row matches the chosen version, this logs and returns before setting
    /// VipUnlockedMultiple, but IsDataBack is already true, so lookups fall back to their floors.
    /// </summary>
    void OnDownloadConfigSuc(object args)
    {
        _originConfig = (BetMultipleConfigAry) args;
        _ary.Clear();
        var configVer = GetConfigNeareastVersion();
        for (int i = 0; i < _originConfig.ary.Count; i++)
        {
            if (Utils.GetVersionCode(_originConfig.ary[i].version) == configVer)
            {
                _ary.Add(_originConfig.ary[i]);
            }
        }
        if (_ary.Count == 0)
        {
            Debug.LogError("config is no under version data");
            return;
        }
        VipUnlockedMultiple = GetVipUnlockMultiple();
    }

    /// <summary>
    /// Picks the highest row version code not above the app's. For example, rows 100, 120 and 150
    /// with app code 130 give 120; the result is 0 if the config is null or no row qualifies.
    /// </summary>
    int GetConfigNeareastVersion()
    {
        int neareastVersion = 0;
        int appVersion = Utils.GetVersionCode(Global.version);
        if (_originConfig == null)
        {
            Debug.LogError("Bet Config Is Null.");
            return neareastVersion;
        }
        for (int i = 0; i < _originConfig.ary.Count; i++)
        {
            var version = Utils.GetVersionCode(_originConfig.ary[i].version);
            if (neareastVersion < version && version <= appVersion)
            {
                neareastVersion = version;
            }
        }
        return neareastVersion;
    }

    int GetVipUnlockMultiple()
    {
        for (int i = 0; i < _ary.Count; i++)
        {
            if (_ary[i].conditionType == UnlockCondition.vip.ToString())
            {
                return (int) _ary[i].multiple;
            }
        }
        return 0;
    }

    void OnDownloadConfigFail()
    {
        EventCenter.AddListener("RequestSuccess", RequestConfig);
    }

    private static bool IsDataBack
    {
        get
        {
            if (_instance == null)
                return false;
            return _instance._originConfig != null;
        }
    }

    public static BetItemData[] GetDatasFromMultiple(int multiple)
    {
        // Fixed length of 10 means at most ten wheel items fit; slots past the item count stay
        // null.
        Datas = new BetItemData[10];
        for (int i = 0; i < Global.wheelData.items.Length; i++)
        {
            Datas[i] = new BetItemData(Global.wheelData.items[i].id, Global.wheelData.items[i].type,
                Global.wheelData.items[i].value, multiple);
        }
        return Datas;
    }


    /// <summary>
    /// Updates the in-memory value and persists it under "custom_multiple".
    /// </summary>
    public static void SetMultiple(int multiple)
    {
        s_multiple = multiple;
        SavedMultiple = multiple;
    }

    public static int SavedMultiple
    {
        get
        {
            // A stored value is returned only while it is still unlocked. For example, saved 5
            // after VIP lapses drops the unlock to 3, so this returns 1.
            int multiple = UserPrefs.GetInt("custom_multiple", 1);
            if (IsDataBack && UnlockedMultiple >= multiple)
            {
                return multiple;
            }
            return 1;
        }
        set { UserPrefs.SetInt("custom_multiple", value); }
    }
}
