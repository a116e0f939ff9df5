/*
 * Keeps a map from area id to a cleared flag in memory and persists it to player preferences
 * through IxdaLixUtil, under keys built from EnumTag.Area. GetInst creates the shared instance on
 * first use and loads the map for every id in the static Area table. ClearArea and UnClearArea
 * save one key, the Area tag plus the id, while TrueAllState, ClearAllState and Commit save the
 * whole map. isOpen counts an area as open when needId is 0 or the needed area is cleared.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class AreaStateDao
{

    //静的で出会い、表にしていない春菜さのクリアデータ.
    //静的で、動的な変わった部分を上書きするイメージ
	private Dictionary<int,bool> areaStates;

	public Dictionary<int,bool> AreaStates{
		get{
			return areaStates;
		}
		set{
			areaStates = value;
		}
	}




	private static AreaStateDao inst = null;
	
	

	/// <summary>
	/// Drops the shared instance, so the next GetInst builds a new one and reloads the map from
	/// saved data.
	/// </summary>
	public void ClearInst()
	{
		inst = null;
	}

	public void TrueAllState()
	{
		
		var ids = new List<int> ();
		foreach (var area in AreaDao.GetInst().GetAll()) {
			ids.Add (area.id);
		}
		foreach (var id in ids) {
			areaStates [id] = true;
		}
		Commit();
	}



	//前エリアがクリア済みであるか。
	public bool isOpen(Area area)
	{
		if (area.needId == 0) {
			return true;
		}
		if (isClear (area.needId)) {
			return true;
		}else{
			return false;
		}
	}
	//セーブデータあったら、それを適応する
	public bool isClear(int areaId)
	{
		bool state = false;
		// An id missing from the map counts as not cleared, the same as a stored false.
		if (areaStates.TryGetValue (areaId, out state) && state) {
			return true;
		} else {
			return false;
		}
	}

	public void UnClearArea(EnumArea area)
	{
		areaStates [(int)area] = false;		
		IxdaLixUtil.SetBool(EnumTag.Area.ToString()+(int)area,areaStates [(int)area]);
	}
	//セーブデータもセットされている。
	public void ClearArea(Area area)
	{
		areaStates [area.id] = true;
		IxdaLixUtil.SetBool(EnumTag.Area.ToString()+area.id,areaStates [area.id]);

	}
	//セーブデータもセットされている。
	public void ClearAllState()
	{
		var ids = new List<int> ();
		//全てのキーを更新してバグを防ぐ。
		foreach (var key in areaStates.Keys) {
			ids.Add (key);
		}
		foreach (var id in ids) {
			areaStates [id] = false;
		}
		Commit();
	}

	//AreaStateは無くても出すので、ここでする。
    public static AreaStateDao GetInst()
    {
        if (inst == null)
        {
            inst = new AreaStateDao();
            var ids = SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteSelectInt("Select id From Area");
            inst.AreaStates = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Area.ToString(), ids);
        }
        return inst;
    }
    //今のところ、プレイヤベに保存している。
    public void Commit()
    {
        IxdaLixUtil.SaveIntBoolDictionaryToPlayerPrefs(EnumTag.Area.ToString(), AreaStates);
    }
}
