/*
 * Counts and loads CenterTest rows from the static database through a shared instance that GetInst
 * creates on first use.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
[Serializable]
public class CenterTestDao
{
    private static CenterTestDao inst;

    public CenterTestDao()
    {

    }
    /// <summary>
    /// 0 means "any" for each argument: level 0 with typeId 3 counts every row of type 3, and both
    /// 0 counts the whole table.
    /// </summary>
    public int GetCount(int level,int typeId)
    {
		if (level == 0 && typeId == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<CenterTest> (string.Empty);
		} else if (level == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<CenterTest> ("Where typeId = " + typeId + ";");
		} else if (typeId == 0) {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<CenterTest> ("Where levelId =" + level + ";");
		} else {
			return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<CenterTest> ("Where levelId =" + level + " and typeId = " + typeId + ";");
		}
    }

    public CenterTest Get(int testId)
    {
		List<CenterTest> list;
		// testId is the primary key, so at most one row is expected. Returns that row, or null
		// with an error log when there is none.
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CenterTest> ("Select * From CenterTest Where testId =" + testId + ";");
		if (list.Count == 0) {
			Debug.LogError ("error list.count0:" + testId);
			return null;
		}
		return list [0];
    }

	public List<CenterTest> GetAll ()
	{
		List<CenterTest> list;
		list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<CenterTest> ("Select * From CenterTest");
		// An empty table gives null with an error log, not an empty list.
		if (list.Count == 0) {
			Debug.LogError ("there is no id in CenterTest DB.testid:");
			return null;
		}
		return list;
	}

	/// <summary>
	/// Creates the instance on the first call and returns that same object afterwards.
	/// </summary>
	public static CenterTestDao GetInst()
    {
        if (inst == null)
        {
            inst = new CenterTestDao();
        }

        return inst;
    
    } 
     
}
