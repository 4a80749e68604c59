/*
 * Collects what a confirm dialog shows for attack, help, mercy and steal results: a message with
 * amounts written as "[$amount]", share flags, a share type and extra notes keyed by
 * ConfirmMsgType. The attack constructor works in order. It first gathers notes from the result
 * and its extra JSON, then builds the content, then picks the share type and sends a platform
 * quiet message. The help constructor only builds content, while SetInfoForMercy and
 * SetInfoForSteal reset flags and notes from server JSON.
 */
using UnityEngine.Events;
using System.Collections.Generic;

public class ConfirmParms
{
    private AttackResultData _attackResult;
    private FriendHelpResultData _helpResult;

    public string content;
    public bool showConfirm;
    public bool showShare;
    public bool shareIsOn;
    public bool showDetailEnable;

    public TencentShareType shareType;
    public UnityAction OnConfirm;
    public UnityAction OnShare;
    public string tName;
    /// <summary>
    /// Notes are added with Dictionary.Add, so a second note of the same type throws.
    /// </summary>
    public Dictionary<ConfirmMsgType, string> msgs;

    public bool isSelfWanted;
    public int extraMoney;

    [XLua.GenHotfix]
    public ConfirmParms()
    {
        content = string.Empty;
        showConfirm = true;
        showShare = true;
        shareIsOn = true;
        showDetailEnable = true;
    }

    [XLua.GenHotfix]
    public ConfirmParms(FriendHelpResultData result)
    {
        content = string.Empty;
        showConfirm = true;
        showShare = true;
        shareIsOn = true;
        showDetailEnable = true;
        _helpResult = result;
        // The text key depends on FriendHelpMgr's selection type as a number, and the reward goes
        // into slot {0} as "[$amount]".
        content = string.Format(Language.GetText("UI.Confirm.Help." + (int)MonoSingleton<FriendHelpMgr>.Instance.SelectType), string.Format("[${0}]", Utils.FormatNum(_helpResult.rewardMoney)));
    }

