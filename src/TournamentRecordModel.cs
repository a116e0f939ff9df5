/*
 * Holds one ranking entry, player or opponent, with name, deck cost, course, turn count, leader
 * card, race and challenge counters and level. It is built from a parsed JSON object and
 * serialized back to JSON for sending; rank is filled in later by the TournamentLogic sort methods
 * and is left out of the JSON.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

/// <summary>
/// 茅門相撲情報のModel
/// </summary>
public class TournamentRecordModel
{
    ///<summary>名前</summary>
    public string name;

    ///<summary>デッキの総コスト</summary>
    public int deckCost;

    ///<summary>コースID</summary>
    public int courseId;

    ///<summary>ターン数</summary>
    public int turn;

    ///<summary>主力カードID</summary>
    public int leaderCardId;

    ///<summary>挑戦回数</summary>
    public int countRace;

    ///<summary>挑戦回数</summary>
    public int countChallenge;

    ///<summary>プレイヤーレベル</summary>
    public int userLevel;

    ///<summary>順位</summary>
    public int rank;

    public TournamentRecordModel()
    {
    }

    /// <summary>
    /// Modelを生成
    /// </summary>
    /// <param name="dic"></param>
    public TournamentRecordModel(IDictionary dic)
    {
        // Every key must be present or the lookup fails; numbers are parsed through ToString, so
        // numeric and string JSON values both work.
        this.name = (string)dic["name"];
        this.deckCost = int.Parse(dic["deckCost"].ToString());
        this.courseId = int.Parse(dic["courseId"].ToString());
        this.turn = int.Parse(dic["turn"].ToString());
        this.leaderCardId = int.Parse(dic["leaderCardId"].ToString());
        this.countRace = int.Parse(dic["countRace"].ToString());
        this.countChallenge = int.Parse(dic["countChallenge"].ToString());
        this.userLevel= int.Parse(dic["userLevel"].ToString());
    }

    /// <summary>
    /// Json文字列に変換
    /// </summary>
    /// <returns></returns>
    public string GetJson()
    {
        // Rank is not written, so it never reaches the server and is recomputed after each load.
        var dic = new Dictionary<string, object>
        {
            {"name", name},
            {"deckCost", deckCost},
            {"courseId", courseId},
            {"turn", turn},
            {"leaderCardId", leaderCardId},
            {"countRace", countRace},
            {"countChallenge", countChallenge},
            {"userLevel", userLevel}
        };
        return Json.Serialize(dic);
    }
}
