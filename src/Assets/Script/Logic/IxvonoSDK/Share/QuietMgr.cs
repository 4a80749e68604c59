/*
 * Sends silent friend messages. Each public send method reaches CreateQuietMessage, which picks a
 * QuietMessageBase subclass by a case-sensitive type string. The caller then sets the recipients
 * and the result callback and calls Quiet() on that new instance. The single-id, SendHeart and
 * Recall helpers wrap their ids into a list and forward to the list overload of SendQuiet, so its
 * hide-share check applies to them too. SendQuietList takes FriendData records instead of open ids
 * but follows the same steps, and no message state is kept between calls because every send builds
 * a fresh message object.
 */
using System.Collections.Generic;
using IxvonoSDK;
using UnityEngine;

/// <summary>
/// 静默消息管理
/// </summary>
public class QuietMgr : CSharpSingleton<QuietMgr>
{
    /// <summary>
    /// 发送静默消息给朋友列表
    /// </summary>
    /// <param name="type">消息类型</param>
    /// <param name="friendList">朋友列表</param>
    /// <param name="onShareResult">回调</param>
    /// <param name="quietParms">参数</param>
    public void SendQuietList(string type, List<FriendData> friendList, ShareCallback onShareResult = null,
                                      object quietParms = null)
    {
        // When Global.IsHideShareEntry is set, no message is built; the callback, if any, gets a
        // result with IsSucc false right away, so callers still hear back.
        if (Global.IsHideShareEntry)
        {
            var result = new FriendShareResult();
            result.IsSucc = false;
            if (onShareResult != null)
                onShareResult(result);
            return;
        }
        var quiet = CreateQuietMessage(type, quietParms);
        // Recipients are given here as FriendData records, while SendQuiet uses SetOpenIdList with
        // plain open ids.
        quiet.SetFriendListData(friendList);
        quiet.OnShareCallBack = onShareResult;
        quiet.Quiet();
    }

    /// <summary>
    /// 发送静默消息
    /// </summary>
    /// <param name="openid">朋友id</param>
    /// <param name="onShareResult">回调</param>
    /// <param name="quietParms">参数</param>
    public void SendHeart(string openid, ShareCallback onShareResult = null, object quietParms = null)
    {
        // The type string "sendHeart" maps to SpinSentQuiet in CreateQuietMessage, and the lone id
        // is wrapped in a one-element list.
        SendQuiet("sendHeart", new List<string> { openid }, onShareResult, quietParms);
    }

    public void Recall(List<string> openidList, ShareCallback onShareResult = null, object quietParms = null)
    {
        // Lowercase "recall" is the key that CreateQuietMessage maps to ReCallQuiet.
        SendQuiet("recall", openidList, onShareResult, quietParms);
    }

    /// <summary>
    /// 发送静默消息
    /// </summary>
    /// <param name="openidList">朋友id</param>
    /// <param name="onShareResult">回调</param>
    /// <param name="quietParms">参数</param>
    public void SendHeart(List<string> openidList, ShareCallback onShareResult = null, object quietParms = null)
    {
        SendQuiet("sendHeart", openidList, onShareResult, quietParms);
    }

    /// <summary>
    /// 发送静默消息
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="openid">朋友id</param>
    /// <param name="onShareResult">回调</param>
    /// <param name="quietParms">参数</param>
    public void SendQuiet(string type, string openid, ShareCallback onShareResult = null, object quietParms = null)
    {
        SendQuiet(type, new List<string> { openid }, onShareResult, quietParms);
    }

    /// <summary>
    /// 发送静默消息
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="openidList">朋友id</param>
    /// <param name="onShareResult">回调</param>
    /// <param name="quietParms">参数</param>
    public void SendQuiet(string type, List<string> openidList, ShareCallback onShareResult = null, object quietParms = null)
    {
        // This is the same hide-share gate as in SendQuietList, and every open-id send path,
        // single or list, reaches it here.
        if (Global.IsHideShareEntry)
        {
            var result = new FriendShareResult();
            result.IsSucc = false;
            if (onShareResult != null)
                onShareResult(result);
            return;
        }
        var quiet = CreateQuietMessage(type, quietParms);
        quiet.SetOpenIdList(openidList);
        quiet.OnShareCallBack = onShareResult;
        quiet.Quiet();
    }

    /// <summary>
    /// 创建静默消息
    /// </summary>
    public QuietMessageBase CreateQuietMessage(string quietType, object quietParms = null)
    {
        // This is the fallback for a type string that matches no case, so a plain base instance is
        // returned instead of null.
        QuietMessageBase quiet = new QuietMessageBase(string.Empty, null);
        // Matching is exact and case-sensitive; for example, "SendHeart" would miss the
        // "sendHeart" case and return the fallback.
        switch (quietType)
        {
            case "Attack":
                quiet = new AttackQuiet();
                break;
            case "WantedJoin":
                quiet = new WantedJoinQuiet();
                break;
            case "WantedSend":
                quiet = new WantedSendQuiet();
                break;
            case "AngryBird":
                quiet = new AngryBirdQuiet();
                break;
            case "Steal":
                quiet = new StealQuiet();
                break;
            case "BossDefeat":
                quiet = new BossDefeatQuiet();
                break;
            case "BossInvite":
                quiet = new BossInviteQuiet();
                break;
            case "PuzzleGive":
                quiet = new PuzzleGiveQuiet();
                break;
            case "sendHeart":
                quiet = new SpinSentQuiet();
                break;
            case "Capitulate":
                quiet = new CapitulateQuiet();
                break;
            case "PuzzleExchange":
                quiet = new PuzzleExchangeQuiet();
                break;
            case "AngryBirdExchange":
                quiet = new AngryBirdExchangeQuiet();
                break;
            case "Protect":
                // Only the Protect message receives quietParms, and for every other type the
                // parameter is ignored.
                quiet =new ProtectQuiet(quietParms);
                break;
            case "EmptyIsland":
                quiet = new EmptyIslandQuiet();
                break;
            case "BoomAskHelp":
                quiet = new BoomAskHelpQuiet();
                break;
            case "recall":
                quiet = new ReCallQuiet();
                break;
        }
        return quiet;
    }
}
