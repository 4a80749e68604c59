/*
 * Holds one player's island as the client sees it: owner profile, island id and config, per-slot
 * building levels and hp fractions, shield values and a bomb timer per slot. Data arrives either
 * as JSON through Parse and the JSON ParseBuildings, or as a PlanetData message through the other
 * ParseBuildings. Both ParseBuildings overloads call SetIsland first, which sizes buildings and
 * buildingHps to the config's building count, so the same index addresses both arrays. The status,
 * emptiness, completion and repair-target queries then read those two arrays together.
 */
using System.Collections.Generic;
using LitJson;
using pb;

public class IslandData
{
    public int uid;
    public string nick;
    public int head;
    public string headUrl;
    public string platformUid;
    public int islandId;
    public IslandConfigObject config;
    /// <summary>
    /// Building level per slot; SetIsland replaces it with a new zeroed array whenever the building
    /// count changes.
    /// </summary>
    public int[] buildings = new int[0];
    /// <summary>
    /// Hp fraction per slot, where 1 means full; resized together with buildings.
    /// </summary>
    public float[] buildingHps = new float[0];
    /// <summary>
    /// Bomb timer per slot; SetIsland adds a no-bomb entry for each slot it lacks, and this class
    /// never removes entries.
    /// </summary>
    public Dictionary<int, CarnivalBombData> bombDataDict = new Dictionary<int, CarnivalBombData>();
    public int shield;
    public int preShield;
    public int fullShield;
    public int attackTargetTab;
    public int attackTargetType;
    public List<int> parentFriendUidList = new List<int>();
    public UIMercyShowParms mercyParms = new UIMercyShowParms();
    public bool isBeProtected;
    public FriendProtectPropStatus protectStatus;
    public int curseCompleteLevel;
    public RewardData shareReward = new RewardData();

    public void Parse(JsonData json)
    {
        // Missing keys keep the current uid, nick, head and URLs, but the protect and curse fields
        // fall back to 0 (false) on every call.
        uid = JsonUtils.GetInt(json, "uid", uid);
        nick = JsonUtils.GetString(json, "name", nick);
        head = JsonUtils.GetInt(json, "cur_pic", head);
        headUrl = JsonUtils.GetString(json, "fbpic", headUrl);
        platformUid = JsonUtils.GetString(json, "siteuid", platformUid);
        isBeProtected = JsonUtils.GetInt(json, "beProtect", 0) == 1;
        protectStatus = (FriendProtectPropStatus)JsonUtils.GetInt(json, "protectStatus", 0);
        curseCompleteLevel = JsonUtils.GetInt(json, "curseLv", 0);
        mercyParms.Parse(JsonUtils.GetJson(json, "mercy"));
        // Parsed without clearing bombs, so timers in the planet data survive.
        ParseBuildings(JsonUtils.GetJson(json, "planet"), false);
    }

    public void ParseBuildings(JsonData json, bool clearBomb)
    {
        // Without planet data, levels, hps, shield and island id stay as they were.
        if (json == null)
        {
            return;
        }
        // A missing cur_planet passes the current id, which SetIsland keeps; it still re-reads the
        // config and may resize the arrays before the loop fills them.
        SetIsland(JsonUtils.GetInt(json, "cur_planet", islandId));
        shield = JsonUtils.GetInt(json, "shield", shield);
        JsonData[] array = JsonUtils.GetArray(json, "building");
        // Bounded by both lengths: extra JSON entries are dropped, and slots beyond the JSON keep
        // their old or freshly zeroed values.
        for (int i = 0; i < array.Length && i < buildings.Length; i++)
        {
            buildings[i] = JsonUtils.GetInt(array[i], "lv", 0);
            // A missing hp counts as full (1), so the building reads as standing.
            buildingHps[i] = JsonUtils.GetFloat(array[i], "hp", 1f);
            // Only entries that carry bombLeftSecond replace the slot's bomb data; other slots
            // keep their earlier timer.
            if (array[i].Keys.Contains("bombLeftSecond"))
            {
                bombDataDict[i] = new CarnivalBombData(i, JsonUtils.GetInt(array[i], "bombLeftSecond", CarnivalBombData.NoBombTimeFlag));
            }
        }
        if (clearBomb)
        {
            // Runs after parsing, so it also clears any timers just read.
            ClearBomb();
        }
    }

    public void ParseBuildings(PlanetData planet, bool clearBomb)
    {
        SetIsland(planet.curPlanet);
        shield = planet.shield;
        for (int i = 0; i < planet.building.Count && i < buildings.Length; i++)
        {
            buildings[i] = planet.building[i].lv;
            buildingHps[i] = planet.building[i].hp;
            // Unlike the JSON path, every covered slot gets fresh bomb data; 0 or negative seconds
            // become the no-bomb flag.
            bombDataDict[i] = new CarnivalBombData(i, planet.building[i].bombLeftSecond > 0 ? planet.building[i].bombLeftSecond : CarnivalBombData.NoBombTimeFlag);
        }
        if (clearBomb)
        {
            ClearBomb();
        }
    }

