/*
 * Row class for pronunciation segments that exposes ISegment accessors, plus a DAO created on
 * first use. The DAO fetches rows from the static database by segment id, lists all of them, or
 * counts them. GetCount treats 0 in either level or typeId as no filter on that column, which
 * gives four different WHERE clauses.
 */
using UnityEngine;
using static EasySQLiteManager;
using System.Collections.Generic;

public class PronunciationSegment : ISegment
{
	public PronunciationSegment(){}
	[PrimaryKey]
	public int segmentId {get;set;} 
	public int levelId {get;set;} 
	public int typeId {get;set;} 
	public string mark {get;set;} 
	public string title {get;set;} 
	public string trick {get;set;} 
	public string explanation {get;set;} 
	public int bookRef {get;set;} 
	public string link {get;set;} 

	 public int GetSegmentId()
	 {
		 return this.segmentId;
	 }

	 /// <summary>
	 /// Returns mark, not the title property.
	 /// </summary>
	 public string GetTitle()
	 {
		 return this.mark;
	 }

	 public string GetExplanation()
	 {
		 return this.explanation;
	 }

	public string GetJp()
	{
		Debug.Log("error");
		return null;
	}
}
[System.Serializable]
public class PronunciationSegmentDao : ISegmentDao<PronunciationSegment>
{
	private static PronunciationSegmentDao inst;
	public PronunciationSegmentDao(){}

	public int GetCount(int level , int typeId)
	{
		// Example: level 0 with typeId 3 counts using "Where typeId = 3;"; level 2 with typeId 0
		// filters on levelId alone.
		if(level == 0 && typeId == 0)
		{
			// An empty condition counts every row.
			return StorageManagerFacade.Instance.CountStaticRecord<PronunciationSegment>(string.Empty);
				   
		}
		if(level == 0)
		{
			return StorageManagerFacade.Instance.CountStaticRecord<PronunciationSegment>("Where typeId = " + typeId + ";");
		}
		if(typeId == 0)
		{
			return StorageManagerFacade.Instance.CountStaticRecord<PronunciationSegment>("Where levelId =" + level + ";");
		}
		return StorageManagerFacade.Instance.CountStaticRecord<PronunciationSegment>("Where levelId =" + level + " and typeId = " + typeId + ";");
	}

	/// <summary>
	/// Returns the first matching row, or null with a logged error when there is none.
	/// </summary>
	public PronunciationSegment Get(int segmentId)
	{
		List<PronunciationSegment> list = 
			StorageManagerFacade.Instance.QueryStaticDB<PronunciationSegment>("Select * From PronunciationSegment Where segmentId =" + segmentId + ";");
		if(list.Count == 0)
		{
			Debug.LogError("error list.count0:" + segmentId);
			return null;
		}
		return list[0];
	}

	/// <summary>
	/// An empty table logs an error and yields null rather than an empty list.
	/// </summary>
	public List<PronunciationSegment> GetAll()
	{
		List<PronunciationSegment> list = StorageManagerFacade.Instance.QueryStaticDB<PronunciationSegment>("Select * From PronunciationSegment");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in PronunciationSegment DB.testid:");
			return null;
		}
		return list;
	}


	public static PronunciationSegmentDao GetInst()
	{
		if(inst == null)
		{
			inst = new PronunciationSegmentDao();
		}
		return inst;
	}
}
