/*
 * Holds cleared flags and special-gacha shown flags per province in memory, loaded from player
 * preferences for the static Province id list when the shared instance is first created. Reads
 * answer from the dictionaries only. Writers update a dictionary and then persist it, either one
 * key at a time through IxdaLixUtil.SetBool with the Province tag plus the id, or the whole
 * dictionary through SaveIntBoolDictionaryToPlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class ProvinceStateDao{

	/// <summary>
	/// Suffix that keeps the special-gacha preference key apart from the cleared-state key.
	/// </summary>
	private const string specialGacha = "_SpecialGacha";
	
	private Dictionary<int, bool> provinceStates;
	private Dictionary<int, bool> specialGachaStates;

	private static ProvinceStateDao inst;
	/// <summary>
	/// The first call needs StorageManagerFacade's static database, because it reads the Province
	/// ids to load both dictionaries.
	/// </summary>
	public static ProvinceStateDao GetInst(){
		if(inst == null){
			inst = new ProvinceStateDao();
			List<int> provinceIdList = StorageManagerFacade.Instance.staticDB.ExecuteSelectInt("Select id From Province");
			inst.provinceStates = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Province.ToString(), provinceIdList);
			inst.specialGachaStates = IxdaLixUtil.LoadIntBoolDictionaryToPlayerPrefs(EnumTag.Province.ToString() + specialGacha, provinceIdList);
		}
		return inst;
	}
	/// <summary>
	/// A null province or a needId of 0 counts as open; otherwise the prerequisite province must be
	/// cleared.
	/// </summary>
	public bool isOpen(Province province){
		if(province == null)
			return true;
		if(province.needId == 0) 
			return true;
		if(isClear(province.needId)) 
			return true;
		return false;
	}

	public bool isClear(int provinceId) {
		bool cleared = false;
		// Ids missing from the dictionary read as not cleared.
		if (provinceStates.TryGetValue(provinceId, out cleared) && cleared)
		{
			return true;
		}
		return false;
	}

	public bool IsShowSpecialGacha(int provinceId){
		bool showed = false;
		if(specialGachaStates.TryGetValue(provinceId, out showed) && showed)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets one entry, then saves the whole special-gacha dictionary.
	/// </summary>
	public void ShowSpecialGacha(Province province){
		specialGachaStates[province.id] = true;
		IxdaLixUtil.SaveIntBoolDictionaryToPlayerPrefs(EnumTag.Province.ToString() + specialGacha, specialGachaStates);
	}

	/// <summary>
	/// Persists only this id's key; the dictionary-wide save in Commit is not called here.
	/// </summary>
	public void ClearProvince(Province province){
		provinceStates[province.id] = true;
		IxdaLixUtil.SetBool(EnumTag.Province.ToString() + province.id, provinceStates[province.id]);
	}

	public void ClearProvinceInt(int province){
		provinceStates[province] = true;
		IxdaLixUtil.SetBool(EnumTag.Province.ToString() + province, provinceStates[province]);
	}

	public void UnClearProvince(EnumProvince province){
		provinceStates[(int)province] = false;
		IxdaLixUtil.SetBool(EnumTag.Province.ToString() + (int)province, provinceStates[(int)province]);
	}
	
	public void CloseProvinceInt(int province){
		provinceStates[province] = false;
		IxdaLixUtil.SetBool(EnumTag.Province.ToString() + province, provinceStates[province]);
	}

	public void ClearAllState()
	{
		// Keys are copied first, because assigning through the indexer while enumerating Keys
		// would invalidate the enumerator.
		List<int> list = new List<int>();
		foreach(int state in provinceStates.Keys)
		{
			list.Add(state);	
		}
		foreach(int id in list)
		{
			provinceStates[id] = false;	
		}
		this.Commit();

	}
	
	public void TrueAllState()
	{
		List<int> list = new List<int>();
		// Takes ids from ProvinceDao.GetAll rather than from the dictionary keys, so the indexer
		// adds any id that was not loaded at startup.
		foreach(Province province in ProvinceDao.GetInst().GetAll())
		{
			list.Add(province.id);	
		}
		foreach(int id in list)
		{
			provinceStates[id] = true;	
		}
		this.Commit();
	}
	
	/// <summary>
	/// Writes the whole cleared-state dictionary under the Province tag key.
	/// </summary>
	public void Commit()
	{
		IxdaLixUtil.SaveIntBoolDictionaryToPlayerPrefs(EnumTag.Province.ToString(), provinceStates);
	}	

}
