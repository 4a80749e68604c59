/*
 * Runs the novice tutorial as one coroutine. It reads the current guide step from user data and
 * plays the matching scripted sequence, looping until the step is zero or below. Each sequence
 * waits on camera status, guide events, registered UI targets and wheel playback. Along the way it
 * shows fingers, masks, dialogs, swipes and audio, and reports sub-step progress through
 * GuideServerNew.StepChanged. Two private flags link sequences: one tells the shield step that the
 * revenge attack came just before it, and one is set by a helper coroutine once attack-target
 * selection is done. When the loop ends, the code restores build and inform UI state, may start
 * the main-task guide, and ends tracking.
 */
using System.Collections.Generic;
using System.Collections;
using Debug = UnityEngine.Debug;
using UnityEngine;
using OnePieceWish.Guide;
using XLua;


public class NoviceGuide : ForceGuideBase
{
    /// <summary>
    /// Plane distance applied to Global.canvas while the shield or steal panel is on screen.
    /// ShowShieldInfo and ShowStealInfo reset the canvas afterwards.
    /// </summary>
    private float _canvasDistance = 3.8f;

    public NoviceGuide() : base(GuideID.Novice)
    {
    }

    /// <summary>
    /// Re-reads Global.userData.Guide on every access and is never written in this class. The
    /// switch and the wait loop in Guide therefore always see the latest stored step.
    /// </summary>
    private int guide
    {
        get { return Global.userData.Guide; }
    }
    
    /// <summary>
    /// Entry point the base class runs for this guide. It simply delegates to Guide.
    /// </summary>
    protected override IEnumerator MainGuide()
    {
        yield return Guide();
    }

    /// <summary>
    /// Main dispatcher that maps each stored step number to its sequence. After each sequence it
    /// waits until the stored step changes, then loops to dispatch again.
    /// </summary>
    private IEnumerator Guide()
    {
        GameManager.Instance.TrackGuideStart();
        while (guide > 0)
        {
            // The step is captured before the switch so the wait loop below can tell when it has
            // moved on. A value with no case, such as 20, skips the switch and only waits for the
            // next change.
            var step = guide;
            switch (guide)
            {
                case 1:
                    yield return GuideBuild();
                    break;
                case 2:
                    yield return GuideBuild1();
                    break;
                case 3:
                    yield return GuideBuild2();
                    break;
                case 4:
                    yield return GuideWheelAnimator();
                    // Short pause after the wheel intro before the loop starts waiting for the
                    // next step.
                    yield return WaitForTime(0.1f);
                    break;
                case 5:
                    // Steps 5 and 6 run the same wheel-click flow: report sub-step 1, then wait
                    // 0.5 s after the wheel stops before pointing at it.
                    GuideServerNew.StepChanged(1);
					yield return GuideWheelMoney(0.5F, "NoviceGuide_7.mp3");
                    break;
                case 6:
                    GuideServerNew.StepChanged(1);
					yield return GuideWheelMoney(0.5f, "NoviceGuide_7.mp3");
                    // Step 6 also clears the WheelPlaying guide event once its wheel flow is done.
                    GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
                    break;
                case 7:
                    yield return GuideBuild3();
                    break;
                case 8:
                    yield return GuideBeAttacked();
                    break;
                case 9:
                    yield return GuideRepair();
                    break;
                case 10:
                    yield return GuideAttackRevenge();
                    break;
                case 11:
                    yield return GuideShield();
                    break;
                case 12:
                    yield return GuideWheelRating1();
                    break;
                case 13:
                    yield return GuideAttack();
                    break;
                case 14:
                    // Steps 14 to 16 have no interaction. They only report sub-steps in order,
                    // such as 1, 2, 0 for step 14, and then fall into the wait loop.
                    GuideServerNew.StepChanged(1);
                    GuideServerNew.StepChanged(2);
                    GuideServerNew.StepChanged(0);
                    break;
                case 15:
                    GuideServerNew.StepChanged(1);
                    GuideServerNew.StepChanged(0);
                    break;
                case 16:
                    GuideServerNew.StepChanged(1);
                    GuideServerNew.StepChanged(0);
                    break;
                case 17:
                    yield return GuideWheelRating2();
                    break;
                case 18:
                    yield return GuideSteal();
                    break;
                case 19:
                    yield return GuideWheelMoney2();
                    break;
            }

            // Yields one frame per check. If nothing updates the stored step, the loop never ends.
            while (step == guide)
            {
                yield return 0;
            }
        }

        // Runs only after the step falls to zero or below. It lets the build close control act
        // again and re-enables inform popups.
        EventCenter.Invoke(UIEventName.BuildCloseActive, true);
        if (GuideMgr.Instance.GuideCondition.NeedGuideMainTask)
        {
            GuideMgr.Instance.ActiveGuide(GuideID.NoviceMainTask);
        }
        // GuideBeAttacked turns inform popups off, so this line turns them back on.
        UIInform.CanShow = true;
        GameManager.Instance.TrackGuideEnd();
    }

