/*
 * Defines one ShareBase subclass per share type. Each constructor fixes the TencentShareType and
 * passes a picture name to SetPicName. Each class overrides ShareToTencent and ShareToFacebook to
 * pick a base route: the photo panel, space or session on Tencent, feed or link on Facebook, or
 * NoneShareCallBack when nothing is shared. Some routes read DataObj: an AttackResultData supplies
 * the platform uid for ShareFeed, and a bool chooses between space and session. DailyTaskRecord
 * overrides add 1 to a named daily mission; the base calls them only after a successful platform
 * result.
 */
using Facebook.Unity;
using UnityEngine;
using FairyGUI;



/// <summary>
/// Has no data object, and both routes just send a failed result to OnShareResult. The "common"
/// picture name is also used by CommonShare and IslandMaxShare.
/// </summary>
public class NoneShare : ShareBase
{
    public NoneShare()
        : base(TencentShareType.None)
    {
        this.SetPicName("common");
    }

    public override void ShareToTencent()
    {
        //退出分享板界面
        this.NoneShareCallBack();
    }

    public override void ShareToFacebook()
    {
        //退出分享板界面
        this.NoneShareCallBack();
    }
}



//一般分享页面
public class CommonShare : ShareBase
{
    /// <summary>
    /// The data object is only stored for the panel, because neither route here opens the panel.
    /// Tencent goes to space, Facebook to link.
    /// </summary>
    public CommonShare(object obj) : base(TencentShareType.Common, obj)
    {
        this.SetPicName("common");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("share", 1);
    }
}


//摧毁页面
public class DestroyedShare : ShareBase
{
    public DestroyedShare(object obj) : base(TencentShareType.Destroyed, obj)
    {
        this.SetPicName("destroyed");
    }

    /// <summary>
    /// Opens the photo panel, whose callback reports the panel's status and then sends a failed
    /// result to OnShareResult.
    /// </summary>
    public override void ShareToTencent()
    {
        //显示分享板界面
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        // An AttackResultData aims the feed at the target island's platformUid. Any other value,
        // including null, fails the is-check and falls back to a link with no target.
        if (this.DataObj is AttackResultData)
        {
            AttackResultData data = (AttackResultData)this.DataObj;
            this.ShareFeed(data.targetIslandData.platformUid);
        }
        else
        {
            this.ShareLink();
        }
    }
}



//找到岛屿
public class FindIslandShare : ShareBase
{
    public FindIslandShare(object obj) : base(TencentShareType.FindIsland, obj)
    {
        this.SetPicName("findIsland");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }
}




//想要分享页面
public class WantedOrderShare : ShareBase
{
    public WantedOrderShare(object obj) : base(TencentShareType.WantedOrder, obj)
    {
        this.SetPicName("wantedOrder");
    }

    public override void ShareToTencent()
    {
        //显示分享板界面
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }

    /// <summary>
    /// Uses the same "wantShare" key as WantedInShare, so both share types count toward one
    /// mission.
    /// </summary>
    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("wantShare", 1);
    }
}


//想要被分享页面
public class WantedInShare : ShareBase
{
    public WantedInShare(object obj) : base(TencentShareType.WantedIn, obj)
    {
        this.SetPicName("wantedIn");
    }

    public override void ShareToTencent()
    {
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        // Unlike DestroyedShare, the feed target here is wantedSrcUid. A DataObj that is not an
        // AttackResultData, or null, gives a plain link.
        if (this.DataObj is AttackResultData)
        {
            AttackResultData tmpDataObj = (AttackResultData)this.DataObj;
            this.ShareFeed(tmpDataObj.wantedSrcUid);
        }
        else
        {
            this.ShareLink();
        }
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("wantShare", 1);
    }
}


//偷慷慨分享页面
public class StealCKShare : ShareBase
{
    public StealCKShare(object obj) : base(TencentShareType.StealCK, obj)
    {
        this.SetPicName("stealCk");
    }

    public override void ShareToTencent()
    {
        this.ShareInterface();
    }

    /// <summary>
    /// Targets wantedSrcUid the same way WantedInShare does. This class has no DailyTaskRecord
    /// override, so a successful share records no mission.
    /// </summary>
    public override void ShareToFacebook()
    {
        if (this.DataObj is AttackResultData)
        {
            AttackResultData tmpDataObj = (AttackResultData)this.DataObj;
            this.ShareFeed(tmpDataObj.wantedSrcUid);
        }
        else
        {
            this.ShareLink();
        }
    }
}




//击杀boss
public class KillBossShare : ShareBase
{
    public KillBossShare(object obj) : base(TencentShareType.KillBoss, obj)
    {
        this.SetPicName("killBoss");
    }

    public override void ShareToTencent()
    {
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("dunShare", 1);
    }
}



