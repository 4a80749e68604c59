/*
 * Handles the back button through a single static instance. Init must run before OnClick.
 * "WindowChange" and "CloseWindow" events keep a list of open windows, with the most recently
 * opened at index 0. When back is allowed, a click closes the front window first. With no windows
 * listed, the result depends on the game status and the camera state: quit the game, show the quit
 * panel, or switch the camera from Island to Play.
 */
using System.Collections.Generic;

using System;
using UnityEngine;
///<summary>
///安卓手机返回键管理
///主要问题是为了把界面重合的分清
/// 
/// - 首先最重要的： 从最上层开始，一级一级关闭窗口
/// - 其次： 当关闭到最后， 
/// -         - 判断是否在新手引导中等不可返回的状态，  
/// -         - 在海岛场景时切换回游戏，在游戏中时弹出退出面板。
///</summary>
public class PhysicalBtnBack
{

    private static PhysicalBtnBack btnBack;


    private List<BackInfo> list;

    private static bool IsDisableBackButton
    {
        get
        {
            // Any one of these conditions blocks the back button entirely, so OnClick does
            // nothing.
            if (!GameStateMgr.Instance.InputEnabled || Global.isFindingNewIsland
                || GuideMgr.Instance.IsGuideing || Global.Camera.AniMoving
                || Global.Camera.Cloud.visible || TipsPanel.IsDisableBackbtn)
            {
                return true;
            }
            return false;
        }
    }


    public static void Init()
    {
        btnBack = new PhysicalBtnBack();
        EventCenter.AddListener("WindowChange", new UnityEngine.Events.UnityAction<object>(btnBack.OnWindowOpen));
        EventCenter.AddListener("CloseWindow", new UnityEngine.Events.UnityAction<object>(btnBack.OnWindowClose));
        btnBack.list = new List<BackInfo>();
    }



    private void OnWindowOpen(object obj)
    {
        BackInfo info = (BackInfo)obj;

        // Each window name appears at most once; reopening moves it to the front, so [B, A]
        // becomes [A, B] when A opens again.
        for (int i = 0; i < list.Count; i++)
        {
            BackInfo back = list[i];
            if ((back.name.Equals(info.name)))
            {
                list.RemoveAt(i);
                break;
            }
        }

        list.Insert(0, info);
    }



    private void OnWindowClose(object obj)
    {
        BackInfo info = (BackInfo)obj;

        // A close request with isCleanList empties the whole list instead of removing one entry.
        if (info.isCleanList == true)
        {
            list.Clear();
            return;
        }

        // Only the first entry with a matching name is removed; an unknown name leaves the list
        // unchanged.
        for (int i = 0; i < list.Count; i++)
        {
            if (info.name.Equals(list[i].name))
            {
                list.RemoveAt(i);
                break;
            }
        }
    }


    public static void OnClick()
    {
        if (IsDisableBackButton)
        {
            return;
        }

        if (Debug.enabled)
        {
            Debug.Log("On AndroidBtnBack Click, list.count=",
                btnBack.list.Count, ", game status=",
                Global.gameStatus, "ContentEnabled, =",
                GameStateMgr.Instance.ContentEnabled.Value);

        }

        // Listed windows always take priority; the scene and camera branches run only when the
        // list is empty.
        if (btnBack.list.Count > 0)
        {
            DisposeWindow();
        }
        else if (Global.gameStatus == GameStatus.ShellScene)
        {
            Utils.QuitGame();
        }
        else if (Global.gameStatus == GameStatus.Loading)
        {
            var logicMgr = MonoSingleton<GameGeneralMiniLogicMgr>.Instance;
            logicMgr.ShowQuitPanel(QuitSource.None);
        }
        else if (GameStateMgr.Instance.ContentEnabled)
        {
            DisposeCamera();
        }
    }


    private static void DisposeWindow()
    {
        if (btnBack.list[0].close != null)
        {
            btnBack.list[0].close();
        }

        // The count is checked again because close may shrink the list, for example by raising a
        // CloseWindow event. The open action that then runs belongs to whichever entry is at the
        // front afterwards.
        if (btnBack.list.Count > 0 && btnBack.list[0].open != null)
        {
            btnBack.list[0].open();
        }
    }


    private static void DisposeCamera()
    {
        // Camera states other than Island and Play ignore the back button.
        switch (Global.Camera.Status)
        {
            case CameraStatus.Island:
                CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Play));
                break;
            case CameraStatus.Play:
                var logicMgr = MonoSingleton<GameGeneralMiniLogicMgr>.Instance;
                logicMgr.ShowQuitPanel(QuitSource.AndroidBackBtn);
                break;
        }
    }
}
