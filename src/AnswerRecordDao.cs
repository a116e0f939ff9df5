/*
 * Stores and queries answer records in the dynamic database through a shared instance created on
 * first use. Put builds a record from one answer's result, explore count, selection and time and
 * inserts it, returning the row id that InsertDB gives back. The read methods select by test id,
 * by exact id, or by ids above a given one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnswerRecordDao
{

    private static AnswerRecordDao inst = null;
    public static AnswerRecordDao GetInst()
    {
        if (inst == null)
        {
            inst = new AnswerRecordDao();
        }
        return inst;
    }

    public List<AnswerRecord> GetByTestId(int testId)
    {
        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<AnswerRecord>("Select * From AnswerRecord Where testId =" + testId);
        return list;
    }

    public AnswerRecord Get(int id)
    {
        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<AnswerRecord>("Select * From AnswerRecord Where id =" + id);

        // Get logs an error and returns null both when no row has the id and when more than one
        // does, so a null result does not say which case occurred.
        if (list.Count == 0)
        {
            Debug.LogError("there is no id in Test DB.id:" + id);
            return null;
        }
        if (list.Count != 1)
        {
            Debug.LogError("there is many id in Test DB.id:" + id);
            return null;
        }
        return list[0];
    }

    public List<AnswerRecord> GetOverId(int id)
    {
        // Strictly greater than id, in ascending order: GetOverId(10) with rows 9, 11 and 12
        // returns 11 then 12.
        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<AnswerRecord>("Select * From AnswerRecord Where id> " + id + " ORDER BY id ASC");
        return list;
    }


    public int Put(int testId, EnumQuizeResult state, int exploreCount, int selection, float time)
    {

        var answerRecord = new AnswerRecord();
        answerRecord.testId = testId;
        answerRecord.state = (int)state;
        answerRecord.exploreCount = exploreCount;
        answerRecord.selection = selection;
        // The float time widens to the double property without loss.
        answerRecord.time = time;
        return Insert(answerRecord);
    }

    /// <summary>
    /// True only when Get finds exactly one row, so an id stored twice also gives false.
    /// </summary>
    private bool Contain(int id)
    {
        if (Get(id) == null)
        {
            return false;
        }

        return true;
    }
    private int Insert(AnswerRecord answerRecord)
    {
        var rowId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.InsertDB(answerRecord);
        return rowId;
    }
    private void Update(AnswerRecord answerRecord)
    {
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.UpdateDB<AnswerRecord>(answerRecord);
    }
}
