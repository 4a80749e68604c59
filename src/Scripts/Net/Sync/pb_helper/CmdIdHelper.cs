/*
 * Maps protobuf message types to command ids and back, with separate tables for sent and received
 * messages. The static constructor fills the type-to-id tables once. The id-to-type tables are
 * built from them on the first GetSendMsgType or GetRecvMsgType call and then reused. Lookups by
 * type return CmdIdNone for an unregistered type, and lookups by id return null for an unknown id.
 */
using System;
using System.Collections.Generic;
using event_sync.client.net.message;
using UnityEngine;

namespace pb_helper
{
    public class PbMsgToCmdIdMapper
    {
        /// <summary>
        /// Runs once, before the class is first used. Dictionary.Add throws on a repeated type, so
        /// each type can be registered only once per table. A throw here would surface as
        /// TypeInitializationException on every later use of the class.
        /// </summary>
        static PbMsgToCmdIdMapper()
        {
            s_typeIdMapSend = new Dictionary<Type, pb.CmdId>();
            // The send table holds outgoing request types and is read by GetSendMsgCmdId.
            s_typeIdMapSend.Add(typeof(pb.OnlineReq), pb.CmdId.CmdIdOnline);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionEnterReq), pb.CmdId.CmdIdUnionCompetitionEnter);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionWantExitReq), pb.CmdId.CmdIdUnionCompetitionExit);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionCaptainCommandReq), pb.CmdId.CmdIdUnionCompetitionCaptainCommand);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionMemberOperationReq), pb.CmdId.CmdIdUnionCompetitionMemberOperation);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionUdpLoginReq), pb.CmdId.CmdIdUnionCompetitionUdpLogin);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionReachFinishLineReq), pb.CmdId.CmdIdUnionCompetitionTeamReachFinishLine);
            s_typeIdMapSend.Add(typeof(pb.FSyncResendFrameReq), pb.CmdId.CmdIdFSyncResendFrameReq);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionSwitchSideReq), pb.CmdId.CmdIdUnionCompetitionSwitchSide);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionUDPPingReq), pb.CmdId.CmdIdUDPPing);
            s_typeIdMapSend.Add(typeof(pb.UnionCompetitionRestoreReq), pb.CmdId.CmdIdUnionCompetitionRestore);
            

            // The receive table holds responses and server notifications. Many ids match the send
            // table, because a request and its response share one command id.
            s_typeIdMapRecv = new Dictionary<Type, pb.CmdId>();
            s_typeIdMapRecv.Add(typeof(pb.OnlineRsp), pb.CmdId.CmdIdOnline);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionEnterRsp), pb.CmdId.CmdIdUnionCompetitionEnter);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionWantExitRsp), pb.CmdId.CmdIdUnionCompetitionExit);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionCaptainCommandRsp), pb.CmdId.CmdIdUnionCompetitionCaptainCommand);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionMemberOperationRsp), pb.CmdId.CmdIdUnionCompetitionMemberOperation);
            s_typeIdMapRecv.Add(typeof(pb.FSyncFrameNotify), pb.CmdId.CmdIdUnionCompetitionFrameSync);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionUdpLoginRsp), pb.CmdId.CmdIdUnionCompetitionUdpLogin);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionReachFinishLineRsp), pb.CmdId.CmdIdUnionCompetitionTeamReachFinishLine);
            s_typeIdMapRecv.Add(typeof(pb.FSyncResendFrameReq), pb.CmdId.CmdIdFSyncResendFrameReq);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionSwitchSideRsp), pb.CmdId.CmdIdUnionCompetitionSwitchSide);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionArenaInfoNotify), pb.CmdId.CmdIdUnionCompetitionArenaInfoNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionArenaTeamJoinNotify), pb.CmdId.CmdIdUnionCompetitionArenaTeamJoinNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionSwitchSideNotify), pb.CmdId.CmdIdUnionCompetitionSwitchSideNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionMemberChangedNotify), pb.CmdId.CmdIdUnionCompetitionMemberChangedNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionCaptainChangedNotify), pb.CmdId.CmdIdUnionCompetitionCaptainChangedNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionCaptainCommandNotify), pb.CmdId.CmdIdUnionCompetitionCaptainCommandNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionProcessInfoNotify), pb.CmdId.CmdIdUnionCompetitionProcessInfoNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionSettlementNotify), pb.CmdId.CmdIdUnionCompetitionSettlementNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionSettlementIncrementalNotify), pb.CmdId.CmdIdUnionCompetitionSettlementIncrementalNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionKickOutNotify), pb.CmdId.CmdIdUnionCompetitionKickOutNotify);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionUDPPingRsp), pb.CmdId.CmdIdUDPPing);
            s_typeIdMapRecv.Add(typeof(pb.UnionCompetitionRestoreRsp), pb.CmdId.CmdIdUnionCompetitionRestore);
            
        }

        /// <summary>
        /// Built on the first call only, with the enum cast to uint as the key; if two types shared
        /// an id, the indexer would keep just one of them.
        /// </summary>
        static void RevertSendMap()
        {
            if (s_idTypeMapSend == null)
            {
                s_idTypeMapSend = new Dictionary<uint, Type>();
                foreach (var item in s_typeIdMapSend)
                {
                    s_idTypeMapSend[(uint)item.Value] = item.Key;
                }
            }
        }

        /// <summary>
        /// The same one-time inversion for the receive table; nothing rebuilds it afterward.
        /// </summary>
        static void RevertRecvMap()
        {
            if (s_idTypeMapRecv == null)
            {
                s_idTypeMapRecv = new Dictionary<uint, Type>();
                foreach (var item in s_typeIdMapRecv)
                {
                    s_idTypeMapRecv[(uint)item.Value] = item.Key;
                }
            }
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass of a registered type yields CmdIdNone, and
        /// a null msg throws at GetType.
        /// </summary>
        public static pb.CmdId GetSendMsgCmdId(ProtoBuf.IExtensible msg)
        {
            return s_typeIdMapSend.ContainsKey(msg.GetType()) ?
                s_typeIdMapSend[msg.GetType()] : pb.CmdId.CmdIdNone;
        }

        /// <summary>
        /// Builds the reverse table on first use, then returns the registered type or null.
        /// </summary>
        public static Type GetSendMsgType(pb.CmdId cmdId)
        {
            RevertSendMap();
            return s_idTypeMapSend.ContainsKey((uint)cmdId) ?
                s_idTypeMapSend[(uint)cmdId] : null;
        }

        /// <summary>
        /// Receive-side counterpart of GetSendMsgCmdId, with the same exact-type rule.
        /// </summary>
        public static pb.CmdId GetRecvMsgCmdId(ProtoBuf.IExtensible msg)
        {
            return s_typeIdMapRecv.ContainsKey(msg.GetType()) ?
                s_typeIdMapRecv[msg.GetType()] : pb.CmdId.CmdIdNone;
        }

        public static Type GetRecvMsgType(pb.CmdId cmdId)
        {
            RevertRecvMap();
            return s_idTypeMapRecv.ContainsKey((uint)cmdId) ?
                s_idTypeMapRecv[(uint)cmdId] : null;
        }

        /// <summary>
        /// Forward tables, filled by the static constructor.
        /// </summary>
        private static Dictionary<Type, pb.CmdId> s_typeIdMapSend;
        private static Dictionary<Type, pb.CmdId> s_typeIdMapRecv;
        /// <summary>
        /// Reverse tables, which stay null until RevertSendMap or RevertRecvMap first runs.
        /// </summary>
        private static Dictionary<uint, Type> s_idTypeMapSend;
        private static Dictionary<uint, Type> s_idTypeMapRecv;
    }
}
