/*
 * Declares the enumerations that protobuf-net message contracts in the pb namespace use, each
 * marked [ProtoBuf.ProtoContract]. Members carry explicit numbers, and those numbers, not the
 * names, are what a serialized message holds, so both ends must agree on them; renumbering a
 * member changes what the other side reads. Every enum has a member equal to zero, which is the
 * value default(T) gives a field that was never set.
 */
namespace pb
{
    [ProtoBuf.ProtoContract]
    public enum ATTACK_DEFEND_TYPE
    {
        NotDefend = 0,
        ShieldDefend = 1,
        TurtleDefend = 2,
        MiniShieldDefend = 3,
        /// <summary>
        /// Manta jumps to 9, leaving 4 to 8 without names; casting one of those integers gives a
        /// value with no named member, so a switch over this enum falls to its default branch.
        /// </summary>
        Manta = 9,
    }

    [ProtoBuf.ProtoContract]
    public enum CmdId
    {
        CmdIdNone = 0,
        /// <summary>
        /// Values fall in bands of 2000xx, 2010xx and 2020xx. Commands from 201001 to 201011 step
        /// by two, while the notifications from 201013 to 201024 mostly step by one.
        /// </summary>
        CmdIdOnline = 200001,
        CmdIdUDPPing = 200002,
        CmdIdUnionCompetitionEnter = 201001,
        CmdIdUnionCompetitionExit = 201003,
        CmdIdUnionCompetitionCaptainCommand = 201005,
        CmdIdUnionCompetitionMemberOperation = 201007,
        CmdIdUnionCompetitionSwitchSide = 201009,
        CmdIdUnionCompetitionRestore = 201011,
        CmdIdUnionCompetitionArenaInfoNotify = 201013,
        CmdIdUnionCompetitionSwitchSideNotify = 201014,
        CmdIdUnionCompetitionMemberChangedNotify = 201015,
        CmdIdUnionCompetitionCaptainChangedNotify = 201016,
        CmdIdUnionCompetitionCaptainCommandNotify = 201017,
        CmdIdUnionCompetitionProcessInfoNotify = 201020,
        CmdIdUnionCompetitionSettlementNotify = 201021,
        CmdIdUnionCompetitionSettlementIncrementalNotify = 201022,
        CmdIdUnionCompetitionArenaTeamJoinNotify = 201023,
        CmdIdUnionCompetitionKickOutNotify = 201024,
        CmdIdUnionCompetitionFrameSync = 202000,
        CmdIdUnionCompetitionUdpLogin = 202003,
        CmdIdUnionCompetitionTeamReachFinishLine = 202005,
        CmdIdFSyncResendFrameReq = 202007,
    }

