/*
 * Turns message-center items from the server into display objects. ParseData first stores the
 * response's server time, which each constructor needs to compute its relative timeString. It then
 * resets the manager's reward counter and builds one subclass per item according to its type. Each
 * object is appended to the manager's list, and the notice-count event fires once at the end. The
 * base constructor fills the fields shared by all messages. Subclasses deserialize the
 * type-specific specData payload, set iconKey and a localized msg, and override the display hooks
 * they need.
 */
using System;
using System.Collections.Generic;
using Bowling;

public class MessageData
{
	/// <summary>
	/// Passing anylizeSubMsg as false skips sub-message parsing, so a subclass can parse the list
	/// itself with extra arguments, as MessageData_AttackCommon does.
	/// </summary>
	public MessageData(pb.MessageCenterMessageItem messageBase, bool anylizeSubMsg = true)
	{
		type = (MessageDataType)messageBase.type;
		name = messageBase.name;
		sex = (int)messageBase.sex;
		// A raw sex of 0 is stored as -1; any other value is kept as sent.
		if (sex == 0)
			sex = -1;
		// Age is server time minus message time in seconds; e.g. ServerTime 1000 and time 940 give
		// 60 seconds ago.
		timeString = Utils.GetTimeStringBeforeNow((int)(ServerTime - messageBase.time));
		iconKey = "system";
		starNum = (int)messageBase.star;
		isVip = (messageBase.vip == 1) ? true : false;
		friendType = (int)messageBase.friSrc;
		// A non-empty fbPic is used as is; otherwise the picture key is built from curPic, e.g.
		// curPic 3 gives "head/3".
		headPic = string.IsNullOrEmpty(messageBase.fbPic) ? string.Format("head/{0}", messageBase.curPic) : messageBase.fbPic;
		id = messageBase.id;
		uid = messageBase.uid.ToString();
		// expire is a relative duration added to the local clock; e.g. expire 3600 at local time
		// 5000 gives 8600. A value of 0 or less marks the message as never expiring.
		_expireTimestamp = messageBase.expire > 0 ? NewDays.LocalTimeStamp + messageBase.expire : NoExpireFlag;

        // Placeholder text that every subclass in this file replaces, in some cases only under a
        // condition. Unknown types keep it.
        msg = Language.GetText("UI.msg.unknown");

		_wantedName = messageBase.tName;

		if (anylizeSubMsg)
		{
			subMessageList = SubMessageData.ParseSubMessage(messageBase.subMessageList);
		}
	}

	const int NoExpireFlag = -1;

	public MessageDataType type;
	public string name;
	public int sex;
	public int id;
	public string timeString;
	public string iconKey;
	public string msg;
	public int starNum;
	public bool isVip;
	public int friendType;
	public string headPic;
	public bool canBeWanted;
	public string uid;

	public List<SubMessageData> subMessageList = new List<SubMessageData>();

	protected bool _isAttackByWanteder;
	protected string _wantedName;
	protected int _parentFriendUid;
	protected string _parentFriendName;
	/// <summary>
	/// Absolute local timestamp at which the message expires, or NoExpireFlag; read by
	/// CountDownText.
	/// </summary>
	private long _expireTimestamp = NoExpireFlag;

	/// <summary>
	/// Static and shared by every instance, so it holds the time of the latest ParseData call.
	/// </summary>
	static uint _serverTime;
	public static uint ServerTime
	{
		get { return _serverTime; }
		private set 
		{ 
			_serverTime = value;
		}
	}

