/*
 * Turns a JumpType value into a navigation action, by opening a window, moving the camera, raising
 * an EventCenter event or entering a game mode. Jump is the single public entry point and is an
 * IEnumerator, so the caller must run it as a coroutine for the waiting branches to finish. Most
 * targets first check a feature-unlock, fun-prop or activity-visibility flag and do nothing when
 * it fails. Jump records the source of the jump in a static field, and some targets read it after
 * their own waits to decide whether to show a follow-up panel or a tip.
 */
using System;
using System.Collections;
using Sakura.Foundation.Core;
using UnityEngine;
using DG.Tweening;

public class JumpInfoHelper
{
    /// <summary>
    /// Holds the formType of the latest Jump call. ToDungeonFriends and ToAngryBird read it only
    /// after yielding, so a second Jump started during that wait replaces the value they see.
    /// </summary>
    private static JumpFormType _fromType;

    /// <summary>
    /// Branches that call a void helper act at once, and the coroutine then ends without yielding a
    /// value. A JumpType with no case here does nothing. param is passed only to the targets that
    /// use it, and ToSendEnergy also gets formType directly.
    /// </summary>
    public static IEnumerator Jump(JumpType type, JumpFormType formType = JumpFormType.None, object param = null)
    {
        _fromType = formType;
        switch (type)
        {
            case JumpType.CheckSelfIsland:
                yield return ToCheckSelfIsland();
                break;
            case JumpType.Map:
                yield return ToMap();
                break;
            case JumpType.UnionTask:
                ToUnionTask();
                break;
            case JumpType.WorldChat:
                yield return ToWorldChat();
                break;
            case JumpType.Union:
                ToUnion();
                break;
            case JumpType.DailyTask:
                yield return ToDailyTask();
                break;
            case JumpType.Island:
                yield return ToIsland();
                break;
            case JumpType.Wheel:
                yield return ToWheel(param);
                break;
            case JumpType.SendEnergy:
                yield return ToSendEnergy(formType, param);
                break;
            case JumpType.Lottery:
                yield return ToOnlineReward();
                break;
            case JumpType.GoldIsland:
                ToGoldMine();
                break;
            case JumpType.Dungeon:
                yield return ToDungeon(param);
                break;
            case JumpType.Puzzle:
                yield return ToPuzzle();
                break;
            case JumpType.AngryBird:
                yield return ToAngryBird(param);
                break;
            case JumpType.Pet:
                ToPet(param);
                break;
            case JumpType.Vip:
                ToVip();
                break;
            case JumpType.BadMan:
                yield return ToBadMan();
                break;
            case JumpType.AddFriends:
                yield return ToAddFriends();
                break;
            case JumpType.BuildIsland:
                yield return ToBuildIsland();
                break;
            case JumpType.HandBook:
                yield return ToHandBook(param);
                break;
            case JumpType.Mercy:
                yield return ToMercy();
                break;
            case JumpType.Police:
                yield return ToPolice();
                break;
            case JumpType.Protect:
                yield return ToProtect();
                break;
            case JumpType.UnionInfo:
                ToUnionInfo();
                break;
            case JumpType.DungeonFriendList:
                yield return ToDungeonFriends();
                break;
            case JumpType.PlayBet:
                yield return ToBet();
                break;
            case JumpType.SuperWheel:
                yield return ToSuperWheel();
                break;
            case JumpType.HandBookShare:
                yield return ToHandBookShare(param);
                break;
            case JumpType.CarnivalWheel:
                yield return ToCarnivalWheel();
                break;
            case JumpType.CallBack:
                yield return ToCallBack();
                break;
            case JumpType.TimeGiftBag:
                yield return ToTimeGiftBag();
                break;
            case JumpType.WeChatPub:
                ToWeChatPub();
                break;
            case JumpType.GameCircle:
                ToWeChatGameCircle();
                break;
            case JumpType.Shop:
                ToShop();
                break;
            case JumpType.SuperGiftBag:
                yield return ToSuperGiftBag();
                break;
            case JumpType.InterestTribe:
                ToQQInterestTribe();
                break;
            case JumpType.GiftCenter:
                ToQQGiftCenter();
                break;
            case JumpType.DailySign:
                yield return ToDailySign();
                break;
            case JumpType.Carnival:
                yield return ToCarinval();
                break;
            case JumpType.WeeklyPaper:
                yield return ToWeeklyPaper();
                break;
            case JumpType.NewbieLogin:
                yield return ToNewbieLogin();
                break;
            case JumpType.CumuRecharge:
                yield return ToCumuRechagre();
                break;
            case JumpType.StarUp:
                yield return ToStarUp();
                break;
            // Both union competition values lead to the same union panel tab.
            case JumpType.UnionCompetition_join:
            case JumpType.UnionCompetition_finish:
                yield return ToUnionCompetition();
                break;
            //  公会赛
            case JumpType.ActivityConsume:
                yield return ToActivityConsume();
                break;
            //  消耗活动
            case JumpType.InviteReward:
                yield return ToInviteReward();
                break;
        }
    }

