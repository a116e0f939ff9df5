/*
 * Fetches Tweet rows from the static database, all of them or those of one type, through an
 * instance created on the first GetInst call. An empty result gives null and an error log.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// つぶやきを取得するDao
/// ２０１３年１０月３０日
/// </summary>
[System.Serializable]
public class TweetDao
{
	// シングルトン
	static private TweetDao inst;

	public TweetDao()
	{
	}

	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	public static TweetDao GetInst()
	{
		if (inst == null)
		{
			inst = new TweetDao();
		}
		return inst;
	}
	
	/// <summary>
	/// Tweetを取得する
	/// </summary>
	/// <param name="type">タイプ</param>
	public List<Tweet> GetList(string type)
	{
		// A null type is read as an empty string, and each single quote is doubled as SQL string
		// literals require, so it's becomes it''s; the log below still shows the original value.
		string escapedType = (type ?? string.Empty).Replace("'", "''");
		List<Tweet> tweetList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Tweet>("Select * From Tweet Where type ='" + escapedType + "'");
		
		if(tweetList.Count == 0)
		{
			Debug.LogError("there is no id in Tweet DB.type:" + type);
			return null;
		}
		
		return tweetList;
	}
	
	/// <summary>
	/// Tweetを取得する
	/// </summary>
	public List<Tweet> GetAll()
	{
		List<Tweet> tweetList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Tweet>("Select * From Tweet");
		
		if(tweetList.Count == 0)
		{
			Debug.LogError("there is no id in Tweet DB.id:");
			return null;
		}
		
		return tweetList;
	}
}
