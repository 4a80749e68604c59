/*
 * Shows a one-time recovery sequence for the player's island when the login data carries a level
 * or an empty-planet flag. Init loads the prefab asynchronously and keeps one static instance, and
 * Awake hides it and starts listening for camera status changes. When the camera reaches the
 * island view and content is enabled, Request asks the server for fresh building data and records
 * which building indices changed. It then plays the camera animation with input and the main UI
 * turned off. OnShowBuildEffect recovers only the changed buildings, and OnEffectFinish restores
 * the UI state and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LitJson;
using Shared;
using UnityEngine;

public class BrokeProtect : MonoBehaviour
{
    /// <summary>
    /// Single live instance; Clean sets it back to null so a later Init loads a new one.
    /// </summary>
    private static BrokeProtect _broke;
    /// <summary>
    /// Kept so Clean can unload the loaded asset.
    /// </summary>
    private static GameAssetRequest _request;

    [SerializeField]
    private MeshRenderer _role0;

    [SerializeField]
    private MeshRenderer _role1;

    /// <summary>
    /// Indices of buildings whose type or HP differ between the server reply and the current
    /// island.
    /// </summary>
    private List<int> _buildList = new List<int>();

    private int _level = 1;

    private bool _isEmpty;

    /// <summary>
    /// Set on the first island-view camera event so that repeated events don't start a second
    /// Wait4Show.
    /// </summary>
    private bool _waiting;

    #region static Initialize

    public static void Init(JsonData json)
    {
        var level = JsonUtils.GetInt(json , "bkLevel" , 0);
        var isEmpty = false;

        // U星抢夺类型
        if (JsonUtils.GetInt(json , "emptyPlanet" , 0) == 1)
        {
            // The empty-planet flag overrides bkLevel, so the level check below always passes.
            level = 3; // Level默认3
            isEmpty = true;
        }

        // A missing or zero bkLevel with no empty-planet flag means there is nothing to show.
        if (level <= 0)
        {
            return;
        }

        CoroutineProxy.Start(Initialize(level , isEmpty));
    }

    /// <summary>
    /// 初始化前置资源
    /// </summary>
    static IEnumerator Initialize(int level , bool isEmpty)
    {
        // An existing instance only gets the new level; its isEmpty stays unchanged.
        if (_broke != null)
        {
            _broke._level = level;

            yield break;
        }

        // 加载AB资源包
        _request = GameAssets.LoadAsync<GameObject>("BrokeProtect/BrokeProtect");
        yield return _request;

        // 创建物体
        var go = Instantiate(_request.asset as GameObject) as GameObject;
        _broke = go.GetComponent<BrokeProtect>();
        _broke._level = level;
        _broke._isEmpty = isEmpty;
    }

    #endregion static Initialize

    private void Awake()
    {
        // Stays hidden until PlayEffect, but the listener is registered here so camera events are
        // caught from creation.
        gameObject.SetActive(false);
        EventCenter.AddListener("CameraStatus" , OnCameraMove);
    }

    private void OnCameraMove(object obj)
    {
        if (Global.Camera.Status != CameraStatus.Island || _waiting)
        {
            return;
        }

        _waiting = true;
        CoroutineProxy.Start(Wait4Show());
    }

    /// <summary>
    /// 等待GameState允许时显示拨动
    /// </summary>
    IEnumerator Wait4Show()
    {
        yield return new WaitForEndOfFrame();

        while (GameStateMgr.Instance.ContentEnabled.Value == false)
        {
            yield return new WaitForEndOfFrame();
        }

        // Removed before the request so the server call happens only once.
        EventCenter.RemoveListener("CameraStatus" , OnCameraMove);
        Request();
    }

    void Request()
    {
        // 当前星球兜底
        var request = HTTP.Submit(_isEmpty ? "userplanet/emptyPlanet/" : "bankrupt/reward" , null , (data , obj) =>
        {
            // 发生错误
            if (JsonUtils.GetRequestRet(data) != 0)
            {
                // A nonzero result destroys the object without playing anything.
                Clean();
                return;
            }

            // 播放建筑表现数据
            _buildList.Clear();

            var island = new IslandData();
            island.ParseBuildings(data , false);

            // Compares index by index with Global.islandData, so the current island needs at least
            // as many entries as the reply.
            for (int i = 0 , count = island.buildings.Length; i < count; i++)
            {
                // 不一致表示需要观察该建筑拨动
                if (island.buildings[i] != Global.islandData.buildings[i] || island.buildingHps[i] != Global.islandData.buildingHps[i])
                {
                    _buildList.Add(i);
                }
            }

            // 更新当前建筑、胶囊
            Global.islandData.ParseBuildings(data , false);

            // 播放表现
            CoroutineProxy.Start(PlayEffect());

            // Keeps the existing star count when the reply has no "star".
            Global.userData.stars = JsonUtils.GetInt(data , "star" , Global.userData.stars);
        } , false);

        GameStateUtils.ActiveLoadingUntil(request);
    }

    IEnumerator PlayEffect()
    {
        // Uses the BrokeProtect channel, and OnEffectFinish sets the same channel back to true.
        GameStateMgr.Instance.InputEnabled.SetValue(false , GameStateChannel.BrokeProtect);
        GameStateMgr.Instance.UIMainVisible.SetValue(false , GameStateChannel.BrokeProtect);

        var sceneNum = MapUtil.GetSceneNumFromIslandNum(Global.islandData.islandId);
        // ResetRole needs the island's scene bundle, which the guide callback in OnEffectFinish
        // unloads.
        yield return HandbookMgr.Instance.LoadAB(sceneNum , null);

        ResetRole();
        gameObject.SetActive(true);
        AudioPlayer.Play("BrokenProtect.mp3");

        // 播放动画
        yield return Global.Camera.PlayAnimation("BrokeProtect");
    }

    public void OnShowBuildEffect(int index)
    {
        if (!_buildList.Contains(index))
        {
            return;
        }

        EventCenter.Invoke("RecoverBuilding" , index);
    }

    /// <summary>
    /// 表现上播放完成
    /// </summary>
    public void OnEffectFinish()
    {
        // 恢复正常表现
        EventCenter.Invoke("RefreshUIMain" , null);
        GameStateMgr.Instance.InputEnabled.SetValue(true , GameStateChannel.BrokeProtect);
        GameStateMgr.Instance.UIMainVisible.SetValue(true , GameStateChannel.BrokeProtect);
        GameStateMgr.Instance.BuildButtonVisible.SetValue(true , GameStateChannel.BrokeProtect);
        // The guide receives the level and a callback that unloads the bundle loaded in
        // PlayEffect.
        GuideMgr.Instance.ActiveGuide(GuideID.BrokeProtect , new BrokeProtectGuide.Param(_level , () => { HandbookMgr.Instance.UnloadAB();}));
        Clean();
    }

    void ResetRole()
    {
        var tex = HandbookMgr.Instance.GetRole(Global.islandData.islandId).texture;
        _role0.material.mainTexture = tex;
        // Scale follows texture size, e.g. a 500x250 texture gives (2,1,1) here and (10,1,5) below
        // with divisor 50.
        _role0.transform.localScale = new Vector3(tex.width, 1, tex.height) / 250;

        tex = HandbookMgr.Instance.GetLightRole(Global.islandData.islandId).texture;
        _role1.material.mainTexture = tex;
        _role1.transform.localScale = new Vector3(tex.width , 1 , tex.height) / 50;
    }

    void Clean()
    {
        Destroy(gameObject);
        _broke = null;
        _request.Unload();
    }
}
