// -----------------------------------------------------------------
//  CardOnHandDao
//    - ユーザの保持しているカードのDBを一括で制御するためのクラス
// -----------------------------------------------------------------
using System;
using System.Collections.Generic;

using UnityEngine;



/// <summary>
/// Owned-card rows live in the dynamic database. Some queries attach the static database file so
/// they can join card master data. Every insert or update also passes the card id to
/// GetCardRecordDao.InserRecord.
/// </summary>
[Serializable]
public class CardOnHandDao
{    

    public CardOnHandDao()
    {

    }

	public CardOnHand GetLatest ()
	{
		List<CardOnHand> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<CardOnHand> ("Select * From CardOnHand ORDER BY id desc Limit 1");
		if (list.Count == 0) {
			return null;
		}
		return list [0];
	}

	/// <summary>
	/// Returns the other copies of cardId, leaving out the leader's row, with the lowest
	/// exceedLimit first and then the lowest level. Returns null for cardId 0 and an empty list
	/// when no copy exists.
	/// </summary>
	public List<CardOnHand> GetByCardIdMostLowLevelNotLeader (int cardId, int leaderCardOnHandId)
	{
		if (cardId == 0) {
			return null;
		}
		List<CardOnHand> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<CardOnHand> ("Select * From CardOnHand Where cardId =" + cardId + " and id != " + leaderCardOnHandId + " ORDER BY exceedLimit asc, level asc");
		if (list.Count == 0) {
			return new List<CardOnHand> ();
		}
		return list;
	}

	public List<CardOnHand> GetOverLimitAll ()
	{
		// The query below reads the static Card table through this alias, so the attach must run
		// first on the dynamic connection.
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		// Uses the same ceiling as CardOnHand's rate, without its tiny addend: level 61 with lvMax
		// 50 and exceedLimit 1 is above 60, so it is returned. Rows with no matching Card compare
		// against NULL and are left out.
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<CardOnHand> ("Select CardOnHand.* From CardOnHand Left Outer Join EnglishRPGStatic.Card On Card.id = CardOnHand.cardId Where CardOnHand.level > (Card.lvMax * (1 + 0.2 * CardOnHand.exceedLimit))");
	}

	public bool HasCard (int cardId)
	{
		int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<CardOnHand> ("Where cardId =" + cardId);
		if (count > 0) {
			return true;
		}
		return false;
	}

	public bool HasCard (Card card)
	{
		int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<CardOnHand> ("Where cardId =" + card.id);
		if (count > 0) {
			return true;
		}
		return false;
	}
	
	public CardOnHand CreateNewOne ()
	{
		// Takes the next number from the "CardOnHand.Id" counter; the returned object is not
		// inserted here.
		int id = IxdaLixUtil.GetAutoIncrementNo ("CardOnHand.Id");
		
		CardOnHand cardOnHand = new CardOnHand () {
				id = id
			};
		
		return cardOnHand;
	}
    
	private static CardOnHandDao inst;
    
	public static CardOnHandDao GetInst ()
	{
		if (inst == null) {
			inst = new CardOnHandDao ();
		}
	
		return inst;
	}
	
	public List<CardOnHand> GetAll ()
	{
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<CardOnHand> ("Select * From CardOnHand");
	}

	public List<int> GetAllNotInCard ()
	{
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath () + "' AS EnglishRPGStatic;");
		// EXCEPT yields the distinct owned card ids that have no row in the static Card table.
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt ("Select cardId From CardOnHand Except Select Card.id from EnglishRPGStatic.Card");
	}
    
	public int GetAmount ()
	{
		// An empty condition counts every owned card.
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<CardOnHand> (string.Empty);
	}
    
	public CardOnHand Get (int id)
	{
		// Id 0 counts as no card and returns null without a query.
		if (id == 0) {
			return null;
		}
        
		List<CardOnHand> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<CardOnHand> ("Select * From CardOnHand Where id =" + id);
		if (list.Count == 0) {
			return null;
		
		}
		if (list.Count != 1) {
			Debug.LogError ("there is many id in CardOnHand DB.id:" + id);
			return null;
		}
		return list [0];
	}
    
    
	public bool HasMaxCard ()
	{
		// The test is strictly greater, so holding exactly limitCard cards returns false.
		if (GetAmount () > UserInfoDao.GetInst ().limitCard) {
			return true;
		}
		return false;
	}

	public bool HasEnoughVacancy (int needAmount)
	{
		// Counts the incoming cards too: with limit 100 and 98 held, needAmount 2 passes and 3
		// fails.
		if (GetAmount () + needAmount <= UserInfoDao.GetInst ().limitCard) {
			return true;
		}
		return false;
	}

	public int GetNewCard (int cardId, int level, int ex)
	{
        // Records the card id before inserting. id is never set here, so the returned number is
        // whatever InsertDB gives back.
        GetCardRecordDao.GetInst().InserRecord(cardId);

		CardOnHand cardOnHand = new CardOnHand ();
		cardOnHand.cardId = cardId;
		cardOnHand.level = level;
		cardOnHand.ex = ex;
		int newOnhandId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertDB (cardOnHand);
	
		return newOnhandId;
	}

	/// <summary>
	/// A new card starts with no experience (ex 0), as the other callers pass it.
	/// </summary>
	public int GetNewCard (int cardId, int level)
	{
		return GetNewCard (cardId, level, 0);
	}

	/// <summary>
	/// Same as the three-argument GetNewCard, but also stores exceedLimit.
	/// </summary>
	public int GetNewCard22 (int cardId, int level, int ex, int exceedLimit)
	{
        GetCardRecordDao.GetInst().InserRecord(cardId);
		
		CardOnHand cardOnHand = new CardOnHand ();
		cardOnHand.cardId = cardId;
		cardOnHand.level = level;
		cardOnHand.ex = ex;
		cardOnHand.exceedLimit = exceedLimit;
		int newOnhandId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertDB (cardOnHand);
		
		return newOnhandId;
	}

	public int GetNewCard33 (int cardId, int exceedLimit)
	{
        GetCardRecordDao.GetInst().InserRecord(cardId);
		
		CardOnHand cardOnHand = new CardOnHand ();
		cardOnHand.cardId = cardId;
		cardOnHand.exceedLimit = exceedLimit;
		// Starts at the raised ceiling: lvMax 40 with exceedLimit 2 gives (int)(40 * 1.4) = 56,
		// with ex 0.
		cardOnHand.level = (int)(CardDao.GetInst ().Get (cardId).lvMax * cardOnHand.GetExceedLimitRate ());
		cardOnHand.ex = 0;
		int newOnhandId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertDB (cardOnHand);
		
		return newOnhandId;
	}

	public void Update (CardOnHand cardOnHand)
	{
        // Updates pass the card id to InserRecord, just as inserts do.
        GetCardRecordDao.GetInst().InserRecord(cardOnHand.cardId);
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.UpdateDB<CardOnHand> (cardOnHand);
	}
    
	public void Delete (CardOnHand cardOnHand)
	{
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB (cardOnHand);    
	}

	public void DeleteById (int id)
	{
		// Only id is set on the object handed to DeleteDB.
		CardOnHand card = new CardOnHand ();
		card.id = id;
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB (card);
	}

	public void DeleteAll ()
	{
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<CardOnHand> ();
	}

}
