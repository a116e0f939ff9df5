/*
 * Queries GrammerSegment rows in the static database through a lazily created shared instance. The
 * counts filter by level and type, where 0 for either means no filter on it. Get falls back to
 * segment 1 for unknown ids.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class GrammerSegmentDao :  ISegmentDao<GrammerSegment>{
	private static GrammerSegmentDao inst;

	public GrammerSegmentDao ()
	{
	}
		
	public int GetCount(int level, int typeId){

		// For example, GetCount(0, 2) counts type 2 across all levels, and GetCount(3, 0) counts
		// every type in level 3.
		if (level == 0 && typeId == 0) {
			return StorageManagerFacade.Instance.CountStaticRecord<GrammerSegment> (string.Empty);
		} else if(level == 0) {
			return StorageManagerFacade.Instance.CountStaticRecord<GrammerSegment>("Where typeId = " + typeId+";");
		} else if(typeId == 0) {
			return StorageManagerFacade.Instance.CountStaticRecord<GrammerSegment>("Where levelId ="+level+";");
		} else {
			return StorageManagerFacade.Instance.CountStaticRecord<GrammerSegment> ("Where levelId =" + level + " and typeId = " + typeId+";");
		}
	}

	public List<GrammerSegment> GetRandomly(int wordLevelSetting, int no){
		
		// Returns up to no segments of the given level in random order. An empty result gives null
		// rather than an empty list.
		List<GrammerSegment> segments = StorageManagerFacade.Instance.QueryStaticDB<GrammerSegment> ("Select * From GrammerSegment Where levelId =" + wordLevelSetting + " ORDER BY RANDOM() limit "+no+";");
		if (segments.Count == 0) {
			return null;
		}

		return segments;
	}

	public GrammerSegment Get(int segmentId){
		
		List<GrammerSegment> segments = StorageManagerFacade.Instance.QueryStaticDB<GrammerSegment> ("Select * From GrammerSegment Where segmentId ="+segmentId+";");
		// An unknown id falls back to segment 1. If segment 1 is also missing, null is
		// returned.
		if (segments.Count == 0) {
			Debug.LogError ("error list.count0:"+segmentId);
			return segmentId == 1 ? null : Get(1);
		}

		return segments[0];
	}

	public List<GrammerSegment> GetAll(){
		
		List<GrammerSegment> segments = StorageManagerFacade.Instance.QueryStaticDB<GrammerSegment> ("Select * From GrammerSegment");
		// An empty table logs an error and returns null.
		if (segments.Count == 0) {
			Debug.LogError ("there is no id in CenterTest DB.segmentId:");
			return null;
		}
		return segments;
	}


	public static GrammerSegmentDao GetInst(){
		if (inst == null) {
			inst = new GrammerSegmentDao ();
		}
		return inst;
	}
		
}