	/// <summary>
	/// Appends to the manager's messageDataList without clearing it first.
	/// </summary>
	public static void ParseData(List<pb.MessageCenterMessageItem> messageList, uint rspServerTime)
	{
		ServerTime = rspServerTime;

		// Reset before the loop because the reward subclass constructors increment this counter as
		// they are built.
		MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount = 0;

		for (int i = 0; i < messageList.Count; i++)
		{
			var item = messageList[i];
			var messageType = (MessageDataType)item.type;

			MessageData data;
			switch (messageType)
			{
				case MessageDataType.WantedFinish:
					data = new MessageData_WantedFinish(item);
					break;
				case MessageDataType.AttackDefense:
					data = new MessageData_AttackDefense(item);
					break;
				case MessageDataType.AttackDamage:
					data = new MessageData_AttackDamage(item);
					break;
				case MessageDataType.AttackDestroy:
					data = new MessageData_AttackDestroy(item);
					break;
				case MessageDataType.Steal:
					data = new MessageData_Steal(item);
					break;
				case MessageDataType.SystemMessage:
					data = new MessageData_SystemMessage(item);
					break;
				case MessageDataType.WantedByOthers:
					data = new MessageData_WantedByOthers(item);
					break;
				case MessageDataType.SomeoneHelpWanted:
					data = new MessageData_SomeoneHelpWanted(item);
					break;
				case MessageDataType.FriendsWanted:
					data = new MessageData_FriendsWanted(item);
					break;
				case MessageDataType.PetRepair:
					data = new MessageData_PetRepair(item);
					break;
				case MessageDataType.Union:
					data = new MessageData_Union(item);
					break;
				case MessageDataType.EmptyPlanet:
					data = new MessageData_EmptyPlanet(item);
					break;
				case MessageDataType.InviteReward:
					data = new MessageData_InviteReward(item);
					break;
				case MessageDataType.SystemReward1:
					data = new MessageData_SystemReward1(item);
					break;
				case MessageDataType.SystemReward2:
					data = new MessageData_SystemReward2(item);
					break;
				case MessageDataType.RecallReward:
					data = new MessageData_RecallReward(item);
					break;
				case MessageDataType.CanEditReward:
					data = new MessageData_CanEditReward(item);
					break;
                case MessageDataType.InviteActionReward:
                    data = new MessageData_InviteActionReward(item);
                    break;
                case MessageDataType.InviteFollowUpReward:
                    data = new MessageData_InviteFollowUpReward(item);
                    break;
				case MessageDataType.DungeonInvite:
					data = new MessageData_DungeonInvite(item);
					break;
				case MessageDataType.DungeonReward:
					data = new MessageData_DungeonReward(item);
					break;
				case MessageDataType.ProtectProp:
					data = new MessageData_ProtectProp(item);
					break;
				case MessageDataType.PoliceProp:
					data = new MessageData_PoliceProp(item);
					break;
				case MessageDataType.MercyProp:
					data = new MessageData_MercyProp(item);
					break;
				case MessageDataType.Manta:
					data = new MessageData_Manta(item);
					break;
				case MessageDataType.FriendHelp:
					data = new MessageData_FriendHelp(item);
					break;
				case MessageDataType.CarnivalBomb:
					data = new MessageData_CarnivalBomb(item);
					break;
				case MessageDataType.CarnivalBombReward:
					data = new MessageData_CarnivalBombReward(item);
					break;
				case MessageDataType.Pet:
					data = new MessageData_Pet(item);
					break;
				case MessageDataType.Ask:
					data = new MessageData_Ask(item);
					break;
				case MessageDataType.VIPClaim:
					data = new MessageData_VIPClaim(item);
					break;
                // Unrecognised types still produce a base MessageData, which shows the
                // unknown-message text, and an error is logged.
                default:
					data = new MessageData(item);
					Debug.LogError("Unknow message type : " + messageType);
					break;
			}

			if (data != null)
			{
				MonoSingleton<MessageCenterMgr>.Instance.messageDataList.Add(data);
			}
		}

		// Fired once after every item has been added, so listeners see the final list and reward
		// count.
		EventCenter.Invoke(EventEnum.UpdateNoticeNum);

	}

	#region show info
    public virtual string ShowName
    {
        get
        {
            // Nicknames are cut by Utils.ShortenNick with a limit of 5; the subclasses that
            // override ShowName return their text unshortened.
            return Utils.ShortenNick(name, 5);
        }
    }

	public virtual string WantedType 
	{
		get 
		{
			// Base default; the attack, steal and wanted-warning subclasses return the tjType from
			// their payload instead.
			return string.Empty;
		}
	}

    protected string ShowWantedName
    {
        get
        {
            return Utils.ShortenNick(_wantedName, 5);
        }
    }

