/*
 * Reacts to game events on the player's own island: it shows build and repair effects, shield
 * animations, bomb results and attack damage. Awake registers the Island component in
 * Global.selfIsland and sets the click callback. OnEnable and OnDisable add and remove the
 * EventCenter listeners as a pair. The repair and bomb bubble panels load asynchronously onto the
 * canvas, and Update shows them only while the camera rests on the island. Attack results from a
 * server message and from carnival bombs both end in ShowAttackedEffect, which shakes the camera
 * and then either breaks a shield or blows up and rebuilds a building.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IngameDebugConsole;
using SimpleJson;
using LitJson;
using DoozyUI;
using DG.Tweening;


public class IslandController : MonoBehaviour
{

    /// <summary>
    /// Parent for the loaded bubble panels, and the object that gets the BuildEffect component
    /// added to it.
    /// </summary>
    public RectTransform canvas;

    Dictionary<int, Vector3> _buildingFocusPositionsDict = new Dictionary<int, Vector3>();

    Island _island;
    RepairPanel _repairPanel;
    BombPanel _bombPanel;
    BuildEffect _buildEffect;
    RaycastHelper _raycast;

    void Awake()
    {
        Global.selfIsland = _island = GetComponent<Island>();
        _raycast = GetComponent<RaycastHelper>();
        _raycast.OnClick = OnClickIsland;
    }

    void OnEnable()
    {
        // Each listener added here has a matching RemoveListener in OnDisable, so a disabled
        // controller receives no events.
        EventCenter.AddListener("PreGameStartLoadingPhase4", OnPreGameStartLoading);
        EventCenter.AddListener("Build", OnBuild);
        EventCenter.AddListener("RecoverBuilding", OnRecoverBuilding);
        EventCenter.AddListener("GetShield", OnGetShield);
        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("BuildEffect", OnBuildEffect);
        EventCenter.AddListener("SelfBeAttacked", OnSelfBeAttacked);
        EventCenter.AddListener("CarnivalBombShowBubbleEffect", OnShowBombResult);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("PreGameStartLoadingPhase4", OnPreGameStartLoading);
        EventCenter.RemoveListener("Build", OnBuild);
        EventCenter.RemoveListener("RecoverBuilding", OnRecoverBuilding);
        EventCenter.RemoveListener("GetShield", OnGetShield);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("BuildEffect", OnBuildEffect);
        EventCenter.RemoveListener("SelfBeAttacked", OnSelfBeAttacked);
        EventCenter.RemoveListener("CarnivalBombShowBubbleEffect", OnShowBombResult);
    }

    void OnPreGameStartLoading(object args)
    {
        EventCenter.RemoveListener("GameStart", OnPreGameStartLoading);

        // Starts the panel load, which finishes over later frames rather than inside this handler.
        StartCoroutine(LoadBubblePanel());
    }

    void OnClickIsland()
    {
        // A click only moves the camera from Play status to Island status, and is ignored while a
        // guide is running.
        if (Global.Camera.Status == CameraStatus.Play)
        {
            if (GuideMgr.Instance.IsGuideing)
                return;
            StartCoroutine(Global.Camera.Play(CameraStatus.Island));
        }
    }

    void Update()
    {
        // The panels stay null until LoadBubblePanel creates them, so both are null-checked here
        // each frame.
        var visible = Global.Camera.Status == CameraStatus.Island && !Global.Camera.IsFocusing;
        if(_repairPanel != null)
            _repairPanel.visible = visible;
        if (null != _bombPanel)
            _bombPanel.Visible = visible;
    }

    IEnumerator LoadBubblePanel()
    {
        // The two panels load one after another, and each is made visible straight away if the
        // camera is already on the island.
        var request = GameAssets.LoadAsync<GameObject>("Island/RepairPanel");
        yield return request;
        var obj = Instantiate(request.asset as GameObject);
        obj.transform.SetParent(canvas, false);
        _repairPanel = obj.GetComponent<RepairPanel>();
        _repairPanel.visible = Global.Camera.Status == CameraStatus.Island;

        request = GameAssets.LoadAsync<GameObject>("Island/BombPanel");
        yield return request;
        var obj2 = Instantiate(request.asset as GameObject);
        obj2.transform.SetParent(canvas, false);
        _bombPanel = obj2.GetComponent<BombPanel>();
        _bombPanel.Visible = CameraStatus.Island == Global.Camera.Status;
    }

    void OnCameraChange(object args)
    {
        // On the transition toward the island, asks the island data to look for a new island, if
        // data is present.
        if (Global.Camera.Status == CameraStatus.ToIsland)
        {
            if (_island.data != null)
            {
                _island.data.TryFindNewIsland(null);
            }
        }
    }

    ///////////////////
    // 建造
    ///////////////////

    void OnBuild(object args)
    {
        var data = (System.Collections.Hashtable)args;
        // The args must be a Hashtable with an int "index" and a bool "isShowStar". Only indices 0
        // through 4 are accepted.
        var id = (int)data["index"];
        if (id < 0 || id >= 5)
        {
            Debug.LogError("Build failed." + id);
            return;
        }

        StartCoroutine(MonoSingleton<IslandBuildEffect>.Instance.ShowBuildEffect(_island, id, false, true, (bool)data["isShowStar"]));
    }

    void OnRecoverBuilding(object obj)
    {
        // Works like OnBuild but with different flags, and it ignores an out-of-range index
        // without logging.
        int id = (int)obj;
        if (id < 0 || id >= 5)
        {
            return;
        }
        StartCoroutine(MonoSingleton<IslandBuildEffect>.Instance.ShowBuildEffect(_island, id, true, false, false));
    }

    void OnGetShield(object args)
    {
        if (_island.shield.gameObject.activeSelf)
        {
            _island.shield.gameObject.SetActive(false);
        }
        // Scales the shield to zero with no building target and then plays the flicker.
        _island.shield.TransformScale(null, Vector3.zero);
        _island.shield.PlayFlicker();
    }

    void OnBuildEffect(object args)
    {
        if (args != null)
        {
            // A type of -1 completes any running effect. Once handbook data is back, -1 or the
            // currently lit type returns without creating a new effect. For example, type 2 with
            // LightBuild 2 returns, while type 3 falls through.
            var type = (int)args;
            if (type == -1 && _buildEffect != null)
            {
                _buildEffect.CompleteTask();
            }
            if (HandbookMgr.Instance.IsDataBack)
            {
                if (type == -1 || HandbookMgr.Instance.LightBuild == type)
                    return;
            }
        }
        // Only one BuildEffect exists at a time. A null args skips the checks and creates it if it
        // is missing.
        if (_buildEffect == null)
        {
            _buildEffect = canvas.gameObject.AddComponent<BuildEffect>();
            _buildEffect.Play();
        }
    }

    void OnSelfBeAttacked(object args)
    {
        StartCoroutine(SelfBeAttacked(args));
    }

    IEnumerator SelfBeAttacked(object args)
    {
        var data = args as JsonData;
        // The message carries a 1-based building id, so id 3 becomes index 2. A missing id gives
        // -1.
        var buildingIndex = JsonUtils.GetInt(data, "id", 0) - 1;
        var isDefend = JsonUtils.GetBool(data, "defend", false);
        //MiniShield防御
        var isMiniShieldDefend = (int)pb.ATTACK_DEFEND_TYPE.MiniShieldDefend == JsonUtils.GetInt(data, "defendType", 0);
        yield return ShowAttackedEffect(buildingIndex, isDefend, isMiniShieldDefend);
    }

    void OnShowBombResult(object args)
    {
        var bombData = args as CarnivalBombData;
        if (bombData != null)
        {
            //在目前结算期间暂时禁止输入
            GameStateUtils.DisableInputUntil(ShowBombEffect(bombData));
        }
    }

    IEnumerator ShowBombEffect(CarnivalBombData bombData)
    {
        // For any status other than Booming or Defusing, the data is only cleared.
        switch (bombData.Status)
        {
            case BombStatus.Booming:
                //先延迟一秒飘动画
                yield return new WaitForSeconds(1);  
                // Any defend type other than NotDefend counts as defended.
                bool isDefend = pb.ATTACK_DEFEND_TYPE.NotDefend != bombData.DefendType;
                bool isMiniShieldDefend = pb.ATTACK_DEFEND_TYPE.MiniShieldDefend == bombData.DefendType;

                // Started as a separate coroutine and not awaited, so the clear below can run
                // before the attack effect ends.
                StartCoroutine(ShowAttackedEffect(bombData.BuildingIndex, isDefend, isMiniShieldDefend));

                if(isMiniShieldDefend) {
                    // Adds 1 to turn the index back into the 1-based id used by the messages.
                    EventCenter.Invoke("MiniShieldBeAttacked", bombData.BuildingIndex + 1);
                }                

                break;
            case BombStatus.Defusing:
                //飘字
                yield return _bombPanel.PlayDefuseEffect(bombData.BuildingIndex);
                break;
        }

        //清空状态
        bombData.Clear();
    }

    IEnumerator ShowAttackedEffect(int buildingIndex, bool isDefend, bool isMiniShieldDefend)
    {
        // A missing building logs an error and ends the effect before any shield or camera change.
        var building = _island.GetBuilding(buildingIndex);
        if (null == building)
        {
            Debug.LogError("User has no building to attack. index:" + buildingIndex);
            yield break;
        }

        if (_island.shield.gameObject.activeSelf)
        {
            _island.shield.gameObject.SetActive(false);
        }

        //旁白炸建筑不摇相机
        if(Global.Camera.IsAlmostPlayOrIsland)
        {
            // Waits until the camera is no longer moving between Play and Island and is not busy,
            // so the shake does not overlap a transition.
            while (Global.Camera.Status == CameraStatus.ToPlay || Global.Camera.Status == CameraStatus.ToIsland || Global.Camera.Busy)
            {
                yield return null;
            }
            GameStateUtils.DisableInputUntil(StartCoroutine(Global.Camera.Shake(0.4f)));            
        }

        // The per-island, per-building offset positions both the shield break and the bomb effect
        // relative to the island.
        var offset = Island.GetBombConfig(_island.data.islandId, buildingIndex);
        if (isDefend)
        {
            if (isMiniShieldDefend)
            {
                _island.shield.breakPosition = offset + Vector3.one;
                _island.shield.TransformMiniShieldScale(building, offset);
                _island.shield.PlayMiniShieldBreakEffect();
            }
            else
            {
                // Subtracting (0, -1, -2) adds 1 to y and 2 to z. For example, an offset of (1, 0,
                // 0) gives a break position of (1, 1, 2).
                _island.shield.breakPosition = offset - new Vector3(0, -1, -2);
                _island.shield.TransformScale(building, offset);
                _island.shield.PlayFlicker();
            }
            _island.shield.PlayBomb();
            AudioPlayer.Play("AttackShieldCrack.mp3");
        }
        else
        {
            // The bomb effect is parented to the island at the building offset while the building
            // is recreated in parallel.
            var request = GameAssets.LoadAsync<GameObject>("Effects/Effect_Bomb/BuildingBomb"); //引爆效果 
            yield return request;
            var prefab = request.asset as GameObject;
            var clone = Instantiate(prefab) as GameObject;
            clone.transform.SetParent(_island.transform);
            clone.transform.localPosition = offset;
            StartCoroutine(_island.CreatBuilding(buildingIndex, true));
            // The clone is destroyed and the asset request unloaded only after the effect
            // deactivates itself.
            while (clone.activeSelf)
            {
                yield return null;
            }
            Destroy(clone);
            request.Unload();
        }
    }
}
