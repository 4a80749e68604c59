// Stand-in for the game's union competition server: unionComp/* routes, the TCP channel (PtlPackage frames) and the UDP frame sync.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;
using pb;

namespace GameServer
{
    public class RaceTeam
    {
        public Union Union;
        public uint PosIndex;
        public EnumUnionCompetitionCaptainCommand Command;
        public ulong CommandTime;
        public uint FinishFrame;
        public readonly Dictionary<int, EnumUnionCompetitionShipSide> Sides = new Dictionary<int, EnumUnionCompetitionShipSide>();
        public readonly Dictionary<int, EnumUnionCompetitionMemberOperation> Operations = new Dictionary<int, EnumUnionCompetitionMemberOperation>();
    }

    public class Race
    {
        public ulong StartAt, EndAt;
        public uint FrameIndex, ImpIndex;
        public readonly List<RaceTeam> Teams = new List<RaceTeam>();
        // The frames that carry actions (impFrameIndex > 0); the frames between them are empty.
        public readonly List<FSyncFrame> Frames = new List<FSyncFrame>();
        public readonly List<FSyncAction> Pending = new List<FSyncAction>();
    }

    public partial class Union
    {
        public bool CompApplied;
    }

    public partial class World
    {
        public readonly Race Race = new Race();
    }

    public partial class Server
    {
        public const int RaceSeconds = 600, FrameMilli = 100, CommandCd = 5;
        // The course (UnionCompetitionMap.bytes): open water of CourseWidth x CourseHeight in cells of CourseCell, from the start on the left to the
        // finish strip on the right; positions are in thousandths.
        public const int CourseWidth = 1000, CourseHeight = 100, CourseCell = 10, CourseFinish = 50;
        private TcpListener _compTcp;
        private UdpClient _compUdp;
        // Competition links by uid: the TCP stream and the UDP endpoint the player logged in from.
        private readonly Dictionary<int, NetworkStream> _compStreams = new Dictionary<int, NetworkStream>();
        private readonly Dictionary<int, IPEndPoint> _compUdpEnds = new Dictionary<int, IPEndPoint>();
        private Timer _frameTimer;

