/*
 * Read-only queries over the static Story table through the shared facade: one story's lines in no
 * order, every row, and lists of the distinct values of the face, shape, background and storyId
 * columns. Get and GetAll return null when nothing matches, while the distinct-value methods
 * return a possibly empty list.
 */
using System;
using System.Collections.Generic;
using static EasySQLiteManager;
using UnityEngine;

[Serializable]
public class StoryDao {

	private static StoryDao inst;

	public StoryDao() {

	}

	public static StoryDao GetInst() {
        if (inst == null) {
            inst = new StoryDao();
        }
        return inst;
    }

    /// <summary>
    /// An unknown storyId is logged with Debug.Log, not as an error, and gives null.
    /// </summary>
    public List<Story> Get(int storyId) {
        List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select * From Story Where storyId =" + storyId + " Order By no asc");
        if (dbSearch.Count == 0) {
            Debug.Log("there is no id in Story DB.storyId:" + storyId);
            return null;
        }
        return dbSearch;
    }

    public List<string> GetFaceType() {
	    List<string> types = new List<string>();
	
        // Each DISTINCT row maps into a Story with only face set; the value is added without any
        // empty or null check.
        List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select DISTINCT face From Story");
        foreach (var hoge in dbSearch) {
            types.Add(hoge.face);
        }
        return types;
    }

    public List<string> GetShapeType() {
	    List<string> types = new List<string>();
	
        List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select DISTINCT shape From Story");
        foreach (var hoge in dbSearch) {
            types.Add(hoge.shape);
        }
        return types;
    }

    public List<string> GetBackgroundType() {
	      List<string> types = new List<string>();
	
        List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select DISTINCT background From Story");
        foreach (var hoge in dbSearch) {
            types.Add(hoge.background);
        }
        return types;
    }

    public List<string> GetStoryIdType() {
	      List<string> types = new List<string>();
	
        List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select DISTINCT storyId From Story");
        foreach (var hoge in dbSearch) {
            // The integer storyId is turned into a string by concatenating it with an empty
            // string.
            types.Add(hoge.storyId + "");
        }
        return types;
    }
		
		public List<Story> GetAll(){
			List<Story> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Story>("Select * From Story");
			if (dbSearch.Count == 0){
	      // An empty table is logged as an error and yields null, not an empty list.
	      Debug.LogError("there is no id in Story DB.id:");
	      return null;
	    }
	    return dbSearch;
		}
}
