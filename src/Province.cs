/*
 * Reads Province rows from the static database through a DAO created on first use, and answers map
 * and progression queries over them. Most lookups are single SQL selects whose results are checked
 * for zero or duplicate rows. GetReachedStage, GetClearUraCount and GetUraBossDropRate combine
 * Province data with player state from ProvinceStateDao, the dynamic StageState table and
 * collected card records. Progression follows needId: a province whose needId equals another
 * province's id is the one that comes after it.
 */
using UnityEngine;
using System.Collections.Generic;
using static EasySQLiteManager;

public class Province   {

	[PrimaryKey]
	public int id { get; set; }
	public int area { get; set; }
	public int turn { get; set; }
	public int tournament { get; set; }
	public string name { get; set; }
	public string nameJp { get; set; }
	public int beforeStory { get; set; }
	public int afterStory { get; set; }
	/// <summary>
	/// Id of the province that must be cleared before this one opens, as checked by
	/// ProvinceStateDao.isOpen; 0 means there is no prerequisite.
	/// </summary>
	public int needId { get; set; }
	public int presentType { get; set; }
	public int presentAmount { get; set; }
	/// <summary>
	/// A non-zero value marks an ura province; GetHasUra and GetClearUraCount filter on it.
	/// </summary>
	public int uraCardId { get; set; }
	/// <summary>
	/// Compared with 1 in GetHasLocal and GetHasLocalGachaByArea, and with non-zero in
	/// GetProvinceAmountHasLibrary.
	/// </summary>
	public int hasLocalGacha { get; set; }
	public int beforeUraStory { get; set; }
	public int beforeUraBoss { get; set; }
	public int afterUraBoss { get; set; }
	public int provinceTurn { get; set; }
}
[System.Serializable]
public class ProvinceDao{
	private static ProvinceDao inst;
	public static ProvinceDao GetInst(){
		if(inst == null){
			inst = new ProvinceDao();
		}
		return inst;
	}

	public List<Province> GetByArea(EnumArea area){
		// Returns the query result as it stands, possibly empty, without logging.
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where area =" + (int)area);
		return list;
	}

	public Province GetByUraCardId(int uraCardId){
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where uraCardId =" + uraCardId);
		// No match is a plain null without a log; only duplicates log an error.
		if(list.Count == 0)
		{
			 return null;
		}
		else if(list.Count != 1)
		{
			Debug.LogError("error");
			return null;
		}
		return list[0];
	}

	/// <summary>
	/// Walks provinces with a local gacha from the highest id down and returns the first cleared
	/// one. It skips the Ema_World area and the five listed ura provinces, and returns 0 when none
	/// is cleared.
	/// </summary>
	public int GetReachedStage(){
		List<Province> list = GetInst().GetHasLocal();
		foreach(Province province in list){
			if(province.area == (int)EnumArea.Ema_World)
				continue;
			if(province.id == (int)EnumProvince.KANTO_SAITAMA_URA
				|| province.id == (int)EnumProvince.KANTO_KANAGAWA_URA
				|| province.id == (int)EnumProvince.TYUBU_FUKUI_URA
				|| province.id == (int)EnumProvince.TYUBU_GIFU_URA
				|| province.id == (int)EnumProvince.TYUBU_WAKAYAMA_URA)
				continue;
			if(ProvinceStateDao.GetInst().isClear(province.id))
				return province.id;
		}
		return 0;
	}

