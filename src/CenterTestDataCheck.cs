/*
 * Checks the CenterTest rows from CenterTestDao on start: testId must be unique over the whole
 * list, and each row's typeId must be 1, 2 or 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class CenterTestDataCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		List<CenterTest> centerList = CenterTestDao.GetInst ().GetAll ();
		CheckTestId (centerList);
		for (int i = 0; i < centerList.Count; i++) {
			CheckTypeId (centerList[i]);
		}
	}

	/// <summary>
	/// Stops at the first repeated testId and logs nothing on success; an empty list returns true.
	/// </summary>
	public bool CheckTestId (List<CenterTest> centerList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < centerList.Count; i++) {
			if (!tempDict.ContainsKey(centerList[i].testId)) {
				tempDict.Add (centerList[i].testId, "Test Id is listed");
			} else {
				Debug.LogError ("CenterTest ID is not unique: " + centerList[i].testId);
				return false;
			}
		}
		return true;
	}

	public bool CheckTypeId (CenterTest center) {
		int typId = center.typeId;
		if (1 <= typId && typId <= 3) {
			return true;
		}
		Debug.LogError ("CenterTest TypeId: " + typId + " should be 1~3: " + center.testId);
		return false;
	}
}
