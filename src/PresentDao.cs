/*
 * Stores Present rows in the dynamic database and tracks, per present id, whether that present has
 * been shown, using a boolean preference whose key is a fixed prefix plus the id. New presents get
 * their id from an auto-increment counter named "Present.Id" in CreateNewOne and are then passed
 * to Insert. Insert, Update and Delete each rebuild the public string list, so it mirrors the
 * table after every write. Delete also removes the preference key built from the same prefix and
 * id.
 */
using UnityEngine;
using System.Collections.Generic;
using static EasySQLiteManager;

[System.Serializable]
public class Present : IDataBaseInsertable
{
	public Present(){}
	[PrimaryKey]
	public int id {get;set;}
	public int presentType {get;set;}
	public int presentAmount {get;set;}
	public string reason {get;set;}
	public int lv {get;set;}

	/// <summary>
	/// プレゼントを表示済みにする
	/// </summary>
	public void PutPresentShowFlag()
	{
		IxdaLixUtil.SetBool("PRE_KEY_PRESENTSHOWFLAG" + id, true);
	}
}
[System.Serializable]
public class PresentDao
{
	/// <summary>
	/// Display strings rebuilt by UpdateList, one per present in GetAll order, which is descending
	/// id.
	/// </summary>
	public List<string> list = new List<string>();
	private static PresentDao inst;
	public Present CreateNewOne()
	{
		// Takes the next counter value so the returned Present already carries its id before
		// Insert.
		int id = IxdaLixUtil.GetAutoIncrementNo("Present.Id");
		return new Present{id = id};
	}
	public void UpdateList()
	{
		list.Clear();
		foreach(Present p in GetAll())
		{
			list.Add(
				"id:" + p.id + " presentType:" + p.presentType + " presentAmount:" + p.presentAmount + " reason:" + p.reason);
		}
	}

	public static PresentDao GetInst(){
		if(inst == null){
			inst = new PresentDao();
		}
		return inst;
	}
	public List<Present> GetAll()
	{
		// Newest ids come first because of the descending order.
		return StorageManagerFacade.Instance.QueryDynamicDB<Present>("Select * From Present Order By id desc");
	}

	public List<int> GetAllId()
	{
		return StorageManagerFacade.Instance.dynamicDB.ExecuteSelectInt("Select id From Present");
	}

	public int  Insert(Present present)
	{
		// Returns the id reported by InsertDB after the list is refreshed.
		int id = StorageManagerFacade.Instance.InsertDB(present);
		UpdateList();
		return id;
	}
	
	public void Update(Present present)
	{
		StorageManagerFacade.Instance.UpdateDB(present);
		UpdateList();
	}
	
	public void Delete(Present present)
	{
		StorageManagerFacade.Instance.DeleteDB(present);
		UpdateList();

		IxdaLixPlayerPrefs.DeleteKey("PRE_KEY_PRESENTSHOWFLAG" + present.id);
	}

	/// <summary>
	/// プレゼントが表示済みか
	/// </summary>
	/// <returns><c>true</c>, if the present was shown, <c>false</c> otherwise.</returns>
	/// <param name="presentId">Present identifier.</param>
	public bool IsPresentShown(int presentId)
	{
		// An id that has never been flagged reads as false through the default argument.
		return IxdaLixUtil.GetBool("PRE_KEY_PRESENTSHOWFLAG" + presentId, false);
	}

}
