/*
 * One owned card stored in the dynamic CardOnHand table, convertible to and from a dictionary.
 * ExceedLimit merges a sacrificed copy into this card: it raises exceedLimit, then spends stored
 * ex on levels up to lvMax scaled by GetExceedLimitRate.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

[Serializable]
public class CardOnHand : IDataBaseInsertable
{

	/// <summary>
	/// Every key must be present, and each value is parsed through ToString. locked is not read
	/// here, and ToDictionary does not write it.
	/// </summary>
	public CardOnHand (IDictionary dic)
	{
		this.id = int.Parse (dic ["id"].ToString ());
		this.cardId = int.Parse (dic ["cardId"].ToString ());
		this.level = int.Parse (dic ["level"].ToString ());
		this.ex = int.Parse (dic ["ex"].ToString ());
		this.exceedLimit = int.Parse (dic ["exceedLimit"].ToString ());
	}

	public CardOnHand ()
	{

	}

	public CardOnHand (int cardId, int level, int ex)
	{
		this.cardId = cardId;
		this.level = level;
		this.ex = ex;
	}

	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }

	public int cardId { get; set; }

	public int level { get; set; }

	public int ex { get; set; }

	public int exceedLimit { get; set; }

	public bool locked { get; set; }

	public static float EXCEED_RATE = 0.2f;

	public IDictionary ToDictionary ()
	{
		IDictionary dic = new Dictionary<string, object> ();
		
		dic.Add ("id", this.id);
		dic.Add ("cardId", this.cardId);
		dic.Add ("level", this.level);
		dic.Add ("ex", this.ex);
		dic.Add ("exceedLimit", this.exceedLimit);
	
		return dic;

	}

	public bool IsMaxLevel ()
	{
		return CardDao.GetInst ().Get (this.cardId).lvMax == this.level;
	}

	public double GetExceedLimitRate ()
	{
		// The rate is 1 plus 0.2 per exceed step, so exceedLimit 2 gives 1.4 and caps lvMax 50 at
		// 70. The tiny addend keeps (int)(lvMax * rate) from dropping one level when float
		// rounding lands just short of the whole number.
		return 1f + EXCEED_RATE * exceedLimit + 0.00001f;
	}

	public double GetBeforeExceedLimitRate (int before)
	{
		return 1 + EXCEED_RATE * before;
	}

	public void ExceedLimit (CardOnHand sacrifice)
	{
		// Adds the sacrifice's own steps plus one, then caps the total at the sacrifice card's
		// rank: 1 + 0 + 1 gives 2, which stays 2 under rank 3.
		exceedLimit = exceedLimit + sacrifice.exceedLimit + 1;

		Card card = CardDao.GetInst ().Get (sacrifice.cardId);

		if (exceedLimit > card.rank) {
			exceedLimit = card.rank;
		}

		int nextCardEx = CardLevelDao.GetInst ().GetEx (this.level + 1);

		// Spends ex while it covers the next level's cost and the raised ceiling allows. Example:
		// level 50 with ex 300 and costs of 120 and then 150 ends at level 52 with 30 ex left.
		while (ex >= nextCardEx) {
			if (level >= (int)(card.lvMax * GetExceedLimitRate ())) {
				break;
			}
			level++;
			ex -= nextCardEx;
			nextCardEx = CardLevelDao.GetInst ().GetEx (this.level + 1);
		}

	}
}
