/*
 * Static lookups of Tutorial rows from the static database, either all rows or one category's.
 * Both return null and log an error when no row matches, so callers must check for null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// チュートリアルを取得するDao
/// ２０１３年１０月３０日
/// </summary>
[System.Serializable]
public static class TutorialDao {
	
	/// <summary>
	/// Tutorialを全て取得する
	/// </summary>
	public static List<Tutorial> GetAll()
	{
		List<Tutorial> tutorialList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Tutorial>("Select * From Tutorial");
		
		if(tutorialList.Count == 0)
		{
			Debug.LogError("there is no id in Tutorial DB.id:");
			return null;
		}
		
		return tutorialList;
	}
	
	/// <summary>
	/// カテゴリのTutorialを取得する
	/// </summary>
	/// <param name="categoryId">カテゴリID</param>
	public static List<Tutorial> Get (int categoryId){
		// The category filter is built into the SQL text from the integer id.
		List<Tutorial> tutorialList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Tutorial>("Select * From Tutorial Where categoryId =" + categoryId);
	
		if(tutorialList.Count == 0)
		{
			Debug.LogError("there is no id in Tutorial DB.categoryId:" + categoryId);
			return null;
		}
	
		return tutorialList;
	}
}
