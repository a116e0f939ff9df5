// Stand-in for the game's server: the HTTP loop, routing by the path's last segment, replies and the data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public partial class Server
    {
        class Reply
        {
            public int Status = 200;
            public string Type = "text/plain; charset=utf-8";
            public byte[] Body = new byte[0];
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly JsonNode data;

        // The data read from data.json (a test may change it, e.g. the minimum version code).
        public JsonNode Data
        {
            get { return data; }
        }
        readonly string[] words;
        HttpListener listener;
        Thread loop;

        public Server()
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            words = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "words.txt"), Encoding.UTF8);
        }

        // Listens on 127.0.0.1:port (0 = a free port) and returns the port.
        public int Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            loop.Start();
            return port;
        }

        // Close alone: after Stop it would look the port up again and may try to bind it anew.
        public void Stop()
        {
            listener.Close();
            loop.Join();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Reply reply;
                try
                {
                    reply = Handle(context.Request);
                }
                catch (Exception e)
                {
                    reply = Text(e.GetType().Name + ": " + e.Message);
                    reply.Status = 500;
                }
                Console.WriteLine("[GameServer] " + context.Request.HttpMethod + " " + Shorten(context.Request.Url.PathAndQuery) + " -> " + reply.Status + " " + reply.Body.Length + "b");
                try
                {
                    context.Response.StatusCode = reply.Status;
                    context.Response.ContentType = reply.Type;
                    context.Response.ContentLength64 = reply.Body.Length;
                    context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        static string Shorten(string s)
        {
            return s.Length > 160 ? s.Substring(0, 160) + "..." : s;
        }

        Reply Handle(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            Dictionary<string, string> form = ParseForm(request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    foreach (KeyValuePair<string, string> pair in ParseForm(reader.ReadToEnd()))
                    {
                        form[pair.Key] = pair.Value;
                    }
                }
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                return Png();
            }
            if (path.StartsWith("/Ver5_1/", StringComparison.Ordinal))
            {
                return path.Contains("/Zip/") ? ContentZip(name) : Bundle(name);
            }
            Reply reply = Endpoint(name, form);
            if (reply == null && name.EndsWith("Test", StringComparison.Ordinal))
            {
                reply = Endpoint(name.Substring(0, name.Length - 4), form);
            }
            return reply ?? NotFound();
        }

        Reply Endpoint(string name, Dictionary<string, string> f)
        {
            switch (name)
            {
                case "Configuration": return Configuration(f);
                case "ServerNotification": return Json(data["notification"].DeepClone());
                case "CheckActive": return CheckActive(f);
                case "ChangeActive": return ChangeActive(f);
                case "TransferRegister": return TransferRegister(f);
                case "TransferRecieve": return TransferRecieve(f);
                case "TransferConfirm": return TransferConfirm(f);
                case "TransferCancel": return TransferCancel(f);
                case "TransferState": return TransferState(f);
                case "BackupLoad": return BackupLoad(f);
                case "BackupSave": return BackupSave(f);
                case "BackupSaveSuccess": return BackupSaveSuccess(f);
                case "BackupDelete": return BackupDelete(f);
                case "FriendDetailRegister": return FriendDetailRegister(f);
                case "FriendGetRelation": return FriendGetRelation(f);
                case "FriendGetHelper": return FriendGetHelper(f);
                case "FriendRelationApply": return FriendRelationApply(f);
                case "FriendRelationAccept": return FriendRelationAccept(f);
                case "FriendRelationDeny": return FriendRelationDeny(f);
                case "FriendRelationCheer": return FriendRelationCheer(f);
                case "ConfirmDate": return Text(UtcNow().ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
                case "RegisterTournamentRecord": return RegisterTournamentRecord(f);
                case "GetTournamentOpponentsList": return GetTournamentOpponentsList(f);
                case "TagPlayGetStage": return TagPlayGetStage();
                case "TGEventTop": return TGEventTop();
                case "TGEventCheck": return TGEventCheck();
                case "TGEventRankingRegister": return TGEventRankingRegister(f);
                case "TGEventRanking": return TGEventRanking(f);
                case "TGEventRoom": return TGEventRoom(f);
                case "SearchDicItemLite": return SearchDicItemLite(f);
                case "GetDicItemLite": return GetDicItemLite(f);
                default: return null;
            }
        }

        static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string part in text.Split('&'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                int eq = part.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
                form[key] = eq < 0 ? string.Empty : WebUtility.UrlDecode(part.Substring(eq + 1));
            }
            return form;
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            string value;
            return f.TryGetValue(key, out value) ? value : string.Empty;
        }

        static int GetInt(Dictionary<string, string> f, string key)
        {
            int value;
            return int.TryParse(Get(f, key), out value) ? value : 0;
        }

        static Reply Text(string text)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(text) };
        }

        static Reply Json(JsonNode node)
        {
            return new Reply { Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(ToJson(node)) };
        }

        static Reply NotFound()
        {
            return new Reply { Status = 404 };
        }

        static string ToJson(JsonNode node)
        {
            return node.ToJsonString(JsonOptions);
        }

        // A test hook: how far this server's clock runs ahead of the real one (zero unless a test sets it).
        public TimeSpan ClockOffset;

        DateTime UtcNow()
        {
            return DateTime.UtcNow + ClockOffset;
        }

        // The game's day runs on Japan time (UTC+9); ConfirmDate alone answers UTC.
        DateTime Jst()
        {
            return UtcNow().AddHours(9);
        }

        static string Stamp(DateTime time)
        {
            return time.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
