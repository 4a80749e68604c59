/*
 * Runs the novice guide. While the guide step is nonzero, network requests that IsGuideRequest
 * recognises are answered locally by Respond with data from GuideLocalData, and the step counter
 * advances as the player acts. The step lives in Global.userData.Guide and is copied into
 * GuideLocalData through the guide property: zero means no guide is running and 19 is the final
 * step. StepChanged reports each step to the server through the Report coroutine. The final report
 * also carries the player profile and island buildings, and it is retried until the server accepts
 * it; OnGuideFinish then restores the hidden UI. InitData must run first, because it fills the URL
 * list that IsGuideRequest reads, and SkipGuide jumps straight to the final report.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WXB;
using LitJson;
using System;

public class GuideServerNew : CSharpSingleton<GuideServerNew> {

    private static JsonData[] datas;

    /// <summary>
    /// Requests that can be answered locally; stays null until InitData runs, and while it is null
    /// IsGuideRequest returns false.
    /// </summary>
    private static string[] urls;

    /// <summary>
    /// The step the player was on when SkipGuide ran; the final report sends it, and InitData
    /// resets it to 0.
    /// </summary>
    private static int skipStep = 0;

    private static int[] initBuildingsLevel;

    /// <summary>
    /// When set, StepChanged only moves the counter locally (advance, or reset to 0 at the final
    /// step) and sends no reports.
    /// </summary>
    private static bool isTest;

    public void InitData(JsonData json, string buildings)
    {
        // A step of 0 means the guide is not running, so nothing is set up.
        if (guide == 0) { return; }
        skipStep = 0;
        urls = new string[]
        {
            "zhuanpan/play/",           //转盘
            "userplanet/buy/",          //购买岛屿建筑
            "userweapon/attack/",       //被攻击女
            "userweapon/steal/",        //被攻击男
            "userplanet/get/",          //进入自己星球
            "guideNew/conn/",           //假装断线重连
            "userplanet/repair/",       //修复岛屿
            "handBook/light/"           //进入图鉴
        };
        OnGuideInit();
        GuideLocalData.Instance.InitData(json, buildings);
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="subStep">1 只是点击 2 转完全部</param>
    public static void StepChanged(int subStep = 0)
    {
        // The test path returns in every case, so it never reaches the server report or the local
        // save below.
        if (isTest)
        {
            if (Debug.enabled) { Debug.Log("Guide:" + guide + "/ subStep:" + subStep); }

            if (!isFinalStep && subStep == 0)
            {
                guide++;
                return;
            }

            else if(isFinalStep && subStep == 0)
            {
                guide = 0;
                return;
            }

            return;
        }

        if (Debug.enabled) { Debug.Log("Guide:" + guide + "/ subStep:" + subStep); }

        // Without guide info there is nothing to report or advance.
        if (GuideLocalData.Instance.IsGuideInfoNull())
            return;
        
        // The arguments are evaluated now, so the report carries the step from before the
        // increment below.
        CoroutineProxy.Start(Report(guide, subStep, isFinalStep));

        // A nonzero subStep marks progress inside a step, so only a plain click (0) moves to the
        // next step, and never past 19.
        if (!isFinalStep && subStep == 0)
        {
            guide++;
            GuideLocalData.Instance.SaveToLocal();
        }
    }

    /// <summary>
    /// Reports an arbitrary step without touching the stored guide step.
    /// </summary>
    public static void StepNoviceMainTaskChanged(int guideTemp = 0,int subStep = 0)
    {
        if (isTest)
            return;
        CoroutineProxy.Start(Report(guideTemp, subStep, isFinalStep));
    }

    public static void ReportForLogin(int subStep) 
    {
        // Sends only during the first step, with a start that is not stopped together with the
        // other coroutines.
        if (guide == 1)
            CoroutineProxy.StartWithoutStop(Report(guide, subStep, isFinalStep));
    }

    /// <summary>
    /// Keeps input disabled for as long as reporting is true, so the player cannot act while a
    /// report is in flight.
    /// </summary>
    private static IEnumerator Report(int step, int subStep, bool isFinalStep)
    {
        var reporting = true;
        GameStateUtils.DisableInputUntil(() => !reporting);
        var form = new WWWForm();

        form.AddField("step", step);
        form.AddField("subStep", subStep);
        // finish is 1 only for a whole step (subStep 0).
        form.AddField("finish", subStep != 0 ? 0 : 1);

        if (isFinalStep)
        {
            form.AddField("name", Global.userData.mNick);
            form.AddField("shield", Global.islandData.shield);
            form.AddField("cur_pic", Global.userData.head);
            form.AddField("money", JsonUtils.GetString(GuideLocalData.Instance.LocalData, "money", string.Empty));
            form.AddField("tili", JsonUtils.GetString(GuideLocalData.Instance.LocalData, "tili", string.Empty));
            form.AddField("skipStep", skipStep);
            form.AddField("deviceToken", Global.userData.UserDeviceToken);
            form.AddField("deviceModel", SystemInfo.deviceModel);
            form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
            form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());
            
            LoginPlatformManager.Instance.CurrentLoginPlatform.FulfilLoginRequestForm(form);

            var initBuildings = GuideLocalData.Instance.InitBuildings;

            if (!string.IsNullOrEmpty(initBuildings))
                form.AddField("guidePlanet", initBuildings);
            
            // Encodes each built slot as 0_index_level, counting from 1 and joined by commas; for
            // example, levels [2,0,1] give "0_1_2,0_3_1".
            var str = string.Empty;
            var Length = islandData.buildings.Length; 
            for (var i = 0; i < Length; ++i)
            {
                if (islandData.buildings[i] > 0)
                {
                    if (!string.IsNullOrEmpty(str))
                        str += ",";
                    str += 0 + "_" + (i + 1) + "_" + islandData.buildings[i];
                }
            }
            form.AddField("build", str);
        }

        // Intermediate steps are sent once; the response is ignored and there is no retry.
        if (!isFinalStep)
        {
            yield return HTTP.Submit("guide/process/", form, false);
            reporting = false;
            yield break;
        }
        
        // The final report is retried until ret is 0, waiting 1s, then 1.25s, 1.5625s and so on,
        // multiplied by 1.25 each time and capped at 10s.
        var t = 1f;
        var tryTimes = 0;

        while (true)
        {
            var op = HTTP.Submit("guide/process/", form, false);
            yield return op;
    
            var json = op.GetJsonData();
    
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                json = JsonUtils.GetJson(json, "data");
                if (json != null)
                {
                    Global.userData.stars = JsonUtils.GetInt(json, "star", Global.userData.stars);
                    Global.islandData.ParseBuildings(JsonUtils.GetJson(json, "planet"), false);
                    OnlineBoxModel.Instance.ActionDetail();
                }
                // Success sets the step to 0, which ends guide mode for Respond and
                // IsGuideRequest.
                OnGuideFinish();
                break;
            }

            tryTimes++;
            if (tryTimes > 5) { NetUtils.BadNetwork(); }

            // From the third failure a loading screen is shown, and after more than five failures
            // every further failure triggers the bad-network handling.
            if (tryTimes == 3) { GameStateUtils.ActiveLoadingUntil(() => !reporting); }
            yield return new WaitForSeconds(t);
            t = Mathf.Min(t * 1.25f, 10f);
        }
        
        reporting = false;
    }

    private static void OnGuideInit()
    {
        // Hides the island and play UI on the Guide channel; OnGuideFinish sets the same channel
        // back to visible.
        GameStateMgr.Instance.UIIslandVisible.SetValue(false, GameStateChannel.Guide);
        GameStateMgr.Instance.UIPlayVisible.SetValue(false, GameStateChannel.Guide);
        EventCenter.Invoke("UIMainBuyActive", false);
    }

    private static void OnGuideFinish()
    {
        guide = 0;
        GameStateMgr.Instance.UIIslandVisible.SetValue(true, GameStateChannel.Guide);
        GameStateMgr.Instance.UIPlayVisible.SetValue(true, GameStateChannel.Guide);
        GuideLocalData.Instance.ResetData();
        EventCenter.Invoke("NewbieGuideFinish", null);
        EventCenter.Invoke("UIMainBuyActive", true);
        MissionMgr.Instance.RecordMainMission("finishGuide", 1, string.Empty);
        GameManager.Instance.TrackIslandUpgrade(Global.islandData.islandId);
    }

    public static IEnumerator SkipGuide()
    {
        while (true)
        {
            // Waits until the wheel is not spinning and the step is not 8, then gives
            // SetSkipGuideData one second before going on.
            if (!Wheel.Instance.IsPlaying && GuideServerNew.guide != 8)
            {
                GuideLocalData.Instance.SetSkipGuideData();
                yield return new WaitForSeconds(1.0f);
                break;
            }
            yield return 0;
        }

        skipStep = guide;
        // Jumping to 19 makes StepChanged start the final report; because it is the final step,
        // StepChanged does not advance the counter.
        guide = 19;

        StepChanged();
        // The counter is cleared right away, while the report started above keeps step 19 and the
        // final-step flag as its arguments.
        guide = 0;

        if (GuideMgr.Instance.GuideCondition.NeedGuideMainTask)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.NoviceMainTask);
        }

        GuideLocalData.Instance.SaveToLocal();

        GuideMgr.Instance.SkipGuide();
    }

    public void SelfBeAttacked()
    {
        // Only step 8 pushes the locally built attack data to the socket client.
        if (guide != 8)
            return;
        WebSocketClient.OnSelfBeAttacked(GuideLocalData.Instance.GetAttackedData());
    }

    //常规工具接口
    public static void Respond(string url, WWWForm form, HTTPCallback callback)
    {
        // Outside the guide there are no local answers, and the callback is not called.
        if (guide == 0)
            return;
        url = NetUtils.ConvertFullUrlToGameUrl(url);
        JsonData result = null;
        int step = -1;
        bool save = false;
        switch (url)
        {
            case "zhuanpan/play/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetWheel();
                // The wheel response decides the subStep that is reported; the buy and handbook
                // requests report as whole steps (0).
                step = (int)result["subStep"];
                break;
            case "zhuanpan/reward/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetWheelReward();
                break;
            case "pet/list/":
                break;
            case "userplanet/buy/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetBuyBuilding();
                step = 0;
                save = true;
                break;
            case "userweapon/attack/":
                result = GuideLocalData.Instance.GetAttackRequest(url);
                break;
            case "userweapon/steal/":
                result = GuideLocalData.Instance.GetStealRequest(url, form);
                Global.wheelData.cashKing = Global.wheelData.guideCashking;
                EventCenter.Invoke("CashKingChange", false);
                break;
            case "userplanet/get/":
                result = GuideLocalData.Instance.GetIsland(url, form);
                break;
            case "userplanet/repair/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetRepairData();
                break;
            case "handBook/light/":
                result = new JsonData();
                result = GuideLocalData.Instance.GetLightHandbook();
                step = 0;
                break;
            default:
                Debug.LogError("Invalid guide reqeust: " +　url);
                break;
        }
        if (Debug.enabled) { Debug.Log("guide:" + guide + "---" + url + ":" + "result:" + (result != null ? result.ToJson() : "null")); }
        
        // The callback runs before StepChanged, so it sees the step from before any advance.
        callback(result, null);

        if(step >= 0)
        {
            StepChanged(step);
        }
        if(save && step != 0)
        {
            GuideLocalData.Instance.SaveToLocal();
        }
    }

    public static bool IsGuideRequest(string url)
    {
        if (guide == 0 || urls == null)
            return false;

        url = NetUtils.ConvertFullUrlToGameUrl(url);

        // These three requests are taken over only when GuideLocalData holds an entry for their
        // function name; other URLs only need to be in urls.
        if (url == "userweapon/attack/" || url == "userweapon/steal/" || url == "userplanet/get/")
        {
            var str = NetUtils.GetFunctionName(url);
            return GuideLocalData.Instance.IsContains(str);
        }
        else
        {
            return Array.IndexOf(urls, url) >= 0;
        }
    }

    /// <summary>
    /// The setter writes Global.userData and GuideLocalData together, so the two stay in step.
    /// </summary>
    public static int guide
    {
        get { return Global.userData.Guide;  }
        set
        {
            Global.userData.Guide = value;
            Debug.Log("Set Guide:" + value);
            GuideLocalData.Instance.Guide = guide;
        }
    }

    static IslandData islandData
    {
        get { return Global.islandData; }
    }
    
    public static bool isFinalStep
    {
        get { return guide == 19; }
    }

}
