/*
 * Holds the result of one tag-battle answer and converts it to and from JSON with MiniJSON. The
 * json constructor rebuilds every field from the deserialized dictionary, turning each number into
 * an int via its string form. ToJsonString writes the same keys the constructor reads. Attack
 * lists pass through TagAttackModel in both directions, and the skill set travels as a JSON array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TagResultModel {
    public int answerResult;
    public Dictionary<string , int> answerResultDic; //updateの時しか使わない
    public List<TagAttackModel> allyAttackList;
    public List<TagAttackModel> enemyAttackList;
    public int battleState;
    public int enemyPlace;
    public Dictionary<string , int> allyPlaceDic;
    public Dictionary<int , int> enemyCountDic;
    public Dictionary<string , int> allyBeforeCountDic;
    public Dictionary<string , int> allyAfterCountDic;
    public HashSet<string> skillSet; //使ったスキル、updateの時しか使わない

    public const int BATTLE_STATE_NOMAL = 0;
    public const int BATTLE_STATE_NOENEMY = 1;
    public const int BATTLE_STATE_NOALLY = 2;


    /// <summary>
    /// Leaves all collections null; they must be assigned before ToJsonString, which iterates the
    /// attack lists and copies skillSet.
    /// </summary>
    public TagResultModel() {
    }

    /// <summary>
    /// Every key read below must be present and hold the expected shape, or this constructor
    /// throws. A non-numeric value passed to int.Parse also throws.
    /// </summary>
    public TagResultModel(string json) {

        var dic = (IDictionary)MiniJSON.Json.Deserialize(json);

        // Values go through ToString and int.Parse because MiniJSON returns integers as long
        // rather than int.
        answerResult = int.Parse(dic["answerResult"].ToString());
        enemyPlace = int.Parse(dic["enemyPlace"].ToString());
        battleState = int.Parse(dic["battleState"].ToString());
        answerResultDic = new Dictionary<string, int>();
        var tmp = (IDictionary)dic["answerResultDic"];
        foreach (string key in tmp.Keys) {
            answerResultDic.Add(key, int.Parse(tmp[key].ToString()));
        }
        this.allyAttackList = new List<TagAttackModel>();
        var tmpList = (IList)dic["allyAttackList"];
        // Each element of the JSON array must be an object; it is handed as an IDictionary to
        // TagAttackModel.
        foreach(IDictionary tmpA in tmpList) {
            this.allyAttackList.Add(new TagAttackModel(tmpA));
        }
        this.enemyAttackList = new List<TagAttackModel>();
        var tmpList2 = (IList)dic["enemyAttackList"];
        foreach(IDictionary tmpE in tmpList2) {
            this.enemyAttackList.Add(new TagAttackModel(tmpE));
        }
        this.allyPlaceDic = new Dictionary<string, int>();
        var tmpList3 = (IDictionary)dic["allyPlaceDic"];
        foreach(string key in tmpList3.Keys) {
            this.allyPlaceDic.Add(key, int.Parse(tmpList3[key].ToString()));
        }
        this.enemyCountDic = new Dictionary<int, int>();
        var tmpList4 = (IDictionary)dic["enemyCountDic"];
        foreach(string key in tmpList4.Keys) {
            // JSON object keys are always strings, so enemyCountDic's int keys are parsed back:
            // key "2" becomes 2.
            this.enemyCountDic.Add(int.Parse(key), int.Parse(tmpList4[key].ToString()));
        }
        this.allyBeforeCountDic = new Dictionary<string, int>();
        var tmpList5 = (IDictionary)dic["allyBeforeCountDic"];
        foreach(string key in tmpList5.Keys) {
            this.allyBeforeCountDic.Add(key, int.Parse(tmpList5[key].ToString()));
        }
        this.allyAfterCountDic = new Dictionary<string, int>();
        var tmpList6 = (IDictionary)dic["allyAfterCountDic"];
        foreach(string key in tmpList6.Keys) {
            this.allyAfterCountDic.Add(key, int.Parse(tmpList6[key].ToString()));
        }
        this.skillSet = new HashSet<string>();
        // Each array entry is cast to string, and repeated names collapse into one entry of the
        // HashSet.
        foreach(string tmpSkill in (IList)dic["skillSet"]) {
            this.skillSet.Add(tmpSkill);
        }

    }

    // jsonデータを書き出す
    public string ToJsonString() {

        // Values are gathered in a plain dictionary so MiniJSON can serialize the whole result in
        // one call.
        Dictionary<string,object> resultDic = new Dictionary<string, object>();

        resultDic["answerResult"] = this.answerResult;
        resultDic["answerResultDic"] = this.answerResultDic;
        resultDic["battleState"] = this.battleState;
        resultDic["enemyPlace"] = this.enemyPlace;

        List<IDictionary> allyAttackListDic = new List<IDictionary>();

        foreach (TagAttackModel model in allyAttackList){
            // Each attack's JSON text is parsed back into a dictionary so it nests as an object
            // rather than as a quoted string.
            allyAttackListDic.Add((IDictionary)MiniJSON.Json.Deserialize(model.ToJson()));
        }
        resultDic["allyAttackList"] = allyAttackListDic;

        List<IDictionary> enemyAttackListDic = new List<IDictionary>();
        foreach (TagAttackModel modele in enemyAttackList){
            enemyAttackListDic.Add((IDictionary)MiniJSON.Json.Deserialize(modele.ToJson()));
        }
        resultDic["enemyAttackList"] = enemyAttackListDic;

        resultDic["allyPlaceDic"] = this.allyPlaceDic;
        // MiniJSON writes these int keys in string form, which the constructor parses back to int.
        resultDic["enemyCountDic"] = this.enemyCountDic;
        resultDic["allyBeforeCountDic"] = this.allyBeforeCountDic;
        resultDic["allyAfterCountDic"] = this.allyAfterCountDic;
        // The HashSet is copied into a List so it is written as a JSON array, which the
        // constructor reads back as IList.
        resultDic.Add("skillSet",new List<string>(this.skillSet));
        // データをjsonへ変換
        var json = MiniJSON.Json.Serialize(resultDic);

        return json;
    }
}
