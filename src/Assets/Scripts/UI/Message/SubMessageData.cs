/*
 * Turns a list of protobuf sub-messages into display objects, each giving a shortened name, an
 * icon sprite and a localized text line for the message drop-down. ParseSubMessage reads each
 * entry's subType as a SubMsgType and builds the matching subclass. That subclass copies from the
 * message only the fields it needs. Each subclass overrides IconSprite and MsgContent, and both
 * are computed again on every read rather than stored, so a language change shows up on the next
 * read.
 */
using pb;
using System.Collections.Generic;
using UnityEngine;

public class SubMessageData
{
    /// <summary>
    /// Set only by the MiniShield, BeProtectedTakeEffect and ProtectFriendTakeEffect constructors;
    /// other subclasses leave it null.
    /// </summary>
    public string name;

    /// <summary>
    /// Recomputed on each read through Utils.ShortenNick with a limit of 5. It is used by the texts
    /// that insert a player name.
    /// </summary>
    public string ShowName{ get {
            return Utils.ShortenNick(name, 5);
        }
    }

    /// <summary>
    /// These base versions return a null sprite and an empty string, and every subclass below
    /// overrides both properties.
    /// </summary>
    public virtual Sprite IconSprite
    {
        get
        {
            return null;
        }
    }

    public virtual string MsgContent
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns an empty list, never null, when the input is null. The result keeps input order, but
    /// entries whose subType matches no case are dropped, so it can be shorter than the input. The
    /// flag reaches Wanted entries only.
    /// </summary>
    public static List<SubMessageData> ParseSubMessage(List<MessageCenterMessageItemSubMessage> subMessages, bool isWantedEqualsAttacker = false)
    {
        List<SubMessageData> list = new List<SubMessageData>();
        if (null == subMessages)
        {
            return list;
        }

        for (int i = 0; i < subMessages.Count; i++)
        {
            // Any number casts to SubMsgType, so a value without a case simply falls through the
            // switch without error.
            var subMsgType = (SubMsgType)subMessages[i].subType;
            switch (subMsgType)
            {
                case SubMsgType.Wanted:
                    list.Add(new SubMessageData_Wanted(subMessages[i], isWantedEqualsAttacker));
                    break;

                case SubMsgType.GoldFish:
                    list.Add(new SubMessageData_GoldFish(subMessages[i]));
                    break;

                case SubMsgType.ElectricEel:
                    list.Add(new SubMessageData_ElectricEel(subMessages[i]));
                    break;

                case SubMsgType.Turtle:
                    list.Add(new SubMessageData_Turtle(subMessages[i]));
                    break;

                case SubMsgType.Octopus:
                    list.Add(new SubMessageData_Octopus(subMessages[i]));
                    break;

                case SubMsgType.PetStar:
                    list.Add(new SubMessageData_PetStar(subMessages[i]));
                    break;

                case SubMsgType.Shark:
                    list.Add(new SubMessageData_Shark(subMessages[i]));
                    break;

                case SubMsgType.Manta:
                    list.Add(new SubMessageData_Manta(subMessages[i]));
                    break;

                case SubMsgType.MiniShield:
                    list.Add(new SubMessageData_MiniShield(subMessages[i]));
                    break;

                case SubMsgType.BeProtectedTakeEffect:
                    list.Add(new SubMessageData_BeProtectedTakeEffect(subMessages[i]));
                    break;

                case SubMsgType.ProtectFriendTakeEffect:
                    list.Add(new SubMessageData_ProtectFriendTakeEffect(subMessages[i]));
                    break;

                case SubMsgType.MercyTrigger:
                    list.Add(new SubMessageData_MercyTrigger(subMessages[i]));
                    break;
                
				case SubMsgType.PoliceTrigger:
                    list.Add(new SubMessageData_PoliceTrigger(subMessages[i]));
                    break;
           }
        }

        return list;
    }
}

/// <summary>
/// Uses the target name from tName rather than the base name field, and shows a fixed wanted icon
/// instead of one chosen by pet id.
/// </summary>
public class SubMessageData_Wanted : SubMessageData
{
    public bool hasTongJiLing;
    public string userName;

    private bool _isAttackByWanteder;

    public SubMessageData_Wanted(MessageCenterMessageItemSubMessage message, bool isWantedEqualsAttacker)
    {
        // Only tj equal to 1 reads as true; 0, 2 or any other value is false.
        hasTongJiLing = 1u == message.tj;
        userName = message.tName;
        _isAttackByWanteder = isWantedEqualsAttacker;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.wanted);
        }
    }

    public override string MsgContent
    {
        get
        {
            // With the flag set, the key becomes "UI.msg.wantedBeAttacked_self", otherwise
            // "UI.msg.wantedBeAttacked". The user name, shortened with the same limit of 5 as
            // ShowName, fills the first placeholder.
            return string.Format(Language.GetText("UI.msg.wantedBeAttacked" + (_isAttackByWanteder ? "_self" : string.Empty), true), Utils.ShortenNick(userName, 5));
        }
    }
}