    protected string ShowParentFriendName
    {
        get
        {
            if (!string.IsNullOrEmpty(_parentFriendName))
                return Utils.ShortenNick(_parentFriendName, 5);
            return string.Empty;
        }
    }

    protected bool IsWantedNameEmpty
    {
        get
        {
            return string.IsNullOrEmpty(_wantedName);
        }
    }

	protected bool WantedAndAttackedBySelf
	{
		get { return _isAttackByWanteder; }
	}

    protected bool IsFriend
    {
        get
        {
            // Only friendType values 1 through 9 count as a friend; 0 and 10 or more do not.
            return friendType > 0 && friendType < 10;
        }
    }

    protected bool IsDegreeFriend
    {
        get
        {
            // In this file only MessageData_AttackCommon sets _parentFriendUid; other types keep 0
            // and are never degree friends.
            return _parentFriendUid > 0;
        }
    }

	public string CountDownText
	{
		get
		{
			// Remaining seconds are the expiry minus the current local time, e.g. 8600 - 8000
			// gives a 600-second countdown. Messages without an expiry show nothing.
			return _expireTimestamp != NoExpireFlag ? Utils.GetCountdownString((int)(_expireTimestamp - NewDays.LocalTimeStamp)) : string.Empty;
		}
	}
	#endregion

	#region helper
	/// <summary>
	/// 获取message文本后缀
	/// </summary>
	protected string GetIdentityPostfix(bool isSelf, bool isFriend, bool isDegreeFriend)
	{
		// Checks run in priority order: self, then friend, then friend-of-friend. If none applies,
		// the result is empty and the caller's base localization key is used unchanged.
		string postfix = string.Empty;
		if (isSelf)
		{
			postfix = "_self";
		}
		else if (isFriend)
		{
			postfix = "_friend";
		}
		else if (isDegreeFriend)
		{
			postfix = "_friendOffriend";
		}

		return postfix;
	}
	#endregion

	#region virtual
	/// <summary>
	/// 是否是联盟类型
	/// </summary>
	public bool IsUnionType()
    {
        return MessageDataType.Union == type;
    }

    /// <summary>
    /// 头像显示是否需要通过星星档级及Pro用户获取
    /// </summary>
    public bool HeadNeedStarAndBound()
    {
        // Union and dungeon messages are excluded; every other type returns true.
        return type != MessageDataType.Union && type != MessageDataType.DungeonInvite && type != MessageDataType.DungeonReward;
    }

	public bool IsAskType()
	{
		return MessageDataType.Ask == type;
	}

	public virtual bool IsShowStarNum()
    {
        return true;
    }

    public virtual string GetHandleButtonText()
    {
        return Language.GetText("UI.msg.get");
    }

    public virtual bool IsShowHandleButton()
    {
        return false;
    }

    /// <summary>
    /// Default claim path: asks the manager to fetch the reward for this message id and passes on
    /// the callback with the success flag.
    /// </summary>
    public virtual void OnClickHandleButton(System.Action<bool> getRewardCallback)
    {
		CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetReward(id, getRewardCallback));
    }

	public bool IsBombBoomVictimMsg()
	{
		if (type != MessageDataType.CarnivalBomb)
			return false;
		// Relies on ParseData always building MessageData_CarnivalBomb for this type, so the cast
		// yields that subclass.
		return (this as MessageData_CarnivalBomb).IsVictimBoomMsg();
	}
	#endregion
}

public class MessageData_WantedFinish : MessageData
{
	public MessageData_WantedFinish(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "wanted";
        msg = Language.GetText("UI.msg.wantedCompleted");
	}
}

