/*
 * Starts social shares, either by capturing a screen region as an image or by building a share
 * object for a given TencentShareType. The capture coroutines first run CaptureImage, which waits
 * for end of frame, grabs the RectTransform area and hands the bytes to ShareImageMgr keyed by
 * share type. Only then do they ask PlatformSocialMgr to post to a session or to friends. Share
 * goes through the CreateShare factory, attaches the result callback and calls Share on the new
 * object. The capture methods return IEnumerator and must run as Unity coroutines for their waits
 * to happen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxvonoSDK;

/// <summary>
/// 分享管理
/// </summary>
public class ShareMgr : CSharpSingleton<ShareMgr>
{
    /// <summary>
    /// 微信分享捕获图片
    /// </summary>
    public IEnumerator ShareCaptureToSession(TencentShareType shareType, RectTransform rect, ShareCallback onShareResult = null, string platformId=null)
    {
        // Yielding the nested coroutine holds off the share until the captured image has been
        // saved.
        yield return CaptureImage(shareType, rect);
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(shareType, string.Empty, onShareResult, null);
    }
    public IEnumerator ShareCaptureToSpace(TencentShareType shareType, RectTransform rect, ShareCallback onShareResult = null)
    {
        // This follows the same capture-then-share order as ShareCaptureToSession, but posts
        // through ShareFriend.
        yield return CaptureImage(shareType, rect);
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareFriend(shareType, string.Empty, onShareResult);
    }

    public IEnumerator CaptureImage(TencentShareType shareType, RectTransform rect)
    {
        // Waiting for end of frame lets the current frame finish rendering before the region is
        // read.
        yield return new WaitForEndOfFrame();
        byte[] bytes = ScreenShotsUtils.Capture(rect);
        // The later end-of-frame waits spread capturing and saving over separate frames.
        yield return new WaitForEndOfFrame();
        MonoSingleton<ShareImageMgr>.Instance.SaveCaptureImage(bytes, shareType);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 分享图片;
    /// </summary>
    /// <param name="type">分享类型</param>
    public void SharePhoto(TencentShareType type, ShareCallback onShareResult = null)
    {
        // This goes straight to ShareSession with an empty picture name and no capture step,
        // unlike the capture coroutines.
        CSharpSingleton<PlatformSocialMgr>.Instance.ShareSession(type, string.Empty, onShareResult, null);
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void Share(TencentShareType shareType, ShareCallback onShareResult = null, object obj = null)
    {
        // A fresh share object is built for each call, so the callback set below belongs to this
        // share only.
        ShareBase share = CreateShare(shareType, obj);
        share.OnShareResult = onShareResult;
        share.Share();
    }

    /// <summary>
    ///     创建分享;
    /// </summary>
    private ShareBase CreateShare(TencentShareType shareType, object obj = null)
    {
        ShareBase share = null;
        // Each listed share type maps to its own ShareBase subclass, and all of them receive the
        // same obj payload as their constructor argument.
        switch (shareType)
        {
            case TencentShareType.InviteShare:
                share = new InviteShare(obj);
                break;
            case TencentShareType.Common:
                share = new CommonShare(obj);
                break;
            case TencentShareType.Destroyed:
                share = new DestroyedShare(obj);
                break;
            case TencentShareType.FindIsland:
                share = new FindIslandShare(obj);
                break;
            case TencentShareType.WantedOrder:
                share = new WantedOrderShare(obj);
                break;
            case TencentShareType.WantedIn:
                share = new WantedInShare(obj);
                break;
            case TencentShareType.StealCK:
                share = new StealCKShare(obj);
                break;
            case TencentShareType.KillBoss:
                share = new KillBossShare(obj);
                break;
            case TencentShareType.HelpKillBoss:
                share = new HelpKillBossShare(obj);
                break;
            case TencentShareType.PuzzleOnline:
                share = new PuzzleOnlineShare(obj);
                break;
            case TencentShareType.BeyondFriend:
                share = new BeyondFriendShare(obj);
                break;
            case TencentShareType.HandBook:
                share = new HandBookShare(obj);
                break;
            case TencentShareType.MapAerialView:
                share = new MapAerialViewShare(obj);
                break;
            case TencentShareType.IslandMax:
                share = new IslandMaxShare(obj);
                break;
            case TencentShareType.RelationNetReport:
                share = new RelationNetReportShare(obj);
                break;
            case TencentShareType.WeeklyPaper:
                share = new WeeklyPaperShare(obj);
                break;
            case TencentShareType.OlTimeShare:
                share = new OlTimeShareShare(obj);
                break;
            case TencentShareType.ShieldShare:
                share = new ShieldShareShare(obj);
                break;
            case TencentShareType.StealShare:
                share = new StealShareShare(obj);
                break;
            case TencentShareType.WheelShare:
                share = new WheelShareShare(obj);
                break;
            case TencentShareType.DungeonShare:
                share = new DungeonShareShare(obj);
                break;
            case TencentShareType.AngryBird:
                share = new AngryBirdShare(obj);
                break;
            case TencentShareType.PicPiece:
                share = new PicPieceShare(obj);
                break;
        }
        return share;
    }
}
