/*
 * Runs the waiting room before a tag battle. CreateState and JoinStage use a private room keyed by
 * stage and user id, while SetStage uses an open room, found by label or numbered by the event
 * server. Each entry resets state, publishes the local player's properties, then creates or joins
 * through MoMatchingController with OnCreateRoom or OnJoinRoom and UpdatePlayer as callbacks.
 * UpdatePlayer and OnPhotonPlayerPropertiesChanged bind Photon player ids to view slots and show
 * who is ready. ButtonOk toggles the isReady property; a player alone in the room is disconnected
 * and restarted offline. NotifyStartToC runs once, learns the leader, fetches the player list,
 * counts down and opens the battle screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class ScreenTagPlayWaitController : MonoBehaviour, ITagMessageRecievable {

	/// <summary>
	/// Start copies each slot's wait view into recordControllerList in this same order, so a new
	/// player always takes the lowest-index free slot.
	/// </summary>
	public IxdaLixPart[] playerViewArray;
	private List<TagPlayerWaitViewController> recordControllerList = new List<TagPlayerWaitViewController>();
	/// <summary>
	/// This is true while in a room and not marked ready. ButtonOk toggles it, and NotifyStartToC
	/// clears it for good.
	/// </summary>
	private bool waiting = false;
	private float eTime = 0f;
	public TextMesh stageNameText;
	private Stage stage;
	public TextMesh noteText;
	public GameObject backButton;
	public GameObject okButton;
	private bool isStart = false;
	/// <summary>
	/// The room number comes from the event server in SetStage and is reported back in
	/// OnCreateRoom. For key rooms it stays at its last value.
	/// </summary>
	private int roomIndex = 0;
	/// <summary>
	/// Maps each Photon player ID to the view slot showing it. UpdatePlayer adds and removes
	/// entries as players come and go.
	/// </summary>
	private Dictionary<int, TagPlayerWaitViewController> idiDIc = new Dictionary<int, TagPlayerWaitViewController>();
	private GameObject partTagComment;
	/// <summary>
	/// Set before each create or join call so that a failure shows the message matching that
	/// attempt.
	/// </summary>
	private string errorReason = "";
	private bool isKeyRoom = false;
	public PartTagTikatanController tikatan;
	/// <summary>
	/// Set when OK is pressed with nobody else in the room. It makes OnDisconnectedFromPhoton
	/// rebuild the room offline and makes OnJoinRoom skip the ready reset and start request.
	/// </summary>
	private bool tryOffline = false;


	string[] before = new string[] { "Hi!", "Hey!", "Yo!", "Ready?", "OK!", "Go!!", "Wait!", "Nice!", "Deck!", "Please", "Thanks", "Eiigo!"};
	string[] after = new string[] { "やあ!", "よろしく!", "がんばる", "行く?", "行こう!", "待って!!", "火パ!", "水パ!", "風パ!", "♥", "♡", "5人で!!" };
	string[] center = new string[] { "(^o^)ﾉ", "♪(´▽｀)", "٩( 'ω' )و", "(∩'ω'∩)", "(*´ω`*)", "( ^ω^ )", "", "sorry!", "(>д<;)", "(´･ω･`)", "ｼｮﾎﾞﾝ", "(˘ω˘)ｽﾔｧ" };



	// Use this for initialization
	void Start () {
		foreach (IxdaLixPart part in playerViewArray) {
			recordControllerList.Add (part.part.GetComponent<TagPlayerWaitViewController>());
		}


	}



	public void CloseButton()
	{
		tikatan.CloseButton ();
	}


	/// <summary>
	/// The ready flag is cleared and the server told before leaving, so others stop counting this
	/// player. The lobby callback is registered before LeaveRoom is called. On success the screen
	/// and popup close and sendRate goes back to 1; on failure a network error leads back to the
	/// quest screen.
	/// </summary>
	public void ButtonBack()
	{
		waiting = false;
		PhotonPlayer me = PhotonNetwork.player;
		Hashtable wrappedIns = new Hashtable ();
		wrappedIns.Add ("isReady", false);
		me.SetCustomProperties(wrappedIns, null, false);

		SingletonMonoBehaviour<MoTagClientController>.Instance.NotifyBackToS ();

		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();
		SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect ();
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (
			delegate() {
				SingletonMonoBehaviour<MoMatchingController>.Instance.SetOnJoinLobbyCallBack(delegate(bool isSuccess, string reason) {

					SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

					if(isSuccess){


						SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject, true);
						SingletonMonoBehaviour<PopUpManager>.Instance.Pop();

						PhotonNetwork.sendRate = 1;
					}else{
						TagPlayUtil.ShowNetWorkError(delegate(){
							SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
							TagPlayUtil.Disconnect ();
							SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
						}, "SetOnJoinLobbyCallBack:" + reason);
					}
				});
				bool result = PhotonNetwork.LeaveRoom ();
				Debug.Log ("LeaveRoom result" + result);
			}
		);

	}


	/// <summary>
	/// The key room name is the stage id, "_key_" and the user id; for example, stage 12 and user
	/// 345 give "12_key_345". JoinStage builds the same name, so a joiner must pass the creator's
	/// user id. Rooms hold 5 players and are labelled with stage.name.
	/// </summary>
	public void CreateState(Stage stage, string userId)
	{
		this.tryOffline = false;
		this.stage = stage;
		QuestionStateDao.InitState ();
		TagPlayUtil.isInGame = true;

		stageNameText.text = stage.nameJp;

		// create key room
		isKeyRoom = true;
		SetMyProperties ();

		SingletonMonoBehaviour<MoMatchingController>.Instance.CreateRoom (stage.id + "_key_" + userId, OnCreateRoom, UpdatePlayer, 5, stage.name);
	}

	/// <summary>
	/// The stage is registered with the server controller, and a model is built from the saved deck
	/// id. The player's properties are set to null, then set again with the model fields plus the
	/// selfMode flag. Every entry path calls this before creating or joining.
	/// </summary>
	private void SetMyProperties()
	{
		SingletonMonoBehaviour<MoTagServerController>.Instance.SetStage(stage, isKeyRoom);
		int deckId = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID");
		TagPlayerModel me = new TagPlayerModel (deckId);
		PhotonNetwork.SetPlayerCustomProperties(null);
		Hashtable wrappedIns = me.ToHashTable ();
		bool selfMode = GameFlagDao.GetInst().GetFlag("TGEventSelfMode");
		wrappedIns.Add("selfMode", selfMode);
		PhotonNetwork.SetPlayerCustomProperties(wrappedIns);
	}

	public void JoinStage(Stage stage, string userId)
	{
		this.tryOffline = false;
		this.stage = stage;
		QuestionStateDao.InitState ();
		TagPlayUtil.isInGame = true;

		stageNameText.text = stage.nameJp;

		isKeyRoom = true;
		SetMyProperties ();

		errorReason = "部屋への入室に失敗しました。\nidや部屋の有無をご確認頂きたいです。";
		SingletonMonoBehaviour<MoMatchingController>.Instance.JoinRoom (stage.id + "_key_" + userId, OnJoinRoom, UpdatePlayer);
	}



	/// <summary>
	/// An open room labelled with stage.name is joined if one exists. Otherwise the event server is
	/// asked, with actionId 1 and roomIndex 0, for a room number.
	/// </summary>
	public void SetStage(Stage stage){
		this.tryOffline = false;
		this.stage = stage;
		QuestionStateDao.InitState ();
		TagPlayUtil.isInGame = true;

		stageNameText.text = stage.nameJp;

		isKeyRoom = false;
		SetMyProperties ();

		string roomName = SingletonMonoBehaviour<MoMatchingController>.Instance.GetOpenRoomNameByLabel (stage.name);
		if (roomName == null) {
					var dic = new Dictionary<string, string> ();
					dic.Add ("eventId", stage.id.ToString ());
					dic.Add ("actionId", 1.ToString ());
					dic.Add ("roomIndex",  0.ToString());
					SingletonMonoBehaviour<NetWorkManager>.Instance.Post ("http://tagevent.example/TGEventRoom", dic, 
						delegate(bool success, string result) {
							if (success) {
								roomIndex = int.Parse(result);
								// A positive index creates room "stageId_index", for example
								// "12_3". Zero or less waits 3 seconds in Join3SecondLate, which
								// calls SetStage again. This repeats until an open room appears or
								// an index is granted.
								if(roomIndex > 0){
									SingletonMonoBehaviour<MoMatchingController>.Instance.CreateRoom (stage.id+"_"+roomIndex, OnCreateRoom, UpdatePlayer, 5, stage.name);
								}else{
									StartCoroutine (Join3SecondLate(stage));
									return;
								}
							} else {
									TagPlayUtil.FaildToJoin (errorReason);
							}
						}, null, 10f);
		} else {
			errorReason = "別の方が先に入られたようです。\n再度お試し頂きたいです。";
			SingletonMonoBehaviour<MoMatchingController>.Instance.JoinRoom (roomName, OnJoinRoom, UpdatePlayer);
		}
	}

	IEnumerator Join3SecondLate(Stage stage){
		yield return new WaitForSeconds (3f);
		this.SetStage(stage);
	}


	/// <summary>
	/// Both join and create end here: OnCreateRoom forwards its result, and the offline create
	/// passes this method directly. Success sets waiting, and when online it clears isReady and one
	/// frame later sends a start request. The comment popup is built only on the first success and
	/// then reused.
	/// </summary>
	private void OnJoinRoom(bool result, string error) 
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		if (!result) {
			TagPlayUtil.FaildToJoin (errorReason);
			return;
		}
		waiting = true;
		if (!tryOffline) {
			PhotonPlayer me = PhotonNetwork.player;
			Hashtable wrappedIns = new Hashtable ();
			wrappedIns.Add ("isReady", false);
			me.SetCustomProperties (wrappedIns, null, false);
			CoroutineCommon.CallWaitForOneFrame (delegate() {
				SingletonMonoBehaviour<MoTagClientController>.Instance.SendStartToS (delegate(bool isSuccess , string arg2) {

				});

			});
		
				
		}

		// コメント開始
		if(partTagComment == null){
			partTagComment = PrefabFactoryFacade.Instance.Show ("PartTagComment", this.gameObject);
			partTagComment.transform.SetLocalPositionZ (-250f);
			partTagComment.GetComponent<PopupTagCommentController> ().SetComment (before, center, after);
			partTagComment.GetComponent<PopupTagCommentController>().Hide(0.1f);
		}
		
	}
	

	/// <summary>
	/// The create-failure message is set before forwarding, so OnJoinRoom shows it if creation
	/// failed. The room is then reported to the event server with actionId 2 and roomIndex whatever
	/// the result, and the reply is ignored.
	/// </summary>
	private void OnCreateRoom(bool result, string error)
	{
		errorReason = "部屋の作成に失敗しました。\n再度お試し頂きたいです。";
		OnJoinRoom ( result,  error);

		var dic = new Dictionary<string, string> ();
		dic.Add ("eventId", stage.id.ToString ());
		dic.Add ("actionId", 2.ToString ());
		dic.Add ("roomIndex", roomIndex.ToString());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post ("http://tagevent.example/TGEventRoom", dic, 
			delegate(bool success, string resultT) {
		}, null, 10f);
	}



	/// <summary>
	/// When waiting, OK marks the player ready. With no room the session ends. If the player is
	/// alone, the buttons are hidden and the client disconnects, and OnDisconnectedFromPhoton
	/// carries on offline. Otherwise the label switches to cancel and a start request is sent; if
	/// it fails, the room is closed and hidden and the session ends after 1 second.
	/// </summary>
	void ButtonOk()
	{
		if (waiting) {

			if (PhotonNetwork.room == null) {
				TagPlayUtil.FinishTagPlay ("fail no room");
				return;
			}
			noteText.text = "接続中";
			PhotonPlayer me = PhotonNetwork.player;
			Hashtable wrappedIns = new Hashtable ();
			wrappedIns.Add ("isReady", true);
			me.SetCustomProperties (wrappedIns, null, false);

			if(PhotonNetwork.room.playerCount == 1){
				backButton.SetActive(false);
				okButton.SetActive(false);
				tryOffline = true;
				TagPlayUtil.Disconnect ();
				return;
			}



			waiting = false;
			foreach (TextMesh text in okButton.GetComponentsInChildren<TextMesh>()) {
				text.text = "中止する";
			}

			SingletonMonoBehaviour<MoTagClientController>.Instance.SendStartToS (delegate(bool result , string param) {
				if(!result){
					PhotonNetwork.room.open = false;
					PhotonNetwork.room.visible = false;
					CoroutineCommon.CallWaitForSeconds(1, delegate() {
						TagPlayUtil.FinishTagPlay ("fail SendStartToS");
					});
				}
			});

		} else {
			//投票の権利を剥奪
			PhotonPlayer me = PhotonNetwork.player;
			// Pressed again after marking ready, this withdraws the ready flag, restores the OK
			// label, tells the server and returns to waiting.
			Hashtable wrappedIns = new Hashtable ();
			wrappedIns.Add ("isReady", false);
			me.SetCustomProperties (wrappedIns, null, false);

			foreach (TextMesh text in okButton.GetComponentsInChildren<TextMesh>()) {
				text.text = "準備OK !";
			}

			SingletonMonoBehaviour<MoTagClientController>.Instance.SendStartToS ( delegate(bool result , string param) {

			});
			waiting = true;
		}

	}


	/// <summary>
	/// This only acts after the solo disconnect in ButtonOk. Offline mode is turned on and a room
	/// named by the user id is created with OnJoinRoom as callback; because tryOffline is true, the
	/// ready reset there is skipped. Then the start request is sent.
	/// </summary>
	private void OnDisconnectedFromPhoton()
	{
		if(this.tryOffline){
			TagPlayUtil.isInGame = true;
			PhotonNetwork.offlineMode = true;

			errorReason = "部屋の作成に失敗しました。\n再度お試し頂きたいです。";
			SingletonMonoBehaviour<MoMatchingController>.Instance.CreateRoom (UserInfoDao.GetInst().userId.ToString(), OnJoinRoom, UpdatePlayer, 5, stage.name);

			this.noteText.text = "処理中";

			SingletonMonoBehaviour<MoTagClientController>.Instance.SendStartToS (delegate(bool result , string param) {
				if(!result){
					TagPlayUtil.FinishTagPlay ("fail SendStartToS");
				}
			});
		}
	}

	public void NotifyReadyToC(string amount)
	{
		// amount is the number of players still needed, placed directly into the note text.
		noteText.text = "あと" + amount + "人「準備OK!」を押すとスタート！";
	}




	/// <summary>
	/// The isStart guard lets only the first start notice through, so duplicates are ignored. The
	/// buttons are hidden so readiness can no longer change once the battle begins.
	/// </summary>
	public void NotifyStartToC(Stage stage){
		if (isStart) {
			return;
		}
		isStart = true;
		//絶対wait移行を阻止する
		//PlayStateに移る前にsendRateを3に変更
		PhotonNetwork.sendRate = 3;

		waiting = false;

		backButton.SetActive(false);
		okButton.SetActive(false);

		SingletonMonoBehaviour<PopUpManager>.Instance.Clear ();
		noteText.text = "リーダーを選定中(通信速度で決まるよ！)";
		foreach (TagPlayerWaitViewController controller in recordControllerList) {
			controller.StopNavi ();
		}
		SingletonMonoBehaviour<MoTagClientController>.Instance.ConfirmMasterClientToS ( delegate(bool result , string masterPlayerId) {
			if(result){
				NotifyMasterClient(masterPlayerId, stage);
			}else{
				TagPlayUtil.FinishTagPlay ("fail ConfirmMasterClientToS");
			}
		});
	}


	/// <summary>
	/// The leader's slot is marked, then the player list is fetched; the battle starts only if that
	/// fetch succeeds.
	/// </summary>
	public void NotifyMasterClient(string masterPlayerId, Stage stage)
	{
		foreach (TagPlayerWaitViewController controller in recordControllerList) {
			if(controller.IsSameID(masterPlayerId)){
				controller.ShowReaderMark();
			}
		}
		noteText.text = "仲間の情報を取得中";
		SingletonMonoBehaviour<MoTagClientController>.Instance.GetPlayerList( delegate(bool result , List<TagPlayerModel> playerList) {
			if(result){
				StartCoroutine(StartBattleCoroutine(masterPlayerId, stage,playerList));
			}else{
				TagPlayUtil.FinishTagPlay ("fail GetPlayerList");
			}
		});
	}

	/// <summary>
	/// Counts down in three one-second steps, each with a sound. Then it clears the matching
	/// callbacks, loads the stage sprites, clears all screens and opens the battle with the leader
	/// id, players and isKeyRoom.
	/// </summary>
	private IEnumerator StartBattleCoroutine(string masterPlayerId, Stage stage,List<TagPlayerModel> playerList){
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxNextBackpage");
		noteText.text = "開始まで後３秒";
		yield return new WaitForSeconds (1f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxNextBackpage");
		noteText.text = "開始まで後２秒";
		yield return new WaitForSeconds (1f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxNextBackpage");
		noteText.text = "開始まで後１秒";
		yield return new WaitForSeconds (1f);
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxTagQuestion");
		SingletonMonoBehaviour<MoMatchingController>.Instance.ClearCallBack ();
		SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStageForTag (stage, true);
		SingletonMonoBehaviour<ScreenManager>.Instance.Clear ();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTagPlayBattle", delegate(GameObject screen){
			SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
			screen.GetComponent<ScreenTagPlayBattleController> ().Show (masterPlayerId, stage,playerList, isKeyRoom);
		},true);

	}

	/// <summary>
	/// Element 0 is the player and element 1 the changed properties. Players without a slot and
	/// empty updates are ignored. Readiness is read from the player's full properties, not just the
	/// change. The model is rebuilt only when the change includes playerName.
	/// </summary>
	public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps){
		PhotonPlayer player = playerAndUpdatedProps [0] as PhotonPlayer;
		Hashtable properties = playerAndUpdatedProps [1] as Hashtable;
		if (!idiDIc.ContainsKey(player.ID)) {
			return;
		}
		if (properties == null || properties.Count == 0) {
			return;
		}
		bool isReady = false;
		if(player.customProperties.ContainsKey("isReady") && (bool)player.customProperties["isReady"]){
			isReady = true;
		}
		idiDIc [player.ID].SetReady (isReady);
		if(properties["playerName"] == null){
			return;
		}
		TagPlayerModel model = new TagPlayerModel (player.ID,properties,false);
		idiDIc [player.ID].Show (model,stage.turn,isReady, stage);
	}

	void UpdatePlayer()
	{
		if (!PhotonNetwork.connected) {
			return;
		}
		PhotonPlayer[] roomPlayerList = PhotonNetwork.playerList;
		// Sorting by ascending ID means that, among players new in the same call, lower IDs take
		// earlier free slots. For example, new IDs 3 and 1 with slots 0 and 1 free give 1 to slot
		// 0 and 3 to slot 1. Players already mapped keep their slots.
		Array.Sort(roomPlayerList,delegate(PhotonPlayer x, PhotonPlayer y) {
			return x.ID - y.ID;
		});
		List<int> players = new List<int> ();
		foreach (PhotonPlayer player in roomPlayerList) {
			TagPlayerModel model = new TagPlayerModel (player.ID,player.customProperties,false);

			// when append new one
			if(!idiDIc.ContainsKey(player.ID)){
				foreach (TagPlayerWaitViewController controller in recordControllerList) {
					//　空いてるviewだったら
					if(!controller.hasPlayer){
						if (idiDIc.ContainsKey(player.ID)) {
							idiDIc[player.ID] = controller;
						}else{
							idiDIc.Add(player.ID, controller);
						}
						controller.hasPlayer = true;
						break;
					}
				}
			}
			bool isReady = false;
			if(player.customProperties.ContainsKey("isReady") && (bool)player.customProperties["isReady"]){
				isReady = true;
			}
			idiDIc [player.ID].Show (model, stage.turn, isReady, stage);

			players.Add (player.ID);
		}


		// Ids that have left are collected first and removed afterwards, since a Dictionary cannot
		// be changed while its keys are being enumerated. Their slots are freed, then every free
		// slot is hidden.
		List<int> keys = new List<int> ();
		foreach(int key in idiDIc.Keys){
			if(!players.Contains(key)){
				idiDIc [key].hasPlayer = false;
				keys.Add (key);
			}
		}
		foreach(int key in keys){
			idiDIc.Remove (key);
		}

		foreach (TagPlayerWaitViewController controller in recordControllerList) {
			if(!controller.hasPlayer){
				controller.Hide();
			}
		}
	}


	/// <summary>
	/// The message is shown in each slot whose player id matches the sender.
	/// </summary>
	public void RecieveMessage(string message, string playerId)
	{
		for (int i = 0; i < playerViewArray.Length; i++)
		{
			TagPlayerWaitViewController view = playerViewArray [i].part.GetComponent<TagPlayerWaitViewController> ();
			if (view.IsSameID(playerId)) {
				view.ShowMessage (message);
			}
		}
	}
		
}
