/*
 * Reads per-level ex values from the static CardLevel table through a shared instance that GetInst
 * creates on first use. CardOnHand.ExceedLimit calls GetEx(level + 1) as the ex it spends to reach
 * the next level.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class CardLevelDao
{
	private static CardLevelDao inst;

	public CardLevelDao ()
	{
	}

	public static CardLevelDao GetInst ()
	{
		if (inst == null) {
			inst = new CardLevelDao ();
		}

		return inst;
	}

	/// <summary>
	/// Delegates to GetCardLevel, which returns null for a missing or duplicated level.
	/// </summary>
	public int GetEx (int level)
	{
		return GetCardLevel (level).ex;
	}

	public int GetNeedAmountUntilMaxLevel (int maxLevel, int nowLevel)
	{
		// Sums ex over the levels above nowLevel up to maxLevel inclusive: nowLevel 5 and maxLevel
		// 8 add levels 6, 7 and 8.
		int sum = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectIntSingle ("Select sum(ex) From CardLevel Where level <=" + maxLevel + " and level>" + nowLevel);

		return sum;
	}

	private CardLevel GetCardLevel (int level)
	{
		List<CardLevel> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardLevel> ("Select * From CardLevel Where level =" + level);
		if (list.Count == 0) {
			Debug.LogError ("there is no id in CardLevel level:" + level);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in CardLevel level:" + level);
			return null;
		}
		return list [0];
	}

	public List<CardLevel> GetAll ()
	{
		List<CardLevel> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CardLevel> ("Select * From CardLevel");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in CardLevel DB.id:");
			return null;
		}
		return list;
	}


}
