/*
 * Checks GrammerType rows from GrammerTypeDao on start: each typeId must be unique across the
 * list, and each typeName must be neither null nor empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrammerTypeCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		List<GrammerType> typeList = GrammerTypeDao.GetInst ().GetAll ();
		CheckTypeId (typeList);
		for (int i = 0; i < typeList.Count; i++) {
			CheckTypeName (typeList[i]);
		}
	}

	/// <summary>
	/// Ends at the first duplicate typeId and logs nothing on success; an empty list passes.
	/// </summary>
	public bool CheckTypeId (List<GrammerType> typeList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i =0; i < typeList.Count; i++) {
			if (!tempDict.ContainsKey (typeList[i].typeId)) {
				tempDict.Add (typeList[i].typeId, "GrammerType typeId is listed");
			} else {
				Debug.LogError ("GrammerType typeId is not unique: " + typeList[i].typeId);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Whitespace-only names pass; only null and "" fail.
	/// </summary>
	public bool CheckTypeName (GrammerType type) {
		string typeName = type.typeName;
		if (typeName != string.Empty && typeName != null) {
			return true;
		}
		Debug.LogError ("GrammerType typeName is null at typeid: " + type.typeId);
		return false;
	}



}
