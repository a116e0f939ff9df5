/*
 * Stage is one row of the Stage table, keyed by id, and can also be built from or turned into a
 * JSON object with the same 23 keys through MiniJSON. The boss field holds a JSON array of rows
 * that ChangeBossTime rewrites. The back, far and middle fields are file names that StageDao turns
 * into sprite paths, and needId names the stage that must be cleared first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using static EasySQLiteManager;
using MiniJSON;
using Object = System.Object;

public class Stage {

    public Stage(){}

    /// <summary>
    /// Every key must be present and non-null, since each value is read with ToString; numeric
    /// fields go through int.Parse, so a fractional or non-numeric value throws.
    /// </summary>
    public Stage(string json){
        IDictionary dic = (IDictionary)Json.Deserialize(json);
        this.id = int.Parse(dic["id"].ToString());
        this.province = int.Parse(dic["province"].ToString());
        this.turn = int.Parse(dic["turn"].ToString());
        this.name = dic["name"].ToString();
        this.nameJp = dic["nameJp"].ToString();
        this.ver = int.Parse(dic["ver"].ToString());
        this.ap = int.Parse(dic["ap"].ToString());
        this.beforeStory = int.Parse(dic["beforeStory"].ToString());
        this.beforeboss = int.Parse(dic["beforeboss"].ToString());
        this.afterboss = int.Parse(dic["afterboss"].ToString());
        this.needId = int.Parse(dic["needId"].ToString());
        this.back = dic["back"].ToString();
        this.far = dic["far"].ToString();
        this.middle = dic["middle"].ToString();
        this.tweetId = dic["tweetId"].ToString();
        this.enemyAmount = int.Parse(dic["enemyAmount"].ToString());
        this.boss = dic["boss"].ToString();
        this.enemy = dic["enemy"].ToString();
        this.gold = int.Parse(dic["gold"].ToString());
        this.exp = int.Parse(dic["exp"].ToString());
        this.presentType = int.Parse(dic["presentType"].ToString());
        this.presentAmount = int.Parse(dic["presentAmount"].ToString());
        this.targetTurn = int.Parse(dic["targetTurn"].ToString());
    }

    /// <summary>
    /// Marks id as the key EasySQLiteManager uses for this table.
    /// </summary>
    [EasySQLiteManager.PrimaryKey]
    public int id{ get; set; }

    public int province{ get; set; }

    public int turn{ get; set; }

    public string name{ get; set; }

    public string nameJp{ get; set; }

    public int ver{ get; set; }

    public int ap{ get; set; }

    public int beforeStory{ get; set; }

    public int beforeboss{ get; set; }

    public int afterboss{ get; set; }

    /// <summary>
    /// 0 means the stage has no prerequisite; any other value is the id of the stage that
    /// StageStateDao.IsOpen checks for a clear.
    /// </summary>
    public int needId{ get; set; }

    public string back{ get; set; }

    public string far{ get; set; }

    public string middle{ get; set; }

    public string tweetId{ get; set; }

    public int enemyAmount{ get; set; }

    public string boss{ get; set; }

    public string enemy{ get; set; }

    public int gold{ get; set; }

    public int exp{ get; set; }

    public int presentType{ get; set; }

    public int presentAmount{ get; set; }
    
    public int targetTurn{ get; set; }

    /// <summary>
    /// Parses boss as a list of rows and overwrites index 2 with hpTimes and index 3 with strTimes
    /// in every row, so each row needs at least four entries. The new JSON is returned and
    /// this.boss is left unchanged. Example: hpTimes 1.5 and strTimes 2 turn each row's third and
    /// fourth values into 1.5 and 2.
    /// </summary>
    public string ChangeBossTime(float hpTimes, float strTimes) {

        var list = (IList)Json.Deserialize(this.boss);
        for (int i = 0; i < list.Count; ++i) {
            var row = (IList)list[i];
            row[2] = hpTimes;
            row[3] = strTimes;
        }
        return Json.Serialize(list);
    }

    /// <summary>
    /// Writes the same keys the JSON constructor reads, so new Stage(stage.ToJson()) reproduces
    /// every field.
    /// </summary>
    public string ToJson() {
        var dic = new Dictionary<string, Object>();
        dic["id"] = this.id;
        dic["province"] = this.province;
        dic["turn"] = this.turn;
        dic["name"] = this.name;
        dic["nameJp"] = this.nameJp;
        dic["ver"] = this.ver;
        dic["ap"] = this.ap;
        dic["beforeStory"] = this.beforeStory;
        dic["beforeboss"] = this.beforeboss;
        dic["afterboss"] = this.afterboss;
        dic["needId"] = this.needId;
        dic["back"] = this.back;
        dic["far"] = this.far;
        dic["middle"] = this.middle;
        dic["tweetId"] = this.tweetId;
        dic["enemyAmount"] = this.enemyAmount;
        dic["boss"] = this.boss;
        dic["enemy"] = this.enemy;
        dic["gold"] = this.gold;
        dic["exp"] = this.exp;
        dic["presentType"] = this.presentType;
        dic["presentAmount"] = this.presentAmount;
        dic["targetTurn"] = this.targetTurn;
        return Json.Serialize(dic);
    }

}
