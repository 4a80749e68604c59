// Stand-in for the game's server: answers the client's CGI routes on 127.0.0.1 from one small in-memory world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Request
    {
        public string Route;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public Player Player;

        public string Get(string key, string def = "")
        {
            string value;
            return Form.TryGetValue(key, out value) ? value : def;
        }

        public int GetInt(string key, int def = 0)
        {
            int value;
            return int.TryParse(Get(key), out value) ? value : def;
        }
    }

    public partial class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<Request, object>> _routes = new Dictionary<string, Func<Request, object>>();
        public readonly World World = new World();
        public int Port { get; private set; }
        public string Host { get { return "127.0.0.1:" + Port; } }
        public string Root { get { return "http://" + Host + "/"; } }

        public static Server Start()
        {
            var server = new Server();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            server.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server._listener.Prefixes.Add(server.Root);
            server._listener.Start();
            server.AddCoreRoutes();
            server.AddWheelRoutes();
            server.AddRaidRoutes();
            server.AddIslandRoutes();
            server.AddSocialRoutes();
            server.AddChatRoutes();
            server.AddUnionRoutes();
            server.AddMetaRoutes();
            server.AddGuideRoutes();
            Task.Run(server.Loop);
            return server;
        }

        partial void AddCoreRoutes();
        partial void AddWheelRoutes();
        partial void AddRaidRoutes();
        partial void AddIslandRoutes();
        partial void AddSocialRoutes();
        partial void AddChatRoutes();
        partial void AddUnionRoutes();
        partial void AddMetaRoutes();
        partial void AddGuideRoutes();

        // A route also answers the paths below it (a download folder); an answer of null is a 404.
        public void Route(string route, Func<Request, object> answer)
        {
            _routes[route.Trim('/')] = answer;
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            if (context.Request.IsWebSocketRequest)
            {
                _ = Connect(context);
                return;
            }
            try
            {
                string path = context.Request.Url.AbsolutePath;
                int cgi = path.IndexOf("/m/", StringComparison.Ordinal);
                string route = (cgi >= 0 ? path.Substring(cgi + 3) : path).Trim('/');
                var request = new Request { Route = route };
                ReadForm(context.Request, request.Form);
                Func<Request, object> answer;
                object reply;
                lock (World)
                {
                    request.Player = World.Find(request.GetInt("_uid", World.Me.Uid)) ?? World.Me;
                    string key = route;
                    while (!_routes.TryGetValue(key, out answer) && key.Contains('/'))
                        key = key.Substring(0, key.LastIndexOf('/'));
                    reply = answer != null ? answer(request) : Missing(route);
                }
                if (reply == null)
                    context.Response.StatusCode = 404;
                byte[] body = reply as byte[] ?? Encoding.UTF8.GetBytes(reply is JsonNode node ? node.ToJsonString() : Convert.ToString(reply));
                context.Response.ContentType = reply is byte[] ? "application/octet-stream" : "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("server: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        private static JsonObject Missing(string route)
        {
            return new JsonObject { ["ret"] = 404, ["msg"] = "no route " + route };
        }

        private static void ReadForm(HttpListenerRequest http, Dictionary<string, string> form)
        {
            foreach (string key in http.QueryString.AllKeys)
                if (key != null) form[key] = http.QueryString[key];
            if (!http.HasEntityBody) return;
            if (http.ContentType == "application/octet-stream") { var raw = new MemoryStream(); http.InputStream.CopyTo(raw); form["_body"] = Convert.ToBase64String(raw.ToArray()); return; }
            string body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
            string type = http.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
            {
                string boundary = "--" + type.Substring(type.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
                foreach (string part in body.Split(boundary))
                {
                    int name = part.IndexOf("name=\"", StringComparison.Ordinal);
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (name < 0 || split < 0) continue;
                    string key = part.Substring(name + 6, part.IndexOf('"', name + 6) - name - 6);
                    form[key] = part.Substring(split + 4).TrimEnd('\r', '\n', '-');
                }
                return;
            }
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) form[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        public static JsonObject Ok(JsonObject reply = null)
        {
            reply = reply ?? new JsonObject();
            reply["ret"] = 0;
            return reply;
        }

        public static JsonObject Fail(int ret, string msg)
        {
            return new JsonObject { ["ret"] = ret, ["msg"] = msg };
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
