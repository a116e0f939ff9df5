// Stand-in for the Photon cloud connection: the one place where online-mode PUN talks to the relay on 127.0.0.1
// (env PHOTON_RELAY = host:port; the relay is stubs/PhotonRelay). One JSON object a line each way. What arrives is
// queued by the socket thread and applied by a hidden runner object (PhotonRelayRunner) at the frame after the one
// in which it arrived (as over a network, an answer never comes in the frame of its request), never on the
// socket thread. While online the runner also keeps frames at real-time pace, so the processes of one room share
// one clock (PhotonNetwork.time is the relay's).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Carries online-mode traffic between this process and the relay, and turns what comes back into
/// PUN state and callbacks. Connect opens the socket and starts a reader thread that parses each
/// line into the connection's inbox, while Send writes one JSON line per operation. Pump, called
/// from PhotonRelayRunner.Update, holds each message for one frame in the due list before Apply
/// hands it to PhotonNetwork, Room and PhotonPlayer. It stops applying once the connection field no
/// longer holds that connection. Encode and Decode carry the values as JSON.
/// </summary>
internal static class PhotonRelay
{
    sealed class Connection
    {
        internal TcpClient tcp;
        internal StreamWriter writer;
        internal readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();
        internal List<JsonObject> due = new List<JsonObject>();
        internal volatile bool closed;
    }

    // Rooms listed in the lobby and players on the server, as the relay reports them.
    internal static readonly List<RoomInfo> roomList = new List<RoomInfo>();

    internal static int countOfPlayers;

    static Connection connection;
    static readonly Queue<string> later = new Queue<string>();
    static readonly Stopwatch frameClock = Stopwatch.StartNew();
    static readonly Stopwatch sinceConnected = new Stopwatch();
    static double timeAtConnected;
    static PhotonRelayRunner runner;

    internal static string Address
    {
        get { return Environment.GetEnvironmentVariable("PHOTON_RELAY"); }
    }

    internal static double time
    {
        get { return sinceConnected.IsRunning ? timeAtConnected + sinceConnected.Elapsed.TotalSeconds : 0d; }
    }

    // True once the socket is open; the relay's "Connected" follows (then the lobby, with autoJoinLobby).
    internal static bool Connect(string gameVersion)
    {
        if (string.IsNullOrEmpty(Address))
        {
            Debug.Log("[Photon] no relay (PHOTON_RELAY unset): can't connect");
            return false;
        }
        Connection c = new Connection();
        try
        {
            string[] parts = Address.Split(':');
            c.tcp = new TcpClient(parts[0], int.Parse(parts[1])) { NoDelay = true };
        }
        catch (Exception e) when (e is SocketException || e is FormatException || e is IndexOutOfRangeException)
        {
            Debug.Log("[Photon] relay at " + Address + " can't be reached: " + e.Message);
            return false;
        }
        c.writer = new StreamWriter(c.tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
        connection = c;
        new Thread(() => Read(c)) { IsBackground = true, Name = "PhotonRelay reader" }.Start();
        if (runner == null)
        {
            runner = new GameObject("PhotonRelayRunner").AddComponent<PhotonRelayRunner>();
        }
        return Send("Connect", "version", gameVersion);
    }

    internal static void Close()
    {
        Connection c = connection;
        connection = null;
        sinceConnected.Reset();
        if (c != null)
        {
            c.tcp.Close();
        }
    }

    // A callback to send at the next frame.
    internal static void Later(string callback)
    {
        later.Enqueue(callback);
    }

    // Sends one operation: pairs of field name and value (strings, bools, numbers, arrays, Hashtables, RoomOptions).
    internal static bool Send(string operation, params object[] pairs)
    {
        Connection c = connection;
        if (c == null)
        {
            return false;
        }
        JsonObject message = new JsonObject { ["op"] = operation };
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            message[(string)pairs[i]] = Encode(pairs[i + 1]);
        }
        try
        {
            c.writer.WriteLine(message.ToJsonString());
            return true;
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
            return false;
        }
    }

