/*
 * Reads Area rows from the static database through a shared instance created on first use. Each
 * getter logs an error and returns null when it finds nothing, and Get also returns null when more
 * than one row has the id.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class AreaDao
{

	private static AreaDao inst = null;
	public static AreaDao GetInst(){
		if (inst == null) {
			inst = new AreaDao();
		}
		return inst;
	}
    /// <summary>
    /// 有効かましたわアリアの取得。
    /// presenttype desc, beforestory orderに訂正。
    /// 本棚の並び順は新しくGetLibraryOrderで取得
    /// </summary>
    /// <returns>The has library.</returns>
    public List<Area> GetHasLibrary()
    {
        // Sorted by presenttype descending, then beforestory ascending: rows (2,5), (1,3) and
        // (2,1) come back as (2,1), (2,5), (1,3).
        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Area>("Select * From Area Where hasLibrary = 1 order by presenttype desc, beforestory asc");
        if (list.Count == 0)
        {
            Debug.LogError("error");
            return null;
        }
        return list;
    }

	public List<Area> GetAll(){
		var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Area>("Select * From Area");
		if (list.Count == 0) {
			Debug.LogError("there is no id in Area DB.id:");
			return null;
		}
		return list;
	}

    public Area Get(EnumArea area)
    {
        // The enum value is used directly as the area's id in the query.
        int id = (int)area;
        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Area>("Select * From Area Where id =" + id);

        if (list.Count == 0)
        {
            Debug.LogError("there is no id in Area DB.id:" + id);
            return null;
        }
        if (list.Count != 1)
        {
            Debug.LogError("there is many id in Area DB.id:" + id);
            return null;
        }
        return list[0];
    }

}
