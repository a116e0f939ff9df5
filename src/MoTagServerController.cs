/*
 * Runs the host side of a multiplayer quiz battle over Photon. RecieveConfirm routes each client
 * request by action id to a handler that replies through MoRPCWrapper.NotifyCallBackToC, while the
 * Notify...ToC methods broadcast to all clients. A match moves through master selection by ping, a
 * one-time roster and battle setup, and a majority ready check. It then repeats turns of question,
 * synchronized start, timed answering and battle resolution. Coroutines gather requests from the
 * players, or stop waiting after a timeout, and then answer each stored callId together. Init must
 * run before any request, and SetStage before the roster or start handlers read the stage.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON; //追加

using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

using System.Runtime.Serialization.Formatters.Binary;

using System.IO.Compression;

/// <summary>
/// Player ids throughout are Photon player IDs written as decimal strings, which is why several
/// places parse them back with int.Parse before calling PhotonPlayer.Find.
/// </summary>
public class MoTagServerController : SingletonMonoBehaviour<MoTagServerController> {

	/// <summary>
	/// Maps playerId to the callId of a pending quiz-start request; filled until
	/// CheckAllSendQuizeStart replies to every entry and clears it.
	/// </summary>
	private Dictionary<string, string> quizeStartCallBackList;
	/// <summary>
	/// Maps callId to the answer received this turn; CheckAllAnswer also inserts entries keyed by a
	/// removed player's id, then clears the whole map after sending results.
	/// </summary>
	private Dictionary<string, AnswerSet> sendAnswerCallBackList;
    /// <summary>
    /// One submitted answer; elapsedTime is the server's turn timer at the moment the answer
    /// arrived, later compared with speedyTime.
    /// </summary>
    public class AnswerSet
    {
        public string playerId;
        public int selectionId;
        public float elapsedTime;
        public AnswerSet(string playerId, int selectionId, float elapsedTime)
        {
            this.playerId = playerId;
            this.selectionId = selectionId;
            this.elapsedTime = elapsedTime;
        }
    }

    /// <summary>
    /// Final per-player results, built on the first result request and reused until Init replaces
    /// the list.
    /// </summary>
    private List<IDictionary> resultList;


    private ServerTagBattleManager battleManager;
    private QuizeLogic quizeLogic;
	/// <summary>
	/// Correct selection position for the current question, compared against each submitted
	/// selectionId.
	/// </summary>
	private int answer;
    /// <summary>
    /// Per-player counters of first-correct credits, correct answers and wrong answers; zeroed for
    /// each player at roster setup and read when final results are built.
    /// </summary>
    private Dictionary<string, int> fastestDic;
    private Dictionary<string, int> correctDic;
    private Dictionary<string, int> wrongDic;
    /// <summary>
    /// Answers arriving with elapsedTime below this threshold count as speedy (result code 1)
    /// rather than plain correct (code 2).
    /// </summary>
    private float speedyTime;

    private Stage stage;

    /// <summary>
    /// Removes at most one player per call: the first roster id whose Photon player can no longer
    /// be found. Returns early if the roster has not been built yet.
    /// </summary>
    public void NotifyOtherPlayerDisconect()
    {
        if (inPlayerIdList == null)
        {
            return;
        }
        for (int i = 0; i < inPlayerIdList.Count; i++)
        {
            if (PhotonPlayer.Find(int.Parse(inPlayerIdList[i])) == null)
            {
                RemoveMember(inPlayerIdList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Must be called before the player-list and start requests, which read stage.province,
    /// stage.enemy and stage.ToJson(); isKeyRoom turns off the province-based enemy scaling.
    /// </summary>
    public void SetStage(Stage stage,bool isKeyRoom)
    {
        this.stage = stage;
        this.isKeyRoom = isKeyRoom;
    }

    /// <summary>
    /// Moves the player from the active roster to the removed list and tells all clients.
    /// denpaGoodTeam then becomes the first remaining active player, whose answer CheckAllAnswer
    /// copies onto removed players; if nobody remains it keeps its old value.
    /// </summary>
    private void RemoveMember(string playerId)
    {
        inPlayerIdList.Remove(playerId);
        removedPlayerIdList.Add(playerId);
        NotifyRemovePlayerToC(playerId);
        foreach (string nextPlayerId in inPlayerIdList)
        {
            if (removedPlayerIdList.Contains(nextPlayerId))
            {
                continue;
            }
            denpaGoodTeam = nextPlayerId;
            break;
        }
    }

    /// <summary>
    /// True while the turn timer runs, from the synchronized quiz start until CheckAllAnswer
    /// resolves the turn.
    /// </summary>
    private bool inTime;
    /// <summary>
    /// Answer time limit in seconds; ChooseQuestion sets it to 15 or 30 per question, and it is
    /// sent to clients with the question.
    /// </summary>
    private float maxTime = 15;
    /// <summary>
    /// Open from ChooseQuestion until CheckAllAnswer resolves the turn; skill and answer requests
    /// outside this window get an immediate reply without effect.
    /// </summary>
    private bool canUseSkill;
    private float elapsedTime;


    /// <summary>
    /// Counts questions asked and, modulo the roster size, selects whose English level picks the
    /// next question.
    /// </summary>
    private int questionIndex;

    private bool doneSelectMaster;
    /// <summary>
    /// pingTimeDic holds the reported ping per player and pingTimeCallIdDic the callId to answer
    /// once the master is chosen; both are cleared after selection.
    /// </summary>
    private Dictionary<string, int> pingTimeDic;
    private Dictionary<string, string> pingTimeCallIdDic;

    /// <summary>
    /// Guards the one-time roster and battle setup in OnRecieveGetPlayerListToS; Init resets it so
    /// a new match rebuilds everything.
    /// </summary>
    private bool doneInit;

    /// <summary>
    /// Resets per-match state and must run before any request is handled. The roster lists and
    /// player models are not recreated here; they are rebuilt on the next player-list request
    /// because doneInit goes back to false.
    /// </summary>
    public void Init()
    {
        battleManager = new ServerTagBattleManager();
        quizeStartCallBackList = new Dictionary<string, string>();
        sendAnswerCallBackList = new Dictionary<string, AnswerSet>();
        pingTimeDic = new Dictionary<string, int>();
        pingTimeCallIdDic = new Dictionary<string, string>();
        resultList = new List<IDictionary>();
        quizeLogic = new QuizeLogic();
        fastestDic = new Dictionary<string, int>();
        correctDic = new Dictionary<string, int>();
        wrongDic = new Dictionary<string, int>();
        playerDiclist = new List<IDictionary>();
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
    /// Set once time-up has been sent for the current turn, so SendTimeUpToC fires only once per
    /// turn.
    /// </summary>
    private bool overTime;

    private List<string> inPlayerIdList;
    private List<string> removedPlayerIdList;

    /// <summary>
    /// Filled with every player at roster setup and never shrunk, so SendTimeUpToC uses its keys as
    /// the full original roster and filters them by inPlayerIdList.
    /// </summary>
    private Dictionary<string, int> englishLevelDic;
    private Dictionary<string, TagPlayerModel> playerModelDic;
    /// <summary>
    /// JSON-ready copies of the player models, serialized together into compPlayerInfo.
    /// </summary>
    private List<IDictionary> playerDiclist;

    /// <summary>
    /// Highest ping seen during master selection; reset only by Init.
    /// </summary>
    private float maxPingTIme;
    private string denpaGoodTeam;
    private bool isKeyRoom;
    /// <summary>
    /// Cached JSON array of all player models, returned unchanged to every player-list request
    /// after the first.
    /// </summary>
    private string compPlayerInfo;


    /// <summary>
    /// Zero means no reference time yet; the next Update frame stores the current time and adds
    /// nothing, so gaps between turns are not counted.
    /// </summary>
    float beforeTime = 0;
    // Update is called once per frame
    private void Update () {
        // Advances elapsedTime only while inTime, using realtimeSinceStartup so the count does not
        // depend on Time.timeScale.
        if (!inTime)
        {
            return;
        }
        if (beforeTime == 0)
        {
            beforeTime = Time.realtimeSinceStartup;

        }
        float currentTime = Time.realtimeSinceStartup;
        // elapsedTime keeps growing even after overTime is set; CheckAllAnswer relies on this to
        // stop waiting at maxTime + 5.
        elapsedTime += (currentTime - beforeTime);
        beforeTime = currentTime;

        if (overTime)
        {
            return;
        }
        // One second of grace past the limit: with maxTime 15, time-up is sent once elapsedTime
        // exceeds 16.
        if (elapsedTime > maxTime + 1)
        {

            overTime = true;
            SendTimeUpToC();
            // Resetting beforeTime makes the next frame re-base instead of counting the gap.
            beforeTime = 0;

        }
	}

    /// <summary>
    /// Asks every original player who is still active and has not answered to acknowledge the
    /// time-up. A failed acknowledgement drops that player from the roster and closes their Photon
    /// connection.
    /// </summary>
    private void SendTimeUpToC()
    {
        List<string> answerList = new List<string>();

        foreach (AnswerSet answerSet in sendAnswerCallBackList.Values) {
            answerList.Add(answerSet.playerId);
        }
        foreach (string playerId in englishLevelDic.Keys)
        {
            if (!inPlayerIdList.Contains(playerId))
            {
                continue;
            }
            if (answerList.Contains(playerId))
            {
                continue;
            }

            // Copied to a local so each callback captures its own id rather than the loop
            // variable.
            string nowPlayerId = playerId;
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.ConfirmClient(MoEnumAction.SendTimeUpToC, nowPlayerId, null, (bool result, string param) => {
                if(!result){
                    RemoveMember(nowPlayerId);
                    // Errors from parsing the id or closing the connection are logged, so the
                    // callback does not throw.
                    try
                    {
                        PhotonPlayer player = PhotonPlayer.Find(int.Parse(nowPlayerId));
                        if (player != null)
                        {
                            PhotonNetwork.CloseConnection(player);
                        }
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError(ex.ToString());
                    }
                }
            }, 7);
        }
    }
    

    /// <summary>
    /// Entry point for request/response messages; each handler here replies with the same callId,
    /// either at once or after its coroutine finishes.
    /// </summary>
    public void RecieveConfirm(string callId, string playerId, int actionId, string param)
    {
        switch ((MoEnumAction)actionId)
        {
            case MoEnumAction.SendStartToS:
                OnRecieveSendStartToS(callId, playerId, param);
                break;
			case MoEnumAction.GetQuestionToS:
                OnRecieveGetQuestionToS(callId, playerId, param);
				break;
			case MoEnumAction.SendAnswerToS:
				OnRecieveSendAnswerToS(callId, playerId, param);
				break;
            case MoEnumAction.SendMessageToS:
                OnRecieveSendMessageToS(callId, playerId, param);
                break;
            case MoEnumAction.GetResultToS:
                OnRecieveGetResultToS(callId, playerId, param);
                break;
            case MoEnumAction.SendTargetToS:
			   OnRecieveSendTargetToS(callId, playerId, param);
				break;
            case MoEnumAction.SendQuizeStartToS:
                OnRecieveSendQuizeStartToS(callId, playerId, param);
                break;
            case MoEnumAction.SendSkillFireToS:
                OnRecieveSendSkillFireToS(callId, playerId, param);
                break;
            case MoEnumAction.SendSkillRemoveToS:
                OnRecieveSendSkillRemoveToS(callId, playerId, param);
                break;
            case MoEnumAction.GetMasterClientToS:
                OnRecieveGetMasterClientToS(callId, playerId, param);
                break;
            case MoEnumAction.GetPlayerListToS:
                OnRecieveGetPlayerListToS(callId, playerId, param);
                break;
            default:
                // Actions this controller does not handle are passed on unchanged to
                // TGMoServerController.
                SingletonMonoBehaviour<TGMoServerController>.Instance.RecieveConfirm(callId, playerId, actionId, param);
                break;
        }
    }

    public void RecieveNotify(string playerId, int actionId, string param)
    {
        switch ((MoEnumAction)actionId) {
            // Counts players whose isReady custom property is true and broadcasts how many more
            // are needed; the property must hold a bool or the cast throws.
            case MoEnumAction.NotifyBackToS:
                int readyAmount = 0;
                foreach (PhotonPlayer player in PhotonNetwork.playerList)
                {
                    if (!player.customProperties.ContainsKey("isReady"))
                    {
                        continue;
                    }
                    if ((bool)player.customProperties["isReady"])
                    {
                        readyAmount++;
                    }
                }
                // Example: 5 players with 2 ready gives (4 / 2) + 1 - 2 = 1 more needed.
                NotifyReadyToC((PhotonNetwork.room.playerCount - 1) / 2 + 1 - readyAmount);
                break;
            default:
                SingletonMonoBehaviour<TGMoServerController>.Instance.RecieveNotify(playerId, actionId, param);
                break;
        }
    }

    
    /// <summary>
    /// After selection every request is answered at once with the current master's id. Before that,
    /// each reported ping is stored and the first report starts CheckPingTime; a second report from
    /// the same player before selection finishes makes Dictionary.Add throw.
    /// </summary>
    public void OnRecieveGetMasterClientToS(string callId, string playerId, string param)
    {
        if (doneSelectMaster)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, PhotonNetwork.masterClient.ID.ToString());
        }
        else
        {
            IDictionary dic = Json.Deserialize(param) as IDictionary;
            int pingTime = int.Parse(dic["pingTime"].ToString());
            pingTimeDic.Add(playerId, pingTime);
            pingTimeCallIdDic.Add(playerId, callId);
            if (pingTimeDic.Count == 1)
            {
                StartCoroutine(CheckPingTime());

            }
        }
    }

    /// <summary>
    /// Waits until every Photon player has reported a ping or 5 seconds pass, then makes the
    /// lowest-ping player master and answers every stored request with that id. Because the
    /// comparison is strict, a tie keeps the player met first in enumeration.
    /// </summary>
    private IEnumerator CheckPingTime()
    {

        float errorTime = Time.realtimeSinceStartup;
        while (pingTimeDic.Count < PhotonNetwork.playerList.Length)
        {
            if (Time.realtimeSinceStartup - errorTime > 5) {
                Debug.Log("break:" + errorTime);
                break;
            }
            yield return null;
        }
        // Set before replying, so requests arriving from now on take the direct path in
        // OnRecieveGetMasterClientToS.
        doneSelectMaster = true;
        float minPingTIme = 9999;
        string masterPlayerId = null;
        foreach (string playerId in pingTimeDic.Keys)
        {
            float pingTime = pingTimeDic[playerId];
            if (pingTime < minPingTIme)
            {
                minPingTIme = pingTime;
                masterPlayerId = playerId;
            }
            if (pingTime > maxPingTIme)
            {
                maxPingTIme = pingTime;
            }
        }

        // The chosen id is parsed back to a Photon ID so PhotonPlayer.Find can supply the player
        // object SetMasterClient needs.
        PhotonNetwork.SetMasterClient(PhotonPlayer.Find(int.Parse(masterPlayerId)));
        foreach (string playerId in pingTimeCallIdDic.Keys)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, pingTimeCallIdDic[playerId], masterPlayerId);
        }

        pingTimeDic.Clear();
        pingTimeCallIdDic.Clear();

    }
    /// <summary>
    /// Sent from OnRecieveSendSkillFireToS when CheckCountDownSkill returns true, carrying the ally
    /// count map and the acting player's id.
    /// </summary>
    public void NotifySkillCountDownToC(string playerId, IDictionary<string, int> countDic)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("countDic", countDic);
        dic.Add("playerId", playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifySkillCountDownToC, MiniJSON.Json.Serialize(dic));
    }

    public void NotifyRemovePlayerToC(string playerId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerId", playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyRemovePlayerToC, MiniJSON.Json.Serialize(dic));
    }
    

    /// <summary>
    /// Sends the count as a plain decimal string rather than JSON.
    /// </summary>
    public void NotifyReadyToC(int needAmount)
    {
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyReadyToC, needAmount + string.Empty);
    }

    /// <summary>
    /// Broadcasts the stage as JSON, so SetStage must have been called.
    /// </summary>
    public void NotifyStartToC()
    {
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyStartToC, stage.ToJson());
    }

    public void NotifyMessageToC(string message, string playerId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();

        dic.Add("message", message);
        dic.Add("playerId", playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyMessageToC, MiniJSON.Json.Serialize(dic));
    }


    public void NotifySelectionToC(string playerId, int selectionId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerId", playerId);
        dic.Add("selectionId", selectionId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifySelectionToC, MiniJSON.Json.Serialize(dic));
    }
    
    public void NotifyTargetToC(string playerId, int targetEnemyId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerId", playerId);
        dic.Add("targetEnemyId", targetEnemyId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifyTargetToC, MiniJSON.Json.Serialize(dic));
    }

    public void NotifySkillFireToC(string playerId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerId", playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifySkillFireToC, MiniJSON.Json.Serialize(dic));
    }

    public void NotifySkillRemoveToC(string playerId)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playerId", playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyClient(MoEnumAction.NotifySkillRemoveToC, MiniJSON.Json.Serialize(dic));
    }

    /// <summary>
    /// Acknowledges with a null payload and changes no state.
    /// </summary>
    private void OnRecieveConfirmConnectionToS(string callId, string playerId, string param)
    {
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
    }

    /// <summary>
    /// Outside the answer window it replies with null and leaves skills unchanged. The affected
    /// player comes from the payload's playerId, not the sender, and all clients hear of the
    /// removal after the sender gets success.
    /// </summary>
    private void OnRecieveSendSkillRemoveToS(string callId, string playerId, string param)
    {
        if (!canUseSkill)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
            return;
        }
        IDictionary dic = Json.Deserialize(param) as IDictionary;
        string actionId = dic["playerId"].ToString();
        battleManager.RemoveSkill(actionId);

        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("result", "success");
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(paramDic));
        NotifySkillRemoveToC(actionId);
    }

    /// <summary>
    /// Same window check as skill removal. If CheckCountDownSkill returns true for the payload's
    /// player, the skill is not set and clients receive the ally count map instead; either way the
    /// sender gets a success reply.
    /// </summary>
    private void OnRecieveSendSkillFireToS(string callId, string playerId, string param)
    {
        if (!canUseSkill)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, null);
            return;
        }
        IDictionary dic = Json.Deserialize(param) as IDictionary;
        string actionId = dic["playerId"].ToString();

        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("result", "success");

        if (battleManager.CheckCountDownSkill(actionId))
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(paramDic));

            SingletonMonoBehaviour<MoTagServerController>.Instance.NotifySkillCountDownToC(actionId, battleManager.GetAllyCount());

        }
        else
        {
            battleManager.SetSkill(actionId);
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(paramDic));

            NotifySkillFireToC(actionId);
        }
    }

	/// <summary>
	/// Not limited to the answer window: stores the payload player's target, broadcasts it, and
	/// echoes the request payload back as the reply.
	/// </summary>
	private void OnRecieveSendTargetToS(string callId, string playerId, string param)
    {
        IDictionary dic = Json.Deserialize(param) as IDictionary;
        int targetEnemyId = int.Parse(dic["targetEnemyId"].ToString());
        string actionId = dic["playerId"].ToString();
        battleManager.SetTarget(actionId,targetEnemyId);
        NotifyTargetToC(actionId, targetEnemyId);
		SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
	}

    /// <summary>
    /// The first call builds the roster, battle and counters; every call, including the first,
    /// replies with the cached compPlayerInfo.
    /// </summary>
    private void OnRecieveGetPlayerListToS(string callId, string playerId, string param)
    {
        if (!doneInit)
        {
            doneInit = true;
            PhotonPlayer[] players = PhotonNetwork.playerList;
            // Sorting by Photon ID fixes roster order, which decides the question-level rotation
            // and which remaining player becomes denpaGoodTeam.
            Array.Sort(players, (x,y)=>{
                return x.ID - y.ID;
            });


            inPlayerIdList = new List<string>();
            removedPlayerIdList = new List<string>();
            englishLevelDic = new Dictionary<string, int>();
            playerModelDic = new Dictionary<string, TagPlayerModel>();

            foreach (PhotonPlayer player in players) {
                string player_id = player.ID.ToString();

                // Each player must carry englishLevel and selfMode custom properties; a missing
                // one throws here.
                int englishLevel = int.Parse(player.customProperties["englishLevel"].ToString());
                bool isSelf = bool.Parse(player.customProperties["selfMode"].ToString());
                
                inPlayerIdList.Add(player_id);
                englishLevelDic.Add(player_id, englishLevel);

                TagPlayerModel model = new TagPlayerModel(player.ID, player.customProperties,isSelf);
                playerModelDic.Add(player_id, model);
            }

            // Outside key rooms a province of 1 to 99 scales enemies by that percent, e.g.
            // province 60 gives 0.6; 0, or 100 and above, keeps 1.
            float enemyPercentage = 1;
            if (!isKeyRoom && stage.province > 0 && stage.province < 100)
            {
                //if flow mode, change enemy HP or Damage.
                enemyPercentage = ((float)stage.province) / 100.0f;
            }
            
            List<EnemyGroup> enemyList = EnemyBuilder.buildGroupList(stage.enemy, enemyPercentage, 1f, true);
            
            battleManager.Init(enemyList, players, playerModelDic);
            fastestDic.Clear();
            correctDic.Clear();
            wrongDic.Clear();

            // Counters start at zero for every player, so later increments can index them
            // directly.
            foreach (string eachPlayerId in inPlayerIdList)
            {
                fastestDic.Add(eachPlayerId, 0);
                correctDic.Add(eachPlayerId, 0);
                wrongDic.Add(eachPlayerId, 0);
            }
            
            playerDiclist.Clear();
            foreach (TagPlayerModel model in playerModelDic.Values)
            {
                playerDiclist.Add(Json.Deserialize(model.ToJson()) as IDictionary);
            }
            // Serialized once, so all players receive an identical list.
            compPlayerInfo = Json.Serialize(playerDiclist);
        }
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, compPlayerInfo);
    }

    /// <summary>
    /// Built only on the first call, from players still active; removed players get no entry. racio
    /// is an integer percent, e.g. 2 correct and 1 wrong give 200 / 3 = 66, and zero answers give 0
    /// instead of dividing by zero.
    /// </summary>
    private void OnRecieveGetResultToS(string callId, string playerId, string param)
    {
        if (resultList.Count== 0)
        {
            foreach (string pId in inPlayerIdList)
            {
                TagPlayerModel model = playerModelDic[pId];
                model.fastest = fastestDic[pId];

                int total = correctDic[pId] + wrongDic[pId];
                if (total != 0)
                {
                    model.racio = (correctDic[pId]*100) / total;
                }
                else
                {
                    model.racio = 0;
                }
                resultList.Add(Json.Deserialize(model.ToJson()) as IDictionary);
            }
        }
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, Json.Serialize(resultList));
    }

    /// <summary>
    /// Broadcasts the message under the sender's id and echoes the payload back as the reply.
    /// </summary>
    private void OnRecieveSendMessageToS(string callId, string playerId, string param)
    {

        IDictionary dic = Json.Deserialize(param) as IDictionary;

        string message = dic["message"].ToString();
        NotifyMessageToC(message, playerId);
        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);

    }

    /// <summary>
    /// Starts only on a strict majority of ready players: with 4 players and 2 ready, 4 / 2 &gt;=
    /// 2, so clients are told 1 more is needed; with 3 ready the match starts.
    /// </summary>
    private void OnRecieveSendStartToS(string callId, string playerId, string param)
    {
        int readyAmount = 0;
        foreach ( PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (!player.customProperties.ContainsKey("isReady"))
            {
                continue;
            }
            if ((bool)player.customProperties["isReady"])
            {
                readyAmount++;
            }
        }


        if ((PhotonNetwork.room.playerCount / 2) >= readyAmount)
        {
            NotifyReadyToC((PhotonNetwork.room.playerCount / 2) + 1 - readyAmount);

            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
        }
        else
        {
            // Once the room is no longer open, later start requests only get a reply and
            // NotifyStartToC is not sent again.
            if( !PhotonNetwork.room.open )
            {
                SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
            }
            else
            {
                SingletonMonoBehaviour<MoMatchingController>.Instance.CloseRoom();
                SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, param);
                NotifyStartToC();
            }
        }
    }

    /// <summary>
    /// cacheBattleResult holds the last turn result sent, replayed to answers arriving outside the
    /// window; cacheQuestion holds the current question, so every player gets the same one.
    /// </summary>
    private string cacheBattleResult;
    private string cacheQuestion;

    /// <summary>
    /// Outside the answer window the sender gets the last cached turn result, which is null before
    /// the first turn. Otherwise the selection is broadcast and stored with the current timer
    /// value, and the first answer of the turn starts CheckAllAnswer; a repeated callId would make
    /// Add throw.
    /// </summary>
    private void OnRecieveSendAnswerToS(string callId, string playerId, string param)
    {
        if (!canUseSkill)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, cacheBattleResult);
            return;
        }

        IDictionary dic = Json.Deserialize(param) as IDictionary;
        int selectionId = int.Parse(dic["selectionId"].ToString());
        NotifySelectionToC(playerId, selectionId);

		sendAnswerCallBackList.Add(callId, new AnswerSet(playerId,selectionId, elapsedTime));
        if(sendAnswerCallBackList.Count == 1){
            StartCoroutine(CheckAllAnswer());
        }
    }
			
    /// <summary>
    /// Waits for an answer from every active player, or until elapsedTime passes maxTime + 5 (20 s
    /// for a 15 s question), then resolves the turn. Players who never answered have no entry, so
    /// they get no result now and no counter change; a later answer from them receives
    /// cacheBattleResult.
    /// </summary>
    public IEnumerator CheckAllAnswer(){

        while (sendAnswerCallBackList.Count < inPlayerIdList.Count)
        {
            if (elapsedTime > maxTime +5)
            {
                Debug.Log("break:" + elapsedTime);
                break;
            }
			yield return null;
		}
        bool doneFastest = false;

		// Stops the timer and closes the window first, so answers arriving during resolution get
		// the cached result; clearing cacheQuestion makes the next question request choose anew.
		inTime = false;
        elapsedTime = 0;
        overTime = false;
        canUseSkill = false;
        cacheQuestion = null;


        int battleState = 0;//0:continue, 1:win, 2:lose
        Dictionary<string, int> answerResultDic = new Dictionary<string, int>();

        List<TagAttackModel> allyAttackList = new List<TagAttackModel>();

        // Turn order: pre-attack skills, an enemy strike first when IsFirstAttack says so, ally
        // attacks from correct answers, the enemy strike otherwise, then after-attack skills and
        // the turn advance.
        battleManager.FireSkillBeforeAttackSkill();
        battleManager.FireSkillBeforeAttack();
        bool enemyAttackDone = false;

        List<TagAttackModel> enemyAttackList = new List<TagAttackModel>();

        // enemyAttackDone records a first strike so the enemy does not attack again after the
        // allies.
        if (TagPlayUtil.IsFirstAttack(stage.boss, battleManager.enemyPlace))
        {
            if (!battleManager.IsWipeout())
            {
                enemyAttackDone = true;
                battleManager.FireSkillBeforeEnemyAttack();

                foreach (TagAttackModel attack in battleManager.AttackAlly())
                {
                    enemyAttackList.Add(attack);
                }
            }
        }

        // Each removed player inherits the selection and time of denpaGoodTeam's answer, stored
        // under the removed player's id as key. These copies count toward attacks and counters but
        // are skipped when results are sent.
        foreach (string removedPlayerId in removedPlayerIdList)
        {
            foreach (AnswerSet answer in sendAnswerCallBackList.Values)
            {
                if (answer.playerId == denpaGoodTeam)
                {
                    if (!sendAnswerCallBackList.ContainsKey(removedPlayerId))
                    {
                        sendAnswerCallBackList.Add(removedPlayerId, new AnswerSet(removedPlayerId, answer.selectionId, answer.elapsedTime));
                    }
                    break;
                }
            }
        }
        


		// Result codes: 1 correct and faster than speedyTime, 2 correct but slower, 3 wrong, 5 for
		// selection -1. Example: with speedyTime 5, a correct answer at 3.2 s gets 1.
		foreach (string keyCallId in sendAnswerCallBackList.Keys) {
			int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
			string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;
            float playerElapsedTime = sendAnswerCallBackList[keyCallId].elapsedTime;
                

            if (selectionIdOfKey == this.answer) {
                bool isSpeedy;
                if (playerElapsedTime < speedyTime)
                {
                    answerResultDic.Add(playerIdIdOfKey, 1);
                    isSpeedy = true;
                }
                else
                {
                    answerResultDic.Add(playerIdIdOfKey, 2);
                    isSpeedy = false;
                }
                
                foreach(TagAttackModel attack in battleManager.AttackEnemy(playerIdIdOfKey, isSpeedy))
                {
                    allyAttackList.Add(attack);
                }
                // Only the first correct entry met in the map's enumeration gets fastest credit,
                // not necessarily the one with the lowest elapsedTime.
                if (!doneFastest)
                {
                    fastestDic[playerIdIdOfKey]++;
                    doneFastest = true;
                }

                correctDic[playerIdIdOfKey]++;

			}else if(selectionIdOfKey == -1){
                answerResultDic.Add(playerIdIdOfKey, 5);
                wrongDic[playerIdIdOfKey]++;

            } else {
                answerResultDic.Add(playerIdIdOfKey, 3);
                wrongDic[playerIdIdOfKey]++;
            }
		}

        if (!enemyAttackDone)
        {
            if (!battleManager.IsWipeout())
            {
                battleManager.FireSkillBeforeEnemyAttack();

                foreach (TagAttackModel attack in battleManager.AttackAlly())
                {
                    enemyAttackList.Add(attack);
                }
            }
        }
        
        battleManager.FireSkillAfterEnemyAttack();
        SkillManager.NextTurn();



        // A cleared enemy list counts as a win even when IsGameOver is also true.
        if (!battleManager.HasMoreEnemy())
        {
            battleState = 1;
        }
        if (battleManager.IsGameOver())
        {
            if (battleState != 1) {
                battleState = 2;
            }
        }

        // Correct answerers get CountDownAlly after the battle state is fixed and before the ally
        // counts are read below.
        foreach (string keyCallId in sendAnswerCallBackList.Keys)
        {
            int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
            string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;

            if (selectionIdOfKey == this.answer)
            {
                battleManager.CountDownAlly(playerIdIdOfKey);

            }
        }

        // Read once after the countdowns and shared by every result; allyAfterCountDic reads the
        // counts again for each result.
        Dictionary<string,int> beforeAllyCount = battleManager.GetAllyCount();

        foreach (string keyCallId in sendAnswerCallBackList.Keys){
            int selectionIdOfKey = sendAnswerCallBackList[keyCallId].selectionId;
            string playerIdIdOfKey = sendAnswerCallBackList[keyCallId].playerId;
            float playerElapsedTime = sendAnswerCallBackList[keyCallId].elapsedTime;

            // Removed players' copied answers get no reply.
            if (removedPlayerIdList.Contains(playerIdIdOfKey))
            {
                continue;
            }
            // Each result repeats the same battle data but carries the receiving player's own
            // answer code.
            TagResultModel result = new TagResultModel();

            if (selectionIdOfKey == this.answer)
            {
                if (playerElapsedTime < speedyTime)
                {
                    result.answerResult = 1;
                }
                else
                {
                    result.answerResult = 2;
                }
            }
            else if (selectionIdOfKey == -1)
            {
                result.answerResult = 5;
            }
            else
            {
                result.answerResult = 3;
            }
            
            result.answerResultDic = answerResultDic;

            result.allyAttackList = allyAttackList;
            result.enemyAttackList = enemyAttackList;
            result.enemyPlace = battleManager.GetEnemyPlace();
            result.battleState = battleState;
            result.allyPlaceDic = battleManager.GetAllyPlaceDic();

            result.enemyCountDic = battleManager.GetEnemyCount();

            result.allyBeforeCountDic = beforeAllyCount;
            result.allyAfterCountDic = battleManager.GetAllyCount();
                result.skillSet = battleManager.GetSkillSet();
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add("result", result.ToJsonString());
                // Overwritten for each player, so the cache ends with the last result sent this
                // turn.
                cacheBattleResult = Json.Serialize(paramDic);
			    SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerIdIdOfKey, keyCallId, cacheBattleResult);
		}
		// Clearing the map lets the next turn's first answer start a new CheckAllAnswer.
		sendAnswerCallBackList.Clear();
        battleManager.ClearUsedSkillSet();
	}

	/// <summary>
	/// While the timer already runs, a start request gets the current elapsedTime as text for its
	/// reply. Otherwise the request is held, keyed by player, and the first one starts
	/// CheckAllSendQuizeStart; a second from the same player would make Add throw.
	/// </summary>
	private void OnRecieveSendQuizeStartToS(string callId, string playerId, string param)
    {
        //wait confirm from all player
        if (inTime)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, elapsedTime.ToString());
            return;
        }
        quizeStartCallBackList.Add(playerId, callId);
        if (quizeStartCallBackList.Count == 1)
        {
            StartCoroutine(CheckAllSendQuizeStart());
        }
    }

    /// <summary>
    /// Waits for every active player or 5 seconds, delays by 1.4 s minus four times the ping,
    /// releases all held requests with "0", and starts the timer.
    /// </summary>
    private IEnumerator CheckAllSendQuizeStart()
    {
        float errorTime = Time.realtimeSinceStartup;
        while (quizeStartCallBackList.Count < inPlayerIdList.Count)
        {
            if (Time.realtimeSinceStartup - errorTime > 5)
            {
                Debug.Log("break:" + errorTime);
                break;
            }
            yield return null;
        }
        // Example: a 100 ms ping gives netTime 400 and waitTime 1.4 - 0.4 = 1.0 s.
        float netTime = PhotonNetwork.GetPing() * 4 ;
        float waitTime = 1.4f - (netTime / 1000f);//after serve wait
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }
        foreach (string eachPlayerId in quizeStartCallBackList.Keys)
        {
            SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(eachPlayerId, quizeStartCallBackList[eachPlayerId], "0");
        }
        quizeStartCallBackList.Clear();
        // The timer starts negative, so it reaches zero only after an offset: waitTime 1.0 starts
        // it at -1.1. A ping over 350 ms makes waitTime negative, skipping the delay and pushing
        // the start further back, e.g. -0.2 gives -2.3.
        elapsedTime = -(2.1f - waitTime);//after client wait + before server wait
        beforeTime = 0;
        inTime = true;
    }

    /// <summary>
    /// Every player asking during one turn gets the same cached question; CheckAllAnswer clears the
    /// cache so the next turn picks again.
    /// </summary>
    private void OnRecieveGetQuestionToS(string callId, string playerId, string param)
    {
        //judge multi request
        if (cacheQuestion == null)
        {
            ChooseQuestion();
        }

        SingletonMonoBehaviour<MoRPCWrapper>.Instance.NotifyCallBackToC(playerId, callId, cacheQuestion);
    }

    /// <summary>
    /// The player at questionIndex modulo the roster size supplies the English level, e.g. 3
    /// players and questionIndex 4 use the second player; an empty roster makes the modulo throw.
    /// </summary>
    private void ChooseQuestion()
    {
        Question question;
        EnumCategory category;
        // When IxdaLixUtil.Encount(90) returns true a Word question with a 15 s limit is used,
        // otherwise a Grammer question with 30 s.
        if (IxdaLixUtil.Encount(90))
        {

            //単語
            category = EnumCategory.Word;
            maxTime = 15;

            string nextPlayerId = inPlayerIdList[questionIndex % inPlayerIdList.Count];
            int englishLevel = englishLevelDic[nextPlayerId];


            question = ChooseQuestion(category, englishLevel);
        }
        else
        {

            //文法
            category = EnumCategory.Grammer;
            maxTime = 30;

            string nextPlayerId = inPlayerIdList[questionIndex % inPlayerIdList.Count];
            int englishLevel = englishLevelDic[nextPlayerId];


            question = ChooseQuestion(category, englishLevel);
        }

        // The question's own level, not the player's, goes to the battle manager.
        battleManager.SetEnglishLevel(question.levelId);

        // The correct position comes from quizeLogic and is sent to clients in the payload with
        // the question.
        answer = quizeLogic.GetAnserPosition();
        speedyTime = question.GetSpeedyTime();
        
        Dictionary<string, object> paramDic = new Dictionary<string, object>();
        paramDic.Add("question", question.ToJson());
        paramDic.Add("answer", answer);
        paramDic.Add("speedyTime", speedyTime);
        paramDic.Add("maxTime", maxTime);

        cacheQuestion = Json.Serialize(paramDic);
        questionIndex++;
        // Opening the window and zeroing the timer here means answers and skills are accepted from
        // the moment the question is chosen.
        canUseSkill = true;
        elapsedTime = 0;
    }

    /// <summary>
    /// Picks one random question of the category at any level and raises its levelId by 3; an empty
    /// query result makes the [0] access throw.
    /// </summary>
    private Question ChooseQuestionFromToeic(EnumCategory category)
    {
        

        List<QuestionIndex> questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.
            QueryDynamicDB<QuestionIndex>("Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId" +
                                          " From QuestionIndex Where QuestionIndex.category=" + (int)category + " ORDER BY RANDOM() Limit 1;");

        QuestionIndex index = questionIndexList[0];
        Question question = StudyFactory.CreateFactory(category).GetQuestion(index.testId,
                                                                             index.formId);
        question.levelId += 3;
        return question;
    }

    /// <summary>
    /// Picks one random question whose levelId lies between the given level and three below it,
    /// e.g. level 5 allows 2 through 5; an empty query result makes the [0] access throw.
    /// </summary>
    private Question ChooseQuestion(EnumCategory category, int levelSetting)
    {

        List<QuestionIndex> questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.
            QueryDynamicDB<QuestionIndex>("Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId" +
                                          " From QuestionIndex Where levelId<=" + levelSetting + " and levelId >=" + (levelSetting - 3) + " and QuestionIndex.category=" + (int)category + " ORDER BY RANDOM() Limit 1;");

        QuestionIndex index = questionIndexList[0];
        Question question = StudyFactory.CreateFactory(category).GetQuestion(index.testId,
                                                                             index.formId);

        return question;
    }
}