    [XLua.GenHotfix]
    public ConfirmParms(AttackResultData result)
    {
        content = string.Empty;
        showConfirm = true;
        showShare = true;
        shareIsOn = true;
        showDetailEnable = true;

        msgs = new Dictionary<ConfirmMsgType, string>();

        _attackResult = result;
        showDetailEnable = true;
        // Sharing needs a signed-in player outside the novice guide; SetShareType may still turn
        // it off.
        showShare = !Global.isGuest && !Global.userData.IsOnNoviceGuide;
        shareIsOn = result.isShareOn;

        if (MonoSingleton<AttackMgr>.Instance.IsAttackingProtecter)
        {
            msgs.Add(ConfirmMsgType.protect, string.Format(Language.GetText("UI.Confirm.Protect"),
                Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.preTargetName,8), 
                Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.protecterIsland.nick,8)));
        }

        if (result.IsMiniShieldDefend)
        {
            msgs.Add(ConfirmMsgType.miniShield, Language.GetText("UI.Confirm.MiniShield"));
        }
        if (result.hasExtraInfo)
        {
            // This must run before SetContent because it sets isSelfWanted, which picks the wanted
            // text there.
            SetExtraMsg(result.extraInfoJsons);
        }
        if (result.targetIslandData.mercyParms.hasMercy)
        {
            msgs.Add(ConfirmMsgType.mercy, Language.GetText("UI.Confirm.MercyDetail"));
        }

        SetContent();
        SetShareType();
    }

    [XLua.GenHotfix]
    private void SetExtraMsg(LitJson.JsonData[] extraJson)
    {
        // The "t" field picks the handling, and types other than "wanted" and "pet" are ignored.
        // Pet 2 gets a fixed shield note; any other petId is cast straight to ConfirmMsgType and
        // its extra amount fills {0} of "UI.Confirm.Pet<id>".
        for (int i = 0; i < extraJson.Length; i++)
        {
            LitJson.JsonData json = extraJson[i];
            var viaType = JsonUtils.GetString(json, "t", string.Empty);
            switch (viaType)
            {
                case "wanted":
                    // True when the uid in this wanted entry is the player's own.
                    isSelfWanted = JsonUtils.GetInt(json, "uid", 0) == Global.userData.uid;
                    msgs.Add(ConfirmMsgType.wanted, string.Format(Language.GetText(isSelfWanted ? "UI.Confirm.SelfWanted" : "UI.Confirm.Wanted"),Utils.FormatMoneyString( JsonUtils.GetString(json, "reward"))));
                    break;
                case "pet":
                    int petId = JsonUtils.GetInt(json, "petId", 0);
                    if (petId == 2)
                    {
                        msgs.Add(ConfirmMsgType.electricEel, Language.GetText("UI.Confirm.Pet2Shield"));
                    }
                    else
                    {
                        extraMoney = JsonUtils.GetInt(json, "extra");
                        msgs.Add((ConfirmMsgType)petId, Language.GetText("UI.Confirm.Pet" + petId).Replace("{0}", Utils.FormatMoneyString(extraMoney.ToString()))); // 宠物id
                    }

                    break;
            }
        }
    }

    [XLua.GenHotfix]
    void SetContent()
    {
        // rewardMoney is cast to int before destroyShieldMoney is added, and the sum replaces
        // "{MONEY}" as "[$amount]".
        int money = (int)_attackResult.rewardMoney + _attackResult.destroyShieldMoney;
        var content = Language.GetText(GetConfirmLanguageKey()).Replace("{MONEY}",string.Format("[${0}]",Utils.FormatNum(money)));

        // Alphabetic languages append wanted and pet amounts as "+[$amount]" on the same line;
        // others add one localized line per amount, with the pet line always using the
        // "UI.Confirm.Pet6" text.
        if (Utils.IsCurrentAlphabeticLanguage())
        {
            if (_attackResult.wantedMoney > 0)
            {
                content += string.Format("+[${0}]", Utils.FormatNum(_attackResult.wantedMoney));
            }

            if (_attackResult.petMoney > 0)
            {
                content += string.Format("+[${0}]", Utils.FormatNum(_attackResult.petMoney));
            }
        }
        else
        {
            if (_attackResult.wantedMoney > 0)
            {
                content += "\n" + Language.GetText(isSelfWanted ? "UI.Confirm.SelfWanted" : "UI.Confirm.Wanted").Replace("{0}", string.Format("[${0}]", Utils.FormatNum(_attackResult.wantedMoney)));
            }

            if (_attackResult.petMoney > 0)
            {
                content += "\n" + Language.GetText("UI.Confirm.Pet6").Replace("{0}",string.Format("[${0}]", Utils.FormatNum(_attackResult.petMoney)));
            }
        }


        this.content = content;
    }

    [XLua.GenHotfix]
    string GetConfirmLanguageKey()
    {
        // The checks run in priority order, so a bomb uses "Island.bomb" even when it was also
        // defended. With pet 7 in use and destroyShieldNum 2 the key is "Island.mantaAttack2". A
        // plain defend counts only without pet 2, and building status 1 gives the damage text.
        if (_attackResult.type == InteractType.bomb)
        {
            return "Island.bomb";
        }

        if (_attackResult.IsMiniShieldDefend)
        {
            return "Island.miniShield.defend";
        }

        if (UISkillSelector.IsUsingPet(7))
        {
            return string.Format("Island.mantaAttack{0}", _attackResult.destroyShieldNum);
        }

        if (_attackResult.IsTurtleDefend || (_attackResult.IsDefend && !UISkillSelector.IsUsingPet(2)))
        {
            return "Island.defend";
        }

        return _attackResult.targetIslandData.GetBuildingStatus(_attackResult.goalBuildingIndex) == 1 ? "Island.damage" : "Island.destory";
    }

    [XLua.GenHotfix]
    void SetShareType()
    {
        // A wanted reward wins: the share type becomes WantedIn, the global friend head platformId
        // is set to wantedSrcUid and "WantedJoin" is sent. Otherwise a defend or a target with hp
        // left hides sharing, only a destroyed target gets Destroyed, and "Attack" is sent.
        if (_attackResult.wantedMoney > 0)
        {
            shareType = TencentShareType.WantedIn;
            Global.currentFriendsHeadData.platformId = _attackResult.wantedSrcUid;
            SendQuietMessage("WantedJoin", _attackResult.platformUid);
        }
        else
        {
            if (_attackResult.IsDefend)
            {
                showShare = false;
            }
            else
            {
                if (_attackResult.leftHp > 0)
                {
                    showShare = false;
                }
                else
                {
                    shareType = TencentShareType.Destroyed;
                }
            }
            SendQuietMessage("Attack", _attackResult.platformUid);
        }
    }

    [XLua.GenHotfix]
    void SendQuietMessage(string type, string openid)
    {
        // Nothing is sent when the result's platform uid is empty or "0", during the novice guide,
        // or off the Tencent platform; the check reads _attackResult, which only the attack
        // constructor sets.
        if (string.IsNullOrEmpty(_attackResult.platformUid) || _attackResult.platformUid.Equals("0") || Global.userData.IsOnNoviceGuide)
        {
            return;
        }
        if (Global.platform == Platform.Tencent)
        {
            CSharpSingleton<QuietMgr>.Instance.SendQuiet(type, openid, null, null);
        }
    }

    [XLua.GenHotfix]
    public void SetInfoForMercy(LitJson.JsonData json, long mercyMoney)
    {
        // Any earlier notes are replaced by one mercy entry with empty text, and the share toggle
        // is on when the JSON "share" value is non-zero.
        showDetailEnable = false;
        showShare = !Global.isGuest && !Global.userData.IsOnNoviceGuide;
        shareIsOn = 0 != JsonUtils.GetInt(json, "share", 0);
        msgs = new Dictionary<ConfirmMsgType, string>();
        msgs.Add(ConfirmMsgType.mercy, string.Empty);
        content = string.Format(Language.GetText("UI.Confirm.Mercy"), string.Format("[${0}]", Utils.FormatNum(mercyMoney)));
    }

    [XLua.GenHotfix]
    public void SetInfoForSteal(LitJson.JsonData json)
    {
        // A null JSON leaves every field as it was.
        if (json == null)
        {
            return;
        }

        showShare = !Global.isGuest && !Global.userData.IsOnNoviceGuide && JsonUtils.GetInt(json, "share", 0) != 0;
        shareIsOn = !(JsonUtils.GetInt(json, "share", 0) == 0);
        showDetailEnable = true;
        msgs = new Dictionary<ConfirmMsgType, string>();
        if (json.Keys.Contains("via"))
        {
            SetExtraMsg(JsonUtils.GetArray(json, "via"));
        }

        // Police value 1 overrides the rest: notes from "via" are dropped, only an empty police
        // entry stays, and details are disabled.
        if (JsonUtils.GetInt(json, "police", 0) == 1)
        {
            msgs.Clear();
            msgs.Add(ConfirmMsgType.police, string.Empty);

            showDetailEnable = false;
        }
    }
}
