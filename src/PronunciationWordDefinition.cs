/*
 * Row class for a word entry linked to a pronunciation segment by segmentId, holding the word,
 * pronunciation, kana and Japanese text. A DAO created on first use reads these rows from the
 * static database. PronunciationTest resolves each word id it stores through Get.
 */
using UnityEngine;
using static EasySQLiteManager;
using System.Collections.Generic;

public class PronunciationWordDefinition
{
	public PronunciationWordDefinition(){}
	[PrimaryKey]
	public int id {get;set;} 
	public int segmentId {get;set;} 
	public string word {get;set;} 
	public string pronunciation {get;set;} 
	public string kana {get;set;} 
	public string japanese {get;set;} 
}
[System.Serializable]
public class PronunciationWordDefinitionDao
{
	private static PronunciationWordDefinitionDao inst;
	public PronunciationWordDefinitionDao(){}

	//idを受け取り、DBを検索し、PronunciationWordDefinitionの形にして返します。
	public PronunciationWordDefinition Get(int id)
	{
		// Takes the first row if several share the id; no match logs an error and returns null.
		List<PronunciationWordDefinition> list = 
			StorageManagerFacade.Instance.QueryStaticDB<PronunciationWordDefinition>("Select * From PronunciationWordDefinition Where id =" + id + ";");
		if(list.Count == 0)
		{
			Debug.LogError("error list.count0:");
			return null;
		}
		return list[0];
	}

	public List<PronunciationWordDefinition> GetAll()
	{
		// An empty table logs an error and yields null rather than an empty list.
		List<PronunciationWordDefinition> list 
		= StorageManagerFacade.Instance.QueryStaticDB<PronunciationWordDefinition>("Select * From PronunciationWordDefinition");
		if(list.Count == 0)
		{
			Debug.LogError("there's no id in PronunciationWordDefinition Db.testId");
			return null;
		}
		return list;
	}

	public static PronunciationWordDefinitionDao GetInst()
	{
		if(inst == null)
		{
			inst = new PronunciationWordDefinitionDao();
		}
		return inst;
	}
}