        static ulong CompMilli { get { return (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        static T CompBody<T>(Request r) where T : new()
        {
            string raw = r.Get("_body");
            return raw == "" ? new T() : Serializer.Deserialize<T>(new MemoryStream(Convert.FromBase64String(raw)));
        }

        // A protobuf request names its player in head.uid.
        Player CompPlayer(Request r, RequestHead head)
        {
            return head != null && World.Find((int)head.uid) != null ? World.Find((int)head.uid) : r.Player;
        }

        void AddCompetition()
        {
            _compTcp = new TcpListener(IPAddress.Loopback, 0);
            _compTcp.Start();
            _compUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            ClientGeneral["UnionCompetitionTcpServerPort"] = ((IPEndPoint)_compTcp.LocalEndpoint).Port.ToString();
            ClientGeneral["UnionCompetitionUdpServerPort"] = ((IPEndPoint)_compUdp.Client.LocalEndPoint).Port.ToString();
            Configs[ConfigKeys.UnionCompetitionMapConfig] = () =>
            {
                var maps = new UnionCompetitionMapConfigAry();
                var open = new byte[(CourseWidth / CourseCell * (CourseHeight / CourseCell) + 7) / 8];
                Array.Fill(open, (byte)0xFF);
                maps.ary.Add(new UnionCompetitionMapConfig
                {
                    mapId = "1", version = "1", totalWidth = CourseWidth, totalHeight = CourseHeight, cellLength = CourseCell,
                    startX = CourseFinish * 1000, startY = CourseHeight / 2 * 1000, destBottomLeftX = (CourseWidth - CourseFinish) * 1000, destBottomLeftY = 0,
                    destTopRightX = CourseWidth * 1000, destTopRightY = CourseHeight * 1000, mapData = Convert.ToBase64String(open),
                });
                return maps;
            };
            Task.Run(AcceptComp);
            Task.Run(CompReceiveUdp);
            _frameTimer = new Timer(_ => { lock (World) RaceTick(); }, null, FrameMilli, FrameMilli);
            Route("unionComp/queryServer", r =>
            {
                Player p = CompPlayer(r, CompBody<UnionCompetitionQueryServerReq>(r).head);
                int ret = CompCanRace(p);
                var rsp = new UnionCompetitionQueryServerRsp { ret = ret };
                if (ret == 0)
                {
                    rsp.IP = ClientGeneral["UnionCompetitionTcpServerAddr"];
                    rsp.tcpPort = uint.Parse(ClientGeneral["UnionCompetitionTcpServerPort"]);
                    rsp.udpPort = uint.Parse(ClientGeneral["UnionCompetitionUdpServerPort"]);
                }
                return Proto(rsp);
            });
            Route("unionComp/applyInfo", r =>
            {
                Union u = World.UnionOf(r.Player);
                return Proto(new UnionCompetitionApplyInfoRsp
                {
                    ret = u == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_GET_FAMILYID : 0,
                    // A race opens as soon as a union enters, so the entry is always open.
                    timeRemain = 0,
                    enterBeforeStandby = 60,
                    onlineWeek = "1,2,3,4,5,6,7",
                    startTime = "00:00",
                    isPromoted = u != null && u.CompApplied ? 1u : 0u,
                    roundProcessInfo = CompRoundInfo(),
                });
            });
            Route("unionComp/apply", r =>
            {
                Union u = World.UnionOf(r.Player);
                int ret = u == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_GET_FAMILYID
                    : u.Members[r.Player.Uid] > 2 ? (int)CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION
                    : u.CompApplied ? (int)CALVOTEC_ERR.E_UNIONCOMP_DUP_APPLIED : 0;
                if (ret == 0)
                    u.CompApplied = true;
                return Proto(new UnionCompetitionApplyRsp { ret = ret });
            });
            Route("unionComp/rank", r =>
            {
                var rsp = new UnionCompetitionRankRsp();
                foreach (RaceTeam t in World.Race.Teams.Where(t => t.FinishFrame > 0).OrderBy(t => t.FinishFrame))
                    rsp.rankList.Add(new UnionCompetitionRankItem { teamID = (uint)t.Union.Id, name = t.Union.Name, timeUsed = t.FinishFrame * FrameMilli / 1000 });
                return Proto(rsp);
            });
        }

        int CompCanRace(Player p)
        {
            Union u = p == null ? null : World.UnionOf(p);
            return u == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_GET_FAMILYID : 0;
        }

        UnionCompetitionRoundProcessInfo CompRoundInfo()
        {
            Race race = World.Race;
            ulong now = CompMilli;
            var type = race.StartAt == 0 ? EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted
                : now < race.EndAt ? EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning : EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish;
            return new UnionCompetitionRoundProcessInfo { roundType = EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal, roundScheduleType = type, timeStartAt = race.StartAt, timeEndAt = race.EndAt };
        }

        async Task AcceptComp()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _compTcp.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => ServeComp(client));
            }
        }

        // Reads PtlPackage frames (24-byte header, body) off one TCP link until it closes.
        void ServeComp(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            var reader = new BinaryReader(stream);
            // The race runs in real time: while a player is in it, the game's frames keep pace with its replies and frames.
            var racing = new TaskCompletionSource();
            UnityEngine.PlayerLoop.TrackIO(racing.Task);
            try
            {
                while (true)
                {
                    PtlHeader header = PtlHeader.Decode(reader);
                    byte[] body = reader.ReadBytes((int)header.BodyLength);
                    if (!PtlHeader.VerifyCksum(header, body) && body.Length > 0)
                        continue;
                    lock (World)
                    {
                        _compStreams[(int)header.Uid] = stream;
                        object reply = OnComp(header, body);
                        if (reply != null)
                            SendComp(stream, header.Uid, header.CmdId, header.Seq, reply);
                    }
                    if (header.CmdId == (uint)CmdId.CmdIdUnionCompetitionExit)
                        racing.TrySetResult();
                }
            }
            catch (Exception)
            {
                client.Close();
                racing.TrySetResult();
            }
        }