	public List<Province> GetHasLocal()
	{
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where hasLocalGacha = 1 order by id desc;");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in Province DB.id:");
			return null;
		}
		return list;
	}

	public List<Province> GetHasUra()
	{
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where uraCardId != 0;");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in Province DB.id:");
			return null;
		}
		return list;
	}

	public int GetClearUraCount()
	{
		// Attaches the dynamic database file as EnglishRPGDynamic on the static connection, which
		// stays open, so the next count can join across both databases.
		StorageManagerFacade.Instance.staticDB.ExecuteWithoutClose("ATTACH DATABASE '" + StorageManagerFacade.Instance.dynamicDB.GetDataBasePath() + "' AS EnglishRPGDynamic;");
		// Counts ura provinces whose stage, with id 30000 plus the province id, is cleared; for
		// example, province 12 joins to stageId 30012.
		int amount = StorageManagerFacade.Instance.staticDB.Count<Province>("Left outer Join EnglishRPGDynamic.StageState On (30000 + Province.id) = StageState.stageId Where uraCardId != 0 and StageState.isClear = 1;");
		// Stage 149 is counted separately from the join and added to the total.
		int funie = StorageManagerFacade.Instance.dynamicDB.Count<StageState>("Where stageId = 149 and isClear = 1;"); 
		return amount + funie;
	}

	public List<Province> GetHasLocalGachaByArea(EnumArea area)
	{
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where hasLocalGacha = 1 and area =" + (int)area + ";");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in Province DB.id:" + area.ToString());
			return null;
		}
		return list;
	}

	/// <summary>
	/// Counts the province's stages whose cards are all collected, then adds 2 when every stage
	/// qualifies. Example: 3 of 4 stages returns 3, 4 of 4 returns 6, and an empty stage list
	/// returns 2.
	/// </summary>
	public float GetUraBossDropRate(EnumProvince province)
	{
		List<Stage> list = StageDao.GetInst().GetStages(province);
		float param = 0;
		foreach(Stage stage in list)
		{
			if(CompCard(stage))
			{
				param ++;
			}
		}
		if(param == list.Count)
		{
			param += 2;
		}
		return param;
	}

	/// <summary>
	/// True when the stage has no card list or every card has a GetCardRecordDao record; the first
	/// missing record returns false.
	/// </summary>
	private bool CompCard(Stage stage)
	{
		List<Card> cardList = CardDao.GetInst().GetByStageId(stage.id);
		
		if(cardList == null)
		{
			return true;	
		}
		
		foreach(Card card in cardList)
		{
			if(GetCardRecordDao.GetInst().Get(card.id) == null)
			{
				return false;	
			}
		}
		
		return true;
		
	}

	public List<Province> GetTournamentProvinceList(int id)
	{
		// Tournament provinces other than the given id.
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where tournament = 1 and id != " + id);
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in Province DB.id:");
			return null;
		}
		return list;
	}

	public List<Province> GetAll()
	{
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in Province DB.id:");
			return null;
		}
		return list;
	}
	/// <summary>
	/// Finds the single province whose needId is the given province; no match returns null
	/// silently, and several matches log an error.
	/// </summary>
	public Province GetNextProvince(EnumProvince province)
	{
		int id = (int)province;
		List<Province> list   = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where needId =" + id);
		if(list.Count == 0)
		{
			return null;
		}
		else if(list.Count != 1)
		{
			Debug.LogError("there is many id in Province DB.needId:" + id);
			return null;
		}
		return list[0];
	}

	public Province Get(EnumProvince province)
	{
		return GetId((int)province);
	}

	public Province GetId(int id)
	{
		List<Province> list = StorageManagerFacade.Instance.QueryStaticDB<Province>("Select * From Province Where id =" + id);
		if(list.Count == 0)
		{
			return null;
		}
		else if(list.Count != 1)
		{
			Debug.LogError("there is many id in Province DB.id:" + id);
			return null;
		}
		return list[0];
	}
	public int GetProvinceAmount(int area){
		// Takes the area as a raw int rather than EnumArea and counts every province in it.
		return  StorageManagerFacade.Instance.CountStaticRecord<Province>("Where area =" + area);
	}

	public int GetProvinceAmountHasLibrary(int area){
		// Counts only provinces in the area whose hasLocalGacha is non-zero.
		return  StorageManagerFacade.Instance.CountStaticRecord<Province>("Where area =" + area + " and hasLocalGacha !=0");
	}
}
