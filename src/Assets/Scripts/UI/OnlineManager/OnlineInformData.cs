/*
 * Turns server notifications and trade results into display data for online messages: a localized
 * Content string, an optional sound name, icon types and the names behind name placeholders. The
 * base class stores the type, the nick and whether the sender is a friend. Each subclass parses
 * its JsonData or arguments in its constructor and builds Content from a language key.
 * PlaceholderName fills those templates with texts from ConfirmContent.GetNamePlaceholderText
 * rather than with the nick itself, and NameList supplies the shortened names to go with them.
 */
using System.Collections.Generic;
using LitJson;

public class OnlineInformData
{
    /// <summary>
    /// Icon types collected by the subclass constructors, in the order they are added.
    /// </summary>
    public List<ConfirmMsgType> iconList = new List<ConfirmMsgType>();

    private bool _isFriend;

    public OnlineInformData(HandleType handleType, string name, bool isFriend = false)
    {
        Type = handleType;
        Nick = name;
        _isFriend = isFriend;
    }

    public HandleType Type { get; private set; }
    public string Content { get; protected set; }
    public string AudioName { get; protected set; }
    public string ConfirmButtonText { get; protected set; }
    /// <summary>
    /// The setter is protected and the getter private, so subclasses can assign the nick but only
    /// base members such as NameList and PlaceholderName read it.
    /// </summary>
    protected string Nick { private get; set; }
    protected string ParentFriendName { private get; set; }

    public List<string> NameList
    {
        get
        {
            List<string> ret = new List<string>();
            // The order is Nick, then ParentFriendName, each shortened with limit 6;
            // ParentFriendName stays unset unless a subclass assigns it, as the attack and steal
            // constructors do from tofriends.
            ret.Add(Utils.ShortenNick(Nick, 6));
            ret.Add(Utils.ShortenNick(ParentFriendName, 6));
            return ret;
        }
    }

    protected string PlaceholderName
    {
        get
        {
            var s = ConfirmContent.GetNamePlaceholderText(Placeholder.Name1);
            var s2 = ConfirmContent.GetNamePlaceholderText(Placeholder.Name2);

            // With a parent friend, the second-degree template gets Name2 then Name1; otherwise
            // the friend or nick template, chosen by _isFriend, gets Name1 only.
            if(!string.IsNullOrEmpty(ParentFriendName))
            {
                return string.Format(Language.GetText("LBSRV.tip.secondDegreeFriend"), s2, s);
            }
            else
            {
                return string.Format(Language.GetText(_isFriend ? "LBSRV.tip.friend" : "LBSRV.tip.nick"), s);
            }
            
        }
    }
}

//------------------------------------------------------------------------------------
//被攻击
public class InformDataBeAttacked : OnlineInformData
{
    /// <summary>
    /// A friSrc greater than 0 marks the sender as a friend; a missing name defaults to empty.
    /// </summary>
    public InformDataBeAttacked(HandleType handleType, JsonData json)
        : base(handleType, JsonUtils.GetString(json, "name", string.Empty), JsonUtils.GetInt(json, "friSrc", 0) > 0)
    {
        if(json.Keys.Contains("tofriends"))
        {
            // Only the first id in tofriends is used, and that friend's name becomes the
            // second-degree name.
            var friendId = JsonUtils.ToInt(JsonUtils.GetArray(json, "tofriends")[0]);
            ParentFriendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(friendId).name;
        }

        // Each petId entry is cast directly to a ConfirmMsgType icon, and a tName of 1 then
        // appends the wanted icon.
        foreach(var item in JsonUtils.ToArray(JsonUtils.GetJson(json, "petId")))
        {
            iconList.Add((ConfirmMsgType)JsonUtils.ToInt(item));
        }
        if(1 == JsonUtils.GetInt(json, "tName", 0))
        {
            iconList.Add(ConfirmMsgType.wanted);
        }
        // An attackSrc of 1 adds the Revenge text after the placeholder name; otherwise Shield and
        // MiniShield add the attack text, while Attack and Destroy add nothing.
        bool isRevenge = 1 == JsonUtils.GetInt(json, "attackSrc", 0);
        // Types not listed leave Content and AudioName unset.
        switch(Type)
        {
            case HandleType.Attack:
                Content = PlaceholderName + (isRevenge ? Language.GetText("LBSRV.tip.Revenge") : string.Empty);
                Content = Utils.Format(Language.GetText("LBSRV.tip.damage"), Content);
                AudioName = "OnlineAttacked.mp3";
                break;
            case HandleType.Destroy:
                Content = PlaceholderName + (isRevenge ? Language.GetText("LBSRV.tip.Revenge") : string.Empty);
                Content = Utils.Format(Language.GetText("LBSRV.tip.destroy"), Content);
                AudioName = "OnlineDestoryed.mp3";
                break;
            case HandleType.Shield:
                Content = PlaceholderName + (isRevenge ? Language.GetText("LBSRV.tip.Revenge") : Language.GetText("LBSRV.tip.attack"));
                Content = Utils.Format(Language.GetText("LBSRV.tip.shield"), Content);
                AudioName = "NewGuide_21.mp3";
                break;

            case HandleType.MiniShield:
                Content = PlaceholderName + (isRevenge ? Language.GetText("LBSRV.tip.Revenge") : Language.GetText("LBSRV.tip.attack"));
                Content = Utils.Format(Language.GetText("LBSRV.tip.miniShield"), Content);
                AudioName = "NewGuide_21.mp3";
                iconList.Add(ConfirmMsgType.miniShield);
                break;

            case HandleType.Manta:
                // The key is built from decShield, so a decShield of 2 reads LBSRV.tip.manta2;
                // this case sets no sound.
                Content = Utils.Format(Language.GetText(string.Format("LBSRV.tip.manta{0}", JsonUtils.GetInt(json, "decShield", 0))), PlaceholderName);
                break;
        }
    }
}

