// Stand-in for the game's server: its two WebSockets (/ws the game socket: login, heartbeat, pushes; /imws the chat socket).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    // One connected socket; frames go out in the order they are sent.
    public class SocketLink
    {
        public readonly WebSocket Socket;
        public Player Player;
        public readonly HashSet<string> Rooms = new HashSet<string>();
        private Task _sending = Task.CompletedTask;

        public SocketLink(WebSocket socket)
        {
            Socket = socket;
        }

        public void Send(byte[] data, WebSocketMessageType type)
        {
            lock (this)
                _sending = _sending.ContinueWith(_ => Socket.SendAsync(new ArraySegment<byte>(data), type, true, CancellationToken.None)).Unwrap();
        }

        public void Send(JsonObject message)
        {
            Send(Encoding.UTF8.GetBytes(message.ToJsonString()), WebSocketMessageType.Text);
        }

        // Waits (a second at most) until what was sent is out.
        public void Flush()
        {
            Task sending;
            lock (this)
                sending = _sending;
            try { sending.Wait(1000); } catch (AggregateException) { }
        }

        public void Close(WebSocketCloseStatus status)
        {
            lock (this)
                _sending = _sending.ContinueWith(_ => Socket.CloseOutputAsync(status, "", CancellationToken.None)).Unwrap();
        }
    }

    public partial class Server
    {
        // Game-socket links by uid, and every chat-socket link; both kept under lock(World).
        private readonly Dictionary<int, SocketLink> _online = new Dictionary<int, SocketLink>();
        private readonly List<SocketLink> _chatLinks = new List<SocketLink>();

        private async Task Connect(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            bool chat = path == "/imws";
            if (!chat && path != "/ws")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            var link = new SocketLink((await context.AcceptWebSocketAsync(null)).WebSocket);
            if (chat)
                lock (World) _chatLinks.Add(link);
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult r = await link.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                        break;
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage)
                        continue;
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    try
                    {
                        lock (World)
                        {
                            if (chat)
                                OnChat(link, data);
                            else
                                OnGame(link, JsonNode.Parse(data).AsObject());
                        }
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("server socket: " + e.Message);
                    }
                }
                if (link.Socket.State == WebSocketState.CloseReceived)
                    link.Close(WebSocketCloseStatus.NormalClosure);
            }
            catch (Exception)
            {
            }
            lock (World)
            {
                SocketLink current;
                _chatLinks.Remove(link);
                if (!chat && link.Player != null && _online.TryGetValue(link.Player.Uid, out current) && current == link)
                {
                    _online.Remove(link.Player.Uid);
                    TellFriends(link.Player, "logout");
                }
            }
        }

        // {"msgType":"login","uid","mtkey"} answers LoginSucc (a second login of the player sends the first socket ReLogin); "hb" answers hb.
        private void OnGame(SocketLink link, JsonObject message)
        {
            switch ((string)message["msgType"])
            {
                case "login":
                    Player p = World.Find((int)message["uid"]);
                    if (p == null || p.MtKey != (string)message["mtkey"])
                    {
                        link.Close(WebSocketCloseStatus.PolicyViolation);
                        return;
                    }
                    SocketLink old;
                    bool was = _online.TryGetValue(p.Uid, out old);
                    if (was && old != link)
                    {
                        old.Send(new JsonObject { ["msgType"] = "ReLogin" });
                        old.Close(WebSocketCloseStatus.NormalClosure);
                    }
                    link.Player = p;
                    _online[p.Uid] = link;
                    link.Send(new JsonObject { ["msgType"] = "LoginSucc" });
                    if (!was)
                        TellFriends(p, "login");
                    break;
                case "hb":
                    link.Send(new JsonObject { ["msgType"] = "hb" });
                    break;
            }
        }

        private void TellFriends(Player p, string type)
        {
            SocketLink friend;
            foreach (int uid in p.Friends)
                if (_online.TryGetValue(uid, out friend))
                    friend.Send(new JsonObject { ["msgType"] = "online", ["uid"] = p.Uid, ["type"] = type });
        }

        // Sends a push to the player's game socket; message["msgType"] names it (UserAttack, UserSteal, AddAsset...). False if not connected.
        public bool Push(Player to, JsonObject message)
        {
            lock (World)
            {
                SocketLink link;
                if (to == null || !_online.TryGetValue(to.Uid, out link))
                    return false;
                link.Send(message);
                // The push is out before the request that caused it is answered: the game takes it first (a defuse window follows the
                // push's result on its bomb, which the reply's island then renews).
                link.Flush();
                return true;
            }
        }

        public bool Online(Player p)
        {
            lock (World)
                return _online.ContainsKey(p.Uid);
        }
    }
}