    [ProtoBuf.ProtoContract]
    public enum ERROR_CODE
    {
        ERR_INIT = 0,
        /// <summary>
        /// These numbers are on a different scale from the command enums, but 20001 also appears in
        /// SERVER_CMD; a raw int must be cast to the right enum type before its name means
        /// anything.
        /// </summary>
        ERR_USER_DATA_NOT_EXISTS = 9001,
        ERR_ROOM_TYPE_INVALID = 20001,
        ERR_ROOM_NOT_EXISTS = 20002,
        ERR_USER_OFFLINE = 20003,
        ERR_LOGIN_KEY_INVALID = 20004,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionCaptainCommand
    {
        CaptainCommandNone = 0,
        /// <summary>
        /// Speed-up and turn commands come in left and right pairs numbered 1 to 4;
        /// CaptainCommandEnd is 5.
        /// </summary>
        CaptainCommandSpeedUpLeft = 1,
        CaptainCommandSpeedUpRight = 2,
        CaptainCommandTurnLeft = 3,
        CaptainCommandTurnRight = 4,
        CaptainCommandEnd = 5,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionKickOutReason
    {
        KickOutUnkown = 0,
        KickOutUnpromoted = 1,
        KickOutGameOver = 2,
        KickOutServerMaintain = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionMemberOperation
    {
        MemberOperationNone = 0,
        /// <summary>
        /// LeftButton 1 and RightButton 2 share their numbers with ShipSideLeft and ShipSideRight
        /// below, so a cast between the two enums keeps the side.
        /// </summary>
        MemberOperationLeftButton = 1,
        MemberOperationRightButton = 2,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionMemberOperationResult
    {
        MemberOperationResultNone = 0,
        MemberOperationResultCorrect = 1,
        MemberOperationResultWrong = 2,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionRoundScheduleType
    {
        CompetitionRoundScheduleTypeNone = 0,
        /// <summary>
        /// Numbers rise in the listed order, NotStarted 1 through Finish 4, so an ordering
        /// comparison such as value &gt;= Running follows that sequence.
        /// </summary>
        CompetitionRoundScheduleTypeNotStarted = 1,
        CompetitionRoundScheduleTypeStandBy = 2,
        CompetitionRoundScheduleTypeRunning = 3,
        CompetitionRoundScheduleTypeFinish = 4,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionRoundType
    {
        CompetitionRoundTypeNone = 0,
        /// <summary>
        /// Round types also rise in order: Early 1, SemiFinal 2, Final 3.
        /// </summary>
        CompetitionRoundTypeEarly = 1,
        CompetitionRoundTypeSemiFinal = 2,
        CompetitionRoundTypeFinal = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum EnumUnionCompetitionShipSide
    {
        ShipSideNone = 0,
        ShipSideLeft = 1,
        ShipSideRight = 2,
    }

    [ProtoBuf.ProtoContract]
    public enum FORWARD_TYPE
    {
        FORWARD_TYPE_INIT = 0,
        FORWARD_TYPE_USER = 1,
        FORWARD_TYPE_ROOM = 2,
        FORWARD_TYPE_BROADCAST = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum LANGUAGE_TYPE
    {
        LANGUAGE_NONE = 0,
        LANGUAGE_ENGLISH = 1,
        LANGUAGE_CHINESE = 2,
        LANGUAGE_CHINESE_TRADITIONAL = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum MSG_TYPE
    {
        MSG_TYPE_INIT = 0,
        MSG_TYPE_TXT = 1,
        MSG_TYPE_IMG = 2,
        MSG_TYPE_VOICE = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum ONLINE_STATUS
    {
        ONLINE_STATUS_INIT = 0,
        ONLINE_STATUS_ONLINE = 1,
        ONLINE_STATUS_RETAIN = 2,
        ONLINE_STATUS_OFFLINE = 3,
    }

    [ProtoBuf.ProtoContract]
    public enum REWARD_TYPE
    {
        /// <summary>
        /// No member has the value 2: BABY 1 is followed by BROKEN 3. From there the values run
        /// without gaps up to PROP_RAND 33.
        /// </summary>
        NONE = 0,
        BABY = 1,
        BROKEN = 3,
        DIAMOND = 4,
        DUNGEONGUN = 5,
        FISH = 6,
        HEART = 7,
        MAGICBOTTLE = 8,
        MERCY = 9,
        MINISHIELD = 10,
        MONEY = 11,
        PIECE = 12,
        POLICE = 13,
        POWPIC = 14,
        POWPICAT8 = 15,
        SENT = 16,
        SNOWBALL = 17,
        SPEAKER = 18,
        SUMMON = 19,
        TILI = 20,
        TITLE = 21,
        TONGJILING = 22,
        UMBRELLA = 23,
        VIP = 24,
        PET1 = 25,
        PET2 = 26,
        PET3 = 27,
        PET4 = 28,
        PET5 = 29,
        PET6 = 30,
        PET7 = 31,
        PET_PIECE = 32,
        PROP_RAND = 33,
    }

    [ProtoBuf.ProtoContract]
    public enum ROOM_TYPE
    {
        /// <summary>
        /// Only the values 1 and 2 are named kinds of room; 0 is the unset value.
        /// </summary>
        ROOM_TYPE_INIT = 0,
        ROOM_TYPE_PERMANENT = 1,
        ROOM_TYPE_TEMPORARY = 2,
    }

    [ProtoBuf.ProtoContract]
    public enum SERVER_CMD
    {
        SERVER_CMD_INIT = 0,
        /// <summary>
        /// Each request is odd and its response is the next even number, so a response id is the
        /// request id plus 1; for example LOGIN_REQ 20001 pairs with LOGIN_RSP 20002.
        /// </summary>
        LOGIC_CMD_LOGIN_REQ = 20001,
        LOGIC_CMD_LOGIN_RSP = 20002,
        LOGIC_CMD_HEARTBEAT_REQ = 20003,
        LOGIC_CMD_HEARTBEAT_RSP = 20004,
        LOGIC_CMD_RECONNECT_REQ = 20005,
        LOGIC_CMD_RECONNECT_RSP = 20006,
        LOGIC_CMD_ENTER_ROOM_REQ = 20007,
        LOGIC_CMD_ENTER_ROOM_RSP = 20008,
        LOGIC_CMD_SEND_MSG_REQ = 20009,
        LOGIC_CMD_SEND_MSG_RSP = 20010,
        LOGIC_CMD_RECV_MSG_REQ = 20011,
        LOGIC_CMD_RECV_MSG_RSP = 20012,
        LOGIC_CMD_LEAVE_ROOM_REQ = 20013,
        LOGIC_CMD_LEAVE_ROOM_RSP = 20014,
    }
}
