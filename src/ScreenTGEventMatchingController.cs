/*
 * Runs the matchmaking wait screen for a multiplayer event. SetStage publishes the local player's
 * properties, then either joins an open room whose name carries the current skill flag or asks a
 * server for a room index and creates a new room, retrying after three seconds if no index is
 * granted. After a join, StartWaiting fixes a shared start time in the room properties and sets
 * waiting. Update then counts down about once per second and moves to team allocation when ten
 * players are present, or when time has run out and the player count is even. UpdatePlayer keeps
 * the player slots in step with the room's player list, and ButtonBack leaves the room and returns
 * to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenTGEventMatchingController : MonoBehaviour, ITagMessageRecievable
{
	/// <summary>
	/// Each element's part must carry a PartTGEventPlayerWaitViewController, which both Start and
	/// RecieveMessage fetch from it.
	/// </summary>
	public IxdaLixPart[] playerViewArray;
	private List<PartTGEventPlayerWaitViewController> recordControllerList = new List<PartTGEventPlayerWaitViewController>();
	/// <summary>
	/// Maps a Photon player ID to the slot showing that player; UpdatePlayer adds entries for
	/// arrivals and drops entries for players who left.
	/// </summary>
	private Dictionary<int, PartTGEventPlayerWaitViewController> idiDIc = new Dictionary<int, PartTGEventPlayerWaitViewController>();
	/// <summary>
	/// Set only at the end of StartWaiting and cleared by ButtonBack; Update does nothing while it
	/// is false.
	/// </summary>
	private bool waiting = false;
	private float eTime = 0;
	public TextMesh stageNameText;
	private Stage stage;
	public TextMesh leftTimeText;
	public GameObject backButton;
	private double startTime;
	/// <summary>
	/// Keeps the waiting-for-even-count text from being rewritten on every tick; reset on each join
	/// or create attempt.
	/// </summary>
	private bool overTime = false;

	/// <summary>
	/// Set once the room is closed for allocation; it blocks a second GoToAllocation, makes
	/// ButtonBack do nothing and suppresses the hidden-room exit in Update.
	/// </summary>
	private bool onConfirming = false;

	private int waitTime;
	private int eventId;

	private int roomIndex;

	public SpriteRenderer sRoomLabel;
	public Sprite [] sRoomLabelArray;

	private int sFlag;//0:初心者部屋,1:中級部屋2:上級部屋

	string eventIdWithFlag;

	private bool beforeDevide;

	public PartTagTikatanController tikatan;

	/// <summary>
	/// Accumulates frame time so that Update's checks run roughly once per second.
	/// </summary>
	private float dt;

	public void CloseButton()
	{
		tikatan.CloseButton();
	}


	public void SetStage(Stage stage,int waitTime,int  eventId,bool beforeDevide)
	{
		this.beforeDevide = beforeDevide;

		this.waitTime = waitTime;
		this.stage = stage;
		this.eventId = eventId;
		QuestionStateDao.InitState();

		TGEventUtil.isInGame = true;
		stageNameText.text = stage.nameJp;
		int deckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
		TagPlayerModel model = new TagPlayerModel(deckId);
		// Rank goes in the thousands and deck cost in the lower digits, e.g. rank 3 with deck cost
		// 45 gives 3045.
		model.playerLevel = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1) * 1000 + DeckInfoArrayDao.GetInst().GetCost (deckId);
		PhotonNetwork.SetPlayerCustomProperties(null);
		ExitGames.Client.Photon.Hashtable table = model.ToHashTable();

		bool flag = GameFlagDao.GetInst().GetFlag("TGEventSelfMode", false);
		table.Add("selfMode", flag);//TGEventSelfMode

		PhotonNetwork.SetPlayerCustomProperties(table);



		RoomInfo[] roomLists = PhotonNetwork.GetRoomList();
		RoomInfo choosedRoom = null;
		// When beforeDevide is true, every player uses flag 9 whatever flag was saved, and the
		// room label is hidden.
		sFlag = IxdaLixPlayerPrefs.GetInt("PK_TGE_SFLAG", 0);
		if(beforeDevide){
			sFlag = 9;
		}
		if(roomLists.Length != 0){
			foreach (RoomInfo elem in PhotonNetwork.GetRoomList() )
			{
				// Skips closed, hidden, empty and full (10-player) rooms; if several rooms match,
				// the last one in the list wins.
				if( !elem.open || !elem.visible || elem.playerCount == 0 || elem.playerCount == 10){
					continue;
				}
				// Room names end in "__" plus the flag, as built in the create branch below, so
				// this picks rooms of the same skill band.
				if(elem.name.Contains("__" + sFlag)){
					choosedRoom = elem;
				}
			}
		}

		if (choosedRoom == null) {
			// For example, eventId 12 with sFlag 1 gives "121".
			eventIdWithFlag = eventId.ToString() + sFlag.ToString();
			//なかったら作る
			//まず、部屋通し番号を取りに言って、そのあとで部屋を作る。
			Dictionary<string,string> param = new Dictionary<string,string>();

			// actionId 1 asks the server for a room number, which comes back as the result string
			// and is parsed as an int.
			param.Add("eventId",eventIdWithFlag);
			param.Add("actionId","1");
			param.Add("roomIndex","0");
			SingletonMonoBehaviour<NetWorkManager>.Instance.Post("http://story-server.example/TGEventRoom",param,(success,result)=>{
				if(success){
					roomIndex = int.Parse(result);
					// A positive index creates a room named, for example, "121_4__1" for eventId
					// 12, flag 1 and index 4.
					if(roomIndex > 0){
						SingletonMonoBehaviour<TGMoMatchingController>.Instance.CreateRoom(eventIdWithFlag + "_" + roomIndex + "__" + sFlag,OnCreateRoom,UpdatePlayer,OnJoinRoom,10);
						overTime = false;
						onConfirming = false;
					}else{
						// A zero or negative index waits three seconds and reruns all of SetStage,
						// reading the room list again.
						StartCoroutine(Join3SecondLate(stage,waitTime,eventId));
					}
				}else{
					TGEventUtil.FinishTagPlay("fail to Post");
				}
			},null,10f);
		} else {

			SingletonMonoBehaviour<TGMoMatchingController>.Instance.JoinRoom(choosedRoom.name,OnJoinRoom,UpdatePlayer);
			overTime = false;
			onConfirming = false;
		}

		// Any value other than 0, 1, 2 or 9 only logs an error and leaves the label as it was.
		switch (sFlag) {
		case 0:
			sRoomLabel.sprite = sRoomLabelArray[0];
			sRoomLabel.gameObject.SetActive(true);
			break;
		case 1:
			sRoomLabel.sprite = sRoomLabelArray[1];
			sRoomLabel.gameObject.SetActive(true);
			break;
		case 2:
			sRoomLabel.sprite = sRoomLabelArray[2];
			sRoomLabel.gameObject.SetActive(true);
			break;
		case 9:
			sRoomLabel.gameObject.SetActive(false);
			break;
		default:
			Debug.LogError("sFlag" + sFlag);
			break;
		}

	}
	private IEnumerator Join3SecondLate(Stage stage,int waitTime,int  eventId){
		yield return new WaitForSeconds(3);
		SetStage(stage,waitTime,eventId,beforeDevide);
	}
	private void OnJoinRoom(bool result, string error){
		// Sends five times per second while waiting; GoToAllocation and a successful return to the
		// lobby lower this to one.
		PhotonNetwork.sendRate = 5;
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

		if (result) {
			// A closed room with an odd player count is left at once and reported as a failed
			// join.
			if (!PhotonNetwork.room.open && PhotonNetwork.room.playerCount % 2 == 1) {
				//暫定対応、事前に満杯になっていたらやめとく
				PhotonNetwork.LeaveRoom();
				TGEventUtil.FaildToJoin("fail join:" + error);
			} else {		
				StartCoroutine (StartWaiting ());

				IxdaLixUtil.CountUpPref ("PK_TGE_ENTRY");

				// The comment popup receives the three phrase arrays below and is then hidden
				// after 0.1 seconds.
				GameObject commentObj = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show ("PartTGEventComment", this.gameObject);
				commentObj.transform.SetLocalPositionZ (-250);
				commentObj.GetComponent<PopupTGEventCommentController> ().SetComment (before, center, after);
				commentObj.GetComponent<PopupTGEventCommentController> ().Hide (0.1f);
			}

		} else {
			TGEventUtil.FaildToJoin("fail join:" + error);
		}
	}


	/// <summary>
	/// Each of the three arrays has twelve entries and is handed to the comment popup as its phrase
	/// choices.
	/// </summary>
	private string[] before  = { "Hi!", "Hello!", "Ready?","Sorry!","Great", "OK!", "Wait Plz.","Nice!", "How r u?", "Please","Thanks","Eiigo!"  };
	private string[] after   = { "やめとく？", "よろしく！", "おーー！", "Wow!", "組直す！", "頑張ろう！", "何パ？", "混パ!", "おひさ！" ,"火パ!","水パ!","風パ!" };
	private string[] center  = { "(^o^)ﾉ", "♪(´▽｀)","٩( 'ω' )و","(∩'ω'∩)","(*´ω`*)", "( ^ω^ )","", "(´д｀|||)","(>д<;)","(´･ω･`)","ｼｮﾎﾞﾝ","(˘ω˘)ｽﾔｧ" };



	private IEnumerator StartWaiting()
	{
		// The first player to arrive writes the start time, and later joiners read it, so everyone
		// counts down from the same moment; a time of 0 means it is not yet synced, so the
		// coroutine waits.
		if (!PhotonNetwork.room.customProperties.ContainsKey ("startTime")) {
			while(PhotonNetwork.time == 0){
				yield return null;
			}
			ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
			hash.Add ("startTime", PhotonNetwork.time);
			PhotonNetwork.room.SetCustomProperties (hash);
			startTime = PhotonNetwork.time;
		} else {
			//他ルームからの合流 
			startTime = (double)PhotonNetwork.room.customProperties ["startTime"];
		}
		// A stored start time of 0 falls back to the local Photon time once it is nonzero.
		if (startTime == 0) {
			while (PhotonNetwork.time == 0) {
				yield return null;
			}
			startTime = PhotonNetwork.time;
		}
		waiting = true;
	}

	/// <summary>
	/// actionId 2 reports the new room to the server with the same eventId and index; the response
	/// is not used.
	/// </summary>
	private void OnCreateRoom(bool result, string error)
	{
		Dictionary<string,string> param = new Dictionary<string,string>();

		param.Add("eventId",eventIdWithFlag);
		param.Add("actionId","2");
		param.Add("roomIndex",roomIndex.ToString());
		SingletonMonoBehaviour<NetWorkManager>.Instance.Post("http://story-server.example/TGEventRoom",param,(success,resultT)=>{

		},null,10f);
	}

	/// <summary>
	/// Hides the back button, then waits for the confirm reply: success with a param other than
	/// "error" starts the countdown, while anything else ends play and hides the room.
	/// </summary>
	private void GoToAllocation(){
		PhotonNetwork.sendRate = 1;
		backButton.SetActive (false);
		//確実に通信を行う関係で返信まで待機
		SingletonMonoBehaviour<TGMoClientController>.Instance.ConfirmMasterClientToS((result,param)=>
			{
				
				if(result && "error" != param){
					StartCoroutine(GoToAllocationCoroutin());
				}else{
					TGEventUtil.FinishTagPlay("Fail to ConfirmMasterClientToS");
					PhotonNetwork.room.visible = false;
				}
			}
		);

	}

	/// <summary>
	/// Three one-second ticks, each with a sound, then the allocation screen opens with the same
	/// stage and beforeDevide.
	/// </summary>
	private IEnumerator GoToAllocationCoroutin(){
		leftTimeText.text = "チーム選定開始まであと3秒";

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
		yield return new WaitForSeconds(1f);
		leftTimeText.text = "チーム選定開始まであと2秒";

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
		yield return new WaitForSeconds(1f);
		leftTimeText.text = "チーム選定開始まであと1秒";

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
		yield return new WaitForSeconds(1f);

		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxTagQuestion");
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTGEventAllocation",(GameObject screen)=>{
			screen.GetComponent<ScreenTGEventAllocationController>().SetStage(stage,beforeDevide);
		},false);

	}
	void Update(){
		if (waiting) {
			dt += Time.deltaTime;
			if(dt < 1){
				return;
			}

			// A room that is closed and hidden while this client is not confirming, for instance
			// after a failed confirm elsewhere, ends play.
			if(!onConfirming && !PhotonNetwork.room.open && !PhotonNetwork.room.visible ){
				Debug.Log("The room is unvisible");
				TGEventUtil.FinishTagPlay("room is unVisible");
				return;
			}

			// dt is not reset here, so these checks run again on the next frame until the time
			// syncs.
			if(PhotonNetwork.time == 0){//なんか送っても滞留して一人ずつくるので・・
				return;
			}
			dt = 0;

			// With waitTime 60, startTime 1000 and the time now 1061.5, lap is -1.5 and the
			// overtime branch runs.
			double lap =  waitTime - (PhotonNetwork.time - startTime);
			if(lap < 0){

				//オーバーたいム
				if(PhotonNetwork.room.playerCount % 2 == 0){
					if(!onConfirming){
						onConfirming = true;
						PhotonNetwork.room.open = false;
						leftTimeText.text = "通信中・・・";
						GoToAllocation();
					}
				}else{
					if(!overTime){
						leftTimeText.text = "メンバーが偶数になるまで待機中";
						overTime = true;
					}
				}
			}else{
				// Ten players start allocation early, however much time is left.
				if(PhotonNetwork.room.playerCount == 10){
					//10人いたら
					if(!onConfirming){
					onConfirming = true;
					PhotonNetwork.room.open = false;
					leftTimeText.text = "通信中・・・";
					GoToAllocation();
					}
				}else{
					// The cast truncates, so 12.7 seconds shows as 12.
					leftTimeText.text = "対戦開始まであと" + (int)lap + "秒";
				}
			}
		}
	}

	public void ButtonBack(){
		if (onConfirming) {
			return;
		}
		this.waiting = false;
		// The last player out closes and hides the room so that nobody else joins it.
		if (PhotonNetwork.room.playerCount == 1) {
			//もし、masterが離席した時点で一人しかいないなら、部屋を閉じる
			PhotonNetwork.room.open = false;
			PhotonNetwork.room.visible = false;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();
		SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect ();
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (()=>{
		});

		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss (this.gameObject, true);

		// The lobby callback is registered before LeaveRoom: on success it pops the popup and sets
		// sendRate to 1, and on failure it shows a network error, then disconnects.
		SingletonMonoBehaviour<TGMoMatchingController>.Instance.SetOnJoinLobbyCallBack (
			(isSuccess,reason)=>{
			
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
			
				if (isSuccess){
				SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
				PhotonNetwork.sendRate = 1;
				}else{
					TGEventUtil.ShowNetWorkError(()=>
					{
						TGEventUtil.Disconnect();
					},"SetOnJoinLobbyCallBack:" + reason);
				}
			}
		);
		
		PhotonNetwork.LeaveRoom ();

	}




	/// <summary>
	/// Numbers each slot by its array index and records it in slot order for UpdatePlayer.
	/// </summary>
	private void Start ()
	{
		for (int i = 0; i < this.playerViewArray.Length; i++) {
			PartTGEventPlayerWaitViewController controller = this.playerViewArray [i].part.GetComponent<PartTGEventPlayerWaitViewController> ();
			controller.SetNo (i);
			this.recordControllerList.Add (controller);
		}
	}
	
	private void OnDisconnectedFromPhoton ()
	{
		Debug.Log ("OnDisconnectedFromPhoton");
	}

	public void NotifyReadyToC(string amount){
		leftTimeText.text = "対戦開始まであと" + amount + "秒";
	}



	/// <summary>
	/// Sorting by ID gives earlier-joined IDs the earliest free slots; each new player takes the
	/// first slot whose hasPlayer is false, and every present player is shown again on each call.
	/// </summary>
	private void UpdatePlayer()
	{
		if(!PhotonNetwork.connected){
			return;
		}
		PhotonPlayer[] players = PhotonNetwork.playerList;
		System.Array.Sort (players, delegate(PhotonPlayer x, PhotonPlayer y) {
			return x.ID - y.ID;
		});
		List<int> currentIds = new List<int> ();
		foreach (PhotonPlayer player in players) {
			TagPlayerModel model = new TagPlayerModel(player.ID, player.customProperties,false);
			if (!this.idiDIc.ContainsKey (player.ID)) {
				foreach (PartTGEventPlayerWaitViewController elem in this.recordControllerList) {
					if (!elem.hasPlayer) {
						if (this.idiDIc.ContainsKey (player.ID)) {
							this.idiDIc [player.ID] = elem;
						} else {
							this.idiDIc.Add (player.ID, elem);
						}
						elem.hasPlayer = true;
						break;
					}
				}
			}

			this.idiDIc [player.ID].Show (model, this.stage.turn, false);
			currentIds.Add (player.ID);

		}

		// Departed IDs are collected first because the dictionary cannot change while its keys are
		// being enumerated; their slots are freed and then hidden below.
		List<int> removes = new List<int>();
		foreach (int id in idiDIc.Keys) {
			if (!currentIds.Contains (id)) {
				idiDIc [id].hasPlayer = false;
				removes.Add (id);
			}
		}
		foreach(int id in removes){
			idiDIc.Remove (id);
		}
		foreach (PartTGEventPlayerWaitViewController elem in this.recordControllerList) {
			if (!elem.hasPlayer) {
				elem.Hide ();
			}
		}
	}



	/// <summary>
	/// Every slot whose IsSameID matches playerId shows the message.
	/// </summary>
	public void RecieveMessage(string message, string playerId){

		for (int i = 0; i < this.playerViewArray.Length; i++) {
			PartTGEventPlayerWaitViewController controller = this.playerViewArray [i].part.GetComponent<PartTGEventPlayerWaitViewController> ();
			if(controller.IsSameID(playerId)){
				controller.ShowMessage(message);
			}
		}
	}

}
