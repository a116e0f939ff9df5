/*
 * Singleton data access for WordTest rows, building SQL text from its arguments and running it
 * through the StorageManagerFacade singleton. Counting, random selection, lookup by segmentId and
 * full listing read the static database, while GetForFactory reads segment ids from the dynamic
 * one, ordered by stored progress. Each list query returns null rather than an empty list when
 * nothing matches, so callers must check for null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WordTestDao :ISegmentDao<WordTest>
{
	static WordTestDao inst;
	public WordTestDao ()
	{

	}

	/// <summary>
	/// Zero acts as a wildcard: (0,0) counts all rows, (0,2) counts typeId 2 at any level and (3,0)
	/// counts level 3 of any type.
	/// </summary>
	public int GetCount(int level,int typeId){
		if (level == 0 && typeId == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<WordTest> (string.Empty);
		}
		if (level == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<WordTest> ("Where typeId = " + typeId + ";");
		}
		if (typeId == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<WordTest> ("Where levelId =" + level + ";");
		}
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<WordTest> ("Where levelId =" + level + " and typeId = " + typeId + ";");
	}
	public List<WordTest> GetRandomly(int wordLevelSetting,int no)
	{
		// Up to no rows at the given level in random order; an empty result returns null without
		// the log that Get and GetAll write.
		List<WordTest> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<WordTest> ("Select * From WordTest Where levelId =" + wordLevelSetting +" ORDER BY RANDOM() limit " + no + ";");
		if (list.Count == 0) {
			return null;
		}
		return list;
	}
	public List<WordTest> GeSimpletRandomly(int wordLevelSetting,int no)
	{
		// Only answerJp and answer are selected, so only those two columns are available to fill
		// the returned items.
		List<WordTest> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<WordTest> ("Select answerJp,answer From WordTest Where levelId =" + wordLevelSetting +" ORDER BY RANDOM() limit " + no + ";");
		if (list.Count == 0) {
			return null;
		}
		return list;
	}
	public List<int> GetForFactory(int wordLevelSetting, int no)
	{
		// The left outer join keeps segments with no SegmentState row and COALESCE treats their
		// flags and count as 0. Rows come with masterFlag 0 first, then starFlag set, then lowest
		// correctCount, with RANDOM breaking ties; category is fixed at 1 and only segmentId is
		// returned.
		List<int> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select SegmentIndex.segmentId From SegmentIndex Left Outer Join SegmentState On SegmentIndex.id = SegmentState.id Where SegmentIndex.levelId =" + wordLevelSetting +" and SegmentIndex.category = " + 1 + " ORDER BY COALESCE(SegmentState.masterFlag,0) asc,COALESCE(SegmentState.starFlag,0) desc,COALESCE(SegmentState.correctCount,0) ASC,COALESCE(SegmentState.starFlag,0) DESC,COALESCE(SegmentState.masterFlag,0) ASC,RANDOM() limit " + no + ";");
		if (list.Count == 0) {
			Debug.LogError ("error list.count0:");
			return null;
		}
		return list;
	}

	public WordTest Get(int segmentId)
	{
		List<WordTest> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<WordTest> ("Select * From WordTest Where segmentId =" + segmentId +";");
		if (list.Count == 0) {
			Debug.LogError ("error list.count0:" + segmentId);
			return null;
		}
		// Returns the first match only.
		return list [0];
	}
	public List<WordTest> GetAll()
	{
		List<WordTest> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<WordTest> ("Select * From WordTest");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in WordTest DB.segmentId:");
			return null;
		}
		return list;
	}
	/// <summary>
	/// Created without loading anything; every query goes to the database on each call.
	/// </summary>
	public static WordTestDao GetInst()
	{
		if(inst == null){
			inst = new WordTestDao ();
		}
		return inst;
	}

}
