/*
 * Defines the grammar-type row and a lookup class for it. GrammerTypeDao uses a lazily created
 * shared instance to count types and fetch them by id or all at once from the static database.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrammerType
{
	[EasySQLiteManager.PrimaryKey]
	public int typeId{ get; set; }
	public string typeName{ get; set; }
	public string explanation{ get; set; }
}

public class GrammerTypeDao
{
	private static GrammerTypeDao inst;

	[EasySQLiteManager.PrimaryKey]
	public int typeId{ get; set; }
	public string typeName{ get; set; }
	public string explanation{ get; set; }


	public static GrammerTypeDao GetInst ()
	{
		if (inst == null) {
			inst = new GrammerTypeDao ();
		}
		return inst;
	}


	public int GetCount ()
	{
		return StorageManagerFacade.Instance.CountStaticRecord<GrammerType> (string.Empty);
	}

	public GrammerType Get (int typeId)
	{

		List<GrammerType> words = StorageManagerFacade.Instance.QueryStaticDB<GrammerType> ("Select * From GrammerType Where typeId =" + typeId + ";");
		// An unknown typeId logs an error and returns null, which GrammerTest.GetTypeName turns
		// into an empty name.
		if (words.Count == 0) {
			Debug.LogError ("error list.count0:");
			return null;
		}
		return words [0];
	}


	public List<GrammerType> GetAll ()
	{
		List<GrammerType> words = StorageManagerFacade.Instance.QueryStaticDB<GrammerType> ("Select * From GrammerType");
		// The query result is returned as it is, so an empty table gives an empty list, not null.
		return words;
	}
}