public class MessageData_AttackCommon : MessageData
{
	/// <summary>
	/// Base sub-message parsing is turned off here because the list is parsed further down with the
	/// attacker-wanted flag.
	/// </summary>
	public MessageData_AttackCommon(pb.MessageCenterMessageItem message)
		: base(message, false)
	{
		// If deserialization yields null, the wanted, friend-of-friend and canBeWanted fields keep
		// their defaults, and subclasses fall to the default switch branch.
		_innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemAttackCommon>(message.specData);

		if (_innerMsg != null)
		{
			_isAttackByWanteder = 1 == _innerMsg.attackerWanted;
			// With no entry in toFriends, uint.MaxValue cast to int becomes -1, so IsDegreeFriend
			// is false. Otherwise the first entry is taken as the linking friend.
			_parentFriendUid = (int)(_innerMsg.toFriends.Count > 0 ? _innerMsg.toFriends[0] : uint.MaxValue);
			if (IsDegreeFriend)
			{
				// If the linking friend is not in the local friend list, the name is empty and
				// ShowParentFriendName returns empty.
				var data = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(_parentFriendUid);
				_parentFriendName = null == data ? string.Empty : data.name;
			}
			_wantedType = _innerMsg.tjType;
			canBeWanted = (1 == _innerMsg.tj);
		}

		// Parsed after _isAttackByWanteder is set so that the flag reaches each sub-message.
		subMessageList = SubMessageData.ParseSubMessage(message.subMessageList, _isAttackByWanteder);
	}
	
	protected pb.MessageCenterMessageItemAttackCommon _innerMsg;
	string _wantedType;

	public override string WantedType
	{
		get 
		{
			return _wantedType;
		}
	}
}

public class MessageData_AttackDefense : MessageData_AttackCommon
{
	public MessageData_AttackDefense(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "defensed";
		// A null payload is treated as attackSrc 0, which lands in the default branch.
		switch (_innerMsg != null ? _innerMsg.attackSrc : 0)
		{
			// Source 3 uses the wantedBeAttacked keys with the wanted player's name. The postfix
			// is "_self" or "_friend", or the icon-based "_defensed" for friend-of-friend and
			// unrelated cases. An unrelated attacker therefore gives the key
			// "UI.msg.wantedBeAttacked_defensed".
			case 3:
				string postfix = GetIdentityPostfix(WantedAndAttackedBySelf, IsFriend, IsDegreeFriend);
				if (IsDegreeFriend || string.IsNullOrEmpty(postfix))
				{
					postfix = string.Format("_{0}", iconKey);
				}
				msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), ShowWantedName);
				break;
			case 1:
				// The revenge text's argument is a localized "your friend" when the attacker is a
				// friend, otherwise empty.
				msg = string.Format(Language.GetText("UI.msg.tryAttack_Revenge"), IsFriend ? Language.GetText("Common.YourFriend") : string.Empty);
				break;
			case 2:
			default:
				// isSelf is passed as false, so only "_friend", "_friendOffriend" or no postfix
				// apply. The arguments are the linking friend's name and then the attacker's name.
				msg = string.Format(Language.GetText("UI.msg.tryAttack" + GetIdentityPostfix(false, IsFriend, IsDegreeFriend)), ShowParentFriendName, ShowName);
				break;
		}
	}
}

public class MessageData_AttackDamage : MessageData_AttackCommon
{
	public MessageData_AttackDamage(pb.MessageCenterMessageItem message)
		: base(message)
	{
		// Same branch structure as MessageData_AttackDefense, with the damage keys; the source-3
		// fallback postfix is "_damaged".
		iconKey = "damaged";

		switch (_innerMsg != null ? _innerMsg.attackSrc : 0)
		{
			case 3:
				string postfix = GetIdentityPostfix(WantedAndAttackedBySelf, IsFriend, IsDegreeFriend);
				if (IsDegreeFriend || string.IsNullOrEmpty(postfix))
				{
					postfix = string.Format("_{0}", iconKey);
				}
				msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), ShowWantedName);
				break;
			case 1:
				msg = string.Format(Language.GetText("UI.msg.damage_Revenge"), IsFriend ? Language.GetText("Common.YourFriend") : string.Empty);
				break;
			case 2:
			default:
				msg = string.Format(Language.GetText("UI.msg.damage" + GetIdentityPostfix(false, IsFriend, IsDegreeFriend)), ShowParentFriendName, ShowName);
				break;
		}
	}
}

