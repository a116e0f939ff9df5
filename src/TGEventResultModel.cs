/*
 * Carries the outcome of one TG battle between players A and B and converts it to and from JSON.
 * The string constructor reads every field from a MiniJSON dictionary, copying each nested object
 * into a typed dictionary of ints and the skill array into a set. ToJsonString writes the same
 * keys back, so a model can round-trip through a string. The parameterless constructor leaves
 * every collection null, so attackList and skillSet must be filled before ToJsonString is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;


//以下TG対戦結果

public class TGEventResultModel {
    //用途が違うので固有定義
    public const int BATTLE_STATE_NOMAL = 0;
    public const int BATTLE_STATE_A_WIN = 3;
    public const int BATTLE_STATE_B_WIN = 4;
    public const int BATTLE_STATE_DRAW = 5;

	public int answerResult;
	public int battleState; //３：Ａさんが全弾撃破 ４：Ｂさんが全弾撃破 ５：引き分け
    public Dictionary<string, int> answerResultDic;
	public List<TagAttackModel> attackList;
	public Dictionary<string,int> aPlaceDic;
	public Dictionary<string,int> bPlaceDic;
	public Dictionary<string,int> aBeforeCountDic;
	public Dictionary<string,int> aAfterCountDic;
	public Dictionary<string,int> bBeforeCountDic;
	public Dictionary<string,int> bAfterCountDic;
	public HashSet<string> skillSet;

    public TGEventResultModel() { 
    }

	public TGEventResultModel (string json)
	{
		// JSON文字列をオブジェクトにデシリアライズ
		IDictionary rootDic = (IDictionary)Json.Deserialize(json);
		// MiniJSON returns numbers boxed, so each one is turned into text and parsed; a fractional
		// or missing value throws.
		answerResult = int.Parse(rootDic["answerResult"].ToString());
		battleState = int.Parse(rootDic["battleState"].ToString());

		//回答結果
        answerResultDic = new Dictionary<string, int>();
		IDictionary answerResultDicTmp = (IDictionary)rootDic["answerResultDic"];
		// Keys are cast to string in the foreach and values are parsed as ints, so the object must
		// hold only whole numbers.
		foreach (string k in answerResultDicTmp.Keys) {
			answerResultDic.Add(k,int.Parse(answerResultDicTmp[k].ToString()));
		}

		//attackJSONArray
		attackList = new List<TagAttackModel>();
		IList attackListTmp = (IList)rootDic["attackList"];
		// Each element must be a JSON object, from which TagAttackModel builds itself.
		foreach (IDictionary attack in attackListTmp) {
			attackList.Add(new TagAttackModel(attack));
		}

		//placeDic
		aPlaceDic = new Dictionary<string,int>();
		IDictionary aPlaceTmp = (IDictionary)rootDic["aPlaceDic"];
		foreach (string k in aPlaceTmp.Keys) {
			aPlaceDic.Add(k,int.Parse(aPlaceTmp[k].ToString()));
		}

		bPlaceDic = new Dictionary<string,int>();
		IDictionary bPlaceTmp = (IDictionary)rootDic["bPlaceDic"];
		foreach (string k in bPlaceTmp.Keys) {
			bPlaceDic.Add(k,int.Parse(bPlaceTmp[k].ToString()));
		}

		//beforeAfterCountDic

		aBeforeCountDic = new Dictionary<string,int>();
		IDictionary aBeforeCountTmp = (IDictionary)rootDic["aBeforeCountDic"];
		foreach (string k in aBeforeCountTmp.Keys) {
			aBeforeCountDic.Add(k,int.Parse(aBeforeCountTmp[k].ToString()));
		}

		aAfterCountDic = new Dictionary<string,int>();
		IDictionary aAfterCountTmp = (IDictionary)rootDic["aAfterCountDic"];
		foreach (string k in aAfterCountTmp.Keys) {
			aAfterCountDic.Add(k,int.Parse(aAfterCountTmp[k].ToString()));
		}

		bBeforeCountDic = new Dictionary<string,int>();
		IDictionary bBeforeCountTmp = (IDictionary)rootDic["bBeforeCountDic"];
		foreach (string k in bBeforeCountTmp.Keys) {
			bBeforeCountDic.Add(k,int.Parse(bBeforeCountTmp[k].ToString()));
		}

		bAfterCountDic = new Dictionary<string,int>();
		IDictionary bAfterCountTmp = (IDictionary)rootDic["bAfterCountDic"];
		foreach (string k in bAfterCountTmp.Keys) {
			bAfterCountDic.Add(k,int.Parse(bAfterCountTmp[k].ToString()));
		}


		//skillSet

		skillSet = new HashSet<string>();
		IList skillListTmp = (IList)rootDic["skillSet"];
		// Each element must be a string; duplicates collapse into one entry in the set.
		foreach (string skill in skillListTmp) {
			skillSet.Add(skill);
		}
	}

	/// <summary>
	/// Builds a dictionary with the same keys the string constructor reads, then serializes it.
	/// Each attack is serialized by TagAttackModel.ToJson and parsed back into a dictionary, so it
	/// nests as an object rather than as an escaped string.
	/// </summary>
	public string ToJsonString()
	{
		Dictionary<string, object> rootDic = new Dictionary<string, object>();
		rootDic["answerResult"] = answerResult;
		rootDic["answerResultDic"] = answerResultDic;
		rootDic["battleState"] = battleState;

		List<IDictionary> attackListTmp = new List<IDictionary>();
		foreach (TagAttackModel model in attackList) {
			attackListTmp.Add((IDictionary)Json.Deserialize(model.ToJson()));
		}
		rootDic["attackList"] = attackListTmp;

		rootDic["aPlaceDic"] = aPlaceDic;
		rootDic["bPlaceDic"] = bPlaceDic;
		rootDic["aBeforeCountDic"] = aBeforeCountDic;
		rootDic["aAfterCountDic"] = aAfterCountDic;
		rootDic["bBeforeCountDic"] = bBeforeCountDic;
		rootDic["bAfterCountDic"] = bAfterCountDic;
		// The set is copied into a list so that it is written out as a JSON array, the shape the
		// string constructor reads back as an IList.
		rootDic.Add("skillSet",new List<string>(skillSet));

		// JSON形式でシリアライズ
		return Json.Serialize(rootDic);
	}
}