public class InformDataBeStolen : OnlineInformData
{
    public InformDataBeStolen(JsonData json)
        : base(HandleType.Steal, JsonUtils.GetString(json, "name", string.Empty), JsonUtils.GetInt(json, "friSrc", 0) > 0)
    {
        if (json.Keys.Contains("tofriends"))
        {
            var friendId = JsonUtils.ToInt(JsonUtils.GetArray(json, "tofriends")[0]);
            ParentFriendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(friendId).name;
        }

        // stealMoney is formatted by Utils.FormatNum and wrapped as [$...], then passed after the
        // placeholder name.
        string moneyFormat = string.Format("[${0}]", Utils.FormatNum(JsonUtils.GetInt(json, "stealMoney", 0)));
        Content = Utils.Format(Language.GetText("LBSRV.tip.steal"), PlaceholderName, moneyFormat);
        // Collapses double line breaks in the formatted text into single ones.
        Content = Content.Replace("\n\n", "\n");
        AudioName = "OnlineStealed.mp3";
    }
}
//-------------------------------------------------------------------------------------------------
//被Wanted
public class InformDataBeWanted : OnlineInformData
{
    /// <summary>
    /// No friend flag is passed, so PlaceholderName uses the nick template.
    /// </summary>
    public InformDataBeWanted(JsonData json)
        : base(HandleType.BeWanted, JsonUtils.GetString(json, "name", string.Empty))
    {
        Content = Utils.Format(Language.GetText("LBSRV.tip.beWanted"), PlaceholderName);
    }


}

//-------------------------------------------------------------------------------------------------
public class InformDataPolice : OnlineInformData
{
    public InformDataPolice(JsonData json)
        : base(HandleType.Police, JsonUtils.GetString(json, "name", string.Empty))
    {
        iconList.Add(ConfirmMsgType.police);
        // money is read as a string and formatted by Utils.FormatMoneyString; a missing money
        // value gives an empty string to format.
        Content = Utils.Format(Language.GetText("LBSRV.tip.police"), PlaceholderName,
            Utils.FormatMoneyString(JsonUtils.GetString(json, "money", string.Empty)));
    }
}

public class InformDataMercy : OnlineInformData
{
    public InformDataMercy(JsonData json)
        : base(HandleType.Mercy, JsonUtils.GetString(json, "name", string.Empty))
    {
        iconList.Add(ConfirmMsgType.mercy);
        Content = Utils.Format(Language.GetText("LBSRV.tip.mercy"), PlaceholderName,
            Utils.FormatMoneyString(JsonUtils.GetString(json, "money", string.Empty)));
    }
}

public class InformDataFriendHelp : OnlineInformData
{
    public InformDataFriendHelp(JsonData json)
        : base(HandleType.FriendHelp, JsonUtils.GetString(json, "name", string.Empty))
    {
        // The key ends with helpType, so a helpType of 3 reads LBSRV.tip.friendHelp.3 and a
        // missing value reads LBSRV.tip.friendHelp.0.
        Content = Utils.Format(Language.GetText("LBSRV.tip.friendHelp." + JsonUtils.GetInt(json, "helpType", 0)), PlaceholderName);
    }
}

