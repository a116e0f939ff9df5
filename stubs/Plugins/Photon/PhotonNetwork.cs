// Stand-in for Photon PUN: PhotonNetwork, working fully in-process in offline mode (local room, local player is
// master, callbacks sent to every MonoBehaviour); online operations go to PhotonRelay (the one place for the relay).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static bool offline;
    static bool onlineConnected;
    static Room currentRoom;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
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

    public static bool insideLobby { get; private set; }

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

    // Seconds; 0 while not connected.
    public static double time
    {
        get { return connected ? (double)Time.time : 0d; }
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
            PhotonRelay.Send("Disconnect");
        }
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
        return PhotonRelay.Send("CreateRoom", roomName, roomOptions);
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
        return PhotonRelay.Send("JoinOrCreateRoom", roomName, roomOptions);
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
        return PhotonRelay.Send("JoinRoom", roomName);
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
        return PhotonRelay.Send("JoinRandomRoom");
    }

    // Offline: OnLeftRoom, then (autoJoinLobby) back into the lobby with OnJoinedLobby.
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
        return PhotonRelay.Send("SetMasterClient", masterClientPlayer.ID);
    }

    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (offline || currentRoom == null || kickPlayer == null || !isMasterClient)
        {
            return false;
        }
        return PhotonRelay.Send("CloseConnection", kickPlayer.ID);
    }

    // null removes all custom properties of the local player.
    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        if (customProperties == null)
        {
            localPlayer.customProperties.Clear();
            ToRelayIfOnline("ClearPlayerProperties", localPlayer.ID);
            return;
        }
        localPlayer.SetCustomProperties(customProperties);
    }

    // Copies the prefab Resources/<prefabName> into the room, with a PhotonView.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") needs a room.");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " in Resources.");
            return null;
        }
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view == null)
        {
            view = go.AddComponent<PhotonView>();
        }
        lastViewId++;
        view.viewID = localPlayer.ID * 1000 + lastViewId;
        instantiated.Add(go);
        ToRelayIfOnline("Instantiate", prefabName, view.viewID);
        return go;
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
            ToRelayIfOnline("Destroy", view.viewID);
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
            PhotonRelay.Send("RPC", view.viewID, methodName, target, targetPlayer != null ? targetPlayer.ID : 0, parameters);
            return;
        }
        if (targetPlayer == null || targetPlayer == localPlayer)
        {
            view.ExecuteRpc(methodName, parameters ?? new object[0]);
        }
    }

    internal static void ToRelayIfOnline(string operation, params object[] data)
    {
        if (!offline && onlineConnected)
        {
            PhotonRelay.Send(operation, data);
        }
    }

    // Sends a PUN callback to every active GameObject that has a MonoBehaviour, as PUN does.
    internal static void SendToAll(string methodName)
    {
        foreach (GameObject go in Receivers())
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    internal static void SendToAll(string methodName, object argument)
    {
        foreach (GameObject go in Receivers())
        {
            if (go != null && go.activeInHierarchy)
            {
                go.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    static List<GameObject> Receivers()
    {
        var receivers = new List<GameObject>();
        foreach (GameObject root in new List<GameObject>(EngineLoop.Roots))
        {
            Collect(root.transform, receivers);
        }
        return receivers;
    }

    static void Collect(Transform transform, List<GameObject> receivers)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }
        if (transform.GetComponent<MonoBehaviour>() != null)
        {
            receivers.Add(transform.gameObject);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Collect(transform.GetChild(i), receivers);
        }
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
    static void LeaveRoomQuietly()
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
