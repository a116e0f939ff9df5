/*
 * Answers questions about friend relations by running SQL through StorageManagerFacade against the
 * dynamic database, where FriendRelationModel holds one row per other player and FriendDetailModel
 * holds that player's profile. A row with isFriend = 1 is a friend; isFriend = 0 with applying = 1
 * is a pending application; both 0 marks a row the queries call acceptable. The Detail list
 * queries inner-join the two tables, so they return int ids only for players that also have a
 * profile row. One lazily created instance is shared through GetInst.
 */
using UnityEngine;
using System.Collections.Generic;
using static EasySQLiteManager;

[System.Serializable]
public class FriendRelationModelDao {

    private static FriendRelationModelDao inst;
    public static FriendRelationModelDao GetInst()
    {
        if (inst == null)
        {
            inst = new FriendRelationModelDao();
        }
        return inst;
    }

	/// <summary>
	/// Pending applications: applying = 1 and not yet a friend; ConfirmApplyFriendController
	/// subtracts this from the free slots.
	/// </summary>
	public int GetApplingCount()
	{
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<FriendRelationModel> ("Where " + "applying" + " = 1 and " + "isFriend" + " = 0;");
	}
	
    public int GetFriendCount()
    {
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<FriendRelationModel>("Where "+"isFriend"+" = 1;");
    }

    public List<FriendRelationModel> GetAll()
    {
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendRelationModel>("Select * From FriendRelationModel");
    }

    /// <summary>
    /// Returns the first matching profile, or null when none is stored.
    /// </summary>
    public FriendDetailModel GetDetail(long fromId)
    {
        List<FriendDetailModel> detailList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendDetailModel>("Select * From FriendDetailModel where fromId =" + fromId);
        if (detailList.Count == 0)
        {
            return null;
        }
        return detailList[0];
    }

    public bool HasDetail(long fromId)
    {
        // Counts through dynamicDB directly instead of loading the profile as GetDetail does.
        int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Count<FriendDetailModel>(" where fromId =" + fromId);
        if (count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Profile ids for pending applications, same filter as GetApplingCount.
    /// </summary>
    public List<int> GetApplingFriendDetail()
    {
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Where FriendRelationModel.applying = 1 and FriendRelationModel.isFriend = 0;");
    }

    /// <summary>
    /// Attaches the static database under the alias EnglishRPGStatic so the join can reach its Card
    /// table; friends whose leaderIcon has no Card row are left out.
    /// </summary>
    public List<int> GetAllFriendDetailInCard()
    {
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteWithoutClose ("ATTACH DATABASE '"+SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.GetDataBasePath() +"' AS EnglishRPGStatic;");
		return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Inner Join EnglishRPGStatic.Card on EnglishRPGStatic.Card.id = FriendDetailModel.leaderIcon Where FriendRelationModel.isFriend = 1;");
    }

    public List<int> GetAllFriendDetail()
    {
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Where FriendRelationModel.isFriend = 1;");
    }

    /// <summary>
    /// Relation ids that are neither friends nor pending applications, including players with no
    /// profile row.
    /// </summary>
    public List<int> GetAcceptableList()
    {
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select fromId From FriendRelationModel Where isFriend = 0 and applying = 0");

    }

    public List<int> GetGetCheerableDetailList(string today)
    {
        // Lists friends with yesterdayCheer = 1 whose getCheerDate is not today; today is escaped
        // by doubling single quotes, and null becomes an empty string.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Where FriendRelationModel.isFriend = 1 and FriendRelationModel.yesterdayCheer = 1 and FriendRelationModel.getCheerDate != '" + (today ?? "").Replace("'", "''") + "'");

    }

    public List<int> GetCheerableDetailList(string today)
    {
        // Same escaping; lists friends whose cheerDate differs from today.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Where FriendRelationModel.isFriend = 1 and  FriendRelationModel.cheerDate != '" + (today ?? "").Replace("'", "''") + "'");

    }
    public List<int> GetAcceptableDetailList()
    {
        // Same filter as GetAcceptableList, limited to players with a profile row.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select FriendDetailModel.fromId From FriendDetailModel Inner Join FriendRelationModel on FriendRelationModel.fromId = FriendDetailModel.fromId Where FriendRelationModel.isFriend = 0 and FriendRelationModel.applying = 0");

    }

    public bool IsFriend(string fromId)
    {
        // True for any stored relation row with this id, whatever its isFriend or applying flags,
        // so pending applications count too; "0" and non-numeric ids give false without a query.
        if (fromId == ("0"))
            return false;
        long id;
        if (!long.TryParse(fromId, out id))
            return false;
        int count = SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountDynamicRecord<FriendRelationModel>("Where " + "fromId" + " =" + id + ";");
        if (count > 0)
        {
            return true;
        }
        return false;
    }

    public int GetAmount()
    {
        // Loads every row and counts them in memory.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendRelationModel>("Select * From FriendRelationModel").Count;
    }

    public FriendRelationModel Get(long fromId)
    {
        // fromId 0 short-circuits to null; more than one row for one id is logged and also gives
        // null, so callers see null for none, zero or duplicates.
        if (fromId == 0)
        {
            return null;
        }        
        List<FriendRelationModel> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<FriendRelationModel>("Select * from FriendRelationModel Where fromId =" + fromId + ";");

        if (list.Count == 0)
        {
            return null;
        }
        if (list.Count != 1)
        {
            Debug.LogError("there is many id in FriendRelationModel DB.id:" + fromId);
            return null;
        }
        return list[0];
    }

    public void Delete(FriendRelationModel cardOnHand)
    {
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteDB(cardOnHand);
    }

    public void DeleteAll()
    {
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteAllDB<FriendRelationModel>();
    }

}
