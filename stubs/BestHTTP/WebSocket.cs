// Stand-in for BestHTTP: a WebSocket client on System.Net's ClientWebSocket whose callbacks are delivered on the game's main thread.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;
        public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

        readonly ClientWebSocket ws = new ClientWebSocket();
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly object sendLock = new object();
        Task sending = Task.CompletedTask;
        bool opened, closing;
        Task running;

        public Uri Uri { get; }
        public bool IsOpen => ws.State == WebSocketState.Open;

        public WebSocket(Uri uri) { Uri = uri; }

        public void Open()
        {
            if (opened) return;
            opened = true;
            running = Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                await ws.ConnectAsync(Uri, cts.Token);
                Post(() => OnOpen?.Invoke(this));
                var buf = new byte[16 * 1024];
                var msg = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), cts.Token);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        if (ws.State == WebSocketState.CloseReceived) await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string text = r.CloseStatusDescription ?? "";
                        Post(() => OnClosed?.Invoke(this, code, text));
                        return;
                    }
                    msg.Write(buf, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] data = msg.ToArray();
                    msg.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Text)
                    {
                        string s = Encoding.UTF8.GetString(data);
                        Post(() => OnMessage?.Invoke(this, s));
                    }
                    else Post(() => OnBinary?.Invoke(this, data));
                }
            }
            catch (Exception e)
            {
                if (closing) Post(() => OnClosed?.Invoke(this, (ushort)WebSocketCloseStatus.NormalClosure, "Bye!"));
                else Fail(e);
            }
        }

        void Fail(Exception e)
        {
            Post(() =>
            {
                OnError?.Invoke(this, e);
                OnErrorDesc?.Invoke(this, e.Message);
            });
        }

        static void Post(Action a) => UnityEngine.PlayerLoop.Post(a);

        void Queue(byte[] data, WebSocketMessageType type)
        {
            if (!IsOpen) return;
            lock (sendLock)
            {
                sending = sending.ContinueWith(async _ =>
                {
                    try { await ws.SendAsync(new ArraySegment<byte>(data), type, true, cts.Token); }
                    catch (Exception e) { if (!closing) Fail(e); }
                }).Unwrap();
            }
        }

        public void Send(string message) => Queue(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text);
        public void Send(byte[] buffer) => Queue(buffer, WebSocketMessageType.Binary);

        public void Close() => Close((ushort)WebSocketCloseStatus.NormalClosure, "Bye!");

        public void Close(ushort code, string message)
        {
            if (closing || !opened) return;
            closing = true;
            cts.CancelAfter(5000);
            // Frames wait for the closing handshake as for a reply, so OnClosed comes before the game moves on.
            UnityEngine.PlayerLoop.TrackIO(running);
            lock (sendLock)
            {
                sending = sending.ContinueWith(async _ =>
                {
                    try { await ws.CloseOutputAsync((WebSocketCloseStatus)code, message, CancellationToken.None); }
                    catch (Exception) { cts.Cancel(); }
                }).Unwrap();
            }
        }
    }
}
