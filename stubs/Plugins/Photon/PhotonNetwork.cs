// Stand-in for Photon PUN: PhotonNetwork, working fully in-process in offline mode (local room, local player is
// master); online operations go to PhotonRelay (the one place for the relay), whose answers it applies at a frame.
// Callbacks go by name to every enabled MonoBehaviour of the active objects.
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static bool offline;
    static bool onlineConnected;
    internal static Room currentRoom;
    internal static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static int lastViewId;

    public static bool autoJoinLobby = true;

    public static int sendRate = 20;

    public static int sendRateOnSerialize = 10;

    // Offline: connected at once with the local player (ID 1) as master; leaving offline mode ends its room.
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline)
            {
                return;
            }
            if (value && onlineConnected)
            {
                Debug.LogError("PhotonNetwork: can't start offline mode while connected.");
                return;
            }
            LeaveRoomQuietly();
            insideLobby = false;
            offline = value;
            localPlayer.ID = value ? 1 : -1;
        }
    }

    public static bool connected
    {
        get { return offline || onlineConnected; }
    }

    public static bool insideLobby { get; internal set; }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    // The players in the room (the local player alone when not in a room).
    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? currentRoom.players.ToArray() : new[] { localPlayer }; }
    }

    public static PhotonPlayer masterClient
    {
        get { return offline ? localPlayer : currentRoom != null ? currentRoom.masterClient : null; }
    }

    public static bool isMasterClient
    {
        get { return offline || (currentRoom != null && currentRoom.masterClient == localPlayer); }
    }

    public static int countOfPlayers
    {
        get { return offline ? 1 : PhotonRelay.countOfPlayers; }
    }

    // Seconds; online the relay's clock (shared by the room), 0 while not connected.
    public static double time
    {
        get { return offline ? (double)Time.time : onlineConnected ? PhotonRelay.time : 0d; }
    }

    public static int GetPing()
    {
        return 0;
    }

    public static RoomInfo[] GetRoomList()
    {
        return offline ? new RoomInfo[0] : PhotonRelay.roomList.ToArray();
    }

    // Without a relay (PHOTON_RELAY unset) this fails at once with OnFailedToConnectToPhoton.
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline)
        {
            Debug.LogWarning("PhotonNetwork: ConnectUsingSettings does nothing in offline mode.");
            return false;
        }
        if (onlineConnected)
        {
            return false;
        }
        onlineConnected = PhotonRelay.Connect(gameVersion);
        if (!onlineConnected)
        {
            SendToAll("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        }
        return onlineConnected;
    }

    // Online the callback OnDisconnectedFromPhoton comes at the next frame.
    public static void Disconnect()
    {
        if (offline)
        {
            LeaveRoomQuietly();
            insideLobby = false;
            offline = false;
            localPlayer.ID = -1;
            SendToAll("OnDisconnectedFromPhoton");
        }
        else if (onlineConnected)
        {
            PhotonRelay.Close();
            DropOnline();
            PhotonRelay.Later("OnDisconnectedFromPhoton");
        }
    }

    // Forgets the online state (the connection is gone).
    internal static void DropOnline()
    {
        onlineConnected = false;
        LeaveRoomQuietly();
        insideLobby = false;
        localPlayer.ID = -1;
        PhotonRelay.roomList.Clear();
    }

    public static bool JoinLobby()
    {
        if (offline)
        {
            insideLobby = true;
            SendToAll("OnJoinedLobby");
            return true;
        }
        return onlineConnected && PhotonRelay.Send("JoinLobby");
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("CreateRoom"))
        {
            return false;
        }
        if (offline)
        {
            EnterOfflineRoom(roomName, roomOptions, true);
            return true;
        }
        return PhotonRelay.Send("CreateRoom", "room", roomName, "options", roomOptions, "props", localPlayer.customProperties);
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("JoinOrCreateRoom"))
        {
            return false;
        }
        if (offline)
        {
            EnterOfflineRoom(roomName, roomOptions, true);
            return true;
        }
        return PhotonRelay.Send("JoinOrCreateRoom", "room", roomName, "options", roomOptions, "props", localPlayer.customProperties);
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom"))
        {
            return false;
        }
        if (offline)
        {
            EnterOfflineRoom(roomName, null, false);
            return true;
        }
        return PhotonRelay.Send("JoinRoom", "room", roomName, "props", localPlayer.customProperties);
    }

    public static bool JoinRandomRoom()
    {
        if (!CanEnterRoom("JoinRandomRoom"))
        {
            return false;
        }
        if (offline)
        {
            EnterOfflineRoom("OfflineRoom", null, false);
            return true;
        }
        return PhotonRelay.Send("JoinRandomRoom", "props", localPlayer.customProperties);
    }

    // OnLeftRoom, then (autoJoinLobby) back into the lobby with OnJoinedLobby; online both come from the relay.
    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            return false;
        }
        if (!offline)
        {
            return PhotonRelay.Send("LeaveRoom");
        }
        LeaveRoomQuietly();
        SendToAll("OnLeftRoom");
        if (autoJoinLobby)
        {
            JoinLobby();
        }
        return true;
    }

    // Offline the local player is always the master client, so there is nothing to switch.
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (offline || currentRoom == null || masterClientPlayer == null)
        {
            return false;
        }
        return PhotonRelay.Send("SetMasterClient", "actor", masterClientPlayer.ID);
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (offline || currentRoom == null || kickPlayer == null || !isMasterClient)
        {
            return false;
        }
        return PhotonRelay.Send("CloseConnection", "actor", kickPlayer.ID);
    }

    // null removes all custom properties of the local player.
    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        if (customProperties == null)
        {
            Hashtable removed = new Hashtable();
            foreach (object key in localPlayer.customProperties.Keys)
            {
                removed[key] = null;
            }
            localPlayer.customProperties.Clear();
            if (inRoom && removed.Count > 0)
            {
                ToRelayIfOnline("SetPlayerProperties", "props", removed);
            }
            return;
        }
        localPlayer.SetCustomProperties(customProperties);
    }

    // Copies the prefab Resources/<prefabName> into the room, with a PhotonView; online a copy appears in every
    // process of the room.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") needs a room.");
            return null;
        }
        lastViewId++;
        GameObject go = InstantiateView(prefabName, localPlayer.ID * 1000 + lastViewId);
        if (go != null)
        {
            ToRelayIfOnline("Instantiate", "prefab", prefabName, "view", go.GetComponent<PhotonView>().viewID);
        }
        return go;
    }

    internal static GameObject InstantiateView(string prefabName, int viewId)
    {
        GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " in Resources.");
            return null;
        }
        GameObject go = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view == null)
        {
            view = go.AddComponent<PhotonView>();
        }
        view.viewID = viewId;
        instantiated.Add(go);
        return go;
    }

    // The object of a view made by Instantiate here or in another process of the room (null when gone).
    internal static PhotonView FindView(int viewId)
    {
        foreach (GameObject go in instantiated)
        {
            if (go != null && go.GetComponent<PhotonView>().viewID == viewId)
            {
                return go.GetComponent<PhotonView>();
            }
        }
        return null;
    }

    // Destroys the objects of the views whose ID matches (a player's objects go when the player leaves).
    internal static void DestroyViews(System.Predicate<int> match)
    {
        foreach (GameObject go in instantiated.ToArray())
        {
            if (go != null && match(go.GetComponent<PhotonView>().viewID))
            {
                instantiated.Remove(go);
                Object.Destroy(go);
            }
        }
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            return;
        }
        instantiated.Remove(targetGo);
        PhotonView view = targetGo.GetComponent<PhotonView>();
        if (view != null)
        {
            ToRelayIfOnline("Destroy", "view", view.viewID);
        }
        Object.Destroy(targetGo);
    }

    // Offline every target (master client, all, or the local player) is the local player.
    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets? target, PhotonPlayer targetPlayer, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogError("RPC " + methodName + " can't be sent outside a room.");
            return;
        }
        if (!offline)
        {
            PhotonRelay.Send("RPC", "view", view.viewID, "method", methodName, "target", target.HasValue ? target.Value.ToString() : null,
                "actor", targetPlayer != null ? targetPlayer.ID : 0, "params", parameters ?? new object[0]);
            return;
        }
        if (targetPlayer == null || targetPlayer == localPlayer)
        {
            view.ExecuteRpc(methodName, parameters ?? new object[0]);
        }
    }

    internal static void ToRelayIfOnline(string operation, params object[] pairs)
    {
        if (!offline && onlineConnected)
        {
            PhotonRelay.Send(operation, pairs);
        }
    }

    // Sends a PUN callback to every enabled MonoBehaviour of the active objects that has a method of that name
    // (private or public, with the argument or none), as PUN does.
    internal static void SendToAll(string methodName, object argument = null)
    {
        var receivers = new List<MonoBehaviour>();
        foreach (GameObject root in new List<GameObject>(EngineLoop.Roots))
        {
            if (root != null && root.activeInHierarchy)
            {
                receivers.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            }
        }
        foreach (MonoBehaviour receiver in receivers)
        {
            if (receiver == null || !receiver.enabled || !receiver.gameObject.activeInHierarchy)
            {
                continue;
            }
            MethodInfo method = FindCallback(receiver.GetType(), methodName, 1) ?? FindCallback(receiver.GetType(), methodName, 0);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(receiver, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
        }
    }

    static MethodInfo FindCallback(System.Type type, string name, int parameterCount)
    {
        for (System.Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && m.GetParameters().Length == parameterCount)
                {
                    return m;
                }
            }
        }
        return null;
    }

    static bool CanEnterRoom(string operation)
    {
        if (!connected || currentRoom != null)
        {
            Debug.LogError("PhotonNetwork." + operation + ": " + (connected ? "already in a room." : "not connected."));
            return false;
        }
        return true;
    }

    static void EnterOfflineRoom(string roomName, RoomOptions roomOptions, bool created)
    {
        currentRoom = new Room(roomName, roomOptions);
        currentRoom.AddPlayer(localPlayer);
        insideLobby = false;
        if (created)
        {
            SendToAll("OnCreatedRoom");
        }
        SendToAll("OnJoinedRoom");
    }

    // Ends the room without callbacks; objects made by Instantiate go with it.
    internal static void LeaveRoomQuietly()
    {
        foreach (GameObject go in instantiated)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }
        instantiated.Clear();
        currentRoom = null;
    }
}
