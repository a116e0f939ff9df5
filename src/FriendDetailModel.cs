/*
 * Holds one player's public profile as a row of the FriendDetailModel SQLite table and as a JSON
 * object. The parameterless constructor fills it from the local player's own state; the dictionary
 * constructor reads a received one through SetJson. GetJson writes every property except dateStr.
 * untilLimit, the friend limit minus friends minus pending applications, has its own column added
 * by AddUntilLimitColumn and falls back to -999 when a received object lacks it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Data;
using System.Collections;
using static EasySQLiteManager;

public class FriendDetailModel {

        /// <summary>
        /// fromId is the table's primary key, so each player has at most one row.
        /// </summary>
        [PrimaryKey]
        public int fromId { get; set; }
        public int leaderIcon {get;set;}
        public int leaderLevel {get;set;}
        public string playerName {get;set;}
        public int playerLevel {get;set;}
        public int cardAmount {get;set;}
        public int stageProgress {get;set;}
        public int tournamentFast {get;set;}
        public int tournamentLowcost {get;set;}
        public int uraClear {get;set;}
        public int friend {get;set;}
        public string messageText {get;set;}
        public string dateStr {get;set;}
        public int todayAnswer {get;set;}
        public int yesterdayAnswer {get;set;}
        public int untilLimit {get;set;}


    /// <summary>
    /// CreateTabel's columns stop at yesterdayAnswer; this adds untilLimit to an existing table,
    /// and SQLite rejects a second ADD of a column that already exists.
    /// </summary>
    public static void AddUntilLimitColumn()
    {
        string sql = "ALTER TABLE \"FriendDetailModel\" ADD COLUMN \"untilLimit\" INTEGER";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
    }



    public static void CreateTabel()
    {
        string sql = "CREATE TABLE \"FriendDetailModel\" (\""+
            "fromId" + "\" INTEGER PRIMARY KEY NOT NULL, \"" +
            "leaderIcon" + "\" INTEGER,\"" +
            "leaderLevel" + "\" INTEGER,\"" +
            "playerName" + "\" TEXT,\"" +
            "playerLevel" + "\" INTEGER,\"" +
            "cardAmount" + "\" INTEGER,\"" +
            "stageProgress" + "\" INTEGER,\"" +
            "tournamentFast" + "\" INTEGER,\"" +
            "tournamentLowcost" + "\" INTEGER,\"" +
            "uraClear" + "\" INTEGER,\"" +
            "friend" + "\" INTEGER,\"" +
            "messageText" + "\" TEXT,\"" +
            "dateStr" + "\" TEXT,\"" +
            "todayAnswer" + "\" INTEGER,\"" +
            "yesterdayAnswer" + "\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(sql);
    }
    
    public FriendDetailModel()
    {
		// A userId that is not an integer is logged and leaves fromId at 0; a null or overflowing
		// id raises a different exception that is not caught here.
		try{
			fromId = int.Parse (UserInfoDao.GetInst().userId);
		}catch(FormatException formatE){
			Debug.Log("UserInfoDao.GetInst ().userId" + UserInfoDao.GetInst ().userId);
			Debug.Log (formatE.ToString());
		}
        // The leader is the card whose id DeckInfoArrayDao.Get(0, 1) returns; without it the
        // constructor returns early and every later property keeps its default, 0 or null,
        // including untilLimit.
        CardOnHand leader = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(0,1));
		if (leader == null) {
			return;
		}
		leaderIcon = leader.cardId;
		leaderLevel = leader.level;
		// Missing prefs fall back to "unknown" for the name and 0 for the tournament values.
		playerName = IxdaLixPlayerPrefs.GetString ("PRE_KEY_USERNAME" , "unknown");
		playerLevel = UserInfoDao.GetInst().lv;
		cardAmount = GetCardRecordDao.GetInst().TotalCard();
		stageProgress = ProvinceDao.GetInst().GetReachedStage();
		tournamentFast = IxdaLixPlayerPrefs.GetInt("PRE_KEY_TOURNAMENT_FAST" , 0);
		tournamentLowcost = IxdaLixPlayerPrefs.GetInt("PRE_KEY_TOURNAMENT_LOWCOST" , 0);
		uraClear = ProvinceDao.GetInst().GetClearUraCount();
		friend = FriendRelationModelDao.GetInst().GetFriendCount();
		messageText = IxdaLixPlayerPrefs.GetString ("PRE_KEY_USECOMMENT", "未記入");
        todayAnswer = ReportModel.GetTodayQuestionNo();
        yesterdayAnswer = ReportModel.GetYesterdayQuestionNo();
        //friendapply
		int limit = FriendRelationModelDao.GetInst().GetApplingCount();
		// Same free-slot formula as ConfirmApplyFriendController: with a limit of 30, 25 friends
		// and 3 pending applications, untilLimit is 2.
		untilLimit = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - limit;
    }
    public FriendDetailModel(IDictionary dic)
    {
        SetJson(dic);
    }

    /// <summary>
    /// dateStr is not written, so a profile serialized here carries no date.
    /// </summary>
    public string GetJson()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>()
        {
            {"fromId" , fromId },
            {"leaderIcon" , leaderIcon},
            {"leaderLevel" , leaderLevel},
            {"playerName" , playerName},
            {"playerLevel" , playerLevel},
            {"cardAmount" , cardAmount},
            {"stageProgress" , stageProgress},
            {"tournamentFast" , tournamentFast},
            {"tournamentLowcost" , tournamentLowcost},
            {"uraClear" , uraClear},
            {"friend" , friend},
            {"messageText" , messageText},
            {"todayAnswer" , todayAnswer}, 
            {"yesterdayAnswer" , yesterdayAnswer}, 
			{"untilLimit" , untilLimit}, 
        };
        return MiniJSON.Json.Serialize(dic);
    }


    public void SetJson(IDictionary dic)
    {
        // Integer fields go through ToString and int.Parse, so they accept integral numbers or
        // numeric strings; a missing or non-numeric value throws.
        fromId = int.Parse(dic["fromId"].ToString());
        leaderIcon = int.Parse(dic["leaderIcon"].ToString());
        leaderLevel = int.Parse(dic["leaderLevel"].ToString());
        // String fields are cast directly, so a non-string value throws InvalidCastException.
        playerName = (string)dic["playerName"];
        playerLevel = int.Parse(dic["playerLevel"].ToString());
        cardAmount = int.Parse(dic["cardAmount"].ToString());
        stageProgress = int.Parse(dic["stageProgress"].ToString());
        tournamentFast = int.Parse(dic["tournamentFast"].ToString());
        tournamentLowcost = int.Parse(dic["tournamentLowcost"].ToString());
        uraClear = int.Parse(dic["uraClear"].ToString());
        friend = int.Parse(dic["friend"].ToString());
        messageText = (string)dic["messageText"];
        dateStr = (string)dic["dateStr"];
        todayAnswer = int.Parse(dic["todayAnswer"].ToString());
        yesterdayAnswer = int.Parse(dic["yesterdayAnswer"].ToString());
		// -999 flags an absent untilLimit; ConfirmApplyFriendController skips its helper-limit
		// check for that value.
		if(dic.Contains("untilLimit")){
			untilLimit = int.Parse(dic["untilLimit"].ToString());
		}else{
			untilLimit = -999; 
		}


    }
}