    // 步骤1，引导建造钢铁厂
    private IEnumerator GuideBuild()
    {
        // Build button input is disabled on the Guide channel while the camera moves and dialog 1
        // plays. It is re-enabled after that dialog.
        GameStateMgr.Instance.BuildButtonEnabled.SetValue(false, GameStateChannel.Guide);

        GuideServerNew.StepChanged(4);
        // The island Show coroutine is started here without waiting. A second Show call below is
        // the one the guide waits on.
        CoroutineProxy.Start(Global.selfIsland.Show(true));
        // 等待视角移动到上帝模式，点击并显示详细面板

            // 特效
        GuideServerNew.StepChanged(5);
        yield return Global.selfIsland.Show(true);
        // The island's hide-effect flag stays on only while dialog list 1 is shown.
        Global.selfIsland.hideEffectActive = true;
        // 引用以及引用库显示
        yield return ShowDialogList(1);
        GuideServerNew.StepChanged(6);
        Global.selfIsland.hideEffectActive = false;
        GameStateMgr.Instance.BuildButtonEnabled.SetValue(true, GameStateChannel.Guide);
        GameStateMgr.Instance.BuildButtonVisible.SetValue(true, GameStateChannel.Guide);
        yield return ShowFingerOutMask(GuideTargetID.BuildButton, "NoviceGuide_2.mp3");
        // 手指点击
        GuideServerNew.StepChanged(7);
        // Highlights the Money target while dialog 2 plays, then removes the highlight.
        ShowTopMask(GuideTargetID.Money);
        yield return ShowDialogList(2);
        HideTopMask();
        // 显示钢铁厂
        GuideServerNew.StepChanged(8);
        yield return ShowFingerWithMask(GuideTargetID.BuyBuilding, "NoviceGuide_4.mp3");
        // 手指点击
        GuideServerNew.StepChanged(9);
        // Waits half a second before firing the build effect, then holds 1.5 s so the effect and
        // voice line can play out.
        yield return WaitForTime(0.5F);
        EventCenter.Invoke(UIEventName.BuildEffect);
        PlayAudio("NoviceGuide_5.mp3");
        yield return WaitForTime(1.5F);
    }


    // 步骤1-2 引导建造钢铁厂
    private IEnumerator GuideBuild1()
    {
        // Second build pass. It waits 1.5 s, opens the build menu, and explains the handbook entry
        // through dialog 16.
        yield return WaitForTime(1.5F);
        GuideServerNew.StepChanged(1);
        yield return ShowFingerOutMask(GuideTargetID.BuildButton, "NoviceGuide_4.mp3");
        yield return WaitForTime(0.3F);
        GuideServerNew.StepChanged(2);
        yield return ShowDialogListMaskTarget(GuideTargetID.HandbookEntInBuild, 16);
        yield return ShowFinger(GuideTargetID.BuyBuilding, GuideTargetID.BuyBuildBg, "NoviceGuide_4.mp3");
        // A delay of 0 means the build button reappears as soon as the build ends and the camera
        // stops focusing.
        yield return WaitForBuildFinish(0);
        PlayAudio("NoviceGuide_34_2.mp3");
    }

