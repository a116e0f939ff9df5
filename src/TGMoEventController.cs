/*
 * Receives Photon's connection, lobby and room callbacks and turns them into results for the
 * callbacks the matching flow registers. Each pending result callback is stored in a field,
 * invoked once with success or failure and a reason string, then cleared, so a later event cannot
 * fire it again. The room-player callback stays set instead and fires on room creation, joining,
 * and each player arrival or departure until ClearCallBack. Pause and resume, leaving the room and
 * master client changes are passed on to TGMoClientController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGMoEventController : SingletonMonoBehaviour<TGMoEventController>
{
	private Action<bool, string> connectCallBack;

	private Action roomPlayerUpdateCallBack;

	private Action<bool, string> createRoomCallBack;

	private Action<bool, string> joinRoomCallBack;

	public bool IsMaster()
	{
		return PhotonNetwork.isMasterClient;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			SingletonMonoBehaviour<TGMoClientController>.Instance.NotifyBackGround();
		}
		else
		{
			SingletonMonoBehaviour<TGMoClientController>.Instance.NotifyForeGround();
		}
	}

	public void ConnectServer(Action<bool, string> callBack)
	{
		connectCallBack = callBack;
		// The timeout coroutine runs until connectCallBack is cleared, so success, failure or
		// time-up each end it.
		StartCoroutine(StartTimeOut(20f));
		PhotonNetwork.sendRate = 20;
		PhotonNetwork.ConnectUsingSettings("tg294");
	}

	public void SetConnectCallBack(Action<bool, string> callBack)
	{
		connectCallBack = callBack;
		// Registers a connect callback without starting a connection, using the 10 second default
		// timeout.
		StartCoroutine(StartTimeOut());
	}

	private IEnumerator StartTimeOut(float timeUpTime = 10f)
	{
		float timeout = Time.realtimeSinceStartup;
		// Checked once per second, so with 20 seconds the check at 20 is not yet past the limit
		// and "timeUp" fires at the next check, about 21 seconds in.
		while (connectCallBack != null)
		{
			if (Time.realtimeSinceStartup - timeout > timeUpTime)
			{
				connectCallBack(false, "timeUp");
				connectCallBack = null;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	private void OnFailedToConnectToPhoton()
	{
		if (connectCallBack != null)
		{
			connectCallBack(false, "OnFailedToConnectToPhoton");
			connectCallBack = null;
		}
		else
		{
			Debug.LogError("error");
		}
	}

	private void OnReceivedRoomListUpdate()
	{
	}

	private void OnLeftLobby()
	{
	}

	private void OnJoinedLobby()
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
	/// When the room already exists, only the join path runs, and resultCallBack is dropped once the room is joined.
	/// </summary>
	public void CreateRoom(string roomName, Action<bool, string> resultCallBack, Action roomPlayerUpdateCallBack, Action<bool, string> joinRoomCallBack, int maxPlayers)
	{
		this.roomPlayerUpdateCallBack = roomPlayerUpdateCallBack;
		createRoomCallBack = resultCallBack;
		this.joinRoomCallBack = joinRoomCallBack;
		RoomOptions roomOptions = new RoomOptions();
		roomOptions.isVisible = true;
		roomOptions.isOpen = true;
		// The cast to byte wraps values above 255; for example, 256 becomes 0.
		roomOptions.maxPlayers = (byte)maxPlayers;
		PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, null);
	}

	public void JoinRoom(string roomName, Action<bool, string> resultCallBack, Action roomPlayerUpdateCallBack)
	{
		this.roomPlayerUpdateCallBack = roomPlayerUpdateCallBack;
		joinRoomCallBack = resultCallBack;
		PhotonNetwork.JoinRoom(roomName);
	}

	private void OnCreatedRoom()
	{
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

	private void OnPhotonCreateRoomFailed()
	{
		if (createRoomCallBack != null)
		{
			createRoomCallBack(false, "OnPhotonCreateRoomFailed");
			createRoomCallBack = null;
		}
		if (roomPlayerUpdateCallBack != null)
		{
			roomPlayerUpdateCallBack();
		}
	}

	private void OnJoinedRoom()
	{
		// Server and RPC state are set up before any join or player-update callback runs.
		SingletonMonoBehaviour<TGMoServerController>.Instance.Init();
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.OnJoinRoom();
		createRoomCallBack = null;
		if (joinRoomCallBack != null)
		{
			joinRoomCallBack(true, "OnJoinedRoom");
			joinRoomCallBack = null;
		}
		if (roomPlayerUpdateCallBack != null)
		{
			roomPlayerUpdateCallBack();
		}
	}

	private void OnPhotonJoinRoomFailed()
	{
		// The callback is cleared after a failed join, so a later connection failure does not
		// report to it again.
		if (joinRoomCallBack != null)
		{
			joinRoomCallBack(false, "OnPhotonJoinRoomFailed");
			joinRoomCallBack = null;
		}
	}

	private void OnPhotonPlayerConnected()
	{
		if (roomPlayerUpdateCallBack != null)
		{
			roomPlayerUpdateCallBack();
		}
	}

	private void OnPhotonPlayerDisconnected()
	{
		if (roomPlayerUpdateCallBack != null)
		{
			roomPlayerUpdateCallBack();
		}
		// The server controller is told of the departure even when no update callback is
		// registered.
		SingletonMonoBehaviour<TGMoServerController>.Instance.NotifyOtherPlayerDisconect();
	}

	public void DisConnectServer()
	{
		PhotonNetwork.Disconnect();
	}

	private void OnLeftRoom()
	{
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.OnLeftLoom();
		SingletonMonoBehaviour<TGMoClientController>.Instance.NotifyLeftRoom();
	}

	private void OnPhotonPlayerPropertiesChanged()
	{
	}

	private void OnPhotonCustomRoomPropertiesChanged()
	{
	}

	private void OnUpdatedFriendList()
	{
		Debug.Log("OnUpdatedFriendList");
	}

	private void OnPhotonMaxCccuReached()
	{
		Debug.Log("OnPhotonMaxCccuReached");
	}

	private void OnConnectionFail(DisconnectCause cause)
	{
		// Only the first pending callback, checked in the order connect, join, create, receives
		// the failure; with none pending, tag play is ended.
		if (connectCallBack != null)
		{
			connectCallBack(false, cause.ToString());
			connectCallBack = null;
		}
		else if (joinRoomCallBack != null)
		{
			joinRoomCallBack(false, cause.ToString());
			joinRoomCallBack = null;
		}
		else if (createRoomCallBack != null)
		{
			createRoomCallBack(false, cause.ToString());
			createRoomCallBack = null;
		}
		else
		{
			TGEventUtil.FinishTagPlay("OnConnectionFail " + cause.ToString());
		}
	}

	private void OnDisconnectedFromPhoton()
	{
	}

	private void OnMasterClientSwitched()
	{
		SingletonMonoBehaviour<TGMoClientController>.Instance.NotifyMasterClientSwitched();
	}
}
