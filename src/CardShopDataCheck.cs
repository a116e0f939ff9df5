/*
 * Validates the CardShop rows from CardShopDao on start. The whole-list id uniqueness check runs
 * first, then each row's card reference, chocolate, cookie and level values are checked. Problems
 * go to the Unity error log.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardShopDataCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		List<CardShop> shopList = CardShopDao.GetInst ().GetAll ();
		Checkid (shopList);
		for (int i = 0; i < shopList.Count; i++) {
			CheckIdList (shopList[i]);
			CheckChoco (shopList[i]);
			CheckCookie (shopList[i]);
			CheckLevel (shopList[i]);
		}
	}

	/// <summary>
	/// Stops at the first repeated shop id and logs success only when every id is distinct; an
	/// empty list passes.
	/// </summary>
	public bool Checkid (List<CardShop> shopList) {
		Dictionary<int, string> tempDict = new Dictionary<int, string> ();
		for (int i = 0; i < shopList.Count; i++) {
			if (!tempDict.ContainsKey (shopList [i].id)) {
				tempDict.Add (shopList [i].id, "Add Id");
			} else {
				Debug.LogError ("Shop id: " + shopList[i].id + " is not unique");
				return false;
			}
		}
		Debug.Log ("Shop id is unique");
		return true;
	}

	/// <summary>
	/// cardIdList holds a single card id that is looked up in CardDao. The literal ids 9001 and
	/// 9002 pass without a lookup, so they need no card row.
	/// </summary>
	public bool CheckIdList (CardShop cardShop) {
		int cardIdList = cardShop.cardIdList;
		if (cardIdList == 9001 || cardIdList == 9002) {
			return true;
		} else if (CardDao.GetInst ().Get (cardIdList) != null) {
			return true;
		} 
		Debug.LogError ("Shop List id: " + cardIdList + " is not on definition at id: " + cardShop.id);
		return false;
	}

	/// <summary>
	/// Chocolate must be 1 to 10, so 0 fails, while the cookie check below allows 0 up to 300.
	/// </summary>
	public bool CheckChoco (CardShop cardShop) {
		int chocolate = cardShop.chocolate;
		if (1 <= chocolate && chocolate <= 10) {
			return true;
		}
		Debug.LogError ("Shop chocolate: " + chocolate + " is not on definition at id: "+ cardShop.id);
		return false;
	}

	public bool CheckCookie (CardShop cardShop) {
		int cookie = cardShop.cookie;
		if (cookie == 0) {
			return true;
		} else if (1 <= cookie && cookie <= 300) {
			return true;
		}
		Debug.LogError ("Shop Cookie: " + cookie + " is not on definition at id: " + cardShop.id);
		return false;
	}

	/// <summary>
	/// Shop level must be 1 to 30 inclusive.
	/// </summary>
	public bool CheckLevel (CardShop cardShop) {
		int level = cardShop.lv;
		if (1 <= level && level <= 30) {
			return true;
		}
		Debug.LogError ("Shop Level: " + level + " at id: " + cardShop.id);
		return false;
	}


}