public class MessageData_AttackDestroy : MessageData_AttackCommon
{
	public MessageData_AttackDestroy(pb.MessageCenterMessageItem message)
		: base(message)
	{
		// Same branch structure as MessageData_AttackDefense, with the destroy keys; the source-3
		// fallback postfix is "_destroyed".
		iconKey = "destroyed";
		switch (_innerMsg != null ? _innerMsg.attackSrc : 0)
		{
			case 3:
				string postfix = GetIdentityPostfix(WantedAndAttackedBySelf, IsFriend, IsDegreeFriend);
				if (IsDegreeFriend || string.IsNullOrEmpty(postfix))
				{
					postfix = string.Format("_{0}", iconKey);
				}
				msg = string.Format(Language.GetText("UI.msg.wantedBeAttacked" + postfix), ShowWantedName);
				break;
			case 1:
				msg = string.Format(Language.GetText("UI.msg.destroy_Revenge"), IsFriend ? Language.GetText("Common.YourFriend") : string.Empty);
				break;
			case 2:
			default:
				msg = string.Format(Language.GetText("UI.msg.destroy" + GetIdentityPostfix(false, IsFriend, IsDegreeFriend)), ShowParentFriendName, ShowName);
				break;
		}
	}
}

public class MessageData_Steal : MessageData
{
	public MessageData_Steal(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "steal";
		var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemSteal>(message.specData);
		if (null != innerMsg)
		{
			var stolenMoneyString = innerMsg.stealMoney.ToString();

			// The friend-of-friend text takes three arguments: linking friend, thief and amount.
			// The other variants take only the stolen amount.
			object[] parameters = IsDegreeFriend ? new object[] { ShowParentFriendName, ShowName, stolenMoneyString } : new object[] { stolenMoneyString };
			msg = string.Format(Language.GetText("UI.msg.steal" + GetIdentityPostfix(false, IsFriend, IsDegreeFriend)), parameters);

			_wantedType = innerMsg.tjType;
			canBeWanted = (1 == innerMsg.tj);
		}
	}

	string _wantedType;

	public override string WantedType
	{
		get
		{
			return _wantedType;
		}
	}
}

public class MessageData_SystemMessage : MessageData
{
	public MessageData_SystemMessage(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "speaker";
		var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemSystemMessage>(message.specData);
		if (null != innerMsg)
		{
			msg = innerMsg.desc;
			_title = innerMsg.title;
			// The notice image is loaded from the CDN path, replacing the avatar chosen in the
			// base constructor.
			headPic = string.Format("{0}img/notice/{1}", Global.CdnUrl, innerMsg.img);
		}
	}

	string _title;
	
	public override bool IsShowStarNum()
	{
		return false;
	}

	/// <summary>
	/// Shows the notice title unshortened in place of the sender nickname; it stays null if the
	/// payload failed to deserialize.
	/// </summary>
	public override string ShowName
	{
		get
		{
			return _title;
		}
	}
}

public class MessageData_WantedByOthers : MessageData
{
	public MessageData_WantedByOthers(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "selfWanted";
		// The text is built before the payload is read, so it depends only on the base friend
		// fields and sender name.
		msg = string.Format(Language.GetText("UI.msg.wantedWarning" + GetIdentityPostfix(false, IsFriend, IsDegreeFriend)), ShowParentFriendName, ShowName);
		var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemWantedByOthers>(message.specData);
		if (null != innerMsg)
		{
			_wantedType = innerMsg.tjType;
			canBeWanted = (innerMsg.tj == 1);
		}
	}


	string _wantedType;

	public override string WantedType
	{
		get
		{
			return _wantedType;
		}
	}
}

public class MessageData_SomeoneHelpWanted : MessageData
{
	public MessageData_SomeoneHelpWanted(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "wanted";
		msg = string.Format(Language.GetText("UI.msg.wantedNotice"), ShowWantedName);
	}
}

public class MessageData_FriendsWanted : MessageData
{
	public MessageData_FriendsWanted(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "wanted";
		msg = string.Format(Language.GetText("UI.msg.friendIssueWanted"), ShowWantedName);
	}
}

public class MessageData_PetRepair : MessageData
{
	public MessageData_PetRepair(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "repair";

		// The message is presented as coming from the current user, so name, avatar and stars are
		// taken from the local user data.
		name = Global.userData.nick;
		headPic = Global.userData.headUrl;
		starNum = Global.userData.stars;

		msg = Language.GetText("UI.msg.repairBuilding");
	}
}