        static byte[] CompPackage(uint uid, uint cmd, uint seq, object message)
        {
            byte[] body = Proto(message);
            var header = new PtlHeader { BodyLength = (uint)body.Length, Magic = 0xB19B, Version = 1, Uid = uid, CmdId = cmd, Seq = seq, Cksum = PtlHeader.CalcCksum(body) };
            var buffer = new MemoryStream();
            var writer = new BinaryWriter(buffer);
            PtlHeader.Encode(writer, header);
            writer.Write(body);
            return buffer.ToArray();
        }

        static void SendComp(NetworkStream stream, uint uid, uint cmd, uint seq, object message)
        {
            byte[] bytes = CompPackage(uid, cmd, seq, message);
            try { stream.Write(bytes, 0, bytes.Length); }
            catch (Exception) { }
        }

        // Sends a notify to every connected member of the team.
        void CompNotifyTeam(RaceTeam team, CmdId cmd, object message)
        {
            foreach (int uid in team.Union.Members.Keys)
                if (_compStreams.TryGetValue(uid, out NetworkStream stream))
                    SendComp(stream, (uint)uid, (uint)cmd, 0, message);
        }

        RaceTeam CompTeamOf(Player p)
        {
            return World.Race.Teams.FirstOrDefault(t => t.Union.Id == p.UnionId);
        }

        static bool CompMatches(EnumUnionCompetitionCaptainCommand command, EnumUnionCompetitionMemberOperation op)
        {
            switch (command)
            {
                case EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpLeft:
                case EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft:
                    return op == EnumUnionCompetitionMemberOperation.MemberOperationLeftButton;
                case EnumUnionCompetitionCaptainCommand.CaptainCommandSpeedUpRight:
                case EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight:
                    return op == EnumUnionCompetitionMemberOperation.MemberOperationRightButton;
            }
            return false;
        }

        static UnionCompetitionFSyncActionType CompCommandAction(EnumUnionCompetitionCaptainCommand command)
        {
            return command == EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft ? UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft
                : command == EnumUnionCompetitionCaptainCommand.CaptainCommandTurnRight ? UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnRight
                : UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandSpeedUp;
        }

        void RaceAct(UnionCompetitionFSyncActionType type, Player p, RaceTeam team, uint param3 = 0)
        {
            World.Race.Pending.Add(new FSyncAction { actType = (uint)type, param1 = (uint)p.Uid, param2 = (uint)team.Union.Id, param3 = param3 });
            RaceTick();
        }