public class InformDataPuzzleTrade : OnlineInformData
{
    /// <summary>
    /// Built from trade arguments instead of JSON, with traderName as the nick.
    /// </summary>
    public InformDataPuzzleTrade(TradeType tradeResult, int myPuzzleId, int getPuzzleId, string traderName)
        : base(HandleType.PuzzlePieceTrade, traderName)
    {
        switch(tradeResult)
        {
            case TradeType.TradeSend:
                Content = Utils.Format(Language.GetText("LBSRV.tip.puzzleTrade"), PlaceholderName);
                break;
            case TradeType.TradeRecv:
                // The accept and cancel texts also get both puzzle ids; the send text gets only
                // the name.
                Content = Utils.Format(Language.GetText("LBSRV.tip.puzzleTradeAccept"), PlaceholderName, myPuzzleId, getPuzzleId);
                break;
            case TradeType.TradeCancel:
                Content = Utils.Format(Language.GetText("LBSRV.tip.puzzleTradeCancel"), PlaceholderName, myPuzzleId, getPuzzleId);
                break;
        }
    }
}

public class InformDataAngryBirdPropTrade : OnlineInformData
{
    public InformDataAngryBirdPropTrade(TradeType tradeResult, int myPropId, int getPropId, string traderName)
        : base(HandleType.AngryBirdPropTrade, traderName)
    {
        switch (tradeResult)
        {
            case TradeType.TradeSend:
                Content = Utils.Format(Language.GetText("LBSRV.tip.AngryBirdTrade"), PlaceholderName);
                break;
            case TradeType.TradeRecv:
                Content = Utils.Format(Language.GetText("LBSRV.tip.AngryBirdTradeAccept"), PlaceholderName, myPropId, getPropId);
                break;
            case TradeType.TradeCancel:
                // Unlike the puzzle trade, the cancel text here gets only the name.
                Content = Utils.Format(Language.GetText("LBSRV.tip.AngryBirdTradeCancel"), PlaceholderName);
                break;
        }
    }
}

public class InformDataCarnivalBomb : OnlineInformData
{
    /// <summary>
    /// The friend flag comes from FriendMgr.HasFriendExceptUnion with fuid, and the nick stays
    /// empty until the subtype picks fname or cutName.
    /// </summary>
    public InformDataCarnivalBomb(JsonData json)
        : base(HandleType.CarnivalBomb, string.Empty, MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(JsonUtils.GetInt(json, "fuid", 0)))
    {
        int subType = JsonUtils.GetInt(json, "subType", 0);
        // A subType of 0 uses fname with the bomb-up text; any other subType uses cutName and the
        // boom status.
        if(subType == 0)
        {
            Nick = JsonUtils.GetString(json, "fname", string.Empty);
            Content = string.Format (Language.GetText("LBSRV.Tips.CarnivalBombUp"), PlaceholderName);
        }
        else
        {
            Nick = JsonUtils.GetString(json, "cutName", string.Empty);
            BombDefuseStatus status = (BombDefuseStatus)JsonUtils.GetInt(json, "boom", 0);
            // Statuses other than the three listed leave Content unset.
            switch (status)
            {
                case BombDefuseStatus.CutRight:
                    Content = string.Format(Language.GetText("LBSRV.Tips.CarnivalBombCutLineSuccess"), PlaceholderName);
                    break;
                case BombDefuseStatus.CutWrong:
                    Content = string.Format(Language.GetText("LBSRV.Tips.CarnivalBombCutLineFail"), PlaceholderName);
                    break;
                case BombDefuseStatus.CutBoom:
                    // A defendType other than 0 picks the defend text over the success text.
                    string cutBoom = JsonUtils.GetInt(json, "defendType", 0) != 0 ?
                        Language.GetText("LBSRV.Tips.CarnivalBombBoomDefend") : Language.GetText("LBSRV.Tips.CarnivalBombBoomSuccess");
                    // When fuid is present, the cut-fail text and a comma go in front, giving the
                    // cut-fail text, then ",", then the boom text.
                    string fuidInform = !json.Keys.Contains("fuid") ? string.Empty :
                        string.Format(Language.GetText("LBSRV.Tips.CarnivalBombCutLineFail") + ",", PlaceholderName);
                    Content = string.Format("{0}{1}", fuidInform, cutBoom);
                    break;
            }            
        }
    }
}

public class InformDataEnergyGift : OnlineInformData
{
    /// <summary>
    /// A fixed text, with an empty nick and no JSON.
    /// </summary>
    public InformDataEnergyGift()
        : base(HandleType.EnergyGift, string.Empty)
    {
        Content = Language.GetText("LBSRV.Tips.GrantEnergyGift");
    }
}

public class InformDataUnionCompetition : OnlineInformData
{
    public InformDataUnionCompetition()
        : base(HandleType.UnionCompetition, string.Empty)
    {
        Content = Language.GetText("UnionCompetition.UIInform.tips.canenter");
    }
}
