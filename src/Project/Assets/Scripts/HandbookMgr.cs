/*
 * Keeps the player's handbook of lit islands, loads the asset bundle for each handbook page, and
 * decides when the current island can be lit. SetConfig builds a PageConfig for each page id from
 * JSON, and the LoadAB overloads load those bundles and hand back the page prefabs. LoadData
 * fetches the lit-island records over HTTP and writes them into _unlockDatas through the singleton
 * Instance, so Awake must have run first. LightHandbook sends a light request and updates the same
 * dictionary. The counts, role sprites and page/island conversions all read both dictionaries, and
 * Check2Lighten fires the auto-show task at most once until a NewIsland event resets
 * _isCurFullOpened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using XLua;

/// <summary>
/// 星球图鉴系统
/// </summary>
[Hotfix]
public class HandbookMgr : MonoBehaviour
{
    /// <summary>
    /// 每个页中对应的ab包路径，主要用来控制包的加载和卸载
    /// </summary>
    class PageConfig
    {
        /// <summary>
        /// The config id, which is also used as the prefab name inside the bundle.
        /// </summary>
        private int _page;
        private string _abPath;

        /// <summary>
        /// Missing keys fall back to 0 or an empty string through the JsonUtils defaults, and the
        /// page file name is turned into a bundle path by AssetBundleManager.SetUrlByFileName.
        /// </summary>
        public PageConfig(JsonData json)
        {
            _page = JsonUtils.GetInt(json, "id", 0);
            RoleCount = JsonUtils.GetInt(json, "roleCount", 0);
            _abPath = AssetBundleManager.SetUrlByFileName(JsonUtils.GetString(json, "page", string.Empty));
        }

        private AssetBundle _bundle;

        public GameObject PageAsset { get; private set; }

        public HandbookPage Page { get; private set; }

        public int RoleCount { get; private set; }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadAB()
        {
            // A non-null bundle means it is already loaded, so a repeat call returns at once and
            // PageAsset and Page keep their values from the first load.
            if (_bundle != null)
                yield break;

            AssetBundleOperation operation = AssetBundleManager.Load(_abPath);
            yield return operation;

            // On error _bundle stays null, so PageAsset and Page keep their earlier values (null
            // on a first attempt) and a later call tries the load again.
            if (!string.IsNullOrEmpty(operation.error))
            {
                Debug.LogError(operation.error);
                yield break;
            }

            _bundle = operation.assetBundle;

            // The prefab is looked up by the page id as text, e.g. id 3 loads the asset named "3".
            PageAsset = _bundle.LoadAsset<GameObject>(_page.ToString());
            Page = PageAsset.GetComponent<HandbookPage>();
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        public void UnloadAB()
        {
            if (_bundle != null)
            {
                // Clearing _bundle makes the next LoadAB load the bundle again; PageAsset and Page
                // are not reset here.
                AssetBundleManager.Unload(_abPath);
                _bundle = null;
            }
        }
    }

    private GameTask _task;

    /// <summary>
    /// Starts true, so Check2Lighten does nothing until SetLoginData or a NewIsland event sets it
    /// to false.
    /// </summary>
    private bool _isCurFullOpened = true;

    /// <summary>
    /// Lit-island records keyed by island id, filled by SetData and LightHandbook.
    /// </summary>
    private Dictionary<int, HandbookData> _unlockDatas = new Dictionary<int, HandbookData>();

    /// <summary>
    /// Keyed by page id; the Transform methods walk these entries in enumeration order and treat
    /// that order as page order.
    /// </summary>
    private Dictionary<int,PageConfig> _abConfig = new Dictionary<int, PageConfig>();

    private static HandbookMgr _instance;
    public static HandbookMgr Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    private void Awake()
    {
        // The static LoadData handler writes through Instance, so it depends on this assignment.
        Instance = this;
        IsDataBack = false;
        EventCenter.AddListener<object>("NewIsland", OnNewIsland);
        // The task's action starts AutoShow on CoroutineProxy, and Check2Lighten triggers it
        // through _task.Invoke.
        _task = new GameTask(delegate
        {
            CoroutineProxy.Start(AutoShow());
        });
    }

    private IEnumerator AutoShow()
    {
        // A completed island ends the task instead of showing the guide.
        if (Global.islandData.isCompleted)
        {
            StopAutoTask();
            yield break;
        } 

        // The HandBookBefore guide is activated only while the novice guide is not running.
        if (!GuideMgr.Instance.IsGuideingById(GuideID.Novice))
            GuideMgr.Instance.ActiveGuide(GuideID.HandBookBefore);
    }

    /// <summary>
    /// 点亮的建筑索引
    /// </summary>
    private int _lightBuild;
    public int LightBuild
    {
        get { return _lightBuild; }
        private set
        {
            // Clamped to 0..4, e.g. a HandBookBuildingIndex of 0 gives -1, stored as 0, and 7
            // gives 6, stored as 4.
            _lightBuild = Mathf.Clamp(value, 0, 4);
        }
    }

    /// <summary>
    /// 登录接口携带的已点亮岛数量
    /// </summary>
    private int loginLightenNum;
    public void SetLoginLightPlant(JsonData json)
    {
        // Used by LightenNum only while _unlockDatas is empty; e.g. lightPlanet 5 becomes 4, and 0
        // stays 0 because of the Max.
        loginLightenNum = JsonUtils.GetInt(json, "lightPlanet", 0);
        //后端返回的为玩家的岛屿ID，做-1处理
        loginLightenNum = Mathf.Max(0, loginLightenNum - 1);
    }

    /// <summary>
    /// 根据配置初始化
    /// </summary>
    /// <param name="json"></param>
    public void SetConfig(JsonData json)
    {
        // With duplicate ids the later entry overwrites the earlier one, and an entry without an
        // id lands at key 0.
        int count = json.Count;
        _abConfig.Clear();
        for (int i = 0; i < count; i++)
        {
            _abConfig[JsonUtils.GetInt(json[i], "id", 0)] = (new PageConfig(json[i]));
        }
    }

    /// <summary>
    /// 初始化登录数据，为点亮建筑和当前岛屿是否点亮进行赋值
    /// </summary>
    public void SetLoginData()
    {
        var data = Global.islandData;
        // HandBookBuildingIndex is 1-based, while LightBuild indexes data.buildings from 0.
        LightBuild = data.config.HandBookBuildingIndex - 1;
        // The island counts as already opened when its light building is at max level, which keeps
        // Check2Lighten from firing.
        _isCurFullOpened = data.buildings[LightBuild] >= data.config.BuildingMaxLevel;
    }

    /// <summary>
    /// 加载所有的AB包资源文件
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadAB(Action<GameObject[]> callBack)
    {
        // Pages load one after another, each waiting for the previous one; a failed page still
        // adds its current PageAsset, possibly null, so the array has one slot per config entry.
        List<GameObject> gos = new List<GameObject>();
        var v = _abConfig.Values.GetEnumerator();
        while (v.MoveNext())
        {
            yield return v.Current.LoadAB();
            gos.Add(v.Current.PageAsset);
        }

        if (callBack != null)
            callBack(gos.ToArray());
    }

    /// <summary>
    /// 加载指定指定场景图鉴页内岛资源，完成之后返回ab包资源
    /// </summary>
    /// <param name="sceneNum"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator LoadAB(int sceneNum,Action<GameObject> callBack)
    {
        // sceneNum is 1-based and the config keys are 0-based, e.g. scene 2 reads key 1. An
        // unknown scene yields a new empty GameObject instead of null.
        sceneNum--;
        if (!_abConfig.ContainsKey(sceneNum))
        {
            if (callBack != null)
                callBack(new GameObject());
            yield break;
        }

        yield return _abConfig[sceneNum].LoadAB();
        if (callBack != null)
            callBack(_abConfig[sceneNum].PageAsset);
    }

    /// <summary>
    /// 卸载所有的已加载ab包资源
    /// </summary>
    public void UnloadAB()
    {
        var v = _abConfig.Values.GetEnumerator();
        while (v.MoveNext())
            v.Current.UnloadAB();
    }

    private void OnNewIsland(object obj)
    {
        // Resetting lets the new island trigger the auto-light again; the records are then
        // reloaded with no callback.
        _isCurFullOpened = false;
        LoadData(null);
    }

    #region 自动点亮
    /// <summary>
    /// 检测是否满足条件，满足的话任务
    /// </summary>
    /// <returns></returns>
    public void Check2Lighten()
    {
        var data = Global.islandData;
        // Every condition must hold: the island is not yet opened here, not lit on the server, the
        // task exists, the light building is at max level, the island is not completed, and no
        // guide is running.
        if (!_isCurFullOpened && !IsLighten(data.islandId) && _task != null
            && data.buildings[LightBuild] >= data.config.BuildingMaxLevel
            && !data.isCompleted && !GuideMgr.Instance.IsGuideing)
        {
            // -1 is passed as the BuildEffect payload.
            EventCenter.Invoke("BuildEffect", (object)(-1));
            _task.Invoke();
            // Set after the invoke, so later calls return early until OnNewIsland resets it.
            _isCurFullOpened = true;
        }
    }

    public void StopAutoTask()
    {
        if (_task != null)
            _task.Complete();
    }
    #endregion

    /// <summary>
    /// 数据是否拿到了
    /// </summary>
    private bool _isDataBack;
    public bool IsDataBack
    {
        get { return _isDataBack; }
        private set { _isDataBack = value; }
    }

    public static void LoadData(Action<bool> callBack)
    {
        // Static and run through CoroutineProxy, but the success path still needs
        // HandbookMgr.Instance.
        CoroutineProxy.Start(Test(callBack));
    }

    private static IEnumerator Test(Action<bool> callBack)
    {
        // Waits one frame before sending the request.
        yield return null;
        HTTP.Submit("handBook/get/", null, delegate (JsonData json, object protoData)
        {
            // A non-zero return code reports false and leaves the existing records untouched.
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                if (callBack != null)
                    callBack(false);
                return;
            }

            HandbookMgr.Instance.SetData(json);
            if (callBack != null)
                callBack(true);
            // UpdateNoticeNum is raised only on success, after the callback.
            EventCenter.Invoke("UpdateNoticeNum", null);
        }, false);
    }

    /// <summary>
    /// 设置已点亮的岛
    /// </summary>
    /// <param name="json"></param>
    private void SetData(JsonData json)
    {
        var keys = JsonUtils.GetJson(json, "handBook");
        // The clear runs before the empty check, so an empty handBook object wipes all records and
        // leaves IsDataBack unchanged.
        _unlockDatas.Clear();
        if (keys.Count <= 0) return;

        foreach (string key in keys.Keys)
            _unlockDatas[int.Parse(key)] = new HandbookData(JsonUtils.GetJson(keys,key));
        IsDataBack = true;
    }

    #region 判断
    public bool IsLighten(int islandId)
    {
        return _unlockDatas.ContainsKey(islandId) && _unlockDatas[islandId].IsLighten;
    }

    /// <summary>
    /// 能否点亮当前岛屿
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public bool CanLighten(int islandId)
    {
        // Checks against the player's current island: later islands never qualify; earlier ones
        // need an existing record that is not lit; the current one needs its light building at
        // exactly max level with buildingHps exactly 1.
        if (islandId > Global.islandData.islandId)
            return false;
        else if (islandId < Global.islandData.islandId)
            return _unlockDatas.ContainsKey(islandId) && !_unlockDatas[islandId].IsLighten;
        else
        {
            //当前岛屿为最新岛屿时，1、看当前岛屿是否已经点亮，已点亮让不能点亮
            if (_unlockDatas.ContainsKey(islandId) && _unlockDatas[islandId].IsLighten)
                return false;

            //2、检测当前点亮建筑是否达到最高级
            var data = Global.islandData;
            // The bounds checks return false instead of indexing past the arrays.
            if (data.buildings == null || LightBuild >= data.buildings.Length || data.buildingHps == null || LightBuild >= data.buildingHps.Length)
                return false;

            if (data.buildings[LightBuild] != data.config.BuildingMaxLevel || data.buildingHps[LightBuild] != 1)
                return false;

            return true;
        }
    }

    /// <summary>
    /// 返回解锁时间
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public string UnlockTime(int islandId)
    {
        if (!_unlockDatas.ContainsKey(islandId)) return string.Empty;
        else return _unlockDatas[islandId].LightTime;
    }
    #endregion

    /// <summary>
    /// 获取解锁数量
    /// </summary>
    public int LightenNum
    {
        get
        {
            // Before any handbook data arrives, the login count is used.
            if (_unlockDatas.Count <= 0)
                return loginLightenNum;

            int sum = 0;
            var v = _unlockDatas.Values.GetEnumerator();
            while (v.MoveNext())
            {
                if (v.Current.IsLighten)
                    sum++;
            }

            return sum;
        }
    }

    /// <summary>
    /// 根据已点亮的数量和能点亮的数量进行对比，返回未点亮的数量
    /// 以当前已点亮来看：
    /// 1、已点亮岛，返回已点亮减解锁
    /// 2、未点亮当前岛，返回(目前达成数量-1 - 解锁)
    /// 3、当前岛已点亮未点亮岛，(目前达成数量-1 - 解锁)+1
    /// </summary>
    public int CanLightenNum
    {
        get
        {
            //1、如果当前岛点亮则返回当前岛id-解锁
            if (IsLighten(Global.islandData.islandId))
                return Global.islandData.islandId - LightenNum;

            //2、如果未点亮则判断(达成的岛数量-1 - 解锁)
            int num = Global.islandData.islandId - 1 - LightenNum;

            //3、如果当前岛可以点亮，则+1
            if (CanLighten(Global.islandData.islandId))
                num++;

            return num;
        }
    }

    /// <summary>
    /// 点亮岛暗示
    /// </summary>
    public void LightHandbook(int islandIndex, Action<bool> callBack)
    {
        var form = new WWWForm();
        form.AddField("planet", islandIndex);
        Coroutine routine = HTTP.Submit("handBook/light/", form, delegate (JsonData json, object protoData)
        {
            var ret = JsonUtils.GetRequestRet(json);
            // Codes 0 and 131203 are both handled as success: a record is created if missing and
            // then updated from the response through Light.
            if (ret == 0 || ret == 131203)
            {
                if (!_unlockDatas.ContainsKey(islandIndex))
                    _unlockDatas[islandIndex] = new HandbookData();
                _unlockDatas[islandIndex].Light(json);
                if (callBack != null)
                    callBack(true);

                EventCenter.Invoke("UpdateNoticeNum", null);
                MonoSingleton<MissionMgr>.Instance.RecordMainMission("handBook", 1, islandIndex.ToString());
                return;
            }
            else if (ret == 131202)
            {
                // Code 131202 shows a localized tip for 2 seconds, other codes go to the general
                // error handler, and both paths report false.
                TopTip.Show(Language.GetText("UI.Handbook.cannotAwake", true), 2f, null);
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
            }
            if (callBack != null)
                callBack(false);
        }, false);

        // The loading state stays active until the request coroutine finishes.
        GameStateUtils.ActiveLoadingUntil(routine);
    }

    /// <summary>
    /// 根据岛编号获取角色照片
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public Sprite GetRole(int islandId)
    {
        // The scene number is 1-based and the config key is 0-based.
        int pageNum = MapUtil.GetSceneNumFromIslandNum(islandId);
        pageNum--;

        // A missing page, or one whose bundle has not loaded yet, yields a new empty Sprite.
        if (!_abConfig.ContainsKey(pageNum) || _abConfig[pageNum].Page == null) return new Sprite();

        int roleIndex = 0;
        // The role index is the island's offset from the first island in its scene, e.g. if scene
        // 2 starts at island 6, island 8 gives index 2.
        for (int i = 1; i <= islandId; i++)
        {
            if (MapUtil.GetSceneNumFromIslandNum(i) < pageNum + 1) continue;
            roleIndex = islandId - i;
            break;
        }
        return _abConfig[pageNum].Page.GetRole(roleIndex);
    }

    /// <summary>
    /// 根据岛编号获取角色光照特效
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public Sprite GetLightRole(int islandId)
    {
        int pageNum = MapUtil.GetSceneNumFromIslandNum(islandId);
        pageNum--;

        if (!_abConfig.ContainsKey(pageNum) || _abConfig[pageNum].Page == null) return new Sprite();

        int roleIndex = 0;
        // Same role-index search as GetRole.
        for (int i = 1; i <= islandId; i++)
        {
            if (MapUtil.GetSceneNumFromIslandNum(i) < pageNum + 1) continue;
            roleIndex = islandId - i;
            break;
        }
        return _abConfig[pageNum].Page.GetRoleEffect(roleIndex);
    }

    /// <summary>
    /// 根据岛编号获取诅咒完成的等级
    /// </summary>
    /// <param name="islandID"></param>
    /// <returns></returns>
    public int GetCurseCompleteLevel(int islandID)
    {
        // 0 when the island has no record.
        return !_unlockDatas.ContainsKey(islandID) ? 0 : _unlockDatas[islandID].GetCurseCompleteLevel();
    }

    /// <summary>
    /// 根据岛屿编号获取岛屿图鉴数据
    /// </summary>
    /// <param name="islandID"></param>
    /// <returns></returns>
    public HandbookData GetHandbookData(int islandID)
    {
        // The returned empty HandbookData is not stored, so changes to it are lost.
        if (!_unlockDatas.ContainsKey(islandID)) return new HandbookData();
        return _unlockDatas[islandID];
    }

    /// <summary>
    /// 获取总共可以翻的页数
    /// </summary>
    public int PagesCount
    {
        // The number of config entries, not the number of loaded bundles.
        get { return _abConfig.Values.Count; }
    }

    /// <summary>
    /// 根据总岛屿编号获取当前宇宙内岛屿的编号
    /// </summary>
    /// <param name="islandId"></param>
    /// <returns></returns>
    public int TransformIslandId2PageNum(int islandId)
    {
        // Subtracts each page's RoleCount until the remainder fits; e.g. keys 0 and 1 with counts
        // 5 and 8: island 7 becomes 2 after page 0 and then returns key 1. An island past the
        // total also returns 0.
        var v = _abConfig.Keys.GetEnumerator();
        while (v.MoveNext())
        {
            if (islandId > _abConfig[v.Current].RoleCount)
            {
                islandId -= _abConfig[v.Current].RoleCount;
            }
            else
            {
                return v.Current;
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据图鉴页码，将图鉴页码总数+角色索引转换为总岛屿编号
    /// </summary>
    /// <param name="pageNum"></param>
    /// <param name="roleIndex"></param>
    /// <returns></returns>
    public int TransformPageNum2Islandid(int pageNum,int roleIndex)
    {
        // Adds the RoleCounts of the first pageNum entries and then roleIndex+1; e.g. counts 5 and
        // 8 with pageNum 1 and roleIndex 2 give 5+3 = 8. If pageNum is not below the entry count,
        // the loop ends without adding roleIndex+1.
        int islandId = 0;
        var v=_abConfig.Keys.GetEnumerator();
        while (v.MoveNext())
        {
            if (pageNum <= 0)
            {
                islandId += roleIndex + 1;
                break;
            }
            islandId += _abConfig[v.Current].RoleCount;
            pageNum--;
        }

        return islandId;
    }
}