        object OnComp(PtlHeader header, byte[] body)
        {
            Player p = World.Find((int)header.Uid);
            var cmd = (CmdId)header.CmdId;
            if (cmd == CmdId.CmdIdOnline)
                return new OnlineRsp();
            RaceTeam team = p == null ? null : CompTeamOf(p);
            switch (cmd)
            {
                case CmdId.CmdIdUnionCompetitionEnter:
                    return CompEnter(p);
                case CmdId.CmdIdUnionCompetitionRestore:
                {
                    var rsp = new UnionCompetitionRestoreRsp { ret = team == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM : 0, arenaInfo = CompArena(p), roundProcessInfo = CompRoundInfo(), serverMilli = CompMilli };
                    rsp.frameList.AddRange(World.Race.Frames);
                    return rsp;
                }
                case CmdId.CmdIdUnionCompetitionExit:
                    _compStreams.Remove(p.Uid);
                    _compUdpEnds.Remove(p.Uid);
                    return new UnionCompetitionWantExitRsp { ret = 0 };
                case CmdId.CmdIdUnionCompetitionSwitchSide:
                {
                    if (team == null)
                        return new UnionCompetitionSwitchSideRsp { ret = (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM };
                    var side = team.Sides[p.Uid] == EnumUnionCompetitionShipSide.ShipSideLeft ? EnumUnionCompetitionShipSide.ShipSideRight : EnumUnionCompetitionShipSide.ShipSideLeft;
                    team.Sides[p.Uid] = side;
                    CompNotifyTeam(team, CmdId.CmdIdUnionCompetitionSwitchSideNotify, new UnionCompetitionSwitchSideNotify { uid = (uint)p.Uid, side = side, serverMilli = CompMilli });
                    return new UnionCompetitionSwitchSideRsp { ret = 0 };
                }
                case CmdId.CmdIdUnionCompetitionCaptainCommand:
                {
                    var req = Serializer.Deserialize<UnionCompetitionCaptainCommandReq>(new MemoryStream(body));
                    ulong now = CompMilli;
                    int ret = team == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM
                        : team.Union.Members[p.Uid] != 1 ? (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_CAPTAIN
                        : req.command == EnumUnionCompetitionCaptainCommand.CaptainCommandNone || req.command == EnumUnionCompetitionCaptainCommand.CaptainCommandEnd ? (int)CALVOTEC_ERR.E_UNIONCOMP_COMMAND_INVALID
                        : now < team.CommandTime + CommandCd * 1000UL ? (int)CALVOTEC_ERR.E_UNIONCOMP_COMMAND_CD_LIMIT : 0;
                    if (ret != 0)
                        return new UnionCompetitionCaptainCommandRsp { ret = ret, nextCommandTime = team == null ? 0 : team.CommandTime + CommandCd * 1000UL };
                    team.Command = req.command;
                    team.CommandTime = now;
                    team.Operations.Clear();
                    RaceAct(CompCommandAction(req.command), p, team);
                    CompNotifyTeam(team, CmdId.CmdIdUnionCompetitionCaptainCommandNotify, new UnionCompetitionCaptainCommandNotify { command = req.command, serverMilli = now, secondsToResponse = CommandCd });
                    return new UnionCompetitionCaptainCommandRsp { ret = 0, nextCommandTime = now + CommandCd * 1000UL };
                }
                case CmdId.CmdIdUnionCompetitionMemberOperation:
                {
                    var req = Serializer.Deserialize<UnionCompetitionMemberOperationReq>(new MemoryStream(body));
                    if (team == null)
                        return new UnionCompetitionMemberOperationRsp { ret = (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM };
                    if (team.Command == EnumUnionCompetitionCaptainCommand.CaptainCommandNone || CompMilli > team.CommandTime + CommandCd * 1000UL)
                        return new UnionCompetitionMemberOperationRsp { ret = (int)CALVOTEC_ERR.E_UNIONCOMP_OPERATION_OUT_TIME };
                    if (team.Operations.ContainsKey(p.Uid))
                        return new UnionCompetitionMemberOperationRsp { ret = (int)CALVOTEC_ERR.E_UNIONCOMP_OPERATION_REPEAT };
                    team.Operations[p.Uid] = req.operation;
                    var type = CompMatches(team.Command, req.operation) ? UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationCorrect : UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong;
                    RaceAct(type, p, team);
                    return new UnionCompetitionMemberOperationRsp { ret = 0, actType = type, captainCommand = team.Command };
                }
                case CmdId.CmdIdUnionCompetitionTeamReachFinishLine:
                {
                    var req = Serializer.Deserialize<UnionCompetitionReachFinishLineReq>(new MemoryStream(body));
                    if (team != null && team.FinishFrame == 0 && req.teamId == team.Union.Id)
                    {
                        team.FinishFrame = Math.Max(1, req.frameIndex);
                        CompSettle(team);
                    }
                    return new UnionCompetitionReachFinishLineRsp { ret = team == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM : 0 };
                }
            }
            return null;
        }

        // A team over the line hears the room's standing (finished teams by time, then the rest); once all are over, a frame ends the race.
        void CompSettle(RaceTeam team)
        {
            Race race = World.Race;
            var notify = new UnionCompetitionSettlementNotify { serverMilli = CompMilli };
            uint rank = 0;
            foreach (RaceTeam t in race.Teams.OrderBy(t => t.FinishFrame == 0 ? uint.MaxValue : t.FinishFrame))
                notify.teamList.Add(new UnionCompetitionSettlementTeam
                {
                    baseInfo = new UnionCompetitionTeamBaseInfo { teamId = (uint)t.Union.Id, teamName = t.Union.Name },
                    timeUsed = t.FinishFrame * FrameMilli / 1000, roomRank = ++rank, worldRank = rank, promoted = t.FinishFrame > 0 && rank == 1 ? 1u : 0u,
                });
            CompNotifyTeam(team, CmdId.CmdIdUnionCompetitionSettlementNotify, notify);
            if (race.Teams.All(t => t.FinishFrame > 0))
            {
                race.Pending.Add(new FSyncAction { actType = (uint)UnionCompetitionFSyncActionType.FrameActionTypeCompetitionFinish });
                RaceTick();
            }
        }

        // Entering opens the race if none runs, puts the player's union in it and his ship's join into the next frame.
        object CompEnter(Player p)
        {
            int ret = p == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NO_NETINFO : CompCanRace(p);
            if (ret != 0)
                return new UnionCompetitionEnterRsp { ret = ret };
            Race race = World.Race;
            if (race.StartAt == 0 || CompMilli >= race.EndAt)
            {
                race.Teams.Clear();
                race.Frames.Clear();
                race.Pending.Clear();
                race.FrameIndex = race.ImpIndex = 0;
                race.StartAt = CompMilli;
                race.EndAt = race.StartAt + RaceSeconds * 1000UL;
            }
            RaceTeam team = CompTeamOf(p);
            if (team == null)
            {
                team = new RaceTeam { Union = World.UnionOf(p), PosIndex = (uint)race.Teams.Count };
                race.Teams.Add(team);
            }
            if (!team.Sides.ContainsKey(p.Uid))
            {
                team.Sides[p.Uid] = team.Sides.Count % 2 == 0 ? EnumUnionCompetitionShipSide.ShipSideLeft : EnumUnionCompetitionShipSide.ShipSideRight;
                RaceAct(UnionCompetitionFSyncActionType.FrameActionTypeTeamJoin, p, team, team.PosIndex);
            }
            return new UnionCompetitionEnterRsp
            {
                ret = 0, arenaInfo = CompArena(p), roundProcessInfo = CompRoundInfo(), serverMilli = CompMilli, maxFrameIndex = race.FrameIndex, maxImpFrameIndex = race.ImpIndex,
                clientRuntimeConfig = new UnionCompetitionClientRuntimeConfig { speedUpUnit = 10, speedDownUnit = -5, speedMax = 100, speedMin = 0, speedDownOnCollide = -30 },
            };
        }

        UnionCompetitionArenaInfo CompArena(Player p)
        {
            var arena = new UnionCompetitionArenaInfo();
            foreach (RaceTeam t in World.Race.Teams)
            {
                Player chief = World.Find(t.Union.Members.First(m => m.Value == 1).Key);
                var info = new UnionCompetitionTeamInfo
                {
                    baseInfo = new UnionCompetitionTeamBaseInfo { teamId = (uint)t.Union.Id, teamName = t.Union.Name },
                    captain = new UnionCompetitionTeamCaptainInfo { baseInfo = new UnionCompetitionTeamMemberBaseInfo { uid = (uint)chief.Uid, name = chief.Name }, lastCommand = t.Command, lastCommandTime = t.CommandTime },
                    posIndex = t.PosIndex,
                };
                foreach (var side in t.Sides)
                {
                    EnumUnionCompetitionMemberOperation op;
                    t.Operations.TryGetValue(side.Key, out op);
                    info.teamMemberList.Add(new UnionCompetitionTeamMemberInfo { baseInfo = new UnionCompetitionTeamMemberBaseInfo { uid = (uint)side.Key, name = World.Find(side.Key).Name }, side = side.Value, lastOperation = op });
                }
                arena.teams.Add(info);
            }
            arena.myTeamIndex = p == null || CompTeamOf(p) == null ? 0 : (uint)World.Race.Teams.IndexOf(CompTeamOf(p));
            return arena;
        }

        // One frame of the race, every FrameMilli and at once when something happens: the actions that came in since the last one make it an important
        // frame; every logged-in player hears of it by UDP.
        void RaceTick()
        {
            Race race = World.Race;
            if (race.StartAt == 0 || CompMilli >= race.EndAt || _compUdpEnds.Count == 0)
                return;
            race.FrameIndex++;
            var notify = new FSyncFrameNotify();
            if (race.Pending.Count > 0)
            {
                var frame = new FSyncFrame { frameIndex = race.FrameIndex, impFrameIndex = ++race.ImpIndex };
                frame.actionList.AddRange(race.Pending);
                race.Pending.Clear();
                race.Frames.Add(frame);
                notify.frameList.Add(frame);
            }
            notify.maxFrameIndex = race.FrameIndex;
            notify.maxImpFrameIndex = race.ImpIndex;
            foreach (var end in _compUdpEnds)
                CompSendUdp(end.Key, end.Value, CmdId.CmdIdUnionCompetitionFrameSync, 0, notify);
        }

        void CompSendUdp(int uid, IPEndPoint end, CmdId cmd, uint seq, object message)
        {
            byte[] bytes = CompPackage((uint)uid, (uint)cmd, seq, message);
            try { _compUdp.Send(bytes, bytes.Length, end); }
            catch (Exception) { }
        }

        // UDP: UDPPing logs the sender's endpoint in (the client's "UDP login"), OnlineReq is the heartbeat, FSyncResendFrameReq asks for missed frames.
        async Task CompReceiveUdp()
        {
            while (true)
            {
                UdpReceiveResult got;
                try { got = await _compUdp.ReceiveAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (SocketException) { continue; }
                if (got.Buffer.Length < PtlHeader.HEADER_LENGTH)
                    continue;
                var reader = new BinaryReader(new MemoryStream(got.Buffer));
                PtlHeader header = PtlHeader.Decode(reader);
                byte[] body = reader.ReadBytes((int)header.BodyLength);
                int uid = (int)header.Uid;
                lock (World)
                {
                    Player p = World.Find(uid);
                    switch ((CmdId)header.CmdId)
                    {
                        case CmdId.CmdIdUDPPing:
                            int ret = p == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NO_NETINFO : CompTeamOf(p) == null ? (int)CALVOTEC_ERR.E_UNIONCOMP_NOT_TEAM : 0;
                            if (ret == 0)
                                _compUdpEnds[uid] = got.RemoteEndPoint;
                            CompSendUdp(uid, got.RemoteEndPoint, CmdId.CmdIdUDPPing, header.Seq, new UnionCompetitionUDPPingRsp { ret = ret });
                            RaceTick();
                            break;
                        case CmdId.CmdIdOnline:
                            CompSendUdp(uid, got.RemoteEndPoint, CmdId.CmdIdOnline, header.Seq, new OnlineRsp());
                            break;
                        case CmdId.CmdIdFSyncResendFrameReq:
                            var req = Serializer.Deserialize<FSyncResendFrameReq>(new MemoryStream(body));
                            var notify = new FSyncFrameNotify { maxFrameIndex = World.Race.FrameIndex, maxImpFrameIndex = World.Race.ImpIndex };
                            foreach (FSyncFrameSegment s in req.segmentList)
                                notify.frameList.AddRange(World.Race.Frames.Where(f => f.frameIndex >= s.start && f.frameIndex <= s.end));
                            CompSendUdp(uid, got.RemoteEndPoint, CmdId.CmdIdUnionCompetitionFrameSync, header.Seq, notify);
                            break;
                    }
                }
            }
        }
    }
}