    static void Read(Connection c)
    {
        try
        {
            StreamReader reader = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                c.inbox.Enqueue(JsonNode.Parse(line).AsObject());
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
        c.closed = true;
    }

    // Once a frame, on the frame thread: pace, then apply what had arrived by the last frame.
    internal static void Pump()
    {
        // Unlike PUN, which never throttles the game loop, this sleeps while online until
        // Time.deltaTime has passed since the last Pump.
        if (PhotonNetwork.connected && !PhotonNetwork.offlineMode)
        {
            double wait = Time.deltaTime - frameClock.Elapsed.TotalSeconds;
            if (wait > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }
        frameClock.Restart();
        while (later.Count > 0)
        {
            PhotonNetwork.SendToAll(later.Dequeue());
        }
        Connection c = connection;
        if (c == null)
        {
            return;
        }
        List<JsonObject> due = c.due;
        c.due = new List<JsonObject>();
        JsonObject message;
        while (c.inbox.TryDequeue(out message))
        {
            c.due.Add(message);
        }
        foreach (JsonObject m in due)
        {
            if (connection != c)
            {
                return;
            }
            Apply(m);
        }
        if (connection == c && c.closed && c.inbox.IsEmpty && c.due.Count == 0)
        {
            Close();
            PhotonNetwork.DropOnline();
            PhotonNetwork.SendToAll("OnConnectionFail", DisconnectCause.DisconnectByServer);
            PhotonNetwork.SendToAll("OnDisconnectedFromPhoton");
        }
    }

    static readonly HashSet<string> RoomEvents = new HashSet<string>
    {
        "PlayerJoined", "PlayerLeft", "LeftRoom", "PlayerProps", "RoomProps", "RoomState", "MasterSwitched",
    };

    static void Apply(JsonObject m)
    {
        Room room = PhotonNetwork.currentRoom;
        PhotonPlayer player;
        string ev = (string)m["ev"];
        if (room == null && RoomEvents.Contains(ev))
        {
            return;
        }
        switch (ev)
        {
            case "Connected":
                timeAtConnected = (double)m["time"];
                sinceConnected.Restart();
                countOfPlayers = (int)m["players"];
                if (PhotonNetwork.autoJoinLobby)
                {
                    Send("JoinLobby");
                }
                break;
            case "JoinedLobby":
                PhotonNetwork.insideLobby = true;
                PhotonNetwork.SendToAll("OnJoinedLobby");
                break;
            case "RoomList":
                roomList.Clear();
                foreach (JsonNode r in m["rooms"].AsArray())
                {
                    RoomInfo info = new RoomInfo((string)r["name"]) { maxPlayers = (int)r["max"], playerCount = (int)r["count"] };
                    info.openField = (bool)r["open"];
                    Room.Merge(info.customProperties, DecodeTable(r["props"]));
                    roomList.Add(info);
                }
                countOfPlayers = (int)m["players"];
                PhotonNetwork.SendToAll("OnReceivedRoomListUpdate");
                break;
            case "CreateRoomFailed":
                PhotonNetwork.SendToAll("OnPhotonCreateRoomFailed");
                break;
            case "JoinRoomFailed":
                PhotonNetwork.SendToAll("OnPhotonJoinRoomFailed");
                break;
            case "RandomJoinFailed":
                PhotonNetwork.SendToAll("OnPhotonRandomJoinFailed");
                break;
            case "JoinedRoom":
                JoinedRoom(m);
                break;
            case "PlayerJoined":
                player = new PhotonPlayer(false, (int)m["actor"]);
                Room.Merge(player.customProperties, DecodeTable(m["props"]));
                room.AddPlayer(player);
                PhotonNetwork.SendToAll("OnPhotonPlayerConnected", player);
                break;
            case "PlayerLeft":
                player = Find(room, (int)m["actor"]);
                room.players.Remove(player);
                room.playerCount = room.players.Count;
                PhotonNetwork.DestroyViews(view => view / 1000 == (int)m["actor"]);
                PhotonNetwork.SendToAll("OnPhotonPlayerDisconnected", player);
                if (room.masterClient != Find(room, (int)m["master"]))
                {
                    room.masterClient = Find(room, (int)m["master"]);
                    PhotonNetwork.SendToAll("OnMasterClientSwitched", room.masterClient);
                }
                break;
            case "LeftRoom":
                PhotonNetwork.LeaveRoomQuietly();
                PhotonNetwork.localPlayer.ID = -1;
                PhotonNetwork.SendToAll("OnLeftRoom");
                if (PhotonNetwork.autoJoinLobby)
                {
                    Send("JoinLobby");
                }
                break;
            case "PlayerProps":
                player = Find(room, (int)m["actor"]);
                Hashtable changed = DecodeTable(m["props"]);
                Room.Merge(player.customProperties, changed);
                PhotonNetwork.SendToAll("OnPhotonPlayerPropertiesChanged", new object[] { player, changed });
                break;
            case "RoomProps":
                Hashtable roomChanged = DecodeTable(m["props"]);
                Room.Merge(room.customProperties, roomChanged);
                PhotonNetwork.SendToAll("OnPhotonCustomRoomPropertiesChanged", roomChanged);
                break;
            case "RoomState":
                room.openField = (bool)m["open"];
                room.visibleField = (bool)m["visible"];
                break;
            case "MasterSwitched":
                room.masterClient = Find(room, (int)m["actor"]);
                PhotonNetwork.SendToAll("OnMasterClientSwitched", room.masterClient);
                break;
            case "Kicked":
                PhotonNetwork.Disconnect();
                break;
            case "RPC":
                PhotonView target = PhotonNetwork.FindView((int)m["view"]);
                if (target == null)
                {
                    Debug.LogWarning("[Photon] RPC " + (string)m["method"] + " for a view that is not here: " + (int)m["view"]);
                    break;
                }
                target.ExecuteRpc((string)m["method"], (object[])Decode(m["params"]));
                break;
            case "Instantiate":
                PhotonNetwork.InstantiateView((string)m["prefab"], (int)m["view"]);
                break;
            case "Destroy":
                PhotonNetwork.DestroyViews(view => view == (int)m["view"]);
                break;
        }
    }

    // The whole room as the relay keeps it; the local player keeps its own properties. OnCreatedRoom comes first.
    static void JoinedRoom(JsonObject m)
    {
        RoomOptions options = new RoomOptions
        {
            isOpen = (bool)m["open"],
            isVisible = (bool)m["visible"],
            maxPlayers = (byte)(int)m["max"],
            customRoomProperties = DecodeTable(m["props"]),
        };
        Room room = new Room((string)m["name"], options);
        PhotonNetwork.localPlayer.ID = (int)m["actor"];
        foreach (JsonNode p in m["players"].AsArray())
        {
            PhotonPlayer player = PhotonNetwork.localPlayer;
            if ((int)p["actor"] != player.ID)
            {
                player = new PhotonPlayer(false, (int)p["actor"]);
                Room.Merge(player.customProperties, DecodeTable(p["props"]));
            }
            room.AddPlayer(player);
        }
        room.masterClient = Find(room, (int)m["master"]);
        PhotonNetwork.currentRoom = room;
        PhotonNetwork.insideLobby = false;
        foreach (JsonNode v in m["views"].AsArray())
        {
            PhotonNetwork.InstantiateView((string)v["prefab"], (int)v["view"]);
        }
        if ((bool)m["created"])
        {
            PhotonNetwork.SendToAll("OnCreatedRoom");
        }
        PhotonNetwork.SendToAll("OnJoinedRoom");
    }

    static PhotonPlayer Find(Room room, int actor)
    {
        return room.players.Find(p => p.ID == actor);
    }

    // Values keep their type across processes: strings, bools, ints as JSON; doubles {"d":x}, longs {"l":x}.
    static JsonNode Encode(object value)
    {
        if (value == null || value is JsonNode)
        {
            return (JsonNode)value;
        }
        if (value is string || value is bool)
        {
            return value is string ? JsonValue.Create((string)value) : JsonValue.Create((bool)value);
        }
        // Photon's own serialization keeps byte and short, but here both travel as plain ints and
        // decode as int.
        if (value is int || value is byte || value is short)
        {
            return JsonValue.Create(Convert.ToInt32(value));
        }
        // Floats likewise come back as doubles, where Photon would hand back a float.
        if (value is double || value is float)
        {
            return new JsonObject { ["d"] = Convert.ToDouble(value) };
        }
        if (value is long)
        {
            return new JsonObject { ["l"] = (long)value };
        }
        if (value is Hashtable)
        {
            JsonObject table = new JsonObject();
            foreach (KeyValuePair<object, object> pair in (Hashtable)value)
            {
                // Keys are sent and decoded as strings, whereas Photon keeps each key's type, so
                // an int or byte key set here is not found under that same key on other processes.
                table[pair.Key.ToString()] = Encode(pair.Value);
            }
            return table;
        }
        if (value is RoomOptions)
        {
            RoomOptions o = (RoomOptions)value;
            JsonArray lobbyKeys = new JsonArray();
            foreach (string key in o.customRoomPropertiesForLobby ?? new string[0])
            {
                lobbyKeys.Add(key);
            }
            return new JsonObject
            {
                ["open"] = o.isOpen, ["visible"] = o.isVisible, ["max"] = (int)o.maxPlayers,
                ["props"] = Encode(o.customRoomProperties ?? new Hashtable()), ["lobbyKeys"] = lobbyKeys,
            };
        }
        // Only object[] is accepted; an array of value types such as int[], which Photon can send,
        // reaches the throw below.
        if (value is object[])
        {
            JsonArray array = new JsonArray();
            foreach (object item in (object[])value)
            {
                array.Add(Encode(item));
            }
            return array;
        }
        throw new ArgumentException("PhotonRelay can't send a " + value.GetType().Name);
    }

    static object Decode(JsonNode node)
    {
        if (node == null)
        {
            return null;
        }
        if (node is JsonArray)
        {
            List<object> items = new List<object>();
            foreach (JsonNode item in node.AsArray())
            {
                items.Add(Decode(item));
            }
            // Every array comes back as object[], whatever element type was sent.
            return items.ToArray();
        }
        if (node is JsonObject)
        {
            return node["d"] != null ? (object)(double)node["d"] : (long)node["l"];
        }
        JsonValue value = node.AsValue();
        string text;
        bool flag;
        if (value.TryGetValue(out text))
        {
            return text;
        }
        if (value.TryGetValue(out flag))
        {
            return flag;
        }
        return (int)value;
    }

    static Hashtable DecodeTable(JsonNode node)
    {
        Hashtable table = new Hashtable();
        foreach (KeyValuePair<string, JsonNode> pair in node.AsObject())
        {
            table[pair.Key] = Decode(pair.Value);
        }
        return table;
    }
}

// The hidden object whose Update applies what the relay sent (see PhotonRelay).
internal class PhotonRelayRunner : MonoBehaviour
{
    void Update()
    {
        PhotonRelay.Pump();
    }
}
