/*
 * Wraps the Photon (PUN) connection and room lifecycle. Public methods start a connect, room
 * create or join and store the caller's callback in a field. PUN calls the handler methods below
 * by name, and each one reports the outcome once and then clears that field. Each of connect,
 * create and join holds one pending result callback, so a new request of the same kind replaces
 * the one already waiting. The room-player callback is not cleared when it fires: it runs on
 * creation, join and player changes until ClearCallBack or a new request replaces it. Joining a
 * room brings up MoTagServerController and MoRPCWrapper, and leaving tears the RPC side down.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class MoEventController : SingletonMonoBehaviour<MoEventController>
{
    /// <summary>
    /// Pending connect result; setting it to null after reporting also ends the StartTimeOut loop.
    /// </summary>
    private System.Action<bool, string> connectCallBack;
    /// <summary>
    /// Fires on every room membership change and stays set after firing.
    /// </summary>
    private System.Action roomPlayerUpdateCallBack;
    private System.Action<bool, string> createRoomCallBack;
    private System.Action<bool, string> joinRoomCallBack;

    public bool IsMaster()
    {
        return PhotonNetwork.isMasterClient;
    }

    /// <summary>
    /// Forwards Unity's pause and resume to MoTagClientController as background and foreground
    /// notices.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SingletonMonoBehaviour<MoTagClientController>.Instance.NotifyBackGround();
        }
        else
        {
            SingletonMonoBehaviour<MoTagClientController>.Instance.NotifyForeGround();
        }
    }

    public void ConnectServer(System.Action<bool, string> callBack)
    {
        connectCallBack = callBack;
        // The timeout starts before connecting, so a server that never answers still reports
        // failure after about 10 seconds.
        StartCoroutine(StartTimeOut());

        // Photon keeps clients whose game version strings differ from being matched together.
        PhotonNetwork.sendRate = 20;
        PhotonNetwork.ConnectUsingSettings("v302");
    }

    /// <summary>
    /// Arms a new connect callback and timeout without calling Photon, so the next lobby join,
    /// connect failure or timeout reports to it.
    /// </summary>
    public void SetConnectCallBack(System.Action<bool, string> callBack)
    {
        connectCallBack = callBack;
        StartCoroutine(StartTimeOut());
    }

    /// <summary>
    /// Polls once a second while a connect callback is pending. Once more than 10 real seconds have
    /// passed since the coroutine started, it reports "timeUp" and clears the field. Example:
    /// started at 100.0, the check near 110.5 finds 10.5 &gt; 10 and fires.
    /// </summary>
    private System.Collections.IEnumerator StartTimeOut()
    {
        // realtimeSinceStartup is unaffected by Time.timeScale, so slowing game time does not
        // stretch the timeout.
        float timeout = Time.realtimeSinceStartup;
        while (connectCallBack != null)
        {
            if (Time.realtimeSinceStartup - timeout > 10)
            {
                connectCallBack(false, "timeUp");
                connectCallBack = null;
            }
            yield return new WaitForSeconds(1);
        }
    }

    void OnFailedToConnectToPhoton()
    {
        if (connectCallBack != null)
        {
            connectCallBack(false, "OnFailedToConnectToPhoton");
            connectCallBack = null;
        }
        else
        {
            Debug.Log("error");
        }
    }

    void OnReceivedRoomListUpdate()
    {
    }

    void OnLeftLobby()
    {
    }

    /// <summary>
    /// A connect counts as successful only once the lobby is joined, not when the server connection
    /// opens.
    /// </summary>
    void OnJoinedLobby()
    {
        if (connectCallBack != null)
        {
            connectCallBack(true, "OnJoinedLobby");
            connectCallBack = null;
        }
    }

    public void ClearCallBack()
    {
        roomPlayerUpdateCallBack = null;
    }


    /// <summary>
    /// Creates a visible, open room whose "Label" custom property is also published to the lobby,
    /// which lets lobby queries filter by it. maxPlayers is cast to byte, so 300 becomes 44.
    /// </summary>
    public void CreateRoom(string roomName, System.Action<bool, string> resultCallBack, System.Action roomPlayerUpdateCallBack, int maxPlayers, string roomLabel)
    {
        this.roomPlayerUpdateCallBack = roomPlayerUpdateCallBack;
        this.createRoomCallBack = resultCallBack;

        RoomOptions roomOptions = new RoomOptions()
        {
            isVisible = true,
            isOpen = true,
            maxPlayers = (byte)maxPlayers,
            customRoomProperties = new Hashtable() { { "Label", roomLabel } },
            customRoomPropertiesForLobby = new string[] { "Label" }
        };
        PhotonNetwork.CreateRoom(roomName, roomOptions, null);
    }

    void OnCreatedRoom()
    {
        // The player-list callback runs before the create result is reported.
        if (roomPlayerUpdateCallBack != null)
        {
            roomPlayerUpdateCallBack();
        }
        if (createRoomCallBack != null)
        {
            createRoomCallBack(true, "OnCreatedRoom");
            createRoomCallBack = null;
        }
    }

    void OnPhotonCreateRoomFailed()
    {
        if (createRoomCallBack != null)
        {
            createRoomCallBack(false, "OnPhotonCreateRoomFailed");
            createRoomCallBack = null;
        }

        // On failure the player callback runs too, after the result callback.
        if (roomPlayerUpdateCallBack != null)
        {
            roomPlayerUpdateCallBack();
        }
    }


    public void JoinRoom(string roomName, System.Action<bool, string> resultCallBack, System.Action roomPlayerUpdateCallBack)
    {
        this.roomPlayerUpdateCallBack = roomPlayerUpdateCallBack;
        this.joinRoomCallBack = resultCallBack;
        PhotonNetwork.JoinRoom(roomName);
    }

    void OnJoinedRoom()
    {
        // The RPC wrapper creates its receiver here, before the caller hears of success. Confirm
        // and notify calls made from the success callback therefore already have a receiver.
        SingletonMonoBehaviour<MoTagServerController>.Instance.Init();
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.OnJoinRoom();
        if (joinRoomCallBack != null)
        {
            joinRoomCallBack(true, "OnJoinedRoom");
            joinRoomCallBack = null;
        }

        // Runs after the join result, the reverse of the order in OnCreatedRoom.
        if (roomPlayerUpdateCallBack != null)
        {
            roomPlayerUpdateCallBack();
        }
    }

    void OnPhotonJoinRoomFailed()
    {
        // A failed join leaves roomPlayerUpdateCallBack set to the one passed to JoinRoom.
        if (joinRoomCallBack != null)
        {
            joinRoomCallBack(false, "OnPhotonJoinRoomFailed");
            joinRoomCallBack = null;
        }
    }

    /// <summary>
    /// Same result and failure paths as JoinRoom, but OnPhotonRandomJoinFailed reports the failure.
    /// </summary>
    public void JoinRandomRoom(System.Action<bool, string> callBack, System.Action roomPlayerUpdateCallBack)
    {
        this.joinRoomCallBack = callBack;
        this.roomPlayerUpdateCallBack = roomPlayerUpdateCallBack;
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        if (joinRoomCallBack != null)
        {
            joinRoomCallBack(false, "OnPhotonRandomJoinFailed");
            joinRoomCallBack = null;
        }
    }

    void OnPhotonPlayerConnected()
    {
        if (roomPlayerUpdateCallBack != null)
        {
            roomPlayerUpdateCallBack();
        }
    }

    void OnPhotonPlayerDisconnected()
    {
        if (roomPlayerUpdateCallBack != null)
        {
            roomPlayerUpdateCallBack();
        }

        // The server controller is told after the local player-list callback has run.
        SingletonMonoBehaviour<MoTagServerController>.Instance.NotifyOtherPlayerDisconect();
    }

    public void DisConnectServer()
    {
        PhotonNetwork.Disconnect();
    }

    void OnLeftRoom()
    {
        // The RPC receiver is destroyed before the client controller is notified.
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.OnLeftLoom();
        SingletonMonoBehaviour<MoTagClientController>.Instance.NotifyLeftRoom();
    }

    void OnPhotonPlayerPropertiesChanged()
    {
    }

    void OnPhotonCustomRoomPropertiesChanged()
    {
    }

    void OnUpdatedFriendList()
    {
    }

    void OnPhotonMaxCccuReached()
    {
        Debug.Log("OnPhotonMaxCccuReached");
    }

    /// <summary>
    /// Reports a dropped connection to only one pending callback, checked in the order connect,
    /// join, create. When none is pending, the play session is ended through
    /// TagPlayUtil.FinishTagPlay and an error is logged.
    /// </summary>
    void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("OnConnectionFail");
        if (connectCallBack != null)
        {
            connectCallBack(false, cause.ToString());
            connectCallBack = null;
            return;
        }

        if (joinRoomCallBack != null)
        {
            joinRoomCallBack(false, cause.ToString());
            joinRoomCallBack = null;
            return;
        }
        if (createRoomCallBack != null)
        {
            createRoomCallBack(false, cause.ToString());
            createRoomCallBack = null;
            return;
        }

        TagPlayUtil.FinishTagPlay("OnConnectionFail " + cause.ToString());

        Debug.LogError("error" + cause.ToString());
    }

    void OnDisconnectedFromPhoton()
    {
    }

    void OnMasterClientSwitched()
    {
        // Master role changes are passed on to MoTagClientController.
        SingletonMonoBehaviour<MoTagClientController>.Instance.NotifyMasterClientSwitched();
    }
}
