/*
 * Reads ToeicWord rows from the static database and segment ids from the dynamic one, through a
 * single instance that GetInst creates on first use. Queries are built as SQL text from the
 * numbers passed in. The list and single-row methods return null instead of an empty result when
 * nothing matches, so callers must check for null. Get, GetForFactory and GetAll also log an error
 * in that case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 語彙を取得するDao
/// ２０１４年１２月１９日
/// </summary>
[System.Serializable]
public class ToeicWordDao : ISegmentDao<ToeicWord>
{
	static private ToeicWordDao inst;

	public ToeicWordDao()
	{
	}

	/// <summary>
	/// A level or typeId of 0 drops that condition. So (0, 0) counts every row, and (0, 2) counts
	/// rows with typeId 2 at any level.
	/// </summary>
	public int GetCount(int level, int typeId)
	{

		if (level == 0 && typeId == 0)
		{
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<ToeicWord>(string.Empty);
		}
		else if (level == 0)
		{
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<ToeicWord>("Where typeId = " + typeId + ";");
		}
		else if (typeId == 0)
		{
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<ToeicWord>("Where levelId =" + level + ";");
		}
		else
		{
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<ToeicWord>("Where levelId =" + level + " and typeId = " + typeId + ";");
		}
	}

	/// <summary>
	/// ToeicWordをランダムに取得する
	/// </summary>
	/// <param name="wordLevelSetting">レベル</param>
	/// <param name="no">件数</param>
	public List<ToeicWord> GetRandomly(int wordLevelSetting, int no)
	{
		// Picks up to no rows of exactly the given level in random order, or returns null when the
		// level has none.
		List<ToeicWord> toeicWordList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<ToeicWord>("Select * From ToeicWord Where levelId =" + wordLevelSetting + " ORDER BY RANDOM() limit " + no + ";");

		if (toeicWordList.Count == 0)
		{
			return null;
		}
		return toeicWordList;
	}
	/// <summary>
	/// ToeicWordをランダムに取得する
	/// </summary>
	/// <param name="wordLevelSetting">レベル</param>
	/// <param name="no">件数</param>
	public List<ToeicWord> GeSimpletRandomly(int wordLevelSetting, int no)
	{
		// Only answerJp and answer are selected, so the other properties of the returned objects
		// are not filled from the table.
		List<ToeicWord> toeicWordList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<ToeicWord>("Select answerJp,answer From ToeicWord Where levelId =" + wordLevelSetting + " ORDER BY RANDOM() limit " + no + ";");

		if (toeicWordList.Count == 0)
		{
			return null;
		}
		return toeicWordList;
	}

	/// <summary>
	/// 出題範囲のIDのリストを取得する
	/// </summary>
	/// <param name="no">件数</param>
	public List<int> GetForFactory(int no)
	{
		// Takes up to no segments of SegmentIndex category 5. They are ordered unmastered first,
		// then starred, then fewest correct answers, then lowest level, then at random. COALESCE
		// ranks segments with no SegmentState row as zeros.
		List<int> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt(
				"Select SegmentIndex.segmentId From SegmentIndex Left Outer Join SegmentState On SegmentIndex.id = SegmentState.id " +
				"Where SegmentIndex.category = 5" +
				" ORDER BY COALESCE(SegmentState.masterFlag,0) asc,COALESCE(SegmentState.starFlag,0) desc,COALESCE(SegmentState.correctCount,0) ASC,COALESCE(SegmentState.starFlag,0) DESC,COALESCE(SegmentState.masterFlag,0) ASC, SegmentIndex.levelId ASC,RANDOM() limit " + no + ";");

		if (list.Count == 0)
		{
			Debug.LogError("error list.count0:");
			return null;
		}

		return list;
	}

	/// <summary>
	/// ToeicWord一つを取得する
	/// </summary>
	/// <param name="segmentId">区切りID</param>
	public ToeicWord Get(int segmentId)
	{
		// Returns the first matching row. When the id is missing it returns null, and this reaches
		// callers such as ToeicWord's distractor getters.
		List<ToeicWord> toeicWordList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<ToeicWord>("Select * From ToeicWord Where segmentId =" + segmentId + ";");

		if (toeicWordList.Count == 0)
		{
			Debug.LogError("error list.count0:" + segmentId);
			return null;
		}
		return toeicWordList[0];
	}

	/// <summary>
	/// 全取得する
	/// </summary>
	public List<ToeicWord> GetAll()
	{
		List<ToeicWord> toeicWordList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<ToeicWord>("Select * From ToeicWord");

		if (toeicWordList.Count == 0)
		{
			Debug.LogError("there is no id in ToeicWord DB.segmentId:");
			return null;
		}

		return toeicWordList;
	}

	/// <summary>
	/// インスタンスを取得する
	/// </summary>
	public static ToeicWordDao GetInst()
	{
		if (inst == null)
		{
			inst = new ToeicWordDao();
		}
		return inst;
	}
}
