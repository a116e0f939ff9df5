/*
 * Validates GrammerSegment rows from GrammerSegmentDao on start. Each segmentId must be unique,
 * and each typeId must be 0 or exist in GrammerTypeDao. Each levelId must be 1 to 8, and each
 * title must not be empty. The two list checks run before the per-row ones and end at their first
 * failing row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrammerSegementDataCheck : MonoBehaviour {


	// Use this for initialization
	void Start () {
		List<GrammerSegment> segmentList = GrammerSegmentDao.GetInst ().GetAll ();
		CheckSegmentId (segmentList);
		CheckTypeId (segmentList);
		for (int i = 0; i < segmentList.Count; i++) {
			CheckLevelId (segmentList[i]);
			CheckTitle (segmentList[i]);
		}
	}

	public bool CheckSegmentId (List<GrammerSegment> segmentList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < segmentList.Count; i++) {
			if (!tempDict.ContainsKey (segmentList[i].segmentId)) {
				tempDict.Add (segmentList[i].segmentId, "GrammerSegment testId is listed");
			} else {
				Debug.LogError ("GrammerSegment testId is not unique: " + segmentList[i].segmentId);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A typeId of 0 is skipped as having no type. Any other value needs a row from
	/// GrammerTypeDao.Get, and a miss ends the scan with false.
	/// </summary>
	public bool CheckTypeId (List<GrammerSegment> segmentList) {
		for (int i = 0; i < segmentList.Count; i++) {
			int typeId = segmentList[i].typeId;
			if (typeId == 0) {
				continue;
			} else {
				GrammerType type = GrammerTypeDao.GetInst ().Get (typeId);
				if (type == null) {
					Debug.LogError ("GrammerSegment typeId : " + typeId + " doesn't exist in GrammerTest Table at id: "+ segmentList[i].segmentId);
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Accepts 1 to 8 inclusive.
	/// </summary>
	public bool CheckLevelId (GrammerSegment segment) {
		int levelId = segment.levelId;
		if (1 <= levelId && levelId <= 8) {
			return true;
		} 
		Debug.LogError ("GrammerSegment levelId: " + levelId + " should be 1~7 at levelId: "+ segment.segmentId);
		return false;
	}

	/// <summary>
	/// Null and the empty string fail; whitespace-only titles pass.
	/// </summary>
	public bool CheckTitle (GrammerSegment segment) {
		string title = segment.title;
		if (title != string.Empty && title != null) {
			return true;
		}
		Debug.LogError ("GrammerSegment title is empty at : " + segment.segmentId);
		return false;
	}


}
