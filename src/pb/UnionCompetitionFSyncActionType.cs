/*
 * Protobuf-serialized enum of frame action kinds, numbered zero to nine; the numbers go on the
 * wire, so changing one breaks compatibility with existing peers.
 */
namespace pb
{
    using ProtoBuf;

    [ProtoContract]
    public enum UnionCompetitionFSyncActionType
    {
        /// <summary>
        /// Zero is the default value, so an unset action field reads as this.
        /// </summary>
        FrameActionTypeNone = 0,

        FrameActionTypeTeamJoin = 1,

        FrameActionTypeMemberOperationCorrect = 2,

        FrameActionTypeMemberOperationWrong = 3,

        FrameActionTypeCaptainCommandSpeedUp = 4,

        FrameActionTypeCaptainCommandTurnLeft = 5,

        FrameActionTypeCaptainCommandTurnRight = 6,

        FrameActionTypeMemberInsufficient = 7,

        FrameActionTypeMemberSufficient = 8,

        FrameActionTypeCompetitionFinish = 9
    }
}
