/*
 * Runs the saving pot view. Enter creates a manager object, moves the camera to the sky and
 * requests the pot data at the same time. If the request succeeds, the data is stored and the
 * shell config is fetched. Prepare then loads and instantiates the UI and object prefabs, parses
 * the config and moves the camera to the saving pot view. Exit runs the optional exit callback,
 * plays the stored camera sequence back, then unloads the assets and destroys the instances and
 * the manager. All state lives in static fields, so Data stays after exit and is cleared only on
 * logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SavingPotMgr : MonoSingleton<SavingPotMgr>
{
    /// <summary>
    /// Set only by a successful request callback and cleared on logout; CanUpgrade and IsMoneyFull
    /// return false while it is null.
    /// </summary>
    public static SavingPotData Data { private set; get; }

    /// <summary>
    /// PrepareRsc loads these prefab paths in the dictionary's enumeration order.
    /// </summary>
    private static Dictionary<LoadResource, string> s_requestsPath = new Dictionary<LoadResource, string>
    {
        { LoadResource.UI, "SavingPot/UI_SavingPot" },
        { LoadResource.Object, "SavingPot/SavingPot" },
    };

    /// <summary>
    /// Instances created by PrepareRsc; UnloadRsc destroys them and empties the list.
    /// </summary>
    private static List<GameObject> s_objList = new List<GameObject>();
    /// <summary>
    /// Requests are kept so that UnloadRsc can unload their assets later.
    /// </summary>
    private static List<GameAssetRequest> s_requestList = new List<GameAssetRequest>();

    /// <summary>
    /// Camera statuses played in order by OnExit; the parameterless Enter uses Sky, then Play.
    /// </summary>
    private static CameraStatus[] s_backArray;

    private static Action s_onExit = null;

    protected override void OnAwake()
    {
        base.OnAwake();
        EventCenter.AddListener("Logout", OnLogout);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventCenter.RemoveListener("Logout", OnLogout);
    }

    #region 入口和请求

    public static void Enter()
    {
        Enter(new CameraStatus[] { CameraStatus.Sky, CameraStatus.Play });
    }

    private static void Instantiate()
    {
        new GameObject("SavingPotMgr").AddComponent<SavingPotMgr>();
    }

    public static void Enter(CameraStatus[] backArray, Action onExit = null)
    {
        Instantiate();
        s_backArray = backArray;
        s_onExit = onExit;
        // The camera move and the data request run as two separate coroutines on the new manager.
        Instance.StartCoroutine(CameraToSky());
        Instance.StartCoroutine(SavingPotData.RequestData(Callback));
    }

    public static void RequestData()
    {
        // Refreshes Data without entering the view; if no manager exists, Callback stops after
        // storing the data.
        CoroutineProxy.Start(SavingPotData.RequestData(Callback));
    }

    private static void Callback(bool requestSuccess, SavingPotData data)
    {
        if (requestSuccess)
        {
            Data = data;
            CoroutineProxy.Start(RequestConfig());
            EventCenter.Invoke("UpdateNoticeNum");
        }

        // Data and the config refresh are updated even without a manager; the scene steps below
        // need one.
        if (Instance == null) return;

        if (requestSuccess)
        {
            Instance.StartCoroutine(Prepare());
        }
        else
        {
            // A failed request while the view is open leaves it at once.
            Exit();
        }
    }

    #endregion

    #region 加载

    public static IEnumerator Prepare()
    {
        // Instances are created first, then the config is parsed into Data, then the camera moves
        // to the pot view.
        yield return PrepareRsc();
        yield return RequestConfig();
        yield return PrepareCamera();
    }

    private static IEnumerator RequestConfig()
    {
        yield return ConfigCenterMgr.Instance.RequestConfig("Shell.bytes", ParseConfig);
    }

    private static void ParseConfig(object config)
    {
        // The cast requires the config to be a pb.ShellConfigAry, and Data must already be set,
        // which Callback does before starting this.
        Data.ParseConfig((pb.ShellConfigAry)config);
    }

    private static IEnumerator PrepareRsc()
    {
        foreach (var pair in s_requestsPath)
        {
            var re = GameAssets.LoadAsync<GameObject>(pair.Value);
            s_requestList.Add(re);
            // Each prefab is awaited before the next one starts loading, and it is instantiated
            // only after its load completes.
            yield return re;
            s_objList.Add(Instantiate(re.asset as GameObject));
        }
    }

    private static void UnloadRsc()
    {
        foreach (var re in s_requestList)
        {
            re.Unload();
        }

        foreach (var go in s_objList)
        {
            Destroy(go);
        }

        s_requestList.Clear();
        s_objList.Clear();

        // Instance can be null, for example on a logout when the view was never entered.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
    }

    private static IEnumerator PrepareCamera()
    {
        yield return Global.Camera.Play(CameraStatus.SavingPot);
    }

    private static IEnumerator CameraToSky()
    {
        yield return Global.Camera.Play(CameraStatus.Sky);
    }

    #endregion

    #region 离开

    public static void Exit()
    {
        // Input stays disabled until the whole OnExit coroutine finishes.
        GameStateUtils.DisableInputUntil(OnExit());
    }

    private static IEnumerator OnExit()
    {
        if (s_onExit != null)
        {
            s_onExit();
            // Cleared so the callback runs once per Enter.
            s_onExit = null;
        }
        yield return Global.Camera.PlayInOrder(s_backArray);
        s_backArray = null;
        // Assets are unloaded only after the camera has returned, so the pot remains visible
        // during the move.
        UnloadRsc();
    }

    #endregion

    #region 属性

    public static bool CanUpgrade
    {
        get { return Data == null ? false : Data.isCanUpgrade; }
    }

    public static bool IsMoneyFull
    {
        get { return Data == null ? false : Data.MoneyIsFull; }
    }

    #endregion

    #region 事件回调

    private void OnLogout(object parms)
    {
        // Clears the data first, so later reads of CanUpgrade and IsMoneyFull return false.
        Data = null;
        UnloadRsc();
    }

    #endregion

    private enum LoadResource
    {
        UI,
        Object
    }
}