    // 步骤2、引导钢铁厂加速
    private IEnumerator GuideBuild2()
    {
        
        // Third build pass. It uses the default 0.5 s delay after the build finishes.
        yield return WaitForTime(1F);
        GuideServerNew.StepChanged(1);
        yield return ShowFingerOutMask(GuideTargetID.BuildButton);
        yield return WaitForTime(0.3F);
        GuideServerNew.StepChanged(2);
        yield return ShowFinger(GuideTargetID.BuyBuilding, GuideTargetID.BuyBuildBg, "NoviceGuide_6.mp3");
        yield return WaitForBuildFinish();
    }

    //步骤3 转轮动画&&步骤5.点击转轮
    private IEnumerator GuideWheelAnimator()
    {
        // Makes sure the camera is at the island first. It then shows the swipe with dialog 4 and
        // plays the wheel intro, which takes about 4 s.
        yield return IsCameraStatusAtIsland();

        GuideServerNew.StepChanged(1);
        yield return ShowSwipe(false, true, "NoviceGuide_8.mp3", 4);

        yield return WaitForWheelActive();
        // Points at the wheel with no extra delay once the intro ends.
        yield return GuideWheelMoney(delay: 0.0f, audioName: "NoviceGuide_8_1.mp3");
    }

    // 步骤4 转轮掉落
    private  IEnumerator GuideWheelMoney(float delay = 0.0f, string audioName = "")
    {
        // The order is fixed: the wheel must stop, the delay passes, the finger appears, and the
        // guide waits for WheelRotating. The last step pauses 0.5 s.
        yield return WaitForWheelPlayFinish();
        yield return WaitForTime(delay);
        yield return ShowFingerOutMask(GuideTargetID.Wheel, audioName, 0);
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        yield return WaitForTime(0.5f);
    }

    // 步骤4出航后 转轮动画&&步骤6.点击转轮
    private IEnumerator GuideBuild3()
    {
        // Waits for the wheel and the camera to return to Play. It then asks for the swipe back to
        // the island with dialog 5 before guiding another build.
        yield return WaitForWheelPlayFinish();
        yield return WaitForTime(1.5F);
        yield return WaitForCameraStatus(CameraStatus.Play);
        
        yield return ShowSwipe(true, true, "NoviceGuide_8_3.mp3", 5);

        GuideServerNew.StepChanged(1);
        yield return WaitForCameraStatus(CameraStatus.Island);
        GameStateMgr.Instance.BuildButtonVisible.SetValue(true, GameStateChannel.Guide);
        // Passing false here is undone at the end of Guide, where the same event is sent with
        // true.
        EventCenter.Invoke(UIEventName.BuildCloseActive, false);
        yield return WaitForGuideEvent(GuideEvent.BuildActive);
        yield return WaitForTime(0.5F);
        yield return ShowFingerOutMask(GuideTargetID.BuildButton, "NoviceGuide_8_2.mp3");

        // 手指点击
        GuideServerNew.StepChanged(2);
        yield return WaitForTime(0.3F);
        yield return ShowFinger(GuideTargetID.BuyBuilding, GuideTargetID.BuyBuildBg, "NoviceGuide_6.mp3");
        // Trailing yield adds one frame after the build wait.
        yield return WaitForBuildFinish(0.5F);
        yield return 0;
    }

