/*
 * Checks every CardLevel row from CardLevelDao on start and logs levels outside 1 to 250 and
 * out-of-range experience values; the returned booleans are not used.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardLevelDataCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		List<CardLevel> cardLevelList = CardLevelDao.GetInst ().GetAll ();
		for (int i = 0; i < cardLevelList.Count; i++) {
			CheckLevel (cardLevelList[i]);
			CheckEx (cardLevelList[i]);
		}
	}

	public bool CheckLevel (CardLevel cardLevel) {
		int level = cardLevel.level;
		if (1 <= level && level <= 250) {
			return true;
		} 
		Debug.LogError ("Card Level: " + level + " is not on definition");
		return false;
	}

	/// <summary>
	/// Level 1 with ex 0 passes through the first branch. The second condition accepts any ex up to
	/// 1000000, negatives included, so only values above 1000000 reach the error.
	/// </summary>
	public bool CheckEx (CardLevel cardLevel) {
		int ex = cardLevel.ex;
		int level = cardLevel.level;
		if (ex == 0 && level == 1) {
			return true;
		} else if (ex <= 5 || ex <= 1000000) {
			Debug.Log ("Card Ex is okay! ");
			return true;
		} 
		Debug.LogError ("Card Ex: " + ex + " is not on definition at Level: " + level);
		return false;
	}

	
}