    private static IEnumerator ToIsland()
    {
        // The coroutine finishes when the camera's Play enumerator finishes, which lets callers
        // such as ToBuildIsland read Camera.Status afterwards.
        yield return Global.Camera.Play(CameraStatus.Island);
    }

    private static IEnumerator ToWheel(object param = null)
    {
        // A string containing "usePet" is a pet-skill request. Any other value, or null, moves the
        // camera to the Play status.
        if (param != null && param is string && ((string) param).Contains("usePet"))
        {
            // Split receives the characters u, s, e, P and t rather than the whole word, so each
            // of them is a separator. For "usePet12" every piece before "12" is empty and the last
            // piece is "12". A last piece that is not a number makes Int32.Parse throw.
            var str = ((string) param).Split("usePet".ToCharArray());
            // The parsed id is boxed into an object, so the "is int" check in ToUserPet succeeds.
            yield return ToUserPet(Int32.Parse(str[str.Length - 1]));
        }
        else
        {
            yield return Global.Camera.Play(CameraStatus.Play);
        }
    }

    private static IEnumerator ToMap()
    {
        yield return UIMapAerialView.Show(null);
    }

    private static IEnumerator ToInviteReward()
    {
        // Waits one step before opening the invite UI, so the UI is never opened synchronously
        // inside the Jump call.
        yield return null;
        CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI();
    }

    private static IEnumerator ToCheckSelfIsland()
    {
        yield return ToMap();
    }

