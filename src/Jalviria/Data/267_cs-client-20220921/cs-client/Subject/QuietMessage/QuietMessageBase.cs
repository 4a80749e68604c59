/*
 * Defines a base class that holds a quiet message's type, feed string, optional parameters and
 * recipient ids, and hands them to PlatformSocialMgr through SendQuiet or SendNotification. It
 * also defines subclasses that fix the type and feed in their constructors and choose a route in
 * the two SendQuietTo overrides. A route sends at once, opens a friend-picker window whose
 * returned id list replaces OpenIdList, or opens a confirm window built from text keys. Callers
 * set OpenIdList, FriendListData and OnShareCallBack before calling a send method. Results
 * arriving through OnQuietCallBack or OnFailCallBack invoke OnShareCallBack and then clear it, so
 * each assignment fires only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class QuietMessageBase
{
    /// <summary>
    /// Passed unchanged to the picker panel that ShowQuietList opens.
    /// </summary>
    public List<FriendData> FriendListData;
    /// <summary>
    /// Recipients of the send. ShowQuietList overwrites it with the picker's result. Subclasses
    /// that call SendNotification read element 0, so it must hold at least one id before those
    /// calls.
    /// </summary>
    public List<string> OpenIdList;
    /// <summary>
    /// Invoked by OnQuietCallBack or OnFailCallBack and then set to null.
    /// </summary>
    public ShareCallback OnShareCallBack;

    /// <summary>
    /// Gates the success toast in OnQuietCallBack; it starts false.
    /// </summary>
    private bool _canShowSendSuccTips = false;

    /// <summary>
    /// Both arguments are optional. Subclasses pass a fixed type, and only ProtectQuiet also passes
    /// parameters.
    /// </summary>
    public QuietMessageBase(string quietType= "" ,object quietParms = null)
    {
        Type = quietType;
        QuietParms = quietParms;
    }

    public string Type { get; private set; }

    public string Feed { get; private set; }

    public object QuietParms { get; private set; }

    /// <summary>
    /// Every send call passes the feed to PlatformSocialMgr along with the type.
    /// </summary>
    public void SetFeedType(string feed)
    {
        Feed = feed;
    }

    public void SetOpenIdList(List<string> openIdList)
    {
        OpenIdList = openIdList;
    }

    public void SetFriendListData(List<FriendData> friendListData)
    {
        FriendListData = friendListData;
    }

    /// <summary>
    /// The base versions do nothing; each subclass here overrides both methods.
    /// </summary>
    public virtual void SendQuietToTencent()
    {

    }

    public virtual void SendQuietToFaceBook()
    {

    }

    void SendQuietToEditor()
    {
    }

    /// <summary>
    /// Opens the list panel inside a coroutine. Its result decides the outcome: a
    /// List&lt;string&gt; becomes the new OpenIdList and is sent to, while any other result counts
    /// as a cancel.
    /// </summary>
    protected void ShowQuietList(string titleKey, string tipsKey)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuietMessageListPanel,
            obj =>
            {
                if (obj is List<string>)
                {
                    OpenIdList = obj as List<string>;
                    // Shows the sending toast for 2 seconds before the send is issued.
                    TopTip.Show(Language.GetText("UI.quietMessage.tips", true), 2f);
                    for (int i = 0; i < OpenIdList.Count; i++)
                    {
                        Debug.Log("ShowQuietList:" + OpenIdList[i]);
                    }
                    CSharpSingleton<PlatformSocialMgr>.Instance.SendQuiet(Type, OpenIdList, Feed, this.OnQuietCallBack);
                }
                else
                {
                    // The cancel is reported before the caller is told of the failure.
                    ReportQuietData(QuietResultStatus.Cancel);
                    OnFailCallBack();
                }
            }
            , new UIQuietMessageListPanelData(titleKey, tipsKey, FriendListData)));
    }

    /// <summary>
    /// Opens the confirm window without changing OpenIdList. Only a boolean true sends; false or a
    /// non-boolean result takes the cancel path. Some subclasses pass null for the confirm and
    /// cancel keys.
    /// </summary>
    protected void ShowSureQuiet(string sureKey, string cancelkey, string desckey)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuietMessage,
            obj =>
            {
                if (obj is bool)
                {
                    bool isSure = (bool)obj;
                    if (isSure)
                    {
                        TopTip.Show(Language.GetText("UI.quietMessage.tips", true), 2f);
                        CSharpSingleton<PlatformSocialMgr>.Instance.SendQuiet(Type, OpenIdList, Feed, this.OnQuietCallBack);
                    }
                    else
                    {
                        ReportQuietData(QuietResultStatus.Cancel);
                        OnFailCallBack();
                    }
                }
                else
                {
                    ReportQuietData(QuietResultStatus.Cancel);
                    OnFailCallBack();
                }
            }
            , new UIQuietMessageData(sureKey, cancelkey, desckey)));
    }

    /// <summary>
    /// Sends to the whole OpenIdList with no window.
    /// </summary>
    protected void SendQuiet()
    {
        CSharpSingleton<PlatformSocialMgr>.Instance.SendQuiet(Type, OpenIdList, Feed, this.OnQuietCallBack);
    }

    /// <summary>
    /// Sends to a single id; its result comes back through the same OnQuietCallBack.
    /// </summary>
    protected void SendNotification(string opendid)
    {
        CSharpSingleton<PlatformSocialMgr>.Instance.SendNotification(Type, opendid, Feed, this.OnQuietCallBack);
    }

    /// <summary>
    /// Always takes the SendQuietToFaceBook route of the concrete subclass.
    /// </summary>
    public void Quiet()
    {
        SendQuietToFaceBook();
    }

    /// <summary>
    /// On success it shows the optional toast and reports Send. It then invokes and clears
    /// OnShareCallBack if one is set, otherwise it reports Cancel. For example, a successful result
    /// with no callback set reports Send and then Cancel.
    /// </summary>
    void OnQuietCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            if (_canShowSendSuccTips)
            {
                TopTip.Show(Language.GetText("UI.quietMessage.SendSucce", true), 2f);
            }
        }

        if (result.IsSucc)
        {
            ReportQuietData(QuietResultStatus.Send);
        }

        if (OnShareCallBack != null)
        {
            OnShareCallBack(result);
            OnShareCallBack = null;
        }
        else
        {
            ReportQuietData(QuietResultStatus.Cancel);
        }

    }

    /// <summary>
    /// Builds a result with IsSucc false, so callers get the same callback shape as a real send.
    /// </summary>
    void OnFailCallBack(bool isSucc = false)
    {
        if (OnShareCallBack != null)
        {
            FriendShareResult result = new FriendShareResult();
            result.IsSucc = false;
            OnShareCallBack(result);
            OnShareCallBack = null;
        }
    }

    /// <summary>
    /// Reports the type with its status, then a count. Three ids report 3, an empty list reports 0,
    /// and a null list reports 1.
    /// </summary>
    void ReportQuietData(QuietResultStatus status)
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult(Type, status);

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietData(OpenIdList != null ? OpenIdList.Count : 1);
    }
}

public class AttackQuiet : QuietMessageBase
{
    public AttackQuiet() : base("Attack")
    {
        SetFeedType("attack");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        // Notifies only the first id, so an empty or null OpenIdList throws here.
        SendNotification(OpenIdList[0]);
    }


}

public class WantedJoinQuiet : QuietMessageBase
{
    public WantedJoinQuiet() : base("WantedJoin")
    {
        SetFeedType("wantedIn");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        SendNotification(OpenIdList[0]);
    }
}

public class WantedSendQuiet : QuietMessageBase
{
    public WantedSendQuiet() : base("WantedSend")
    {
        SetFeedType("wanted");
    }

    public override void SendQuietToTencent()
    {
        // Lets the player pick recipients from FriendListData, using the recall-friend title and
        // tip keys.
        ShowQuietList("UI.quietMessage.tittle.recallFriend", "UI.quietMessage.bottomTip.recallFriend");
    }

    public override void SendQuietToFaceBook()
    {       
        SendQuiet();
    }

}

public class AngryBirdQuiet : QuietMessageBase
{
    public AngryBirdQuiet() : base("AngryBird")
    {
        SetFeedType("angryBird");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }

}

public class StealQuiet : QuietMessageBase
{
    public StealQuiet() : base("Steal")
    {
        SetFeedType("steal");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        SendNotification(OpenIdList[0]);
    }
}

public class BossDefeatQuiet : QuietMessageBase
{
    public BossDefeatQuiet() : base("BossDefeat")
    {
        SetFeedType("dungeonDefeat");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        SendNotification(OpenIdList[0]);
    }
}

public class BossInviteQuiet : QuietMessageBase
{
    public BossInviteQuiet() : base("BossInvite")
    {
        SetFeedType("dungeonInvite");
    }

    public override void SendQuietToTencent()
    {
        // Uses default confirm and cancel text, since both keys are null.
        ShowSureQuiet(null, null, "UI.quietMessage.boss");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class PuzzleGiveQuiet : QuietMessageBase
{
    public PuzzleGiveQuiet() : base("PuzzleGive")
    {
        SetFeedType("PuzzleSent");
    }

    public override void SendQuietToTencent()
    {
        ShowSureQuiet(null, null, "UI.quietMessage.puzzleSend");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class SpinSentQuiet : QuietMessageBase
{
    public SpinSentQuiet() : base("sendHeart")
    {
        SetFeedType("SpinSent");
    }

    public override void SendQuietToTencent()
    {
        ShowQuietList("UI.quietMessage.tittle.informFriend", "UI.quietMessage.energy");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class ReCallQuiet : QuietMessageBase
{
    public ReCallQuiet() : base("recall")
    {
        SetFeedType("recall");
    }

    public override void SendQuietToTencent()
    {
        // While AngryBirdFriendPanel is showing, the confirm window gets no cancel key and a
        // different description key.
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.AngryBirdFriendPanel))
        {
            ShowSureQuiet("UI.quietMessage.angrybirdShot.sure", null, "UI.quietMessage.angrybirdShot");
        }
        else
        {
            // Otherwise the cancel key and the recall description are used.
            ShowSureQuiet("UI.quietMessage.angrybirdShot.sure", "UI.quietMessage.recall.cancel", "UI.quietMessage.recall");
        }
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class CapitulateQuiet : QuietMessageBase
{
    public CapitulateQuiet() : base("Capitulate")
    {
        SetFeedType("caoutulate");
    }

    public override void SendQuietToTencent()
    {
        SendQuiet();
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class PuzzleExchangeQuiet : QuietMessageBase
{
    public PuzzleExchangeQuiet() : base("PuzzleExchange")
    {
        SetFeedType("puzzleExchange");
    }

    public override void SendQuietToTencent()
    {
        ShowSureQuiet(null, null, "UI.quietMessage.PuzzleExchange");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }
}

public class AngryBirdExchangeQuiet : QuietMessageBase
{
    public AngryBirdExchangeQuiet() : base("AngryBirdExchange")
    {
        SetFeedType("angryBirdExchange");
    }

    public override void SendQuietToTencent()
    {
        ShowSureQuiet(null, null, "UI.quietMessage.AngryBirdExchange");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }

}

public class ProtectQuiet : QuietMessageBase
{
    public ProtectQuiet(object quietParms) : base("Protect", quietParms)
    {
        SetFeedType("protect");
    }

    public override void SendQuietToTencent()
    {
        // QuietParms must be a ProtectPropUseParam, or the cast throws.
        ProtectPropUseParam param = (ProtectPropUseParam)QuietParms;
 
        // Looks up the friend by uid and passes the name through Utils.ShortenNick with a limit of
        // 6 before inserting it into the localized format.
        string str = string.Format(Language.GetText("UI.quietMessage.UseProtectCard",true), Utils.ShortenNick(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(param.friendUid).name, 6));
        // Passes the formatted text where other subclasses pass a text key.
        ShowSureQuiet(null, null, str);
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }

}

public class EmptyIslandQuiet : QuietMessageBase
{
    public EmptyIslandQuiet() : base("EmptyIsland")
    {
        SetFeedType("emptyIsland");
    }

    public override void SendQuietToTencent()
    {
        // Supplies all three keys, so both buttons and the description use recall-specific text.
        ShowSureQuiet("UI.quietMessage.recall.sure", "UI.quietMessage.recall.cancel", "UI.quietMessage.Attackrecall");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }

}

public class BoomAskHelpQuiet : QuietMessageBase
{
    public BoomAskHelpQuiet() : base("BoomAskHelp")
    {
        SetFeedType("boomAskHelp");
    }

    public override void SendQuietToTencent()
    {
        // Uses the same description key as PuzzleExchangeQuiet.
        ShowSureQuiet(null, null, "UI.quietMessage.PuzzleExchange");
    }

    public override void SendQuietToFaceBook()
    {
        SendQuiet();
    }

}
