/*
 * Reads and writes GetCardRecord rows in the dynamic database through StorageManagerFacade, one
 * row per cardId, using a lazily created shared instance. The counting methods first attach the
 * static database as EnglishRPGStatic, so their queries can join the Card, Stage and Province
 * tables stored there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GetCardRecordDao {

    private static GetCardRecordDao inst;

    public List<string> list = new List<string>();

    public static GetCardRecordDao GetInst()
    {
        if (inst == null)
        {
            inst = new GetCardRecordDao();
        }
        return inst;
    }

    public void Delete(int cardId)
    {
        // The record passed to DeleteDB carries only the cardId primary key.
        GetCardRecord cardRecord = new GetCardRecord();
        cardRecord.cardId = cardId;
        StorageManagerFacade.Instance.DeleteDB(cardRecord);
    }

    public GetCardRecord Get(int cardId)
    {

        string sql = "Select * From GetCardRecord Where cardId =" + cardId;
        List<GetCardRecord> list = StorageManagerFacade.Instance.QueryDynamicDB<GetCardRecord>(sql);
        if (list.Count == 0)
        {
            return null;
        }
        // More than one row for a cardId also returns null after logging, so null does not only
        // mean the card is absent.
        if (list.Count != 1)
        {
            Debug.LogError("there is many cardId in GetCardRecord DB.cardId:" + cardId);
            return null;
        }
        return list[0];

    }

    public List<GetCardRecord> GetAll()
    {
        string sql = "Select * From GetCardRecord";
        List<GetCardRecord> list = StorageManagerFacade.Instance.QueryDynamicDB<GetCardRecord>(sql);
        if (list.Count == 0)
        {
            // An empty table logs an error but still returns the empty list, not null.
            Debug.LogError("there is no record in GetCardRecord");
            return list;
        }
        return list;
    }

    public void InserRecord(int cardId)
    {
        string sql = "Select * From GetCardRecord Where cardId =" + cardId;
        List <GetCardRecord> list = StorageManagerFacade.Instance.QueryDynamicDB<GetCardRecord>(sql);
        // Inserts only when no row exists for the cardId, so repeated calls change nothing. New
        // rows start with shownNew set to false.
        if (list.Count != 0)
        {
            return;
        }

        GetCardRecord cardRecord = new GetCardRecord();
        cardRecord.cardId = cardId;
        cardRecord.shownNew = false;
        StorageManagerFacade.Instance.InsertDBNonAutoIncrementId(cardRecord);
    }

    public int TotalCard()
    {
        
        // The attach statement runs again on every call before counting. The count keeps only
        // records whose cardId matches a Card row.
        StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("ATTACH DATABASE '"+StorageManagerFacade.Instance.staticDB.GetDataBasePath()+"' AS EnglishRPGStatic;");
        int count = StorageManagerFacade.Instance.CountDynamicRecord<GetCardRecord>(" Inner Join Card On Card.id = GetCardRecord.cardId");
        return count;
    }

    public int TotalCardByStageId(int stageId)
    {
        StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("ATTACH DATABASE '" + StorageManagerFacade.Instance.staticDB.GetDataBasePath() + "' AS EnglishRPGStatic;");

        if (stageId == -1)
        {
            // Counts cards whose stage lies in a province with hasLocalGacha 0, plus cards whose
            // stageId is -1. The left joins leave Province null for cards with no stage, and
            // COALESCE turns that into -9 so they miss the 0 test. Such a card with stageId -1 is
            // still counted through the or clause.
            return StorageManagerFacade.Instance.CountDynamicRecord<GetCardRecord>(" Inner Join Card On Card.id = GetCardRecord.cardId Left Outer Join Stage On Card.stageId = Stage.id Left Outer Join Province On Stage.province = Province.id Where COALESCE(Province.hasLocalGacha,-9) = " + 0 + " or Card.stageId = " + stageId);
        }
        else
        {
            return StorageManagerFacade.Instance.CountDynamicRecord<GetCardRecord>(" Inner Join Card On Card.id = GetCardRecord.cardId Where Card.stageId = " + stageId);
        }
    }

    public int TotalCardByAreaId(int areaId)
    {
        StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("ATTACH DATABASE '" + StorageManagerFacade.Instance.staticDB.GetDataBasePath() + "' AS EnglishRPGStatic;");
        // The path goes from Card to Stage to Province. Inner joins drop cards whose stage or
        // province row is missing.
        int count = StorageManagerFacade.Instance.CountDynamicRecord<GetCardRecord>(" Inner Join Card On Card.id = GetCardRecord.cardId Inner Join Stage On Card.stageId = Stage.id Inner Join Province On Province.id = Stage.province Where Province.area = " + areaId);
        return count;

    }
    public int TotalCardByAreaId2(int areaId)
    {
        StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("ATTACH DATABASE '" + StorageManagerFacade.Instance.staticDB.GetDataBasePath() + "' AS EnglishRPGStatic;");
        // Unlike TotalCardByAreaId, this joins Province directly on Card.stageId, with no Stage
        // table in between.
        int count = StorageManagerFacade.Instance.CountDynamicRecord<GetCardRecord>(" Inner Join Card On Card.id = GetCardRecord.cardId Inner Join Province On Province.id = Card.stageId Where Province.area = " + areaId);
        return count;

    }

    public void Update(GetCardRecord cardRecord)
    {
        StorageManagerFacade.Instance.UpdateDB<GetCardRecord>(cardRecord);
    }

}
