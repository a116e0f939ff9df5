/*
 * Runs the server side of a two-team quiz battle over Photon: client requests arrive through
 * RecieveConfirm, are routed by action id, and are answered by callback id through MoRPCWrapper,
 * while Notify methods broadcast changes to all clients. A session first picks the lowest-ping
 * player as master client, then on the first player-list request splits the connected players into
 * teams A and B. Each round gathers quiz-start requests, starts a clock, serves one cached
 * question, collects answers until all are in or time runs out, and then resolves the battle in
 * ServerTGEventBattleManager and replies to each answerer. Update, the RPC handlers and the
 * coroutines all share the callback dictionaries, the round flags and elapsedTime. Init must run
 * before any request, and the player-list request must come before questions, answers or results,
 * because it fills the player lists and counters.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
public class TGMoServerController : SingletonMonoBehaviour<TGMoServerController> {
	/// <summary>
	/// Pending quiz-start replies, keyed by player id with the call id as value; a second start
	/// from the same player in one round throws in Dictionary.Add.
	/// </summary>
	private Dictionary<string, string> quizeStartCallBackList;
	/// <summary>
	/// Pending answer replies, keyed by call id; CheckAllAnswer also adds entries keyed by a
	/// removed player's id to stand in for that player.
	/// </summary>
	private Dictionary<string, AnswerSet> sendAnswerCallBackList;
	/// <summary>
	/// Team A's final result rows, built on the first result request and then reused for every
	/// later request.
	/// </summary>
	private List<System.Collections.IDictionary> aResultList;
	private List<System.Collections.IDictionary> bResultList;
	private ServerTGEventBattleManager battleManager;
	private QuizeLogic quizeLogic;
	/// <summary>
	/// Correct selection position for the current question, taken from QuizeLogic when the question
	/// is chosen.
	/// </summary>
	private int answer;
	/// <summary>
	/// Per-player counters for fastest correct answers, correct answers and wrong answers, keyed by
	/// player id and zeroed when the teams are built.
	/// </summary>
	private Dictionary<string, int> fastestDic;
	private Dictionary<string, int> correctDic;
	private Dictionary<string, int> wrongDic;
	/// <summary>
	/// Round time limit in seconds, set again for each question: 15 for Word and 30 for Grammer.
	/// </summary>
	private float maxTime = 15f;
	/// <summary>
	/// Answers with a client elapsed time below this count as speedy (result code 1 instead of 2).
	/// </summary>
	private float speedyTime;
	
	/// <summary>
	/// True while the round clock is running; Update only advances elapsedTime when this is set.
	/// </summary>
	private bool inTime = false;
	/// <summary>
	/// True from question selection until answers are resolved; answers and skill fires are
	/// accepted only while it is set.
	/// </summary>
	private bool canUseSkill = false;
	/// <summary>
	/// Round clock in seconds. It starts negative after the quiz start, so the lead-in is counted
	/// before the limit.
	/// </summary>
	private float elapsedTime = 0;
	/// <summary>
	/// Advances once per chosen question and rotates which player's English level decides the
	/// difficulty.
	/// </summary>
	private int questionIndex = 0;

	
	private bool doneSelectMaster = false;
	private Dictionary<string, int> pingTimeDic;
	private Dictionary<string, string> pingTimeCallIdDic;

	
	/// <summary>
	/// Set by the first player-list request so the teams are built only once per Init.
	/// </summary>
	private bool doneInit = false;
	
	/// <summary>
	/// Last battle reply sent in a round. Answers that arrive after the round closes get this value
	/// instead of being processed.
	/// </summary>
	private string cacheBattleResult = null;
	/// <summary>
	/// Serialized question of the current round; null means the next question request picks a new
	/// one.
	/// </summary>
	private string cacheQuestion = null;

	
	/// <summary>
	/// Makes the time-up notice one-shot per round.
	/// </summary>
	private bool overTime = false;
	
	/// <summary>
	/// Players still in the match, in ascending Photon ID order, and players dropped after
	/// disconnecting or failing a time-up confirm.
	/// </summary>
	private List<string> inPlayerIdList; 
	private List<string> removedPlayerIdList; 
	private Dictionary<string, int> englishLevelDic;
	private Dictionary<string, TagPlayerModel> playerModelTeamADic;
	private Dictionary<string, TagPlayerModel> playerModelTeamBDic;
	/// <summary>
	/// First remaining member of each team; removed teammates copy this player's answer in
	/// CheckAllAnswer.
	/// </summary>
	private string denpaGoodTeamA;
	private string denpaGoodTeamB;
	
	private System.Collections.IDictionary playerDiclist;
	
	/// <summary>
	/// Largest ping reported during master selection. It only grows, until Init resets it.
	/// </summary>
	private float maxPingTIme = 0;	
	/// <summary>
	/// Real time of the previous Update tick. Zero is the sentinel for "restart measuring from
	/// now".
	/// </summary>
	private float beforeTime = 0;
	/// <summary>
	/// Serialized team lists, built once and returned to every player-list request.
	/// </summary>
	private string compPlayerInfo;

	
	/// <summary>
	/// One submitted answer: who sent it, which selection they chose, and the elapsed time the
	/// client reported.
	/// </summary>
	public class AnswerSet {
		public string playerId;
		public int selectionId;
		public float elapsedTime;

		public AnswerSet(string playerId, int selectionId, float elapsedTime) {
			this.playerId = playerId;
			this.selectionId = selectionId;
			this.elapsedTime = elapsedTime;
		}
	}

	/// <summary>
	/// Removes the first listed player who is no longer found in the Photon room. It returns right
	/// after one removal, so the loop never goes on over a list that RemoveMember has just
	/// shortened; each call handles at most one player.
	/// </summary>
	public void NotifyOtherPlayerDisconect () {

		if (inPlayerIdList == null) {
			return;
		}

		for (int i = 0; i < inPlayerIdList.Count; i ++) {

			if (PhotonPlayer.Find (int.Parse (inPlayerIdList [i])) == null) {
				RemoveMember (inPlayerIdList [i]);
				return;
			}
		}
	}
	
	/// <summary>
	/// Moves a player from the active list to the removed list and tells the clients. If the player
	/// was on a team, it picks the first teammate not yet removed, in dictionary order, as the
	/// answer proxy. When every teammate is gone, the previous proxy id is left as it was.
	/// </summary>
	private void RemoveMember (string playerId) {
		inPlayerIdList.Remove (playerId);
		removedPlayerIdList.Add (playerId);
		NotifyRemovePlayerToC (playerId);

		if (playerModelTeamADic.ContainsKey (playerId)) {
			
			foreach (string nowPlayerId in playerModelTeamADic.Keys) {
				if (removedPlayerIdList.Contains (nowPlayerId)) {
					continue;
				}
				denpaGoodTeamA = nowPlayerId;
				break;
			}

		} else if (playerModelTeamBDic.ContainsKey (playerId)) {

			foreach (string nowPlayerId in playerModelTeamBDic.Keys) {
				if (removedPlayerIdList.Contains (nowPlayerId)) {
					continue;
				}
				denpaGoodTeamB = nowPlayerId;
				break;
			}
		}
	}

	/// <summary>
	/// Resets the round state, counters and callback collections. The player lists, team
	/// dictionaries, proxies and compPlayerInfo are left alone here; they are set in
	/// OnRecieveGetPlayerListToS.
	/// </summary>
	public void Init() {
		battleManager = new ServerTGEventBattleManager();
		quizeStartCallBackList = new Dictionary<string, string>();
		sendAnswerCallBackList = new Dictionary<string, AnswerSet>();
		pingTimeDic = new Dictionary<string, int>();
		pingTimeCallIdDic = new Dictionary<string, string>();
		aResultList = new List<System.Collections.IDictionary>();
		bResultList = new List<System.Collections.IDictionary>();
		quizeLogic = new QuizeLogic();
		fastestDic = new Dictionary<string, int>();
		correctDic = new Dictionary<string, int>();
		wrongDic = new Dictionary<string, int>();
		playerDiclist = new Dictionary<string, IList<System.Collections.IDictionary>> ();
		inTime = false;
		canUseSkill = false;
		overTime = false;
		elapsedTime = 0;
		questionIndex = 0;
		doneSelectMaster = false;
		doneInit = false;
		cacheBattleResult = null;
		cacheQuestion = null;
		maxPingTIme = 0;
	}

	/// <summary>
	/// Advances the round clock in real time while inTime is set. The clock keeps running after
	/// time-up, because CheckAllAnswer uses it for its own timeout.
	/// </summary>
	void Update () {

		if (!inTime) {
			return;
		}
		
		// The first tick after a reset only records the start time, so time spent while the clock
		// was paused is not counted.
		if (beforeTime == 0) {
			beforeTime = Time.realtimeSinceStartup;
		}
		
		float nowTime = Time.realtimeSinceStartup;
		elapsedTime += nowTime - beforeTime;
		beforeTime = nowTime;
		
		if (overTime) {
			return;
		}
		
		// With maxTime 15, time-up fires once elapsedTime passes 16 s. Resetting beforeTime makes
		// the next tick re-anchor.
		if (elapsedTime > 1 + maxTime) {
			overTime = true;
			SendTimeUpToC();
			beforeTime = 0;
		}
	}

	/// <summary>
	/// Sends a time-up confirm, with a 7 s wait, to every active player who has not answered. A
	/// player whose confirm fails is removed and disconnected.
	/// </summary>
	private void SendTimeUpToC() {
		
		List<string> sendAnswerCallBackListPlayers = new List<string>();

		foreach (AnswerSet answer in sendAnswerCallBackList.Values) {
			sendAnswerCallBackListPlayers.Add(answer.playerId);
		}

		foreach (string playerId in inPlayerIdList) {

			if (!sendAnswerCallBackListPlayers.Contains(playerId)) {
				// Copied so each callback closure keeps its own player id.
				var nowPlayerId = playerId;
				SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmClient(MoEnumAction.TGSendTimeUpToC, nowPlayerId, 
					null, (result, param) => {
						
						if (!result) {
					
							RemoveMember (nowPlayerId);
							try {
								PhotonPlayer player = PhotonPlayer.Find (int.Parse(nowPlayerId));

								if (player != null) {
									PhotonNetwork.CloseConnection (player);
								}

							} catch (Exception e) {
								Debug.LogError (e.ToString ());
							}
						}
					}, 7.0F);
			}
		}
	}

	/// <summary>
	/// Casts the numeric action to MoEnumAction and calls the matching handler; an action with no
	/// case is ignored without a reply.
	/// </summary>
	public void RecieveConfirm(string callId, string playerId, int actionId, string param) {
		MoEnumAction action = (MoEnumAction) actionId;

		switch (action) {
			case MoEnumAction.TGGetMasterClientToS:
				OnRecieveGetMasterClientToS(callId, playerId, param);
				break;

			case MoEnumAction.TGGetPlayerListToS:
				OnRecieveGetPlayerListToS(callId, playerId, param);
				break;

			case MoEnumAction.TGGetQuestionToS:
				OnRecieveGetQuestionToS(callId, playerId, param);
				break;

			case MoEnumAction.TGSendQuizeStartToS:
				OnRecieveSendQuizeStartToS(callId, playerId, param);
				break;
				
			case MoEnumAction.TGSendAnswerToS:
				OnRecieveSendAnswerToS(callId, playerId, param);
				break;
				
			case MoEnumAction.TGSendSkillFireToS:
				OnRecieveSendSkillFireToS(callId, playerId, param);
				break;
				
			case MoEnumAction.TGSendSkillRemoveToS:
				OnRecieveSendSkillRemoveToS(callId, playerId, param);
				break;
				
			case MoEnumAction.TGSendMessageToS:
				OnRecieveSendMessageToS(callId, playerId, param);
				break;

			case MoEnumAction.TGGetResultToS:
				OnRecieveGetResultToS(callId, playerId, param);
				break;
				
			case MoEnumAction.TGSendTargetToS:
				OnRecieveSendTargetToS(callId, playerId, param);
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// No notify action is handled; every call is logged and dropped.
	/// </summary>
	public void RecieveNotify(string playerId, int actionId, string param) {
		MoEnumAction action = (MoEnumAction) actionId;
		
		Debug.Log("actionId is wrong :" + actionId);

		switch (action) {
			
			default:
				break;
		}
	}

	/// <summary>
	/// Before the master is chosen, it records each player's reported ping and call id; the first
	/// entry starts the CheckPingTime coroutine. After the choice, it replies at once with the
	/// current master client's ID. A repeat request from the same player during selection throws in
	/// Dictionary.Add.
	/// </summary>
	public void OnRecieveGetMasterClientToS(string callId, string playerId, string param) {
		if (doneSelectMaster) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, 
				PhotonNetwork.masterClient.ID.ToString());
			return;
		}
		
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		int pingTime = int.Parse(dic["pingTime"].ToString());
		pingTimeDic.Add(playerId, pingTime);
		pingTimeCallIdDic.Add(playerId, callId);

		if (pingTimeDic.Count == 1) {
			StartCoroutine(CheckPingTime());
		}
	}
	
	/// <summary>
	/// Waits until every player in the Photon room has reported a ping. If that takes more than 10
	/// s, every waiting caller gets "error" and both dictionaries are cleared, so the next request
	/// starts a new selection. Otherwise the lowest ping becomes master: with pings {1:80, 2:40,
	/// 3:120}, player 2 is chosen and maxPingTIme becomes 120. On a tie, the first player in
	/// enumeration order wins because the comparison is strict.
	/// </summary>
	private System.Collections.IEnumerator CheckPingTime() {
		
		float eT = Time.realtimeSinceStartup;

		while (pingTimeDic.Count < PhotonNetwork.playerList.Length) {

			if (Time.realtimeSinceStartup - eT > 10) {
				Debug.Log("break:" + eT);
				
				foreach (string playerId in pingTimeCallIdDic.Keys) {
					SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, pingTimeCallIdDic[playerId], 
						"error");
				}
				
				pingTimeDic.Clear();
				pingTimeCallIdDic.Clear();
				yield break;
			}

			yield return null;
		}
		
		doneSelectMaster = true;

		float minPingTIme = 9999;
		string masterPlayerId = null;

		foreach (string playerId in pingTimeDic.Keys) {
			float pingTime = pingTimeDic[playerId];

			if (pingTime < minPingTIme) {
				minPingTIme = pingTime;
				masterPlayerId = playerId;
			}

			if (pingTime > maxPingTIme) {
				maxPingTIme = pingTime;
			}
		}
		
		PhotonNetwork.SetMasterClient(PhotonPlayer.Find (int.Parse (masterPlayerId)));
		
		foreach (string playerId in pingTimeCallIdDic.Keys) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, pingTimeCallIdDic[playerId], 
				masterPlayerId);
		}
		
		pingTimeDic.Clear();
		pingTimeCallIdDic.Clear();
	}

	/// <summary>
	/// Broadcasts the given player id together with the battle manager's current skill counts to
	/// every client.
	/// </summary>
	public void NotifySkillCountDownToC(string playerId, IDictionary<string, int> countDic) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("countDic", countDic);
		dic.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifySkillCountDownToC,
			Json.Serialize(dic));
	}
	
	public void NotifyRemovePlayerToC(string playerId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifyRemovePlayerToC,
			Json.Serialize(dic));
	}
	
	/// <summary>
	/// Sends the number as a plain string, not as JSON.
	/// </summary>
	public void NotifyReadyToC(int needAmount) {
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyReadyToC, 
			needAmount + string.Empty);
	}

	public void NotifyMessageToC(string message, string playerId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("message", message);
		dic.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifyMessageToC, 
			Json.Serialize(dic));
	}
	
	public void NotifySelectionToC(string playerId, int selectionId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("playerId", playerId);
		dic.Add("selectionId", selectionId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifySelectionToC, 
			Json.Serialize(dic));
	}

	public void NotifyTargetToC(string playerId, int targetEnemyId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("playerId", playerId);
		dic.Add("targetEnemyId", targetEnemyId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifyTargetToC,
			Json.Serialize(dic));
	}

	public void NotifySkillFireToC(string playerId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifySkillFireToC,
			Json.Serialize(dic));
	}
	
	public void NotifySkillRemoveToC(string playerId) {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("playerId", playerId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.TGNotifySkillRemoveToC,
			Json.Serialize(dic));
	}

	private void OnRecieveConfirmConnectionToS(string callId, string playerId, string param) {
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
	}

	/// <summary>
	/// Removes a skill for the player named in the param; the reply goes to the sender. It refuses
	/// with a null reply only when no question is open and the player can still use a skill.
	/// </summary>
	private void OnRecieveSendSkillRemoveToS(string callId, string playerId, string param) {
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		string nowPlayerId = dic["playerId"].ToString();
		
		if (!canUseSkill && battleManager.CanUseSkill(nowPlayerId)) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
			return;
		}

		battleManager.RemoveSkill(nowPlayerId);

		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("result", "success");

		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(result));
		NotifySkillRemoveToC(nowPlayerId);
	}
	
	/// <summary>
	/// Fire requests are accepted only while a question is open. A count-down or count-up skill is
	/// answered with success and a broadcast of all counts, without SetSkill. Any other skill must
	/// pass CanUseSkill before it is set and broadcast.
	/// </summary>
	private void OnRecieveSendSkillFireToS(string callId, string playerId, string param) {
		if (!canUseSkill) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
			return;
		}
		
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		string nowPlayerId = dic["playerId"].ToString();
		
		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("result", "success");
		
		if (battleManager.CheckCountDownOrUpSkill(nowPlayerId)) {
			
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, 
				Json.Serialize(result));
			SingletonMonoBehaviour<TGMoServerController>.Instance.NotifySkillCountDownToC(nowPlayerId,
				battleManager.GetAllCount());
			return;
		}
		
		if (!battleManager.CanUseSkill(nowPlayerId)) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
			return;
		}

		battleManager.SetSkill(nowPlayerId);

		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(result));
		NotifySkillFireToC(nowPlayerId);
	}
	
	/// <summary>
	/// Stores and broadcasts the target, then echoes the request param back to the sender.
	/// </summary>
	private void OnRecieveSendTargetToS(string callId, string playerId, string param) {
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		int targetEnemyId = int.Parse(dic["targetEnemyId"].ToString());
		string nowPlayerId = dic["playerId"].ToString();
		
		battleManager.SetTarget(nowPlayerId, targetEnemyId);
		
		NotifyTargetToC(nowPlayerId, targetEnemyId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
	}

	/// <summary>
	/// The first call builds the teams and caches their JSON; every call, including that one,
	/// replies with the cached string. The event id is read only from the first caller's param.
	/// </summary>
	private void OnRecieveGetPlayerListToS(string callId, string playerId, string param) {
		if (!doneInit) {

 			doneInit = true;
			PhotonPlayer[] connectedPlayers = PhotonNetwork.playerList;

			// Sorting by Photon ID gives inPlayerIdList a fixed order, which the question-level
			// rotation depends on.
			Array.Sort(connectedPlayers, (PhotonPlayer x, PhotonPlayer y) =>
						{
							return x.ID - y.ID;
						});

			inPlayerIdList = new List<string>();
			removedPlayerIdList = new List<string>();
			englishLevelDic = new Dictionary<string, int>();
			playerModelTeamADic = new Dictionary<string, TagPlayerModel>();
			playerModelTeamBDic = new Dictionary<string, TagPlayerModel>();
			
			List<TagPlayerModel> tagPlayerModelList = new List<TagPlayerModel>();

			foreach (PhotonPlayer player in connectedPlayers) {

				string nowId;
				int englishLevel;
				bool selfMode;

				nowId = player.ID.ToString ();
				// A player without the englishLevel or selfMode custom property makes parsing
				// throw here.
				englishLevel = int.Parse ( player.customProperties ["englishLevel"].ToString ());
				selfMode = bool.Parse (player.customProperties ["selfMode"].ToString ());

				inPlayerIdList.Add (nowId);
				englishLevelDic.Add (nowId, englishLevel);
				TagPlayerModel playerModel = new TagPlayerModel(player.ID, player.customProperties, selfMode);
				tagPlayerModelList.Add (playerModel);
			}

			// Sorts by playerLevel, highest first.
			tagPlayerModelList.Sort((TagPlayerModel x, TagPlayerModel y) => {
				
				return y.playerLevel - x.playerLevel;

			});

			
			// Deals players snake-style (A, B, B, A, A, B, B, A, A, B) to balance the teams. For
			// example, levels 50, 40, 30, 20 give A {50, 20} and B {40, 30}. Positions 0 and 1
			// become the leaders. Players at position 10 or later join no team.
			for (int i = 0; i < tagPlayerModelList.Count; i++) {
				
				switch (i) {
					case 0:
						playerModelTeamADic.Add(tagPlayerModelList[i].playerId, tagPlayerModelList[i]);
						battleManager.SetTeamALeaderId(tagPlayerModelList[i].playerId);
						break;
					case 3:
					case 4:
					case 7:
					case 8:
						playerModelTeamADic.Add(tagPlayerModelList[i].playerId, tagPlayerModelList[i]);
						break;
					case 1:
						playerModelTeamBDic.Add(tagPlayerModelList[i].playerId, tagPlayerModelList[i]);
						battleManager.SetTeamBLeaderId(tagPlayerModelList[i].playerId);
						break;
					case 2:
					case 5:
					case 6:
					case 9:
						playerModelTeamBDic.Add(tagPlayerModelList[i].playerId, tagPlayerModelList[i]);
						break;
					
				}
			}
			
			System.Collections.IDictionary eventDic = (System.Collections.IDictionary)Json.Deserialize(param);
			int eventId = int.Parse(eventDic["eventId"].ToString());

			battleManager.Init(playerModelTeamADic, playerModelTeamBDic, eventId);

			fastestDic.Clear();
			correctDic.Clear();
			wrongDic.Clear();

			// Every active player gets zeroed counters, so CheckAllAnswer and the result handler
			// can index them directly.
			foreach (string nowId in inPlayerIdList) {
				fastestDic.Add(nowId, 0);
				correctDic.Add(nowId, 0);
				wrongDic.Add(nowId, 0);
			}

			playerDiclist.Clear();

			IList<System.Collections.IDictionary> tagPlayerInfoListA = new List<System.Collections.IDictionary> ();

			foreach (TagPlayerModel playerModel in playerModelTeamADic.Values) {
				tagPlayerInfoListA.Add (Json.Deserialize (playerModel.ToJson ()) as System.Collections.IDictionary);
			}
			playerDiclist.Add ("teamA", tagPlayerInfoListA);

			IList<System.Collections.IDictionary> tagPlayerInfoListB = new List<System.Collections.IDictionary> ();

			foreach (TagPlayerModel playerModel in playerModelTeamBDic.Values) {
				tagPlayerInfoListB.Add (Json.Deserialize (playerModel.ToJson ()) as System.Collections.IDictionary);
			}
			playerDiclist.Add ("teamB", tagPlayerInfoListB);

			compPlayerInfo = Json.Serialize (playerDiclist);
		}
		
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, compPlayerInfo);
	}
	
	/// <summary>
	/// Builds each team's result rows once, on the first request. A player who has left is marked
	/// with englishLevel -1. racio is the integer percentage of correct answers; for example, 7
	/// correct out of 9 gives 700 / 9 = 77, and no answers gives 0. Callers on team A get team A's
	/// list; anyone else gets team B's.
	/// </summary>
	private void OnRecieveGetResultToS(string callId, string playerId, string param) {

		if (aResultList.Count == 0) {
			foreach (string nowPlayerId in playerModelTeamADic.Keys) {
				TagPlayerModel tagPlayerModel = playerModelTeamADic [nowPlayerId];

				if (!inPlayerIdList.Contains (tagPlayerModel.playerId)) {
					tagPlayerModel.englishLevel = -1;
				}

				tagPlayerModel.fastest = fastestDic [nowPlayerId];
				int answerCount = correctDic [nowPlayerId] + wrongDic [nowPlayerId];
				
				if (answerCount != 0) {
					tagPlayerModel.racio = correctDic [nowPlayerId] * 100 / answerCount;
				} else {
					tagPlayerModel.racio = 0;
				}

				aResultList.Add (Json.Deserialize (tagPlayerModel.ToJson ()) as System.Collections.IDictionary);
			}
		}

		if (bResultList.Count == 0) {
			foreach (string nowPlayerId in playerModelTeamBDic.Keys) {
				TagPlayerModel tagPlayerModel = playerModelTeamBDic [nowPlayerId];

				if (!inPlayerIdList.Contains (tagPlayerModel.playerId)) {
					tagPlayerModel.englishLevel = -1;
				}

				tagPlayerModel.fastest = fastestDic [nowPlayerId];
				int answerCount = correctDic [nowPlayerId] + wrongDic [nowPlayerId];

				if (answerCount != 0) {
					tagPlayerModel.racio = correctDic [nowPlayerId] * 100 / answerCount;
				} else {
					tagPlayerModel.racio = 0;
				}

				bResultList.Add (Json.Deserialize (tagPlayerModel.ToJson ()) as System.Collections.IDictionary);
			}
		}

		if (playerModelTeamADic.ContainsKey (playerId)) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(aResultList));
		} else {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(bResultList));
		}
	}

	/// <summary>
	/// Broadcasts the message under the sender's id and echoes the param back as the reply.
	/// </summary>
	private void OnRecieveSendMessageToS(string callId, string playerId, string param) {
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		string message = dic["message"].ToString();

		NotifyMessageToC(message, playerId);
		
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
	}

	/// <summary>
	/// Outside an open question, the sender gets the last cached battle result at once. Otherwise
	/// the answer is broadcast and stored until CheckAllAnswer replies; the first stored answer
	/// starts that coroutine. A repeated call id throws in Dictionary.Add.
	/// </summary>
	private void OnRecieveSendAnswerToS(string callId, string playerId, string param) {

		if (!canUseSkill) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, cacheBattleResult);
			return;
		}
		
		System.Collections.IDictionary dic = (System.Collections.IDictionary)Json.Deserialize(param);
		int selectionId = int.Parse(dic["selectionId"].ToString());
		float playerElapsedTime = float.Parse(dic["elapsedTime"].ToString());
		
		NotifySelectionToC(playerId, selectionId);

		sendAnswerCallBackList.Add(callId, new AnswerSet(playerId, selectionId, playerElapsedTime));
		
		if (sendAnswerCallBackList.Count == 1) {
			StartCoroutine(CheckAllAnswer());
		}
	}	

	/// <summary>
	/// Resolves one round. It waits until the answer count reaches the active player count, or
	/// until the clock passes maxTime + 5 (20 s for a Word question). It then closes the round,
	/// runs the skill phases and scores every answer. It replies to each remaining answerer with
	/// the full battle result and finally clears the answers.
	/// </summary>
	public System.Collections.IEnumerator CheckAllAnswer() {

		while (sendAnswerCallBackList.Count < inPlayerIdList.Count) {
			if (elapsedTime > maxTime + 5) {
				Debug.Log("break:" + elapsedTime);
				break;
			}
			
			yield return null;
		}
		
		// Closing the round here makes late answers receive cacheBattleResult, and makes the next
		// question request choose a new question.
		inTime = false;
		cacheQuestion = null;
		elapsedTime = 0;
		overTime = false;
		canUseSkill = false;
		
		yield return null;
		
		battleManager.CheckSkill();

		int battleState = 0;
		Dictionary<string, int> answerResultDic = new Dictionary<string, int>();
		List<TagAttackModel> attackList = new List<TagAttackModel>();
		
		battleManager.FireSkillBeforeAttackSkill();
		battleManager.FireSkillBeforeAttack();
		battleManager.FireSkillBeforeEnemyAttack();
		
		// The fastest time is taken over all submitted answers, wrong ones included, so a fastest
		// credit goes only to correct answers that match it. Tied players are each credited.
		float minPlayerElapsedTime = 99;

		foreach (string keyCallId in sendAnswerCallBackList.Keys) {

			float playerElapsedTime = sendAnswerCallBackList[keyCallId].elapsedTime;
			
			if (minPlayerElapsedTime > playerElapsedTime) {
				minPlayerElapsedTime = playerElapsedTime;
			}
		}
		
		// A removed player copies the selection and time of the team's proxy, but only if the
		// proxy answered. The entry is keyed by the removed player's id, and the reply loop below
		// skips removed players, so that key is never used as a call id.
		foreach (string removedPlayerId in removedPlayerIdList) {
			if (playerModelTeamADic.ContainsKey(removedPlayerId)) {
				
				foreach (AnswerSet answer in sendAnswerCallBackList.Values) {
					
					if (answer.playerId == denpaGoodTeamA) {
						
						if (!sendAnswerCallBackList.ContainsKey(removedPlayerId)) {
							sendAnswerCallBackList.Add(removedPlayerId, 
							                           new AnswerSet(removedPlayerId, answer.selectionId, answer.elapsedTime));
						}
						
						break;
					}
				}
				
			} else if (playerModelTeamBDic.ContainsKey(removedPlayerId)) {
				
				foreach (AnswerSet answer in sendAnswerCallBackList.Values) {
					
					if (answer.playerId == denpaGoodTeamB) {
						
						if (!sendAnswerCallBackList.ContainsKey(removedPlayerId)) {
							sendAnswerCallBackList.Add(removedPlayerId, 
							                           new AnswerSet(removedPlayerId, answer.selectionId, answer.elapsedTime));
						}
						
						break;
					}
				}
				
			}
		}
		
		int teamACount = 0;
		int teamBCount = 0;
		
		// Result codes: 1 correct and faster than speedyTime, 2 correct but slower, 5 selection
		// -1, 3 any other selection. Any answer whose player is not on team A is counted for team
		// B.
		foreach (string keyCallId in sendAnswerCallBackList.Keys) {

			int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
			string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;
			float playerElapsedTime = sendAnswerCallBackList[keyCallId].elapsedTime;
			
			if (playerModelTeamADic.ContainsKey(playerIdIdOfKey)) {
				teamACount ++;
			} else {
				teamBCount ++;
			}
			
			if (selectionIdOfKey == this.answer) {

				bool isSpeedy;
				
				if (playerElapsedTime < speedyTime) {
					answerResultDic.Add(playerIdIdOfKey, 1);
					isSpeedy = true;
				} else {
					answerResultDic.Add(playerIdIdOfKey, 2);
					isSpeedy = false;
				}
				
				List<TagAttackModel> playerAttackList = battleManager.AttackEnemy(playerIdIdOfKey, isSpeedy);

				foreach (TagAttackModel attack in playerAttackList) {
					attackList.Add(attack);
				}
				
				if (minPlayerElapsedTime == playerElapsedTime) {
					fastestDic[playerIdIdOfKey] ++;
				}

				correctDic[playerIdIdOfKey] ++;
				
			} else if (selectionIdOfKey == -1) {
				answerResultDic.Add(playerIdIdOfKey, 5);
				wrongDic[playerIdIdOfKey] ++;
			} else {
				answerResultDic.Add(playerIdIdOfKey, 3);
				wrongDic[playerIdIdOfKey] ++;
			}
		}

		battleManager.FireSkillAfterEnemyAttack();
		
		TGEventServerSkillManager.NextTurn();

		bool teamALive = battleManager.HasMoreTeamA();
		bool teamBLive = battleManager.HasMoreTeamB();

		// battleState: 0 both teams alive, 3 only A, 4 only B, 5 neither. A team with no answers
		// this round loses outright. The team-B check comes last, so if neither team answered, the
		// state ends as 3.
		if (teamALive && teamBLive) {

		} else if (teamALive) {
			battleState = 3;
		} else if (teamBLive) {
			battleState = 4;
		} else {
			battleState = 5;
		}
		
		if (teamACount == 0) {
			battleState = 4;
		}
		
		if (teamBCount == 0) {
			battleState = 3;
		}

		// Each correct answerer's allies are counted down after the outcome has been decided.
		foreach (string keyCallId in sendAnswerCallBackList.Keys) {
			
			int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
			string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;

			if (selectionIdOfKey == this.answer) {
				battleManager.CountDownAlly(playerIdIdOfKey);
			}
		}

		// The before-counts are snapshotted once; the after-counts are read again for each reply.
		Dictionary<string, int> beforeACount = battleManager.GetACount();
		Dictionary<string, int> beforeBCount = battleManager.GetBCount();

		foreach (string keyCallId in sendAnswerCallBackList.Keys) {

			int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
			string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;
			float playerElapsedTime = sendAnswerCallBackList[keyCallId].elapsedTime;
			
			if (removedPlayerIdList.Contains(playerIdIdOfKey)) {
				continue;
			}
			
			TGEventResultModel result = new TGEventResultModel();
			
			if (selectionIdOfKey == this.answer) {
			
				if (playerElapsedTime < speedyTime) {
					result.answerResult = 1;
				} else {
					result.answerResult = 2;
				}
			} else if (selectionIdOfKey == -1) {
				result.answerResult = 5;
			} else {
				result.answerResult = 3;
			}
			
			result.answerResultDic = answerResultDic;
			result.attackList = attackList;
			result.battleState = battleState;
			
			result.aPlaceDic = battleManager.GetAPlaceDic();
			result.bPlaceDic = battleManager.GetBPlaceDic();

			result.aBeforeCountDic = beforeACount;
			result.aAfterCountDic = battleManager.GetACount();
			result.bBeforeCountDic = beforeBCount;
			result.bAfterCountDic = battleManager.GetBCount();
			
			result.skillSet = battleManager.GetSkillSet();
			
			Dictionary<string, object> paramDic = new Dictionary<string, object>();
			paramDic.Add("result", result.ToJsonString());
			
			// Overwritten for each reply, so after the loop it holds the last player's result,
			// including that player's own answerResult.
			cacheBattleResult = Json.Serialize(paramDic);
			
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerIdIdOfKey, keyCallId, 
					cacheBattleResult);
		}
		
		sendAnswerCallBackList.Clear();
		battleManager.ClearUsedSkillSet();
	}

	/// <summary>
	/// During a running round, the sender gets the current elapsed time so it can catch up.
	/// Otherwise the request waits for CheckAllSendQuizeStart; the first request starts that
	/// coroutine.
	/// </summary>
	private void OnRecieveSendQuizeStartToS
		(string callId, string playerId, string param) {
		
		if (inTime) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, 
				elapsedTime.ToString());
			return;
		}
		
		quizeStartCallBackList.Add(playerId, callId);
		
		if (quizeStartCallBackList.Count == 1) {
			StartCoroutine(CheckAllSendQuizeStart());
		}
	}
	
	/// <summary>
	/// Waits up to 5 s for every active player's start request, then delays the replies by 1.4 s
	/// minus four times the ping. For example, a 100 ms ping gives waitTime 1.0 and elapsedTime
	/// starts at -1.1; a 500 ms ping gives no wait and a start of -2.7. Starting the clock below
	/// zero leaves a lead-in of 2.1 s in total from the end of the wait before the question time
	/// counts.
	/// </summary>
	private System.Collections.IEnumerator CheckAllSendQuizeStart() {

		float eT = Time.realtimeSinceStartup;

		while (quizeStartCallBackList.Count < inPlayerIdList.Count) {
			
			if (Time.realtimeSinceStartup - eT > 5) {
				Debug.Log("break:" + eT);
				break;
			}
			
			yield return null;
		}

		float netTime = PhotonNetwork.GetPing() * 4;
		float waitTime = 1.4f - netTime / 1000f;

		if (waitTime > 0) {
			yield return new WaitForSeconds(waitTime);
		}
		
		foreach (string eachPlayerId in quizeStartCallBackList.Keys) {
			SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(eachPlayerId, quizeStartCallBackList[eachPlayerId], 
				"0");
		}
		
		quizeStartCallBackList.Clear();
		
		elapsedTime = -(2.1f - waitTime);
		beforeTime = 0;

		inTime = true;
	}

	private void OnRecieveGetQuestionToS(string callId, string playerId, string param)
	{
		// The first request in a round chooses the question; every other request gets the same
		// cached JSON.
		if (cacheQuestion == null) {
			ChooseQuestion ();
		}
		
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, cacheQuestion);
	}
	
	
	
	/// <summary>
	/// When IxdaLixUtil.Encount(90) returns true, the question is a Word question with 15 s;
	/// otherwise it is a Grammer question with 30 s. The English level comes from active players in
	/// turn; with 3 players and questionIndex 4, player index 1 is used. With no active players, it
	/// logs and returns, and cacheQuestion stays null. The chosen answer position and speedyTime
	/// are sent to the clients together with the question.
	/// </summary>
	private void ChooseQuestion() {

		if (inPlayerIdList.Count == 0) {
			Debug.LogError("inPlayerIdList.Count == 0");
			return;
		}

		Question question; 
		EnumCategory testCategory;
		
		
		if (IxdaLixUtil.Encount(90)) {
			testCategory = EnumCategory.Word;
			maxTime = 15;
			int englishLevel = englishLevelDic[inPlayerIdList[questionIndex % inPlayerIdList.Count]];

			question = ChooseQuestion(testCategory, englishLevel);
		} else {
			testCategory = EnumCategory.Grammer;
			maxTime = 30;
			
			int englishLevel = englishLevelDic[inPlayerIdList[questionIndex % inPlayerIdList.Count]];

			question = ChooseQuestion(testCategory, englishLevel);
		}

		battleManager.SetEnglishLevel(question.levelId);

		answer = quizeLogic.GetAnserPosition();
		speedyTime = question.GetSpeedyTime();
		
		Dictionary<string, object> paramDic = new Dictionary<string, object>();
		paramDic.Add("question", question.ToJson());
		
		paramDic.Add("answer", answer);
		
		paramDic.Add("speedyTime", speedyTime);
		paramDic.Add("maxTime", maxTime);
		
		cacheQuestion = Json.Serialize(paramDic);

		questionIndex++;
		// Opens the answer and skill window and restarts the clock for the new question.
		canUseSkill = true;
		elapsedTime = 0;
	}
	private Question ChooseQuestionFromToeic(EnumCategory category) {
		List<QuestionIndex> questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance
			.QueryDynamicDB<QuestionIndex>("Select QuestionIndex.id," + 
			                               "QuestionIndex.segmentId," + 
			                               "QuestionIndex.testId," + 
			                               "QuestionIndex.formId," + 
			                               "QuestionIndex.levelId " + 
			                               "From QuestionIndex Where " +
											"QuestionIndex.category=" + (int)category + " "  +
			                               "ORDER BY RANDOM() Limit 1;");
		
		QuestionIndex questionIndex = questionIndexList[0];
		Question question = StudyFactory.CreateFactory(category).GetQuestion(
			questionIndex.testId, questionIndex.formId);
		question.levelId += 3;

		return question;
	}

	/// <summary>
	/// Picks one random question of the category whose level lies within 3 below the setting; for
	/// example, setting 5 allows levels 2 to 5. If no row matches, indexing the empty list throws.
	/// </summary>
	private Question ChooseQuestion(EnumCategory category, int levelSetting) {
		List<QuestionIndex> questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance
			.QueryDynamicDB<QuestionIndex>("Select QuestionIndex.id," + 
			                               "QuestionIndex.segmentId," + 
			                               "QuestionIndex.testId," + 
			                               "QuestionIndex.formId," + 
			                               "QuestionIndex.levelId " + 
			                               "From QuestionIndex Where " + 
			                               "levelId<=" + levelSetting + " and " + 
			                               "levelId >=" + (levelSetting - 3) + " and " 
				 +                               "QuestionIndex.category=" + (int)category + " "  +
			                               "ORDER BY RANDOM() Limit 1;");
		
		QuestionIndex questionIndex = questionIndexList[0];

		Question question = StudyFactory.CreateFactory(category).GetQuestion(
			questionIndex.testId, questionIndex.formId);
		
		return question;
	}
}
