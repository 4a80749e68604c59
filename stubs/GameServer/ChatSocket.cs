// Stand-in for the game's server: the chat socket's rooms and messages (frames: total length, head length, pb.PacketHead, protobuf body).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using ProtoBuf;

namespace GameServer
{
    using pb;

    public class ImRoom
    {
        // Who may enter; null: anyone.
        public HashSet<int> Members;
        public readonly List<pb.ChatMsg> History = new List<pb.ChatMsg>();
    }

    public partial class World
    {
        // Rooms by the id the client sends: Utils.GetMD5RoomId of the room's name (the world room, a union's id).
        public readonly Dictionary<string, ImRoom> ImRooms = new Dictionary<string, ImRoom> { [Utils.GetMD5RoomId(Server.WorldChatRoom)] = new ImRoom() };
        // Private messages to players who were not connected, handed over at their next chat login.
        public readonly Dictionary<int, List<pb.ChatMsg>> ImInbox = new Dictionary<int, List<pb.ChatMsg>>();

        // The named room (a union's room is named by its id); a new one admits only the Members added to it.
        public ImRoom ImRoom(string name)
        {
            string id = Utils.GetMD5RoomId(name);
            ImRoom room;
            if (!ImRooms.TryGetValue(id, out room))
                ImRooms[id] = room = new ImRoom { Members = new HashSet<int>() };
            return room;
        }
    }

    public partial class Server
    {
        public const int ImHistory = 200;

        private void OnChat(SocketLink link, byte[] data)
        {
            int headLen = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(4));
            var head = Serializer.Deserialize<PacketHead>(new MemoryStream(data, 8, headLen));
            var body = new MemoryStream(data, 8 + headLen, data.Length - 8 - headLen);
            var cmd = (SERVER_CMD)head.Cmd;
            // A request on a link that has not logged in is answered with ReconnectRsp, on which the client logs in again.
            if (link.Player == null && cmd != SERVER_CMD.LOGIC_CMD_LOGIN_REQ && cmd != SERVER_CMD.LOGIC_CMD_HEARTBEAT_REQ)
            {
                Send<object>(link, SERVER_CMD.LOGIC_CMD_RECONNECT_RSP, (int)CALVOTEC_ERR.E_LOGINVERIFY, null);
                return;
            }
            switch (cmd)
            {
                case SERVER_CMD.LOGIC_CMD_LOGIN_REQ:
                    ImLogin(link, Serializer.Deserialize<LoginReq>(body));
                    break;
                case SERVER_CMD.LOGIC_CMD_HEARTBEAT_REQ:
                    Send<object>(link, SERVER_CMD.LOGIC_CMD_HEARTBEAT_RSP, 0, null);
                    break;
                case SERVER_CMD.LOGIC_CMD_ENTER_ROOM_REQ:
                    EnterRoom(link, Serializer.Deserialize<EnterRoomReq>(body));
                    break;
                case SERVER_CMD.LOGIC_CMD_SEND_MSG_REQ:
                    ImSend(link, Serializer.Deserialize<SendMsgReq>(body).Msg);
                    break;
            }
        }

