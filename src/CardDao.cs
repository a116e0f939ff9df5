/*
 * Reads card master data from the static database through the StorageManagerFacade singleton,
 * using one CardDao that GetInst creates on first use. Each method builds a SQL string by
 * appending its int arguments, then runs it with QueryStaticDB, CountStaticRecord or a staticDB
 * select helper. Single-row lookups return null when no row or more than one row comes back. List
 * lookups return null rather than an empty list when nothing matches. Random picks are left to SQL
 * with ORDER BY RANDOM() and LIMIT 1, and GetOriginalCardId chains GetByEvolutionId calls to walk
 * back along evolution links.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class CardDao
{
	/// <summary>
	/// Shared instance, set by the first GetInst call and reused by every later call.
	/// </summary>
	private static CardDao inst;

	public CardDao ()
	{
	}

	/// <summary>
	/// Creates the instance on first use; every later call returns that same object.
	/// </summary>
	public static CardDao GetInst ()
	{
		if (inst == null) {
			inst = new CardDao ();
		}
	
		return inst;
	}

	// get a province name with a card id
	public string GetProvinceNameJp (int cardId)
	{
		List<string> dataList;
		// The left outer joins keep the card's row even when its stage or province is missing, and
		// in that case nameJp is NULL.
		dataList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectString ("Select Province.nameJp From Card Left Outer Join Stage On Card.stageId = Stage.id Left Outer Join Province On Stage.province = Province.id Where Card.id = " + cardId + " limit 1");
		return dataList [0];
	}

	//スーパーオールスターチャレンジに使用するカート
	public Card GetSuperCookieCard ()
	{
		List<Card> list = new List<Card> ();
		// superCookie = 1 marks the candidates, and LIMIT 1 keeps at most one row, so null here
		// means no card carries the flag.
		list.AddRange (SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where superCookie =" + 1 + " ORDER BY RANDOM() limit 1"));
		if (list.Count == 0) {
			Debug.LogError ("error");
			return null;
		} else if (list.Count > 1) {
			Debug.LogError ("error");
			return null;
		} else {
			return list [0];
		}
	}

	/// <summary>
	/// Joins Province.id directly to Card.stageId instead of going through Stage. Returns the cards
	/// in ascending id order, or null when the area has none.
	/// </summary>
	public List<Card> GetByAreaId (int areaId)
	{
		List<Card> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select Card.* From Card Inner Join Province On Province.id = Card.stageId  Where Province.area = " + areaId + " Order by Card.id asc;");
		if (list.Count == 0) {
			Debug.Log ("list.Count == 0");
			return null;
		}

		return list;
	}
	
	/// <summary>
	/// Uses the same join and area filter as GetByAreaId.
	/// </summary>
	public int CountByAreaId2 (int areaId)
	{
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Card> (" Inner Join Province On Province.id = Card.stageId  Where Province.area = " + areaId);
	}
	
	/// <summary>
	/// Goes from Card to Stage to Province, so a card counts when its stage's province lies in the
	/// area. This can differ from CountByAreaId2, which compares stageId with province ids
	/// directly.
	/// </summary>
	public int CountByAreaId (int areaId)
	{
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Card> (" Inner Join Stage On Stage.id = Card.stageId Inner Join Province On Province.id = Stage.province Where Province.area = " + areaId);
	}
	
	public int CountByStageId (int stageId)
	{
		// -1 selects a pooled set: cards whose province has hasLocalGacha = 0, plus cards whose
		// own stageId is -1. COALESCE turns a missing province into -9, so a card without a
		// matching stage or province counts only through the stageId = -1 test.
		if (stageId == -1) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Card> ("Left Outer Join Stage On Card.stageId = Stage.id Left Outer Join Province On Stage.province = Province.id Where COALESCE(Province.hasLocalGacha,-9) = 0 or Card.stageId = " + stageId);
		} else {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Card> (" Where Card.stageId = " + stageId);
		}
	}

	public List<Card> GetByStageId (int stageId)
	{		
		List<Card> list;

		if (stageId == -1) {
			// Same filter as the -1 branch of CountByStageId.
			list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select Card.* From Card Left Outer Join Stage On Card.stageId = Stage.id Left Outer Join Province On Stage.province = Province.id Where COALESCE(Province.hasLocalGacha,-9) = 0 or card.stageId = -1 Order by Card.id asc;");
		} else {
			list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where stageId =" + stageId + " Order by Card.id;");
		}

		// In both branches an empty result comes back as null, not as an empty list.
		if (list.Count == 0) {
			return null;
		}
		
		return list;
	}

	/// <summary>
	/// One random card of the stage, or null when the stage has none.
	/// </summary>
	public Card GetByStageIdByRandom (int stageId)
	{		
		List<Card> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where stageId =" + stageId + " ORDER BY RANDOM() LIMIT 1;");

		if (list.Count == 0) {
			return null;
		} else {
			return list [0];
		}
	}

	public List<Card> GetByProvinceId (int provinceId)
	{		
		List<Card> list;

		// Ordered by stage id, then by card id, so the cards of one stage stay together.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select Card.* From Card Inner Join Stage On Card.stageId = Stage.id Where Stage.province = " + provinceId + " Order by Stage.id asc,Card.id asc;");
		
		if (list.Count == 0) {
			Debug.Log ("GetByProvinceId is null provinceId" + provinceId);
			return null;
		}
		
		return list;
	}

	/// <summary>
	/// Walks backwards along evolution links. Each step finds the card whose evolutionId is the
	/// current id and moves to it. Example: card 10 has evolutionId 11 and card 11 has evolutionId
	/// 12, so a walk that starts at 12 goes 12, 11, 10 and returns 10. A card with no predecessor
	/// returns its own id.
	/// </summary>
	public int GetOriginalCardId (int cardId)
	{
		int originalCardId = cardId;
		Card card = CardDao.GetInst ().GetByEvolutionId (originalCardId);
		while (card != null) {
			// If a card's evolutionId equals its own id, the walk would never move on, so it logs
			// and stops at the current id.
			if (originalCardId != card.id) {
				originalCardId = card.id;
				card = CardDao.GetInst ().GetByEvolutionId (originalCardId);
			} else {
				Debug.LogError ("error");
				break;
			}
		}
		return originalCardId;
	}

	/// <summary>
	/// Finds the card that evolves into evolutionId. Returns null both when no card does and when
	/// several do, and either case ends the walk in GetOriginalCardId.
	/// </summary>
	public Card GetByEvolutionId (int evolutionId)
	{
		List<Card> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where evolutionId =" + evolutionId);
		if (list.Count == 0) {
			return null;
		} else if (list.Count != 1) {
			return null;
		}
		return list [0];
	}

	/// <summary>
	/// Every card row; null, with an error log, when the table is empty.
	/// </summary>
	public List<Card> GetAll ()
	{
		List<Card> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.id:");
			return null;
		}
		return list;
	}

	//カードの拡張上限を取るための処理
	public int GetLevelMax (int id)
	{
		List<Card> list;
		// Only lvMax is selected, so every other property of the Card keeps its default. A missing
		// id and a duplicated id both return 0.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select lvMax From Card Where id =" + id);
		if (list.Count == 0) {
			return 0;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.id:" + id);
			return 0;
		}
		return list [0].lvMax;
	}

	//カードの情報を持たせるための処理
	public Card Get (int id)
	{
		List<Card> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where id =" + id);
		if (list.Count == 0) {
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.id:" + id);
			return null;
		}
		return list [0];
	}

	public int GetCost (int id)
	{
		int cost = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectIntSingle ("Select cost From Card Where id =" + id);

		return cost;        
	}

	//カードの情報を持たせるための処理
	public Card GetAttributeAndRareAndForm (int id)
	{
		List<Card> list;
		// Partial row: only attribute, rare, nowForm and maxForm are filled, and every other
		// property keeps its default.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select attribute,rare,nowForm,maxForm From Card Where id =" + id);
		if (list.Count == 0) {
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.id:" + id);
			return null;
		}
		return list [0];
	}

	//カードの情報を持たせるための処理
	public Card GetMini (int id)
	{
		List<Card> list;
		// Partial row: only the ten listed columns are filled, so name and the other unlisted
		// properties keep their defaults.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select id,attribute,rare,cost,lvMax,nowForm,hpBase,hpMax,strMax,strBase From Card Where id =" + id);
		if (list.Count == 0) {
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.id:" + id);
			return null;
		}
		return list [0];
	}

	// 提供カードのAreaIdを取得する
	public int GetAreaId (int id)
	{
		// Inner joins through Stage and Province, so a card whose stage or province is missing has
		// no area row.
		int areaId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectIntSingle ("Select Province.area From Card Inner Join Stage On Card.stageId = Stage.id Inner Join Province On Stage.province = Province.id Where Card.id =" + id);

		return areaId;
	}

	//カードの情報を持たせるための処理
	public Card GetAttribute (int id)
	{
		List<Card> list;
		// Only attribute is filled on the returned Card.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select attribute From Card Where id =" + id);
		if (list.Count == 0) {
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.id:" + id);
			return null;
		}
		return list [0];
	}

	public bool HasCard (int id)
	{
		// True when at least one card row has this id.
		int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Card> ("Where id =" + id);
		if (count == 0) {
			return false;
		}
		return true;
	}

	//カードのランダムを持たせるための処理
	public Card GetRandom ()
	{
		List<Card> list;
		// One random card from the whole table; null when the table is empty.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Order by random() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in CardOnHand");
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in CardOnHand");
			return null;
		}
		return list [0];
	}

	public Card GetCardByRank (int rank)
	{
		List<Card> list;
		// Random card of the given rank, drawn only from rows with non-zero incidence and nowForm
		// 1.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 and nowForm == 1 ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rank);
			return null;
		}
		return list [0];
	}

	public Card GetCardByRankForGacha (int rank)
	{
		List<Card> list;
		// Same draw as GetCardByRank but without the nowForm filter.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rank);
			return null;
		}
		return list [0];
	}

	public Card GetCardByRankRareForGacha (int rank, int rare)
	{
		List<Card> list;
		// rare sets a lower bound and 4 is the upper bound: rare 3 draws from rare 3 or 4, while
		// rare 5 matches nothing and returns null.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 and rare <= 4 and rare >= " + rare + " ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rank);
			return null;
		}
		return list [0];
	}

	public Card GetCardByRankRareForGachaFix (int rank, int rare)
	{
		List<Card> list;
		// Exact rarity, instead of the range that GetCardByRankRareForGacha uses.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 and rare = " + rare + " ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rank);
			return null;
		}
		return list [0];
	}

	//Bガチャ専用カードを取るための処理
	public Card GetCardByRankRareForGachaMonzetsu ()
	{
		List<Card> list;
		// Ignores rank and draws any card with non-zero incidence and rare 5.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where incidence != 0 and rare = 5 ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:");
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:");
			return null;
		}
		return list [0];
	}

	public Card GetCardByRankForFirst (int rank)
	{
		List<Card> list;
		// Excludes rare 5, the rarity that GetCardByRankRareForGachaMonzetsu draws from.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 and rare != 5 ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rank);
			return null;
		}
		return list [0];
	}


	//アリーナガチャよう恒常イベントカードを取得する
	public Card GetCardForEventCommon (int rare)
	{
		List<Card> list;
		// Joins Card.stageId to Province.id, keeps only area 12 and requires an exact rare match.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select Card.* From Card Inner Join Province On Card.stageId = Province.id Where rare =" + rare + " and Province.area = 12 ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rare);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rare);
			return null;
		}
		return list [0];
	}

	public List<Card> GetCardForEventCommonOver (int rare)
	{
		List<Card> list;
		// Same join and area as GetCardForEventCommon, but keeps every card with rare at or above
		// the argument and returns them all, unordered.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select Card.* From Card Inner Join Province On Card.stageId = Province.id Where rare >=" + rare + " and Province.area = 12");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rare:" + rare);
			return null;
		}
		return list;
	}

	public Card GetCardForEvent (int rare, int eventId)
	{
		List<Card> list;
		// eventId is matched against the card's stageId column.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rare =" + rare + " and stageId = " + eventId + " ORDER BY RANDOM() limit 1");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rare);
			return null;
		} else if (list.Count != 1) {
			Debug.LogError ("there is many id in Card DB.rank:" + rare);
			return null;
		}
		return list [0];
	}

	public List<Card> GetCardListByRank (int rank)
	{
		List<Card> list;
		// Every qualifying card in a shuffled order, which differs from call to call.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 ORDER BY RANDOM()");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		}
		return list;
	}

	public List<Card> GetCardListByRankOrderId (int rank)
	{
		List<Card> list;
		// Same set as GetCardListByRank, in descending id order, which stays the same between
		// calls.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Card> ("Select * From Card Where rank =" + rank + " and incidence != 0 ORDER BY id desc");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Card DB.rank:" + rank);
			return null;
		}
		return list;
	}
}
