/*
 * Validates GrammerTest rows from GrammerTestDao on start. A whole-list uniqueness check on testId
 * runs first. Each row then gets range checks on formId, levelId and jpSelection. A nonzero
 * segmentId must exist in GrammerSegmentDao. The answer pair, three miss pairs and subjectId get
 * null checks. Failures go to Debug.LogError with the testId, and Start does not use the returned
 * booleans.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrammerTestCheck : MonoBehaviour {


	// Use this for initialization
	void Start () {
		List<GrammerTest> testList = GrammerTestDao.GetInst ().GetAll ();
		CheckTestId (testList);
		for (int i = 0; i < testList.Count; i++) {
			CheckFormId (testList[i]);
			CheckLevelId (testList[i]);
			CheckJpSelection (testList[i]);
			CheckSegmentId (testList[i]);
			CheckJpandEnAnswer (testList[i]);
			CheckJpandEnMiss1 (testList[i]);
			CheckJpandEnMiss2 (testList[i]);
			CheckJpandEnMiss3 (testList[i]);
			CheckSubjectId (testList[i]);
		}
	}

	/// <summary>
	/// Stops at the first repeated testId; an empty list returns true.
	/// </summary>
	public bool CheckTestId (List<GrammerTest> testList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < testList.Count; i++) {
			if (!tempDict.ContainsKey (testList[i].testId)) {
				tempDict.Add (testList[i].testId, "GrammerTest testId is listed");
			} else {
				Debug.LogError ("GrammerTest testId is not unique: " + testList[i].testId);
				return false;
			}
		}
		return true;
	}

	public bool CheckLevelId (GrammerTest grammerTest) {
		int levelId = grammerTest.levelId;
		if (1 <= levelId && levelId <= 8) {
			return true;
		} 
		Debug.LogError ("GrammerTest levelId: " + levelId + " should be 1~8 at testId: "+grammerTest.testId);
		return false;
	}

	/// <summary>
	/// A segmentId of 0 passes without a lookup. Otherwise the row passes only if
	/// GrammerSegmentDao.Get returns a segment, so this check depends on that table's contents.
	/// </summary>
	public bool CheckSegmentId (GrammerTest grammerTest) {
		int segmentId = grammerTest.segmentId;
		if (segmentId == 0)  {
			return true;
		} else {
			GrammerSegment segment = GrammerSegmentDao.GetInst ().Get (segmentId);
			if (segment != null) {
				return true;
			}
		}
		Debug.LogError ("GrammerTest segmentId : " + segmentId + " doesn't exist in GrammerSegment Table at testId: "+ grammerTest.testId);
		return false;
	}

	/// <summary>
	/// formId must be 2 to 9 inclusive, so 1 fails.
	/// </summary>
	public bool CheckFormId (GrammerTest grammerTest) {
		int formId = grammerTest.formId;
		if (2 <= formId && formId <= 9) {
			return true;
		} 
		Debug.LogError ("GrammerTest formId : " + formId + " shoudl be 1~7 at testId: "+ grammerTest.testId);
		return false;
	}

	/// <summary>
	/// jpSelection works as a flag, and any value other than 0 or 1 fails.
	/// </summary>
	public bool CheckJpSelection (GrammerTest grammerTest) {
		int jpSelection = grammerTest.jpSelection;
		if (jpSelection == 0 || jpSelection == 1) {
			return true;
		}
		Debug.LogError ("GrammerTest jpSelection: " + jpSelection + " should be 0 or 1 at testId: "+ grammerTest.testId);
		return false;
	}

	/// <summary>
	/// Only null fails here, so an empty answer or answerJp passes, unlike the title and typeName
	/// checks that also reject empty text.
	/// </summary>
	public bool CheckJpandEnAnswer (GrammerTest grammerTest) {
		string answer = grammerTest.answer;
		string answerJp = grammerTest.answerJp;
		if (answer != null && answerJp != null) {
			return true;
		}
		Debug.LogError ("GrammerTest answer or answerJp is empty at testId: " + grammerTest.testId);
		return false;
	}

	/// <summary>
	/// Same null-only rule as the answer pair, applied to miss1 and miss1Jp; miss2 and miss3 below
	/// follow it too.
	/// </summary>
	public bool CheckJpandEnMiss1 (GrammerTest grammerTest) {
		string miss = grammerTest.miss1;
		string missJp = grammerTest.miss1Jp;
		if (miss != null && missJp != null) {
			return true;
		}
		Debug.LogError ("GrammerTest miss1 or miss1Jp is empty at testId: " + grammerTest.testId);
		return false;
	}

	public bool CheckJpandEnMiss2 (GrammerTest grammerTest) {
		string miss = grammerTest.miss2;
		string missJp = grammerTest.miss2Jp;
		if (miss != null && missJp != null) {
			return true;
		}
		Debug.LogError ("GrammerTest miss2 or miss2Jp is empty at testId: " + grammerTest.testId);
		return false;
	}

	public bool CheckJpandEnMiss3 (GrammerTest grammerTest) {
		string miss = grammerTest.miss3;
		string missJp = grammerTest.miss3Jp;
		if (miss != null && missJp != null) {
			return true;
		}
		Debug.LogError ("GrammerTest miss3 or miss3Jp is empty at testId: " + grammerTest.testId);
		return false;
	}

	/// <summary>
	/// subjectId is text, and any non-null value passes, including an empty one.
	/// </summary>
	public bool CheckSubjectId (GrammerTest grammerTest) {
		string subjectId = grammerTest.subjectId;
		if (subjectId != null) {
			return true;
		}
		Debug.LogError ("GrammerTest subjectId is empty at testId: " + grammerTest.testId);
		return false;
	}
}