/// <summary>
/// The pet id is cast straight to ConfirmMsgType to pick the icon. Pet ids and that enum's values
/// must therefore line up, and the same holds for every pet-based subclass below.
/// </summary>
public class SubMessageData_GoldFish : SubMessageData
{
    public int petID;
    public int petAddMoney;

    public SubMessageData_GoldFish(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
        petAddMoney = (int)message.petAddMoney;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            // The added money fills the text's first placeholder.
            return string.Format(Language.GetText("UI.msg.GoldFish", true), petAddMoney);
        }
    }
}

public class SubMessageData_ElectricEel : SubMessageData
{
    public int petID;
    public bool hasShield;

    public SubMessageData_ElectricEel(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
        // Only a shield value of exactly 1 reads as true.
        hasShield = 1u == message.shield;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.ElectricEelAttack", true);
        }
    }
}

public class SubMessageData_Turtle : SubMessageData
{
    public int petID;
    public int defenseType;

    public SubMessageData_Turtle(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
        defenseType = (int)message.dfType;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            // A defense type of exactly 2 shows the turtle text; any other value, including 0,
            // falls back to the shield text.
            if (2 == defenseType)
            {
                return Language.GetText("UI.msg.TurtleProtect", true);
            }
            else
            {
                return Language.GetText("UI.msg.ShieldProtect", true);
            }
        }
    }
}

public class SubMessageData_Octopus : SubMessageData
{
    public int petID;

    public SubMessageData_Octopus(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            // With no arguments, the localized text comes back unchanged unless it contains
            // braces. Doubled braces collapse to single ones, and a placeholder such as {0} throws
            // FormatException.
            return string.Format(Language.GetText("UI.msg.Octopus", true));
        }
    }
}

/// <summary>
/// Keeps only the pet id for the icon and shows a fixed text, as Shark and Manta do below.
/// </summary>
public class SubMessageData_PetStar : SubMessageData
{
    public int petID;

    public SubMessageData_PetStar(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.repairBuilding", true);
        }
    }
}

public class SubMessageData_Shark : SubMessageData
{
    public int petID;

    public SubMessageData_Shark(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.SharkAttack", true);
        }
    }
}

public class SubMessageData_Manta : SubMessageData
{
    public int petID;

    public SubMessageData_Manta(MessageCenterMessageItemSubMessage message)
    {
        petID = (int)message.petId;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite((ConfirmMsgType)petID);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.MantaAttack", true);
        }
    }
}

/// <summary>
/// Uses a fixed icon instead of a pet id and inserts the shortened name into its text.
/// </summary>
public class SubMessageData_MiniShield : SubMessageData
{
    public SubMessageData_MiniShield(MessageCenterMessageItemSubMessage message)
    {
        name = message.name;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.miniShield);
        }
    }

    public override string MsgContent
    {
        get
        {
            return string.Format(Language.GetText("UI.msg.miniShieldProtect", true), ShowName);
        }
    }
}

/// <summary>
/// Copies the name, but its text is returned as-is without inserting it. It shares the protect icon
/// with ProtectFriendTakeEffect, which does insert the name.
/// </summary>
public class SubMessageData_BeProtectedTakeEffect : SubMessageData
{
    public SubMessageData_BeProtectedTakeEffect(MessageCenterMessageItemSubMessage message)
    {
        name = message.name;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.protect);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.SubMsg.BeProtectedTakeEffect", true);
        }
    }
}

public class SubMessageData_ProtectFriendTakeEffect : SubMessageData
{
    public SubMessageData_ProtectFriendTakeEffect(MessageCenterMessageItemSubMessage message)
    {
        name = message.name;
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.protect);
        }
    }

    public override string MsgContent
    {
        get
        {
            return string.Format(Language.GetText("UI.msg.SubMsg.ProtectTakeEffect", true), ShowName);
        }
    }
}

public class SubMessageData_MercyTrigger : SubMessageData
{
    /// <summary>
    /// Takes nothing from the message: both the icon and the text are fixed.
    /// </summary>
    public SubMessageData_MercyTrigger(MessageCenterMessageItemSubMessage message)
    {
    }

    public override Sprite IconSprite
    {
        get
        {
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.mercy);
        }
    }

    public override string MsgContent
    {
        get
        {
            return Language.GetText("UI.msg.SubMsg.mercy", true);
        }
    }
}
