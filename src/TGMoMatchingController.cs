/*
 * Forwards the matching screens' connect, room and cleanup requests to the TGMoEventController on
 * the same GameObject, which must be present. ConnectServer also turns Photon's offline mode off
 * before connecting.
 */
using System;
using UnityEngine;

public class TGMoMatchingController : SingletonMonoBehaviour<TGMoMatchingController>
{
	public void ConnectServer(Action<bool, string> callBack)
	{
		PhotonNetwork.offlineMode = false;
		GetComponent<TGMoEventController>().ConnectServer(callBack);
	}

	public void SetOnJoinLobbyCallBack(Action<bool, string> callBack)
	{
		// Only registers the lobby callback and its timeout; no connection is started.
		GetComponent<TGMoEventController>().SetConnectCallBack(callBack);
	}

	public void CreateRoom(string roomName, Action<bool, string> resultCallBack, Action playerUpdateCallback, Action<bool, string> joinRoomCallBack, int maxPlayer)
	{
		GetComponent<TGMoEventController>().CreateRoom(roomName, resultCallBack, playerUpdateCallback, joinRoomCallBack, maxPlayer);
	}

	public void JoinRoom(string roomName, Action<bool, string> resultCallBack, Action playerUpdateCallback)
	{
		GetComponent<TGMoEventController>().JoinRoom(roomName, resultCallBack, playerUpdateCallback);
	}

	public void ClearCallBack()
	{
		GetComponent<TGMoEventController>().ClearCallBack();
	}

	public void DisConnectServer()
	{
		GetComponent<TGMoEventController>().DisConnectServer();
	}
}
