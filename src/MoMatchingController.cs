/// <summary>
/// Thin facade over the MoEventController on the same GameObject, plus lobby queries that pick
/// rooms by their "Label" custom property. Each forwarding call looks up the component with
/// GetComponent, so MoEventController must be attached alongside.
/// </summary>
public class MoMatchingController : SingletonMonoBehaviour<MoMatchingController>
{

    public void ConnectServer(System.Action<bool, string> callBack)
    {
        // Online mode is forced so that the connect really contacts the server.
        PhotonNetwork.offlineMode = false;
        GetComponent<MoEventController>().ConnectServer(callBack);
    }

    public void SetOnJoinLobbyCallBack(System.Action<bool, string> callBack)
    {
        // Rearms only the callback and its timeout and starts no new connect.
        GetComponent<MoEventController>().SetConnectCallBack(callBack);
    }

    public void CreateRoom(string roomName, System.Action<bool, string> resultCallBack, System.Action playerUpdateCallback, int maxPlayer, string roomLabel)
    {
        GetComponent<MoEventController>().CreateRoom(roomName, resultCallBack, playerUpdateCallback, maxPlayer, roomLabel);
    }

    public void JoinRoom(string roomName, System.Action<bool, string> resultCallBack, System.Action playerUpdateCallback)
    {
        GetComponent<MoEventController>().JoinRoom(roomName, resultCallBack, playerUpdateCallback);
    }

    public void ClearCallBack()
    {
        GetComponent<MoEventController>().ClearCallBack();
    }

    /// <summary>
    /// Returns the first listed room that is open, has the given label, has no "key" in its name
    /// and has a free slot. Returns null when the list is empty or nothing matches. Example: for
    /// label "A", room "r1" open with 3 of 4 players gives "r1"; at 4 of 4 it is skipped.
    /// </summary>
    public string GetOpenRoomNameByLabel(string label)
    {
        RoomInfo[] roomList = PhotonNetwork.GetRoomList();
        if (roomList.Length == 0)
        {
            return null;
        }
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            if (room.open && label == (string)room.customProperties["Label"] && !room.name.Contains("key") && room.playerCount < room.maxPlayers)
            {
                return room.name;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetOpenRoomNameByLabel, it ignores the room name and player count, so a full room
    /// with the label still counts.
    /// </summary>
    public bool HasOpenRoomByLabel(string label)
    {
        RoomInfo[] roomList = PhotonNetwork.GetRoomList();
        if (roomList.Length == 0)
        {
            return false;
        }
        foreach (RoomInfo room in PhotonNetwork.GetRoomList())
        {
            if (room.open && label == room.customProperties["Label"].ToString())
            {
                return true;
            }
        }
        return false;
    }

    public void CloseRoom()
    {
        // Marking the current room closed stops new players from joining it.
        PhotonNetwork.room.open = false;
    }

    public void DisConnectServer()
    {
        GetComponent<MoEventController>().DisConnectServer();
    }
}
