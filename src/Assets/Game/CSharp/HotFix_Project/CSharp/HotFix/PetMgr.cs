/*
 * Holds the player's pets as fetched from the server, which carry socket holds which pet, and
 * cached model and effect prefabs. It also sends the feed, level-up and carry requests and runs
 * pet skills. LoadDatas fills _datas, _ids and _carrys through SetDatas, and nearly every lookup
 * reads those, so before the first successful load they are empty. It listens for PetPatchChanged
 * to unlock pets by itself. It raises PetDataChange after feeding or levelling and PetUseSkill
 * after a skill. Instance points at the most recently awakened component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PetMgr : MonoBehaviour
{
    /// <summary>
    /// Both paths are formatted with the pet id, so pet 3 loads "Sync/Sync_Pet/Pet3" and
    /// "Sync/Sync_Pet/PetEffect3".
    /// </summary>
    private const string ModelPath = "Sync/Sync_Pet/Pet{0}";
    private const string EffectPath = "Sync/Sync_Pet/PetEffect{0}";

    /// <summary>
    /// Null until a PetMgr wakes; a later Awake replaces it.
    /// </summary>
    private static PetMgr _instance;
    public static PetMgr Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    private Dictionary<int, PetData> _datas = new Dictionary<int, PetData>();
    /// <summary>
    /// Maps a socket status to the pet id carried there; only statuses up to carryStar are stored.
    /// </summary>
    private Dictionary<PetStatus, int> _carrys = new Dictionary<PetStatus, int>();
    private Dictionary<int, GameObject> _models = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> _effects = new Dictionary<int, GameObject>();
    /// <summary>
    /// Pet ids in the order the server listed them; loops over pets walk this list, not the
    /// dictionary.
    /// </summary>
    private List<int> _ids = new List<int>();
    /// <summary>
    /// Ids whose unlock level-up request is still in flight, so repeated patch events send at most
    /// one request per pet.
    /// </summary>
    private HashSet<int> _unlocking = new HashSet<int>();

    // The pets whose models the last LoadModelPrefabs loaded, whose shows PetCameraController.InitAll makes (once a pet).
    public List<int> PetIDList { get; private set; }

    /// <summary>
    /// True from a LoadDatas request until its reply arrives.
    /// </summary>
    public bool IsLoading { get; private set; }

    /// <summary>
    /// True while a carry request sent by RequestStatusChange awaits its reply.
    /// </summary>
    public bool IsCarring { get; private set; }

    public int MaxLevel { get; private set; }

    /// <summary>
    /// The star count the player needs before the carryStar socket can be used (see
    /// IsSocketUseable).
    /// </summary>
    public int SocketUnlockStarNum { get; private set; }

    public Transform Root
    {
        get { return transform; }
    }

    private void Awake()
    {
        Instance = this;
        PetIDList = new List<int>();
        EventCenter.AddListener("PetPatchChanged", OnPetPatchChanged);
    }

    // A pet not owned whose patches reach its unlock count (PetData.CanUnlock) is unlocked: the server's level-up takes it from level 0 to 1.
    private void OnPetPatchChanged(object value)
    {
        foreach (int id in _ids)
        {
            // _unlocking.Add returns false when a request for this id is already pending, so no
            // second LevelUp is sent; LevelUp's reply removes the id again.
            if (GetData(id).CanUnlock && _unlocking.Add(id))
            {
                LevelUp(id);
            }
        }
    }

    /// <summary>
    /// callBack receives true only when the server returns 0; on any other result the stored data
    /// is left as it was.
    /// </summary>
    public void LoadDatas(Action<bool> callBack = null)
    {
        IsLoading = true;
        HTTP.Submit("pet/list/", null, delegate (JsonData json, object protoData)
        {
            IsLoading = false;
            bool succ = JsonUtils.GetRequestRet(json) == 0;
            if (succ)
            {
                SetDatas(json);
            }
            if (callBack != null)
            {
                callBack(succ);
            }
        }, false);
    }

    private void SetDatas(JsonData json)
    {
        // When maxLv or socketStar is missing from the reply, the current value is kept.
        MaxLevel = JsonUtils.GetInt(json, "maxLv", MaxLevel);
        SocketUnlockStarNum = JsonUtils.GetInt(json, "socketStar", SocketUnlockStarNum);
        // The pet tables are replaced outright, so pets the server no longer lists disappear; the
        // model and effect caches are not cleared.
        _datas.Clear();
        _carrys.Clear();
        _ids.Clear();
        foreach (JsonData item in JsonUtils.GetArray(json, "list"))
        {
            PetData data = new PetData(item);
            _datas[data.id] = data;
            _ids.Add(data.id);
            // A missing status counts as notOwn.
            PetStatus status = (PetStatus)JsonUtils.GetInt(item, "status", (int)PetStatus.notOwn);
            // Statuses ordered at or below carryStar are sockets; if two pets report the same
            // socket, the one later in the list wins.
            if (status <= PetStatus.carryStar)
            {
                _carrys[status] = data.id;
            }
        }
    }

    /// <summary>
    /// Returns the manager's own list rather than a copy, and SetDatas clears and refills it.
    /// </summary>
    public List<int> GetAllIDs()
    {
        return _ids;
    }

    public bool CheckID(int id)
    {
        return _datas.ContainsKey(id);
    }

    public PetData GetData(int id)
    {
        PetData data;
        return _datas.TryGetValue(id, out data) ? data : null;
    }

    /// <summary>
    /// An empty socket yields a fresh blank PetData instead of null, so callers such as
    /// RequestStatusChange can read .id without checking.
    /// </summary>
    public PetData GetData(PetStatus socket)
    {
        int id;
        if (_carrys.TryGetValue(socket, out id) && _datas.ContainsKey(id))
        {
            return _datas[id];
        }
        return new PetData();
    }

    public bool OwnPet(int id)
    {
        PetData data = GetData(id);
        return data != null && data.IsOwn;
    }

    public bool IsCarried(int id)
    {
        return _carrys.ContainsValue(id);
    }

    /// <summary>
    /// Any status other than the three sockets is never usable.
    /// </summary>
    public bool IsSocketUseable(PetStatus socket)
    {
        switch (socket)
        {
            case PetStatus.carryFree:
                return true;
            case PetStatus.carryVip:
                return Global.userData.Vip.Status == VIPStatus.vip;
            case PetStatus.carryStar:
                return Global.userData.stars >= SocketUnlockStarNum;
        }
        return false;
    }

    /// <summary>
    /// Changes only the local table; RequestStatusChange sends it to the server.
    /// </summary>
    public void SetCarryStatus(int id, PetStatus socket)
    {
        // The keys are copied first because removing entries while enumerating the dictionary
        // would throw.
        List<PetStatus> sockets = new List<PetStatus>(_carrys.Keys);
        foreach (PetStatus key in sockets)
        {
            if (_carrys[key] == id)
            {
                _carrys.Remove(key);
            }
        }
        // The pet now sits in just this socket, and whichever pet held the socket before is no
        // longer carried.
        _carrys[socket] = id;
    }

    public void RequestStatusChange(bool showLoading)
    {
        WWWForm form = new WWWForm();
        // Sends the three socket ids joined by commas in free, vip, star order; an empty socket
        // contributes the id of a blank PetData.
        form.AddField("carry", string.Format("{0},{1},{2}", GetData(PetStatus.carryFree).id, GetData(PetStatus.carryVip).id, GetData(PetStatus.carryStar).id));
        IsCarring = true;
        HTTP.Submit("pet/carry/", form, delegate (JsonData json, object protoData)
        {
            IsCarring = false;
            // When the server rejects the change, the list is reloaded so local sockets match the
            // server again.
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                LoadDatas(null);
            }
        }, showLoading);
    }

    public List<int> AttackShows
    {
        get { return GetShows(PetUseScene.attack); }
    }

    public List<int> StealShows
    {
        get { return GetShows(PetUseScene.steal); }
    }

    // The skill selector's pets: the scene's owned ones, carried or not (the pet guide's octopus steals before the guide carries it).
    private List<int> GetShows(PetUseScene scene)
    {
        List<int> shows = new List<int>();
        foreach (int id in _ids)
        {
            PetData data = GetData(id);
            if (data != null && data.IsOwn && data.skillType == PetSkillType.initiative && data.useScene == scene)
            {
                shows.Add(id);
            }
        }
        // Sorted by id ascending, not in the server's list order.
        shows.Sort();
        return shows;
    }

    public void Feed(int id, int count = 1)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        form.AddField("num", count);
        HTTP.Submit("pet/feed/", form, delegate (JsonData json, object protoData)
        {
            int ret = JsonUtils.GetRequestRet(json);
            if (ret != 0)
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
                return;
            }
            // Applied only after a 0 result; the heart count is taken from the reply's "heart"
            // field or left unchanged when it is absent.
            GetData(id).Feed(json);
            Global.userData.Heart.Value = JsonUtils.GetLong(json, "heart", Global.userData.Heart.Value);
            EventCenter.Invoke("PetDataChange", Utils.Hash("id", id, "feed", true, "repair", json));
        }, true);
    }

    public void LevelUp(int id)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", id);
        HTTP.Submit("pet/levelUp/", form, delegate (JsonData json, object protoData)
        {
            // Cleared before the result is checked, so a failed unlock can be tried again on the
            // next patch event.
            _unlocking.Remove(id);
            int ret = JsonUtils.GetRequestRet(json);
            if (ret != 0)
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
                return;
            }
            // No PetDataChange is raised on this path; GainPet reloads the whole list instead.
            if (!GetData(id).IsOwn)
            {
                // The unlock: the pet is the player's own and shown as new, as the pet guide shows the octopus.
                GetData(id).Unlock(json);
                GainPet(id);
                StartCoroutine(UINewPet.Show(id, null));
                return;
            }
            GetData(id).LevelUp(json);
            EventCenter.Invoke("PetDataChange", Utils.Hash("id", id));
        }, true);
    }

    public void GainPet(int id)
    {
        // Sets a per-user, per-pet "new" flag to 1 in PlayerPrefs.
        PlayerPrefs.SetInt(string.Format(PrefsKeys.PetNewTag, Global.userData.uid, id), 1);
        LoadDatas(null);
    }

    public void UseSkill(int id)
    {
        StartCoroutine(UseSkillInCoroutine(id));
    }

    /// <summary>
    /// Pets other than the manta send no request here: they only raise PetUseSkill with ret 0 when
    /// the pet can use its skill, and -1 otherwise. The manta sends a real attack request and
    /// reports its result.
    /// </summary>
    private IEnumerator UseSkillInCoroutine(int id)
    {
        PetData data = GetData(id);
        if (id != PetID.manta)
        {
            // The octopus swims to the steal island of the cash king (Octopus reads its index).
            int king = id == PetID.octopus ? CashKingIndex() : 0;
            // Only the octopus can fail through king: it gets -1 when no steal island belongs to
            // the cash king, which makes ret -1. Every other pet passes 0.
            EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", data != null && data.CanUseSkill && king >= 0 ? 0 : -1, "index", king));
            yield break;
        }
        // The pre-check is given a callback that starts this skill again; when it returns false,
        // this run stops.
        if (!MonoSingleton<AttackMgr>.Instance.PreCheckBeforeAttack(() => UseSkill(id)))
        {
            yield break;
        }
        IslandData islandData = AttackController.Instance.currentIslandData;
        HTTPOperation operation = HTTP.Submit("userweapon/attack/", MonoSingleton<AttackMgr>.Instance.GetRequestShootWWWForm(islandData, AttackController.Instance.GoalBuildingIndex + 1), false);
        yield return operation;
        JsonData json = operation.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        Hashtable ht = Utils.Hash("ret", ret);
        // The attack result is applied first, so attackResultData is filled before shieldNum is
        // read from it; the pet's own skill state comes from the reply's "pet" field.
        if (ret == 0)
        {
            AttackController.Instance.OnAttackRequestSuccess(json);
            data.UseSkill(JsonUtils.GetJson(json, "pet"));
            ht["shieldNum"] = AttackController.Instance.attackResultData.destroyShieldNum;
        }
        else
        {
            AttackController.Instance.OnAttackFail(ret);
        }
        EventCenter.Invoke("PetUseSkill", ht);
    }

    /// <summary>
    /// Returns the first steal island whose owner nick equals the cash king's name, or -1 when
    /// there is none or the island array is null.
    /// </summary>
    private int CashKingIndex()
    {
        for (int i = 0; Global.stealIslands != null && i < Global.stealIslands.Length; i++)
        {
            if (Global.stealIslands[i].data != null && Global.stealIslands[i].data.nick == Global.wheelData.cashKing.name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Each key of json is parsed as an int (int.Parse throws on a non-numeric key). The method
    /// waits one frame at a time until the own island exists, then spawns the starfish model and
    /// waits for its repair skill to finish.
    /// </summary>
    public IEnumerator RepairSelfIsland(JsonData json)
    {
        if (json == null || json.Keys.Count <= 0)
        {
            yield break;
        }
        while (Global.selfIsland == null)
        {
            yield return null;
        }
        List<StarFishRepair> repairList = new List<StarFishRepair>();
        foreach (string key in json.Keys)
        {
            repairList.Add(new StarFishRepair(int.Parse(key), json));
        }
        Starfish starfish = Instantiate(GetModel(PetID.starFish)).GetComponent<Starfish>();
        yield return starfish.UseSkill(Utils.Hash("repairList", repairList, "island", Global.selfIsland));
    }

    public IEnumerator LoadModelPrefabs()
    {
        PetIDList.Clear();
        // Pets are handled one after another, and each request is awaited, so a pet's model
        // finishes loading before its effect starts; ids already cached are skipped.
        foreach (int id in _ids)
        {
            if (!_models.ContainsKey(id))
            {
                GameAssetRequest request = GameAssets.LoadAsync<GameObject>(string.Format(ModelPath, id));
                yield return request;
                _models[id] = request.asset as GameObject;
                PetIDList.Add(id);
            }
            if (!_effects.ContainsKey(id))
            {
                GameAssetRequest request = GameAssets.LoadAsync<GameObject>(string.Format(EffectPath, id));
                yield return request;
                _effects[id] = request.asset as GameObject;
            }
        }
    }

    /// <summary>
    /// A synchronous fallback for pets that were not preloaded; the loaded prefab is cached for
    /// later calls.
    /// </summary>
    public GameObject GetModel(int id)
    {
        GameObject model;
        if (!_models.TryGetValue(id, out model))
        {
            model = _models[id] = GameAssets.Load<GameObject>(string.Format(ModelPath, id));
        }
        return model;
    }

    public GameObject GetEffect(int id)
    {
        GameObject effect;
        if (!_effects.TryGetValue(id, out effect))
        {
            effect = _effects[id] = GameAssets.Load<GameObject>(string.Format(EffectPath, id));
        }
        return effect;
    }

    /// <summary>
    /// The red point shows if any pet is flagged new, flagged as a new operation, or ready to
    /// unlock.
    /// </summary>
    public bool IsShowActPetRedPoint()
    {
        foreach (PetData data in _datas.Values)
        {
            if (data.HasNewTag || data.IsOperateNew || data.CanUnlock)
            {
                return true;
            }
        }
        return false;
    }

    public bool PetCanLevelUp()
    {
        foreach (PetData data in _datas.Values)
        {
            if (data.CanLevelUp)
            {
                return true;
            }
        }
        return false;
    }
}
