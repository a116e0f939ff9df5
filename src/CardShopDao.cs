/*
 * Reads CardShop rows from the static database through a shared instance that GetInst creates on
 * first use. Rows can be read all at once, filtered by currency or looked up by card id. Both
 * GetAll overloads return null for an empty result.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class CardShopDao
{
	private static CardShopDao inst;

	public CardShopDao ()
	{
	}

	public static CardShopDao GetInst ()
	{
		if (inst == null) {
			inst = new CardShopDao ();
		}
	
		return inst;
	}

	public List<CardShop> GetAll (EnumPresentType type)
	{
		List<CardShop> list = null;

		// Only Chocolate and Cookie have a query. Any other type leaves list null, so the check
		// below logs again and returns null.
		switch (type) {
		case EnumPresentType.Chocolate:
			list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardShop> ("Select * From CardShop Where chocolate !=0");
			break;
		case EnumPresentType.Cookie:
			list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardShop> ("Select * From CardShop Where cookie !=0");
			break;
		default:
			Debug.LogError ("type shouldn't be " + type.ToString ());
			break;
		}

		if (list == null || list.Count == 0) {
			Debug.LogError ("there is no id in CardShop DB:");
			return null;
		}
		return list;
	}

	public List<CardShop> GetAll ()
	{
		List<CardShop> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardShop> ("Select * From CardShop");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in CardShop DB.id:");
			return null;
		}
		return list;
	}

	public CardShop Get (int cardId)
	{
		List<CardShop> list;
		// Returns the first row whose cardIdList equals cardId, without checking for duplicates.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardShop> ("Select * From CardShop Where cardIdList=" + cardId);
		if (list.Count == 0) {
			return null;
		}
		return list [0];
	}
}
