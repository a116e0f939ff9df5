/*
 * Lazily created singleton that fetches random Word rows for a level from the static database.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordDao  {
	static WordDao inst;
	public WordDao ()
	{
	}
	public static WordDao GetInst()
	{
		if(inst == null){
			inst = new WordDao ();
		}
		return inst;
	}
	public List<Word> GetByLevel(int level)
	{
		// Returns at most ten rows in random order; an empty result yields null, not an empty
		// list.
		List<Word> list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Word> ("Select * From Word Where level = "+ level + " ORDER BY RANDOM() Limit 10");
		if (list.Count == 0) {
			Debug.LogError ("there is no id in Word DB.id:");
			return null;
		}
		return list;
	}
}