    private static IEnumerator ToHandBookShare(object param)
    {
        yield return ToHandBook(param);
        // Runs after the handbook window's enumerator completes. It opens the scroll window on the
        // page that HandbookMgr maps from the current island id.
        var win = MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbookScroll, null,
            HandbookMgr.Instance.TransformIslandId2PageNum(Global.islandData.islandId));
        yield return win;
    }


    private static IEnumerator ToHandBook(object param)
    {
        // The caller's param goes to the handbook window unchanged as its open argument.
        var win = MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook, null, param);
        yield return win;
    }

    private static void ToUnionTask()
    {
        // The second argument of IsActOpen is true here and in every other unlock check in this
        // class. When the check fails, no event is raised.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", true))
        {
            return;
        }

        // Index 1 selects the task tab of the union panel, and ToUnion sends 0.
        EventCenter.Invoke("ToUnionPanel", 1);
    }

    private static void ToUnion()
    {
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", true))
        {
            return;
        }

        EventCenter.Invoke("ToUnionPanel", 0);
    }


    private static void ToUnionInfo()
    {
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", true))
        {
            return;
        }
        // Raises the panel-switch event first. The info window is then started as a separate
        // coroutine through CoroutineProxy and is not awaited, so this method returns before that
        // window finishes opening.
        EventCenter.Invoke("ToUnionPanel", 0);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, CSharpSingleton<UnionData>.Instance.MyData));
    }

    private static IEnumerator ToWorldChat()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.ChatCenter, null, null);
    }

    private static IEnumerator ToDailyTask()
    {
        // Opens the task center on its Task tab. ToCallBack uses the same window with the Recall
        // tab.
        yield return UITaskCenter.Show(new TaskCenterOpenParam(UITaskCenter.TabType.Task));
    }

    private static IEnumerator ToBuildIsland()
    {
        yield return ToIsland();
        // The upgrade UI appears only when the camera actually reached Island. If the camera move
        // ended in another status, nothing is shown.
        if (Global.Camera.Status == CameraStatus.Island)
        {
            UIIslandUpgrade.Show();
        }
    }

    private static IEnumerator ToSendEnergy(JumpFormType formType, object param)
    {
        // The inGame list is chosen only when all three conditions hold. For example, MainMission
        // with param 0 or "0" gives inGame, while MainMission with param 1, or any other source
        // with "0", gives none.
        if (formType == JumpFormType.MainMission && param != null && param.ToString().Equals("0"))
        {
            yield return UIMyFriends.Show(UIMyFriends.showType.inGame, true);
        }
        else
        {
            yield return UIMyFriends.Show(UIMyFriends.showType.none, true);
        }
    }

    private static IEnumerator ToOnlineReward()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIOnline, null, null);
    }

    private static void ToGoldMine()
    {
        // The gold mine is gated by the "mineShell" unlock key, and SavingPotMgr.Enter is what
        // runs when it is open.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", true))
        {
            return;
        }

        SavingPotMgr.Enter();
    }

    private static IEnumerator ToDungeon(object param)
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("dungeon", true))
        {
            // param is not used. The dungeon is always entered with argument 0.
            yield return MonoSingleton<DungeonMgr>.Instance.EnterDungeon(0);
        }
    }

    private static IEnumerator ToDungeonFriends()
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("dungeon", true))
        {
            yield return MonoSingleton<DungeonMgr>.Instance.EnterDungeon(0);
            // The friend list is shown only after EnterDungeon's enumerator completes.
            yield return UIDungeonFriendList.Show();
            // The no-boss tip appears only for jumps that came from a union task and only when the
            // list has no attackable boss of the union friend type.
            if (_fromType == JumpFormType.UnionTask)
            {
                if (!UIDungeonFriendList.Instance.HaveBossCanAttackByType(FriendType.union))
                {
                    TopTip.Show(Language.GetText("uniontask.dungeoninvite.noboss"), 2);
                }
            }
        }
    }

    private static IEnumerator ToPuzzle()
    {
        yield return UIPuzzle.Enter();
    }

    private static IEnumerator ToAngryBird(object parm)
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("slingshot", true))
        {
            // Entry is requested through an event, and the loop then polls once per frame until
            // AngryBirdMainUI.Visible is true. If the UI never becomes visible, the coroutine
            // keeps waiting.
            EventCenter.Invoke("AngryBirdEnter", null);
            while (!AngryBirdMainUI.Visible)
            {
                yield return 0;
            }

            // 等待0秒就不行,所以在这里等待1秒进行跳转面板
            yield return new WaitForSeconds(1.0f);
            if (_fromType == JumpFormType.UnionTask)
            {
                if (parm != null && parm is string)
                {
                    var funcType = (string) parm;
                    // The order matters, because "shotGiftBoxBoom" also contains "shotGiftBox".
                    // For example, "shotGiftBox" opens the friend panel, while "shotGiftBoxBoom"
                    // skips that branch and opens nothing unless it also contains "shotReward".
                    if (funcType.Contains("shotGiftBox") && !funcType.Contains("shotGiftBoxBoom"))
                    {
                        AngryBirdContext.Instance.OpenFriendPanel(JumpFormType.UnionTask);
                    }
                    else if (funcType.Contains("shotReward"))
                    {
                        AngryBirdContext.Instance.OpenRewardPanel();
                    }
                }
            }
        }
    }

    private static void ToPet(object param)
    {
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet", true))
        {
            return;
        }

        // An int param is set as the second-level page to open automatically before Show. Any
        // other param opens the pet UI at its default view.
        if (param != null && param is int)
        {
            CSharpSingleton<UIPetMgr>.Instance.SetAutoOpen2nd((int) param);
        }

        CSharpSingleton<UIPetMgr>.Instance.Show();
    }

    /// <summary>
    /// Reached only from ToWheel with a parsed pet id. A pet whose skill can be used sends the
    /// camera to Play. Otherwise the pet UI is opened on that pet, and the ownership tip is checked
    /// after a two-second wait.
    /// </summary>
    private static IEnumerator ToUserPet(object param)
    {
        if (param != null && param is int)
        {
            if (PetMgr.Instance.GetData((int) param).CanUseSkill)
            {
                yield return Global.Camera.Play(CameraStatus.Play);
            }
            else
            {
                CSharpSingleton<UIPetMgr>.Instance.SetAutoOpen2nd((int) param);
                CSharpSingleton<UIPetMgr>.Instance.Show();
                yield return new WaitForSeconds(2.0f);
                // Ownership is checked after the wait, so the tip appears over the pet UI that was
                // just opened.
                if (!PetMgr.Instance.OwnPet((int) param))
                {
                    TopTip.Show(Language.GetText("union.task.noownpet"), 2);
                }
            }
        }
    }

    private static void ToVip()
    {
        VIPMgr.ShowPanel(VIPMgr.Source.none, 0.5f);
    }

    private static IEnumerator ToBadMan()
    {
        yield return UIBadman.Show(0);
    }

    private static IEnumerator ToAddFriends()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIMyNewFriends, null, null);
    }

    private static IEnumerator ToMercy()
    {
        // Mercy, Police and Protect share one pattern: check the fun-prop flag, move the camera to
        // Island, and continue only if the camera status is Island.
        if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Mercy, true))
        {
            yield return ToIsland();
            if (Global.Camera.Status == CameraStatus.Island)
            {
                UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy));
            }
        }
    }

    private static IEnumerator ToPolice()
    {
        if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Police, true))
        {
            yield return ToIsland();
            if (Global.Camera.Status == CameraStatus.Island)
            {
                UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police));
            }
        }
    }

    private static IEnumerator ToProtect()
    {
        if (MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Protect, true))
        {
            yield return ToIsland();
            if (Global.Camera.Status == CameraStatus.Island)
            {
                // Unlike Mercy and Police, Protect opens no detail UI here. It waits on
                // FunPropMgr's request for the protect friend list.
                yield return MonoSingleton<FunPropMgr>.Instance.RequestProtectPropFriendList(true);
            }
        }
    }

    private static IEnumerator ToBet()
    {
        // When the "bet" unlock is open, the jump leads to the same Play camera status as a plain
        // wheel jump, because ToWheel gets no param.
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("bet", true))
        {
            yield return ToWheel();
        }
    }

    private static IEnumerator ToSuperWheel()
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("superWheel", true))
        {
            yield return ToWheel();
        }
    }

    private static IEnumerator ToCarnivalWheel()
    {
        // The checks run in order. If the carnival activity is not shown, a not-open tip names it.
        // If its data is not unlocked, a tip shows the island id that unlocks it. Only when both
        // pass does the camera go to the wheel and switch to the carnival mode.
        if (!MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("carnival"))
        {
            TopTip.Show(string.Format(Language.GetText("Activity.Tips.NotOpen"),
                Language.GetText("ActivityName.Name.carnival")), 2);
        }
        else if (!MonoSingleton<CarnivalMgr>.Instance.data.HasUnlocked)
        {
            TopTip.Show(string.Format(Language.GetText("Carnival.Bomb.Unlock"),
                MonoSingleton<CarnivalMgr>.Instance.data.UnlockIslandId), 2);
        }
        else
        {
            yield return ToWheel();
            // Runs after the camera has finished moving to Play.
            Wheel.SwitchToCarnival();
        }
    }

    private static IEnumerator ToTimeGiftBag()
    {
        // The activity panel is opened only when it is not already showing. The "ToActivityItem"
        // event is raised in both cases, so an open panel is simply moved to the "box" item.
        if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIActivityPanel, null, null);
        }

        EventCenter.Invoke("ToActivityItem", "box");
    }

    private static IEnumerator ToCallBack()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("callBack"))
        {
            yield return UITaskCenter.Show(new TaskCenterOpenParam(UITaskCenter.TabType.Recall));
        }
    }

    /// <summary>
    /// This and the next three handlers do no checks and only forward to FeedBackController, with
    /// no waiting.
    /// </summary>
    private static void ToWeChatPub()
    {
        FeedBackController.OnPublicSignal();
    }

    private static void ToWeChatGameCircle()
    {
        FeedBackController.OpenWeiXGameCircleURL();
    }

    private static void ToQQInterestTribe()
    {
        FeedBackController.OpenQQInterestTribeURL();
    }

    private static void ToQQGiftCenter()
    {
        FeedBackController.OnQQGiftCenter();
    }

    private static void ToShop()
    {
        // Opens the shop with -1 as its argument.
        UIShop.Show(-1);
    }

    private static IEnumerator ToSuperGiftBag()
    {
        yield return MonoSingleton<GiftBagMgr>.Instance.OpenWin(GiftBagType.Super);
        // Runs only after the super gift bag window's enumerator completes, which deletes the
        // "dailyBigItem" daily flag.
        CSharpSingleton<DailyFlag>.Instance.DeleteFlag("dailyBigItem");
    }

    private static IEnumerator ToDailySign()
    {
        // Each activity jump below opens its window only when ActivityCenterMgr reports that
        // activity's key as shown. Otherwise it ends silently with no tip.
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("CumuReward"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDailySign, null, null);
        }
    }

    private static IEnumerator ToWeeklyPaper()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("weeklyPaper"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIWeekPaper, null, null);
        }
    }

    private static IEnumerator ToNewbieLogin()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("newerSignIn"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UINewbieLogin, null, null);
        }
    }

    private static IEnumerator ToCumuRechagre()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("cumuRecharge"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPayCumulation, null, null);
        }
    }

    private static IEnumerator ToCarinval()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("carnival"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICarnival, null, null);
        }
    }

    private static IEnumerator ToStarUp()
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("starUp"))
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.SevenDaysStarPanel, null, null);
        }
    }

    private static IEnumerator ToUnionCompetition()
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", true))
        {
            // If the union main panel is already showing, the event switches it to tab 2.
            // Otherwise the union is entered through UnionManager with the same index 2.
            if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
            {
                EventCenter.Invoke("ToUnionPanel", 2);
            }
            else
            {
                yield return CSharpSingleton<UnionManager>.Instance.EnterUnion(2);
            }
        }
    }
    
    private static IEnumerator ToActivityConsume()
    {
        // No unlock or activity check is done here, so the consume window opens every time.
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIActivityConsume, null, null);
    }
}
