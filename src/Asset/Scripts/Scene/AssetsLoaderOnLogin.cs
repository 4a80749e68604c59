/*
 * Runs the post-login loading work as coroutines: preloading audio and assets, loading the main
 * scene with a background object, building the main UI, then starting game modules and the
 * player's island. Each method returns an IEnumerator that the caller must run as a coroutine.
 * Inside each method, every yield waits for the previous step before the next starts. Each method
 * ends by reporting to the shared GameLoadingProgress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


public class AssetsLoaderOnLogin {
    /// <summary>
    /// A single cached 0.2-second wait, reused for every pause, so no new wait object is created
    /// per step.
    /// </summary>
    WaitForSeconds _waitInterval;

    public AssetsLoaderOnLogin() {
        _waitInterval = new WaitForSeconds(0.2f);
    }

    public IEnumerator LoadAssetsAndGoToMainScene(GameLoadingProgress loader) {
        AudioPlayer.Instance.Preload();

        yield return Global.assets.LoadAssets();
        CubeApmAgent.MarkLoadlevel("Main", 0);
        // Loads the scene by build index 2, not by name. The two agent calls around this line
        // bracket the load.
        yield return SceneManager.LoadSceneAsync(2);
        CubeApmAgent.MarkLoadlevelCompleted();

        var go = new GameObject("Background");
        go.transform.SetParent(Global.mainScene);
        var sceneLoader = go.AddComponent<MainSceneLoader>();
        yield return sceneLoader.Initialize();
        loader.SetSubProgress(0, 1);
    }

    public IEnumerator LoadAndInitializeMainUI(GameLoadingProgress loader) {
        yield return _waitInterval;
        UIMain.Initialize();
        yield return _waitInterval;
        UIMenu.Initialize();
        yield return _waitInterval;
        loader.SetSubProgress(1, 1);
    }

    public IEnumerator LoadAndInitGameModules(GameLoadingProgress loader) {
        yield return GuideMgr.Instance.InitMapView();
        yield return _waitInterval;
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIsland, null, null);
        yield return Wheel.Initialize();
        yield return _waitInterval;
        // The island data must be assigned before CreatIsland runs on the next line.
        Global.selfIsland.data = Global.islandData;
        yield return Global.selfIsland.CreatIsland();
        yield return _waitInterval;
        yield return UIIslandUpgrade.Initialize();
        yield return _waitInterval;
        yield return BigMapScene.Init();
        yield return _waitInterval;
        yield return ActivityCenterUI.Initialize();
        yield return TopTip.Initialize();
        yield return _waitInterval;
        // Reports value 1 for sub-step index 4, as the other methods do for indices 0 and 1.
        loader.SetSubProgress(4, 1);
    }
}
