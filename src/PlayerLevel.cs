/*
 * Reads per-level rows from the static database and serves their fields through a shared DAO
 * created on first use. GetFr adds 10 when the GameFlagDao flag boughtShrineMaxFriendAdd10 is set,
 * and GetDc adds 25 when boughtShrineDeckCostAdd25 is set. GetAp and GetEx return the stored
 * values unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
using static EasySQLiteManager;

public class PlayerLevel
{
	public PlayerLevel()
	{
	}
	[PrimaryKey]
	public int level { get; set; }
	public int ap { get; set; }
	public int ex { get; set; }
	public int dc { get; set; }
	public int fr { get; set; }
}
[System.Serializable]
public class PlayerLevelDao
{
	private static PlayerLevelDao inst;

	public PlayerLevelDao(){}
	
	public static PlayerLevelDao GetInst(){
		if(inst == null){
			inst = new PlayerLevelDao();
		}
		return inst;
	}

	public int GetFr(int level)
	{
		int param = GetPlayerLevel(level).fr;
		// Example: a stored fr of 30 with the flag set returns 40.
		if(GameFlagDao.GetInst().boughtShrineMaxFriendAdd10)
		{
			param += 10;
		}
		return param;
	}


	public int GetAp(int level)
	{
		
		return GetPlayerLevel(level).ap;
	}
	
	public int GetEx(int level)
	{
		return GetPlayerLevel(level).ex;
	}
	
	public int GetDc(int level)
	{
		// Example: a stored dc of 50 with the flag set returns 75.
		if(GameFlagDao.GetInst().boughtShrineDeckCostAdd25)
			return GetPlayerLevel(level).dc + 25;
		return GetPlayerLevel(level).dc;
	}


	/// <summary>
	/// Returns the single row for the level; zero or several matching rows log an error and give
	/// null.
	/// </summary>
	private PlayerLevel GetPlayerLevel(int level)
	{
		
		List<PlayerLevel> list = StorageManagerFacade.Instance.QueryStaticDB<PlayerLevel>("Select * From PlayerLevel Where level =" + level);
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in PlayerLevel level:" + level);
			return null;
		}
		else if(list.Count != 1)
		{
			Debug.LogError("there is many id in PlayerLevel level:" + level);
			return null;
		}
		return list[0];
	}
	
	/// <summary>
	/// An empty table logs an error and yields null rather than an empty list.
	/// </summary>
	public List<PlayerLevel> GetAll()
	{
		List<PlayerLevel> list = StorageManagerFacade.Instance.QueryStaticDB<PlayerLevel>("Select * From PlayerLevel");
		if(list.Count == 0)
		{
			Debug.LogError("there is no id in PlayerLevel DB.id:");
			return null;
		}
		return list;
	}
}