        private static void Send<T>(SocketLink link, SERVER_CMD cmd, int code, T body)
        {
            var head = new MemoryStream();
            Serializer.Serialize(head, new PacketHead { Cmd = (int)cmd, UID = link.Player != null ? link.Player.Uid.ToString() : "", Code = code });
            var frame = new MemoryStream();
            frame.SetLength(8 + head.Length);
            frame.Position = frame.Length;
            if (body != null)
                Serializer.Serialize(frame, body);
            byte[] bytes = frame.ToArray();
            BinaryPrimitives.WriteInt32BigEndian(bytes, bytes.Length - 4);
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(4), (int)head.Length);
            head.ToArray().CopyTo(bytes, 8);
            link.Send(bytes, WebSocketMessageType.Binary);
        }

        private static void Deliver(SocketLink link, IEnumerable<pb.ChatMsg> msgs)
        {
            var rsp = new RecvMsgRsp();
            rsp.Msgs.AddRange(msgs);
            Send(link, SERVER_CMD.LOGIC_CMD_RECV_MSG_RSP, 0, rsp);
        }

        // The sign is the mtkey the login reply hands out; then the private messages kept while away.
        private void ImLogin(SocketLink link, LoginReq req)
        {
            int uid;
            Player p = int.TryParse(req.UID, out uid) ? World.Find(uid) : null;
            int code = p != null && p.MtKey == req.Key ? 0 : (int)CALVOTEC_ERR.E_LOGINVERIFY;
            if (code == 0)
                link.Player = p;
            Send(link, SERVER_CMD.LOGIC_CMD_LOGIN_RSP, code, new LoginRsp { Head = new PacketHead { Cmd = (int)SERVER_CMD.LOGIC_CMD_LOGIN_RSP, UID = req.UID, Code = code } });
            List<pb.ChatMsg> kept;
            if (code == 0 && World.ImInbox.Remove(uid, out kept))
                Deliver(link, kept);
        }

        // A temporary room (the union competition's) is opened on request; other rooms must exist and admit the player.
        private void EnterRoom(SocketLink link, EnterRoomReq req)
        {
            ImRoom room;
            if (!World.ImRooms.TryGetValue(req.RID, out room) && req.RType == ROOM_TYPE.ROOM_TYPE_TEMPORARY)
                World.ImRooms[req.RID] = room = new ImRoom();
            if (room == null || room.Members != null && !room.Members.Contains(link.Player.Uid))
            {
                Send<object>(link, SERVER_CMD.LOGIC_CMD_ENTER_ROOM_RSP, (int)CALVOTEC_ERR.E_CHAT_PLAY_ROOM_INFO_EMPTY, null);
                return;
            }
            link.Rooms.Add(req.RID);
            Send(link, SERVER_CMD.LOGIC_CMD_ENTER_ROOM_RSP, 0, new EnterRoomRsp { RID = req.RID });
        }

        // A room message goes to the room's history and every other link in the room, a private one to a friend (kept if away);
        // the sender gets its message back in SendMsgRsp, which is how it shows its own line.
        private void ImSend(SocketLink link, pb.ChatMsg msg)
        {
            if (!ImPost(link.Player, link.Rooms, msg, link))
            {
                Send<object>(link, SERVER_CMD.LOGIC_CMD_SEND_MSG_RSP, (int)CALVOTEC_ERR.E_CHAT_PLAY_ROOM_INFO_EMPTY, null);
                return;
            }
            var rsp = new SendMsgRsp();
            rsp.Msgs.Add(msg);
            Send(link, SERVER_CMD.LOGIC_CMD_SEND_MSG_RSP, 0, rsp);
        }

        // Another player's client says a line, written as MyChatMgr writes it: to a friend (target: his uid) or into a room he may enter;
        // append: a special message's data (AdditionalChatMgr's ExtraChatType and its fields).
        public bool ImSay(Player from, FORWARD_TYPE type, string target, string text, JsonObject append = null)
        {
            var ext = new JsonObject { ["nick"] = from.Name, ["headUrl"] = from.Head > 0 ? "head/" + from.Head : from.HeadUrl, ["star"] = from.Stars, ["sex"] = from.Sex };
            var msg = new pb.ChatMsg { Type = MSG_TYPE.MSG_TYPE_TXT, FType = type, Target = target, Content = Encoding.UTF8.GetBytes(text) };
            var request = new JsonObject { ["ext"] = Utils.EncodeChatData(ext.ToJsonString()) };
            if (append != null)
                request["append"] = append;
            msg.Ext = Encoding.UTF8.GetBytes(request.ToJsonString());
            lock (World)
                return ImPost(from, World.ImRooms.Where(r => r.Value.Members == null || r.Value.Members.Contains(from.Uid)).Select(r => r.Key).ToList(), msg, null);
        }

        private bool ImPost(Player from, ICollection<string> rooms, pb.ChatMsg msg, SocketLink link)
        {
            msg.SrcUID = from.Uid.ToString();
            JsonObject ext = JsonNode.Parse(msg.Ext).AsObject();
            JsonObject info = JsonNode.Parse(Utils.DecodeChatData((string)ext["ext"])).AsObject();
            info["recordTime"] = World.Now;
            ext["ext"] = Utils.EncodeChatData(info.ToJsonString());
            msg.Ext = Encoding.UTF8.GetBytes(ext.ToJsonString());
            int to;
            if (msg.FType == FORWARD_TYPE.FORWARD_TYPE_ROOM && rooms.Contains(msg.Target))
            {
                List<pb.ChatMsg> history = World.ImRooms[msg.Target].History;
                history.Add(msg);
                if (history.Count > ImHistory)
                    history.RemoveAt(0);
                foreach (SocketLink other in _chatLinks)
                    if (other != link && other.Rooms.Contains(msg.Target))
                        Deliver(other, new[] { msg });
            }
            else if (msg.FType == FORWARD_TYPE.FORWARD_TYPE_USER && int.TryParse(msg.Target, out to) && from.Friends.Contains(to))
            {
                bool delivered = false;
                foreach (SocketLink other in _chatLinks)
                    if (other.Player != null && other.Player.Uid == to)
                    {
                        Deliver(other, new[] { msg });
                        delivered = true;
                    }
                if (!delivered)
                {
                    if (!World.ImInbox.ContainsKey(to))
                        World.ImInbox[to] = new List<pb.ChatMsg>();
                    World.ImInbox[to].Add(msg);
                }
            }
            else
                return false;
            return true;
        }

        // Takes the player out of the named room (e.g. on leaving a union); a connected player is told by LeaveRoomRsp.
        public void LeaveImRoom(Player p, string name)
        {
            lock (World)
            {
                string id = Utils.GetMD5RoomId(name);
                ImRoom room;
                if (World.ImRooms.TryGetValue(id, out room) && room.Members != null)
                    room.Members.Remove(p.Uid);
                foreach (SocketLink link in _chatLinks)
                    if (link.Player == p && link.Rooms.Remove(id))
                        Send(link, SERVER_CMD.LOGIC_CMD_LEAVE_ROOM_RSP, 0, new LeaveRoomRsp { RID = id });
            }
        }
    }
}