    private void SetIsland(int id)
    {
        // An id of 0 or below keeps the current island.
        if (id > 0)
        {
            islandId = id;
        }
        config = Global.islandConfigs.GetIslandConfig(islandId);
        // Without a config for the island, the current slot count is kept.
        int num = config != null ? config.BuildingNum : buildings.Length;
        if (buildings.Length != num)
        {
            // New arrays start at level 0 and hp 0, which GetBuildingStatus reports as 2 until
            // they are filled.
            buildings = new int[num];
            buildingHps = new float[num];
        }
        for (int i = 0; i < num; i++)
        {
            if (!bombDataDict.ContainsKey(i))
            {
                bombDataDict[i] = new CarnivalBombData(i, CarnivalBombData.NoBombTimeFlag);
            }
        }
    }

    // An attack's result writes the hit building's hp and level (AttackResultData): shot to nothing it is gone (2), else damaged (1);
    // at full hp it stands (0), also when a repair (a friend's help, a starfish) writes its hp without a new status.
    public int GetBuildingStatus(int index)
    {
        // Slots past the end of the array read as standing (0).
        if (index >= buildings.Length)
        {
            return 0;
        }
        // Worked cases: level 0 with hp 0 gives 2; level 3 with hp 0 gives 1, since only a level-0
        // building counts as gone; level 2 with hp 0.4 gives 1; any level with hp 1 gives 0.
        return buildings[index] == 0 && buildingHps[index] <= 0f ? 2 : buildingHps[index] < 1f ? 1 : 0;
    }

    public void SetBuildingStatus(int index, int level, int status)
    {
        buildings[index] = level;
        // Any status other than 0 zeroes hp, so status 2 with level 0 reads back as 2, but status
        // 2 with level 3 reads back as 1.
        buildingHps[index] = status == 0 ? 1f : 0f;
    }

    public BombStatus GetBombStatus(int index)
    {
        return bombDataDict.ContainsKey(index) ? bombDataDict[index].Status : BombStatus.None;
    }

    public int GetBombLeftSecond(int index)
    {
        return bombDataDict.ContainsKey(index) ? bombDataDict[index].LeftSecond : 0;
    }

    public void ClearBomb()
    {
        foreach (var bomb in bombDataDict.Values)
        {
            bomb.Clear();
        }
    }

    public bool IsEmpty
    {
        get
        {
            for (int i = 0; i < buildings.Length; i++)
            {
                // Level-0 slots count as empty whatever their hp, and an island with no slots is
                // empty.
                if (buildings[i] > 0 && GetBuildingStatus(i) != 2)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool isCompleted
    {
        get
        {
            // Without a config there is no max level to compare against, so the island is never
            // complete.
            if (config == null)
            {
                return false;
            }
            for (int i = 0; i < buildings.Length; i++)
            {
                // Every slot must be at or above the max level and at full hp.
                if (buildings[i] < config.BuildingMaxLevel || GetBuildingStatus(i) != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public int GetMaxValueDamageBuildingIndex()
    {
        int index = -1;
        long maxPrice = -1;
        for (int i = 0; i < buildings.Length; i++)
        {
            if (buildings[i] > 0 && GetBuildingStatus(i) == 1)
            {
                // Scores each damaged slot by its price at level minus one; strict > keeps the
                // lowest index on ties, and -1 means no damaged building above level 0.
                long price = config.GetBuildingPrice(i, buildings[i] - 1);
                if (price > maxPrice)
                {
                    maxPrice = price;
                    index = i;
                }
            }
        }
        return index;
    }

    public void SetShareReward(JsonData json)
    {
        // Null JSON resets the reward to an empty RewardData rather than keeping the old one.
        shareReward = json != null ? new RewardData(json) : new RewardData();
    }

    public void SetupFriendData()
    {
        FriendData friend = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        if (friend != null)
        {
            // Local friend data overrides the nick and head URL parsed from the server.
            nick = friend.name;
            headUrl = friend.headUrl;
        }
        foreach (var data in MonoSingleton<FunPropMgr>.Instance.protectFriendList)
        {
            // If several entries share the uid, the last one wins; with none, protectStatus is
            // left unchanged.
            if (data.uid == uid)
            {
                protectStatus = data.Status;
            }
        }
    }

    public void TryFindNewIsland(JsonData json)
    {
        // Fires only when every building is maxed and intact; the JSON is passed on untouched.
        if (isCompleted)
        {
            EventCenter.Invoke("FindNewIsland", json);
        }
    }
}
