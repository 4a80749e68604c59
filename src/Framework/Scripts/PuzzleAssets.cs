/*
 * Loads the nine puzzle-piece sprites from an asset bundle into Global.assets.puzzleSprites. Init
 * creates a fresh instance and starts the load coroutine. When the load ends with no bundle, the
 * instance listens for the "RequestSuccess" event and starts loading again. IsAssetLoaded reports
 * whether the current instance holds a bundle; PropertyUtils waits on it before showing puzzle
 * icons. Reset unloads the bundle by name and drops the instance. Each member can be taken over by
 * Lua through its __Hitfix0_ field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class PuzzleAssets
{
    [CSharpCallLua]
    private static Func<bool> __Hitfix0_get_IsAssetLoaded = null;
	public static bool IsAssetLoaded
    {
        get
        {
            if (__Hitfix0_get_IsAssetLoaded != null)
            {
                return __Hitfix0_get_IsAssetLoaded();
            }
            // The bundle field is set just before OnLoadAssetSuc fills the sprites, within the
            // same step, so a coroutine that sees true also finds the sprites loaded.
            return s_instance != null && s_instance._assetbundle != null;
        }
    }

    [CSharpCallLua]
    private static Func<int, Sprite> __Hitfix0_GetSprite = null;
	public static Sprite GetSprite(int id)
    {
        if (__Hitfix0_GetSprite != null)
        {
            return __Hitfix0_GetSprite(id);
        }
        // Ids are 1-based from 1 to 9, so id 9 reads puzzleSprites[8]. Ids outside that range log
        // an error and return null.
        if (id < 1 || id > 9)
        {
            Debug.LogError("PuzzleAssets request sprite for wrong pieceKey : ", id);
            return null;
        }
        Sprite sprite = null;
        try
        {
            sprite = Global.assets.puzzleSprites[id - 1];
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return sprite;
    }

    [CSharpCallLua]
    private static Action<string> __Hitfix0_Init = null;
	
	/// <summary>
	/// The previous instance is replaced without unloading its bundle; Reset is the method that
	/// unloads it.
	/// </summary>
	public static void Init(string fileName)
    {
        if (__Hitfix0_Init != null)
        {
            __Hitfix0_Init(fileName);
            return;
        }
        s_instance = new PuzzleAssets();
        CoroutineProxy.Start(s_instance.LoadPuzzleAsset(fileName));
    }

    [CSharpCallLua]
    private static Action __Hitfix0_UnloadLastAsset = null;
	
	private static void UnloadLastAsset()
    {
        if (__Hitfix0_UnloadLastAsset != null)
        {
            __Hitfix0_UnloadLastAsset();
            return;
        }
        // Unloads only when a bundle name was recorded, that is, after a load with a non-empty
        // file name.
        if (s_instance != null && !string.IsNullOrEmpty(s_instance._assetBundleName))
        {
            AssetBundleManager.Unload(s_instance._assetBundleName);
        }
    }

    [CSharpCallLua]
    private static Action __Hitfix0_Reset = null;
	
	public static void Reset()
    {
        if (__Hitfix0_Reset != null)
        {
            __Hitfix0_Reset();
            return;
        }
        UnloadLastAsset();
        s_instance = null;
    }

    [CSharpCallLua]
    private static Func<PuzzleAssets, string, IEnumerator> __Hitfix0_LoadPuzzleAsset = null;
	
	private IEnumerator LoadPuzzleAsset(string fileName)
    {
        if (__Hitfix0_LoadPuzzleAsset != null)
        {
            return __Hitfix0_LoadPuzzleAsset(this, fileName);
        }
        return LoadPuzzleAssetRoutine(fileName);
    }

    private IEnumerator LoadPuzzleAssetRoutine(string fileName)
    {
        _fileName = fileName;
        // An empty name leaves the bundle null, so IsAssetLoaded stays false.
        if (string.IsNullOrEmpty(_fileName))
        {
            yield break;
        }
        _assetBundleName = AssetBundleManager.SetUrlByFileName(_fileName);
        var operation = AssetBundleManager.Load(_assetBundleName);
        var repeat = 3;
        // The loop checks the operation at most three times. Each time it finds a finished load
        // with an error, it unloads and starts a fresh load. The result is read afterwards whether
        // or not it succeeded, so at most two reloads happen.
        while (repeat-- > 0)
        {
            if (operation.isDone)
            {
                if (!string.IsNullOrEmpty(operation.error))
                {
                    AssetBundleManager.Unload(_assetBundleName);
                    operation = AssetBundleManager.Load(_assetBundleName);
                }
                else
                {
                    break;
                }
            }
            yield return operation;
        }
        _assetbundle = operation.assetBundle;
        // With no bundle, loading starts again on the next "RequestSuccess" event instead of
        // waiting here.
        if (null == _assetbundle)
        {
            EventCenter.AddListener("RequestSuccess", TryDownloadAsset);
        }
        else
        {
            OnLoadAssetSuc();
        }
    }

    [CSharpCallLua]
    private static Action<PuzzleAssets> __Hitfix0_OnLoadAssetSuc = null;
	
	private void OnLoadAssetSuc()
    {
        if (__Hitfix0_OnLoadAssetSuc != null)
        {
            __Hitfix0_OnLoadAssetSuc(this);
            return;
        }
        if (null == _assetbundle)
        {
            TryDownloadAsset();
            return;
        }
        // Bundle sprites named "1" to "9" go into slots 0 to 8.
        for (var i = 0; i < 9; i++)
        {
            Global.assets.puzzleSprites[i] = _assetbundle.LoadAsset<Sprite>((i + 1).ToString());
        }
    }

    [CSharpCallLua]
    private static Action<PuzzleAssets, object> __Hitfix0_TryDownloadAsset = null;
	/// <summary>
	/// The listener is removed before restarting, so one event triggers only one new attempt. The
	/// load reuses the stored file name, and args is not read.
	/// </summary>
	private void TryDownloadAsset(object args = null)
    {
        if (__Hitfix0_TryDownloadAsset != null)
        {
            __Hitfix0_TryDownloadAsset(this, args);
            return;
        }
        EventCenter.RemoveListener("RequestSuccess", TryDownloadAsset);
        CoroutineProxy.Start(LoadPuzzleAsset(_fileName));
    }

    private AssetBundle _assetbundle;
    private string _fileName;
    private string _assetBundleName;
    /// <summary>
    /// Holds the instance used by the static members; it is null before Init and after Reset.
    /// </summary>
    private static PuzzleAssets s_instance;
}