    // 步骤7 遭到攻击
    private IEnumerator GuideBeAttacked()
    {
        // Waits 3 s, moves to the island if needed, then simulates an incoming attack on the
        // player.
        yield return WaitForTime(3F);
        yield return IsCameraStatusAtIsland();
        // Popups are allowed just long enough for the attack notice to appear. They are blocked
        // again once its confirm button has registered.
        UIInform.CanShow = true;
        GuideServerNew.Instance.SelfBeAttacked();
        yield return WaitForFingerTargetRegister(GuideTargetID.UIInformConfirmBtn);
        PlayAudio("NoviceGuide_9.mp3");
        UIInform.CanShow = false;
        // Polls until the inform window's active event goes false, meaning the notice has closed.
        while (GuideMgr.Instance.GetEventValue(GuideEvent.UIInformAcitve))
            yield return 0;
        GuideServerNew.StepChanged(0);
        yield return WaitForTime(0.1f);
    }

    // 步骤8 维修按钮解析
    private IEnumerator GuideRepair()
    {
        yield return IsCameraStatusAtIsland();
        // Shows the repair button with dialog 7. It reports sub-steps 1 and 0 back to back, then
        // shows a swipe with dialog 8 after 3 s.
        yield return ShowFingerWithMask(GuideTargetID.RepairButton, null, 7);
        GuideServerNew.StepChanged(1);
        GuideServerNew.StepChanged(0);
        yield return WaitForTime(3F);
        yield return ShowSwipe(false, true, null , 8);
    }

    // 步骤9~13 攻击复仇引导，按照操作步骤分为，点击复仇标签，点击复仇，选择攻击对象，点击发动攻击
    private IEnumerator GuideAttackRevenge()
    {
        // Revenge flow: spin the wheel, wait for the attack camera, then open the revenge tab and
        // press the revenge button.
        yield return WaitForCameraStatus(CameraStatus.Play);
        yield return WaitForTime(0.5F);
        yield return ShowFingerOutMask(GuideTargetID.Wheel);
        // 步骤9
        GuideMgr.Instance.RemoveEvent(GuideEvent.WheelPlaying);
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        yield return WaitForCameraStatus(CameraStatus.Attack);
        yield return WaitForTime(0.3f);
        yield return WaitForFingerTargetRegister(GuideTargetID.RevengeTab);
        yield return ShowFingerWithMask(GuideTargetID.RevengeTab, "NoviceGuide_15.mp3");

        GuideServerNew.StepChanged(2);

        // 步骤10
        yield return WaitForTime(0.5F);
        yield return ShowFingerWithMask(GuideTargetID.RevengeButton);

        GuideServerNew.StepChanged(3);
        // 步骤11
        yield return WaitForTime(2);
        // The mask is turned off so the player can pick a target freely. WaitForClickSelectAttack
        // runs in parallel and raises SelecAttackFinish when done.
        SetMaskActive(false);
        CoroutineProxy.Start(WaitForClickSelectAttack());

        while (SelecAttackFinish == false)
        {
            yield return 0;
        }
        // The flag is reset so GuideAttack can reuse it later.
        SelecAttackFinish = false;
        GuideServerNew.StepChanged(4);

        yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmButton);

        // 步骤12
        SetMaskActive(true);
        yield return ShowFingerOutMask(GuideTargetID.ConfirmButton, "NoviceGuide_16.mp3");