//打下boss协助
public class HelpKillBossShare : ShareBase
{
    public HelpKillBossShare(object obj) : base(TencentShareType.HelpKillBoss, obj)
    {
        this.SetPicName("helpKillBoss");
    }

    public override void ShareToTencent()
    {
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        // The target comes from Global.currentFriendsHeadData, which is read at share time, and
        // not from DataObj. When it is null, a link is shared instead.
        if(Global.currentFriendsHeadData != null)
            this.ShareFeed(Global.currentFriendsHeadData.platformId);
        else
            this.ShareLink();
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("dunShare", 1);
    }
}



//拼图联机分享
public class PuzzleOnlineShare : ShareBase
{
    public PuzzleOnlineShare(object obj) : base(TencentShareType.PuzzleOnline, obj)
    {
        this.SetPicName("puzzleOnline");
    }

    public override void ShareToTencent()
    {
        this.ShareInterface();
    }

    public override void ShareToFacebook()
    {
        // Always a feed with a null platformId, so no friend is chosen. DataObj does not affect
        // routing here.
        this.ShareFeed(null);
    }
}


//超越好友分享
public class BeyondFriendShare : ShareBase
{
    public BeyondFriendShare(object obj) : base(TencentShareType.BeyondFriend, obj)
    {
        this.SetPicName("beyondFriend");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("ranKFriShare", 1);
    }
}



//图鉴分享
public class HandBookShare : ShareBase
{
    public HandBookShare(object obj) : base(TencentShareType.HandBook, obj)
    {
        this.SetPicName("handBook");
    }

    public override void ShareToTencent()
    {
        // A bool DataObj picks the Tencent target: true gives space, false gives session. Any
        // other value, including null, defaults to space. For example, new HandBookShare(false)
        // shares to session.
        if (this.DataObj is bool)
        {
            bool isShareToInfo = (bool)this.DataObj;

            if (isShareToInfo)
            {
                this.ShareSpace();
            }
            else
            {
                this.ShareSession();
            }
        }
        else
        {
            this.ShareSpace();
        }
    }

    /// <summary>
    /// There is no Facebook share for this type, so the caller gets a failed result right away.
    /// </summary>
    public override void ShareToFacebook()
    {
        //退出分享板界面
        this.NoneShareCallBack();
    }

    public override void DailyTaskRecord()
    {
        base.DailyTaskRecord();
        //每日任务
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("drawShare", 1);
    }
}



//拼图大图分享
public class MapAerialViewShare : ShareBase
{
    public MapAerialViewShare(object obj) : base(TencentShareType.MapAerialView, obj)
    {
        this.SetPicName("mapAerialView");
    }

    public override void ShareToTencent()
    {
        // Follows the same bool rule as HandBookShare but has no DailyTaskRecord override, so no
        // mission is recorded.
        if (this.DataObj is bool)
        {
            bool isShareToInfo = (bool)this.DataObj;
            if (isShareToInfo)
            {
                this.ShareSpace();
            }
            else
            {
                this.ShareSession();
            }
        }
        else
        {
            this.ShareSpace();
        }
    }

    public override void ShareToFacebook()
    {
        //退出分享板界面
        this.NoneShareCallBack();
    }

}



//邀请好友分享
public class InviteShare : ShareBase
{
    public InviteShare(object obj) : base(TencentShareType.InviteShare, obj)
    {
        // Shares the data object with no routing logic: space on Tencent, link on Facebook.
        this.SetPicName("inviteShare");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }
}


//岛屿数量等级记录
public class IslandMaxShare : ShareBase
{
    public IslandMaxShare(object obj) : base(TencentShareType.IslandMax, obj)
    {
        // Reuses the "common" picture name instead of a name of its own.
        this.SetPicName("common");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        this.ShareLink();
    }
}

/// <summary>
/// 分享人脉报告
/// </summary>
public class RelationNetReportShare : ShareBase
{
    public RelationNetReportShare(object obj) : base(TencentShareType.RelationNetReport, obj)
    {
        this.SetPicName("relationNetReport");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        // The Facebook route only sends a failed result, so callers must handle IsSucc false on
        // that platform.
        this.NoneShareCallBack();
    }
}

/// <summary>
/// 分享周报
/// </summary>
public class WeeklyPaperShare : ShareBase
{
    public WeeklyPaperShare(object obj) : base(TencentShareType.WeeklyPaper, obj)
    {
        this.SetPicName("weeklyPaper");
    }

    public override void ShareToTencent()
    {
        this.ShareSpace();
    }

    public override void ShareToFacebook()
    {
        // As with RelationNetReportShare, Tencent goes to space and Facebook ends at once with a
        // failed result.
        this.NoneShareCallBack();
    }
}