public class MessageData_Union : MessageData
{
	public MessageData_Union(pb.MessageCenterMessageItem message)
		: base(message)
	{
        var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemUnion>(message.specData);
        if (null != innerMsg)
        {
            name = innerMsg.familyName;
            // The text is derived from the payload's sign value and a description of the member's
            // position.
            msg = CSharpSingleton<UnionManager>.Instance.UUtils.GetMessageAboutUnion(innerMsg.sign,CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionMemberTypeDesc((UnionMemberType)((int)(innerMsg.position))));
            unionIcon = (int)innerMsg.icon;
        }
        iconKey = "union";
	}

    public int unionIcon = 0;

}

public class MessageData_EmptyPlanet : MessageData
{
	public MessageData_EmptyPlanet(pb.MessageCenterMessageItem message)
		: base(message)
	{
		iconKey = "emptyPlanet";
		// Fixed system avatar and a sex of -1, replacing the sender fields from the base
		// constructor.
		headPic = "head/27";
		sex = -1;
		name = Language.GetText("UI.FreeSpins.Boom");
		msg = Language.GetText("UI.msg.emptyPlanet");
	}

	public override bool IsShowStarNum()
	{
		return false;
	}
}

public class MessageData_InviteReward : MessageData
{
    public MessageData_InviteReward(pb.MessageCenterMessageItem message)
        : base(message)
    {
        msg = Language.GetText("UI.msg.inviteSuc");
        // Counted in the manager's reward total that ParseData resets before each batch.
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override bool IsShowHandleButton()
    {
        return true;
    }

    public override string GetHandleButtonText()
    {
        return Language.GetText("UI.msg.GoToGetReward");
    }

    public override void OnClickHandleButton(Action<bool> getRewardCallback)
    {
		// Claims by the sender uid through GetInviteReward, unlike the base claim, which uses the
		// message id.
		CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.GetInviteReward(uid, getRewardCallback));
    }
}

public class MessageData_SystemReward1 : MessageData
{
    public MessageData_SystemReward1(pb.MessageCenterMessageItem message)
        : base(message)
    {
        var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemSystemReward>(message.specData);
        // A missing payload yields an empty description, but the sent-reward template is still
        // formatted.
        string rewardDescription = null != innerMsg ? PropertyUtils.GetRewardDescription(new RewardData(innerMsg.reward)) : string.Empty;

        msg = string.Format(Language.GetText("UI.actionBonus.sent"), rewardDescription);
        name = Language.GetText("UI.FreeSpins.Boom");
        headPic = "head/27";

        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override bool IsShowHandleButton()
    {
        return true;
    }

    public override string ShowName
    {
        get
        {
            // Returns the localized system name unshortened.
            return name;
        }
    }
}

public class MessageData_SystemReward2 : MessageData
{
    public MessageData_SystemReward2(pb.MessageCenterMessageItem message)
        : base(message)
    {
        var innerMsg = ProtocolHelper.Deserialize<pb.MessageCenterMessageItemSystemReward>(message.specData);
        var rewardDescription = null != innerMsg ? PropertyUtils.GetRewardDescription(new RewardData(innerMsg.reward)) : string.Empty;
        // The template is applied only when the description is non-empty; otherwise the base
        // unknown-message text remains.
        if (!string.IsNullOrEmpty(rewardDescription))
            msg = string.Format(Language.GetText("UI.actionBonus.sent"), rewardDescription);

        name = Language.GetText("UI.FreeSpins.Boom");
        headPic = "head/27";

        // A message with id -10001 gets this fixed text instead of any reward description.
        if (id == -10001)
            msg = Language.GetText("UI.actionBonus.powPicAt8");

        // Counted in the same reward total as the other reward types.
        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount++;
    }

    public override bool IsShowStarNum()
    {
        return false;
    }

    public override bool IsShowHandleButton()
    {
        return true;
    }

    public override string ShowName
    {
        get
        {
            // Like SystemReward1, shows the system name without shortening.
            return name;
        }
    }
}