        GuideServerNew.StepChanged(0);
        // Tells GuideShield to first wait for the camera's ToPlay transition back from the attack.
        fromGuideAttackRevenge = true;
        yield return 0;
    }

    /// <summary>
    /// Set only by GuideAttackRevenge and cleared by GuideShield once that wait has happened.
    /// </summary>
    private bool fromGuideAttackRevenge = false;

    // 步骤14 盾牌解析
    private IEnumerator GuideShield()
    {
        // Only after the revenge attack does the shield step wait for ToPlay before Play.
        if (fromGuideAttackRevenge)
        {
            yield return WaitForCameraStatus(CameraStatus.ToPlay);
            fromGuideAttackRevenge = false;
        }
        yield return WaitForCameraStatus(CameraStatus.Play);
        yield return WaitForWheelPlayFinish();
        yield return WaitForTime(0.1f);
        yield return ShowFingerOutMask(GuideTargetID.Wheel);
        yield return WaitForTime(0.1f);
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        yield return WaitForTime(1F);
        // After the wheel spins, shows the shield panel and then reports sub-step 0.
        yield return ShowShieldInfo();
        GuideServerNew.StepChanged(0);
        yield return 0;
    }

    // 步骤15 探索解析
    private IEnumerator GuideWheelRating1()
    {
        // Same wheel-click flow as steps 5 and 6, but with no audio.
        yield return GuideWheelMoney(0.5F);
    }

    // 步骤16~18，攻击之前解析转轮钻石和奇遇
    private IEnumerator GuideAttack()
    {
        // Spins the wheel and waits for the attack camera. It shows dialog 11, then uses the same
        // free-selection handoff as the revenge flow.
        yield return WaitForWheelPlayFinish();
        yield return ShowFingerOutMask(GuideTargetID.Wheel);
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        yield return WaitForCameraStatus(CameraStatus.Attack);
        yield return ShowDialogListOnMask(11);
        yield return WaitForTime(0.1f);
        SetMaskActive(false);
        CoroutineProxy.Start(WaitForClickSelectAttack());

        while (!SelecAttackFinish)
        {
            yield return 0;
        }
        SelecAttackFinish = false;
        GuideServerNew.StepChanged(2);

        yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmButton);
        SetMaskActive(true);
        yield return ShowFingerOutMask(GuideTargetID.ConfirmButton);

        GuideServerNew.StepChanged(0);
    }

    /// <summary>
    /// Set to true by WaitForClickSelectAttack. Each waiting flow sets it back to false after
    /// reading it.
    /// </summary>
    private bool SelecAttackFinish = false;

    /// <summary>
    /// Points at the attack selector until it goes away. Selection counts as finished once GuideMgr
    /// returns null for the AttackSelect target.
    /// </summary>
    private IEnumerator WaitForClickSelectAttack()
    {
        yield return WaitForFingerTargetRegister(GuideTargetID.AttackSelect);

        // Started without waiting, so this coroutine can keep watching the finger.
        CoroutineProxy.Start(ShowFingerOutMask(GuideTargetID.AttackSelect));

        while (true)
        {
            // Hides the finger while the attack tab is switching. It shows the finger again if it
            // became hidden at any other time.
            if (GuideMgr.Instance.GetEventValue(GuideEvent.AttackTabChanging))
            {
                HideFinger();
            }
            else if (UIGuide.Instance.FingerHidden())
            {
                CoroutineProxy.Start(ShowFingerOutMask(GuideTargetID.AttackSelect));
            }
            // Yields a frame before and after the target check, so each loop pass spans two
            // frames.
            yield return 0;
            if (GuideMgr.Instance.GetTarget(GuideTargetID.AttackSelect) == null)
            {
                SelecAttackFinish = true;
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Build pass with a swipe to the island using dialog 19. It is guided like GuideBuild3, but
    /// the finger on the buy button uses dialog 12.
    /// </summary>
    private IEnumerator GuideBuild4()
    {
        yield return WaitForCameraStatus(CameraStatus.Play);

        yield return ShowSwipe(true, true, "NoviceGuide_23.mp3", 19);

        GuideServerNew.StepChanged(1);
        GameStateMgr.Instance.BuildButtonEnabled.SetValue(true, GameStateChannel.Guide);
        yield return WaitForCameraStatus(CameraStatus.Island);
        GameStateMgr.Instance.BuildButtonVisible.SetValue(true, GameStateChannel.Guide);
        EventCenter.Invoke(UIEventName.BuildCloseActive, false);
        yield return WaitForGuideEvent(GuideEvent.BuildActive);
        yield return WaitForTime(1f);
        yield return ShowFingerOutMask(GuideTargetID.BuildButton);
        GuideServerNew.StepChanged(2);
        yield return WaitForTime(0.3F);
        yield return ShowFinger(GuideTargetID.BuyBuilding, GuideTargetID.BuyBuildBg, null, 12);

        yield return WaitForBuildFinish(0.5F);
    }

    /// <summary>
    /// Build pass starting from the island, with dialog 13 on the buy button.
    /// </summary>
    private IEnumerator GuideBuild5()
    {
        yield return IsCameraStatusAtIsland();
        yield return ShowFingerOutMask(GuideTargetID.BuildButton);
        GuideServerNew.StepChanged(1);
        yield return WaitForTime(0.3F);
        yield return ShowFinger(GuideTargetID.BuyBuilding, GuideTargetID.BuyBuildBg, null, 13);
        yield return WaitForBuildFinish(0.5F);
        yield return WaitForTime(0.5F);
    }

    // 步骤19，图鉴解析，攻击结束之后，探索出航之后调用
    private IEnumerator GuideHandbook()
    {
        // Handbook walkthrough. It opens the handbook from the build menu and waits for the window
        // and the cloud cover to clear. It then explains the role (dialog 17) and points at the
        // reward button.
        yield return 0;
        if (Global.Camera.Status != CameraStatus.Island)
        {
            yield return IsCameraStatusAtIsland();
        }

        yield return WaitForFingerTargetRegister(GuideTargetID.BuildButton);
        // Waits until the registered build button's GameObject is active, not just registered.
        while (false == GuideMgr.Instance.GetTarget(GuideTargetID.BuildButton).transform.gameObject.activeSelf)
        {
                yield return 0;
        }

        yield return ShowFingerOutMask(GuideTargetID.BuildButton, "NoviceGuide_17.mp3");
        yield return WaitForTime(0.3f);
        yield return ShowFingerWithMask(GuideTargetID.HandbookEntInBuild, "NoviceGuide_4.mp3");

        yield return WaitForBuildFinish();
        yield return WaitForWinOpen(WinID.UIHandbook);
	    yield return WaitForTime(1.5f);

        // Polls each frame until the camera's cloud overlay is no longer visible.
        while (Global.Camera.Cloud.visible)
        {
            yield return 0;
        }

        yield return WaitForFingerTargetRegister(GuideTargetID.HandbookRole);
        yield return ShowDialogListMaskTarget(GuideTargetID.HandbookRole, 17);
        GuideServerNew.StepChanged(1);

        yield return WaitForFingerTargetRegister(GuideTargetID.HandbookRewadBtn);
        yield return WaitForTime(0.2f);
        yield return ShowFinger(GuideTargetID.HandbookRewadBtn, GuideTargetID.HandbookReward, "NoviceGuide_22.mp3", 81);
        yield return WaitForCameraStatus(CameraStatus.Play);
        yield return WaitForTime(2F);
    }

    /// <summary>
    /// Returns at once if the camera is already at the island. Otherwise it waits for Play, asks
    /// for a swipe, and waits until the camera reaches Island.
    /// </summary>
    private IEnumerator IsCameraStatusAtIsland()
    {
        if (Global.Camera.Status != CameraStatus.Island)
        {
            yield return WaitForCameraStatus(CameraStatus.Play);
            yield return ShowSwipe(true, true);
            yield return WaitForCameraStatus(CameraStatus.Island);
        }
    }

    // 步骤22 侦察转轮解析
    private IEnumerator GuideWheelRating2()
    {
        // Waits for Play, then runs the wheel-click flow with a 0.5 s delay.
        yield return WaitForCameraStatus(CameraStatus.Play);
        yield return GuideWheelMoney(0.5F);
    }

    // 步骤24 侦察结果 ~ 完
    private IEnumerator GuideSteal()
    {
        // Spins the wheel and waits for the steal camera, then shows the steal panel. The mask
        // stays off until the confirm button registers.
        yield return WaitForWheelPlayFinish();
        yield return ShowFingerOutMask(GuideTargetID.Wheel);

        yield return WaitForCameraStatus(CameraStatus.ToSteal);
        yield return WaitForTime(0.5F);
        yield return ShowStealInfo();
        SetMaskActive(false);
        yield return WaitForFingerTargetRegister(GuideTargetID.ConfirmButton);
        SetMaskActive(true);
        yield return WaitForTime(0.2f);
        // Sub-step 0 is reported before the final finger on the confirm button, not after it.
        GuideServerNew.StepChanged(0);
        yield return ShowFingerOutMask(GuideTargetID.ConfirmButton, "NoviceGuide_20.mp3");
    }

    // 步骤26 领取新手奖励解析
    private IEnumerator GuideWheelMoney2(float delay = 0.0f)
    {
        // Final wheel spin: waits for Play and the wheel to stop, points at the wheel, then plays
        // a closing voice line once rotation starts.
        yield return WaitForCameraStatus(CameraStatus.Play);

        yield return WaitForWheelPlayFinish();
        yield return WaitForTime(0.5f);
        yield return ShowFingerOutMask(GuideTargetID.Wheel);
        yield return WaitForGuideEvent(GuideEvent.WheelRotating);
        PlayAudio("NoviceGuide_34_3.mp3");
    }

    // 步骤18，显示护盾信息
    private IEnumerator ShowShieldInfo()
    {
        // Canvas distance and the wheel mask are changed around the 1.5 s shield display and
        // restored afterwards in reverse order.
        Global.canvas.SetPlaneDistance(_canvasDistance);
        UIGuide.Instance.ShowWheelMask(true);
        yield return UIGuide.Instance.ShowShield(1.5f);
        UIGuide.Instance.HideWheelMask(true);
        Global.canvas.ResetPlaneDistance();
    }

    // 步骤21 显示路上劫财信息
    private IEnumerator ShowStealInfo()
    {
        // Same wrapping as ShowShieldInfo, but shows the steal panel instead.
        Global.canvas.SetPlaneDistance(_canvasDistance);
        UIGuide.Instance.ShowWheelMask(true);
        yield return UIGuide.Instance.ShowSteal(1.5f);
        UIGuide.Instance.HideWheelMask(true);
        Global.canvas.ResetPlaneDistance();
    }

    // 引导时候调用转轮点击事件
    private IEnumerator WaitForWheelActive()
    {
        // Timeline from the start: at 0 s the wheel and its button animation are turned off. At 1
        // s the wheel is enabled with its guide animation and sound. The button animation starts
        // at 2.5 s and the guide animation stops at 4 s.
        EventCenter.Invoke(UIEventName.WheelButtonAnimation, false);
        EventCenter.Invoke(UIEventName.WheelActive, false);

        yield return WaitForTime(1);

        EventCenter.Invoke(UIEventName.WheelGuideAnimation, true);
        EventCenter.Invoke(UIEventName.WheelActive, true);
        AudioPlayer.Play("WheelShow.mp3");

        yield return Yielders.GetWaitForSeconds(1.5f);

        EventCenter.Invoke(UIEventName.WheelButtonAnimation, true);

        yield return Yielders.GetWaitForSeconds(1.5f);

        EventCenter.Invoke(UIEventName.WheelGuideAnimation, false);
    }
    
    // 等待建造
    private IEnumerator WaitForBuildFinish( float delay = 0.5f)
    {
        // Waits until the BuildActive event is false and the camera is not focusing. Only then
        // does the delay start and the build button become visible again.
        while (GuideMgr.Instance.GetEventValue(GuideEvent.BuildActive) || Global.Camera.IsFocusing)
        {
            yield return 0;
        }
        yield return WaitForTime(delay);
        GameStateMgr.Instance.BuildButtonVisible.SetValue(true, GameStateChannel.Guide);
    }

    /// <summary>
    /// Adds nothing beyond the base update.
    /// </summary>
    public override void Update()
    {
        base.Update();
    }
}
