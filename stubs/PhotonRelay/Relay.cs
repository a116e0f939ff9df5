// Stand-in for the Photon cloud: the relay. Each game process keeps one TCP connection to 127.0.0.1 and sends one
// JSON object a line ("op"); the relay answers it and passes room events on ("ev"). Clients of one game version
// share a lobby and its rooms. Property values and RPC parameters are passed on as the clients encoded them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonRelay
{
    /// <summary>
    /// Unlike the Photon cloud, which clients reach over the network and by default over UDP, this
    /// relay takes plain TCP connections on the loopback address only, one JSON object per line, so
    /// only game processes on the same machine can meet. Each client gets its own reading thread,
    /// and all requests run one at a time under a single lock. Lobby clients get the whole room
    /// list again after every change, where Photon sends the list once and after that only the
    /// rooms that changed.
    /// </summary>
    public class Relay
    {
        class Client
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Version;
            public bool InLobby;
            public Room Room;
            public int Actor;
            public JsonObject Props = new JsonObject();
        }

        class Room
        {
            public string Version;
            public string Name;
            public bool Open = true;
            public bool Visible = true;
            public int MaxPlayers;
            public JsonObject Props = new JsonObject();
            public List<string> LobbyKeys = new List<string>();
            public List<Client> Players = new List<Client>();
            public int Master;
            public int NextActor = 1;
            public JsonArray Views = new JsonArray();
        }

        readonly object gate = new object();
        readonly List<Client> clients = new List<Client>();
        readonly List<Room> rooms = new List<Room>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        TcpListener listener;
        Thread loop;

        // Listens on 127.0.0.1:port (0 = a free port) and returns the port.
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            loop = new Thread(Accept) { IsBackground = true, Name = "PhotonRelay" };
            loop.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            loop.Join();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                Client client = new Client { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
                new Thread(() => Serve(client)) { IsBackground = true, Name = "PhotonRelay client" }.Start();
            }
        }

        void Serve(Client client)
        {
            try
            {
                StreamReader reader = new StreamReader(client.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JsonObject message = JsonNode.Parse(line).AsObject();
                    lock (gate)
                    {
                        Handle(client, message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (gate)
            {
                Drop(client);
            }
        }

        void Handle(Client c, JsonObject m)
        {
            string op = (string)m["op"];
            Room room = c.Room;
            switch (op)
            {
                case "Connect":
                    c.Version = (string)m["version"];
                    clients.Add(c);
                    // The time is a fractional number of seconds since this relay started, where
                    // Photon's server time is an integer count of milliseconds.
                    Send(c, new JsonObject { ["ev"] = "Connected", ["time"] = clock.Elapsed.TotalSeconds, ["players"] = Count(c.Version) });
                    return;
                case "JoinLobby":
                    c.InLobby = true;
                    Send(c, new JsonObject { ["ev"] = "JoinedLobby" });
                    Send(c, RoomList(c.Version));
                    return;
                case "CreateRoom":
                case "JoinOrCreateRoom":
                case "JoinRoom":
                case "JoinRandomRoom":
                    Enter(c, op, m);
                    return;
                case "Disconnect":
                    Drop(c);
                    return;
            }
            if (room == null)
            {
                return;
            }
            switch (op)
            {
                case "LeaveRoom":
                    Leave(c);
                    Send(c, new JsonObject { ["ev"] = "LeftRoom" });
                    break;
                case "SetPlayerProperties":
                    Merge(c.Props, m["props"].AsObject());
                    ToRoom(room, c, new JsonObject { ["ev"] = "PlayerProps", ["actor"] = c.Actor, ["props"] = m["props"].DeepClone() });
                    break;
                case "SetRoomProperties":
                    Merge(room.Props, m["props"].AsObject());
                    ToRoom(room, c, new JsonObject { ["ev"] = "RoomProps", ["props"] = m["props"].DeepClone() });
                    ListChanged(room.Version);
                    break;
                case "SetRoomOpen":
                case "SetRoomVisible":
                    if (op == "SetRoomOpen")
                    {
                        room.Open = (bool)m["value"];
                    }
                    else
                    {
                        room.Visible = (bool)m["value"];
                    }
                    ToRoom(room, c, new JsonObject { ["ev"] = "RoomState", ["open"] = room.Open, ["visible"] = room.Visible });
                    ListChanged(room.Version);
                    break;
                case "SetMasterClient":
                    if (Player(room, (int)m["actor"]) != null && room.Master != (int)m["actor"])
                    {
                        room.Master = (int)m["actor"];
                        ToRoom(room, null, new JsonObject { ["ev"] = "MasterSwitched", ["actor"] = room.Master });
                    }
                    break;
                case "CloseConnection":
                    Send(Player(room, (int)m["actor"]), new JsonObject { ["ev"] = "Kicked" });
                    break;
                case "RPC":
                    JsonObject rpc = new JsonObject { ["ev"] = "RPC", ["view"] = (int)m["view"], ["method"] = (string)m["method"], ["params"] = m["params"].DeepClone() };
                    string target = (string)m["target"];
                    if (target == "AllViaServer")
                    {
                        ToRoom(room, null, rpc);
                    }
                    else
                    {
                        Send(Player(room, target == "MasterClient" ? room.Master : (int)m["actor"]), rpc);
                    }
                    break;
                case "Instantiate":
                    room.Views.Add(new JsonObject { ["prefab"] = (string)m["prefab"], ["view"] = (int)m["view"] });
                    ToRoom(room, c, new JsonObject { ["ev"] = "Instantiate", ["prefab"] = (string)m["prefab"], ["view"] = (int)m["view"] });
                    break;
                case "Destroy":
                    RemoveViews(room, v => v == (int)m["view"]);
                    ToRoom(room, c, new JsonObject { ["ev"] = "Destroy", ["view"] = (int)m["view"] });
                    break;
            }
        }

        // Create, join, join-or-create or random join; the joined client gets the whole room, the others PlayerJoined.
        void Enter(Client c, string op, JsonObject m)
        {
            if (c.Room != null)
            {
                return;
            }
            string name = (string)m["room"];
            Room room = op == "JoinRandomRoom"
                ? rooms.FirstOrDefault(r => r.Version == c.Version && r.Open && r.Visible && !Full(r))
                : rooms.FirstOrDefault(r => r.Version == c.Version && r.Name == name);
            bool create = room == null && (op == "CreateRoom" || op == "JoinOrCreateRoom");
            if (op == "CreateRoom" && room != null)
            {
                Send(c, new JsonObject { ["ev"] = "CreateRoomFailed" });
                return;
            }
            if (create)
            {
                JsonObject options = m["options"].AsObject();
                room = new Room { Version = c.Version, Name = name, Open = (bool)options["open"], Visible = (bool)options["visible"], MaxPlayers = (int)options["max"] };
                Merge(room.Props, options["props"].AsObject());
                room.LobbyKeys.AddRange(options["lobbyKeys"].AsArray().Select(k => (string)k));
                rooms.Add(room);
            }
            else if (room == null || !room.Open || Full(room))
            {
                Send(c, new JsonObject { ["ev"] = op == "JoinRandomRoom" ? "RandomJoinFailed" : "JoinRoomFailed" });
                return;
            }
            c.InLobby = false;
            c.Room = room;
            c.Actor = room.NextActor++;
            c.Props = m["props"].DeepClone().AsObject();
            room.Players.Add(c);
            if (room.Master == 0)
            {
                room.Master = c.Actor;
            }
            JsonArray players = new JsonArray();
            foreach (Client p in room.Players)
            {
                players.Add(new JsonObject { ["actor"] = p.Actor, ["props"] = p.Props.DeepClone() });
            }
            Send(c, new JsonObject
            {
                ["ev"] = "JoinedRoom", ["created"] = create, ["actor"] = c.Actor, ["name"] = room.Name, ["open"] = room.Open,
                ["visible"] = room.Visible, ["max"] = room.MaxPlayers, ["props"] = room.Props.DeepClone(), ["master"] = room.Master,
                ["players"] = players, ["views"] = room.Views.DeepClone(),
            });
            ToRoom(room, c, new JsonObject { ["ev"] = "PlayerJoined", ["actor"] = c.Actor, ["props"] = c.Props.DeepClone() });
            ListChanged(c.Version);
        }

        // The others learn who left and who is master now; the leaver's objects go; an empty room closes.
        void Leave(Client c)
        {
            Room room = c.Room;
            room.Players.Remove(c);
            c.Room = null;
            RemoveViews(room, v => v / 1000 == c.Actor);
            if (room.Players.Count == 0)
            {
                rooms.Remove(room);
            }
            else
            {
                if (room.Master == c.Actor)
                {
                    room.Master = room.Players.Min(p => p.Actor);
                }
                ToRoom(room, null, new JsonObject { ["ev"] = "PlayerLeft", ["actor"] = c.Actor, ["master"] = room.Master });
            }
            ListChanged(room.Version);
        }

        void Drop(Client c)
        {
            if (c.Room != null)
            {
                Leave(c);
            }
            if (clients.Remove(c))
            {
                ListChanged(c.Version);
            }
            c.Tcp.Close();
        }

        JsonObject RoomList(string version)
        {
            JsonArray list = new JsonArray();
            foreach (Room r in rooms.Where(r => r.Version == version && r.Visible))
            {
                JsonObject props = new JsonObject();
                foreach (string key in r.LobbyKeys.Where(k => r.Props.ContainsKey(k)))
                {
                    props[key] = r.Props[key].DeepClone();
                }
                list.Add(new JsonObject { ["name"] = r.Name, ["open"] = r.Open, ["max"] = r.MaxPlayers, ["count"] = r.Players.Count, ["props"] = props });
            }
            return new JsonObject { ["ev"] = "RoomList", ["rooms"] = list, ["players"] = Count(version) };
        }

        void ListChanged(string version)
        {
            foreach (Client c in clients.Where(c => c.InLobby && c.Version == version))
            {
                Send(c, RoomList(version));
            }
        }

        // Sets each key; a null value removes it.
        static void Merge(JsonObject target, JsonObject changes)
        {
            foreach (KeyValuePair<string, JsonNode> pair in changes)
            {
                if (pair.Value == null)
                {
                    target.Remove(pair.Key);
                }
                else
                {
                    target[pair.Key] = pair.Value.DeepClone();
                }
            }
        }

        static void RemoveViews(Room room, Func<int, bool> match)
        {
            foreach (JsonNode view in room.Views.Where(v => match((int)v["view"])).ToList())
            {
                room.Views.Remove(view);
            }
        }

        int Count(string version)
        {
            return clients.Count(c => c.Version == version);
        }

        static bool Full(Room room)
        {
            return room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers;
        }

        static Client Player(Room room, int actor)
        {
            return room.Players.FirstOrDefault(p => p.Actor == actor);
        }

        // To everyone in the room but one (null = everyone).
        static void ToRoom(Room room, Client except, JsonObject message)
        {
            foreach (Client p in room.Players.Where(p => p != except))
            {
                Send(p, message);
            }
        }

        static void Send(Client c, JsonObject message)
        {
            if (c == null)
            {
                return;
            }
            try
            {
                c.Writer.WriteLine(message.ToJsonString());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }
}
