/*
 * Checks the PlayerLevel table on start: level values must be unique, and each row's ap, dc and ex
 * must be 10 to 300. Each check fetches the list from PlayerLevelDao again and returns nothing, so
 * the log is the only output.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLevelDataCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		CheckLevel ();
		CheckAp ();
		CheckDc ();
		CheckEx ();
	}

	/// <summary>
	/// Returns at the first repeated level, so the success message appears only when all levels are
	/// distinct.
	/// </summary>
	void CheckLevel () {
		List<PlayerLevel> levelList = PlayerLevelDao.GetInst ().GetAll ();
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < levelList.Count; i++) {
			if (!tempDict.ContainsKey (levelList[i].level)) {
				tempDict.Add (levelList[i].level, "Add level");
			} else {
				Debug.LogError ("Player level id: " + levelList[i].level + " is not unique");
				return;
			}
		}
		Debug.Log ("Player Level id is unique");
	}

	/// <summary>
	/// Unlike the level check, this range check keeps scanning after a bad row and logs one error
	/// per row. The closing message is written after the loop in every case.
	/// </summary>
	void CheckAp () {
		List<PlayerLevel> levelList = PlayerLevelDao.GetInst ().GetAll ();
		for (int i = 0; i < levelList.Count; i++) {
			int ap = levelList[i].ap;
			if (10 <= ap && ap <= 300) {
				continue;
			}
			Debug.LogError ("Player Ap: " + ap + " is not on definition");
		}
		Debug.Log ("Player Ap is okay!");
	}

	void CheckDc() {
		List<PlayerLevel> levelList = PlayerLevelDao.GetInst ().GetAll ();
		for (int i = 0; i < levelList.Count; i++) {
			int dc = levelList[i].dc;
			if (10 <= dc && dc <= 300) {
				continue;
			}
			Debug.LogError ("Player Dc: " + dc + " is not on definition");
		}
		Debug.Log ("Player DC is okay!");
	}

	/// <summary>
	/// ex uses the same 10 to 300 bounds as ap and dc.
	/// </summary>
	void CheckEx() {
		List<PlayerLevel> levelList = PlayerLevelDao.GetInst ().GetAll ();
		for (int i = 0; i < levelList.Count; i++) {
			int ex = levelList[i].ex;
			if (10 <= ex && ex <= 300) {
				continue;
			}
			Debug.LogError ("Player Ex: " + ex + " is not on definition");
		}
		Debug.Log ("Player Ex is okay!");
	}
}
