/*
 * Read-only queries over the Stage table in the static database through the shared
 * StorageManagerFacade: all stages, one by id, a province's stages in turn order, a per-province
 * count, and the distinct background names from the back, far and middle columns. Results for no
 * match differ by method: GetAll and GetStages log an error and return null, Get returns null
 * quietly, and the name and path builders return a possibly empty list.
 */
using System;
using System.Collections.Generic;
using static EasySQLiteManager;
using UnityEngine;

[Serializable]
public class StageDao {

    /// <summary>
    /// Lazily created shared instance returned by GetInst.
    /// </summary>
    private static StageDao inst;

    public StageDao() {
    }

    public static StageDao GetInst() {
        if (inst == null) {
            inst = new StageDao();
        }
        return inst;
    }

    public List<Stage> GetAll() {
        List<Stage> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select * From Stage");
        if (dbSearch.Count == 0){
            Debug.LogError("there is no id in Stage DB.id:");
            return null;
        }
        return dbSearch;
    }

    /// <summary>
    /// Names are distinct within each column only, so a name used in both back and far appears
    /// twice. This method skips only empty strings, whereas GetBackgroundPathList also skips null.
    /// </summary>
    public List<string> GetAnimType() {
        var animTypes = new List<string>();

        // Each DISTINCT query maps into Stage objects with only the selected column filled.
        var backs = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT back From Stage");
        var fars  = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT far From Stage");
        var middles   = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT middle From Stage");
        foreach (var back in backs) {
            if (back.back != string.Empty) {
                animTypes.Add(back.back);
            }
        }

        foreach (var far in fars) {
            if (far.far != string.Empty) {
                animTypes.Add(far.far);
            }
        }

        foreach (var middle in middles) {
            if (middle.middle != string.Empty) {
                animTypes.Add(middle.middle);
            }
        }

        return animTypes;
    }

    /// <summary>
    /// Returns null both when no row matches and when more than one does.
    /// </summary>
    public Stage Get(int id) {
        List<Stage>  dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select * From Stage Where id =" + id);
        if (dbSearch.Count == 0){
            return null;
        }
        if( dbSearch.Count != 1 ){
            return null;
        }
        return dbSearch[0];
    }

    /// <summary>
    /// Each non-empty name is prefixed with the storage base path and "/Sprite/Explore/"; a base
    /// path "/data" and back "forest.png" give "/data/Sprite/Explore/forest.png".
    /// </summary>
    public List<string> GetBackgroundPathList() {
        string basePath = IxdaLixUtil.GetStorageBasePath();
        var pathList    = new List<string>();

        var backs = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT back From Stage");
        var fars  = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT far From Stage");
        var middles   = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select DISTINCT middle From Stage");
        foreach (var back in backs) {
            if (!string.IsNullOrEmpty(back.back)) {
                pathList.Add(basePath + "/Sprite/Explore/" + back.back);
            }
        }

        foreach (var far in fars) {
            if (!string.IsNullOrEmpty(far.far)) {
                pathList.Add(basePath + "/Sprite/Explore/" + far.far);
            }
        }

        foreach (var middle in middles) {
            if (!string.IsNullOrEmpty(middle.middle)) {
                pathList.Add(basePath + "/Sprite/Explore/" + middle.middle);
            }
        }

        return pathList;
    }

    public List<Stage> GetStages(EnumProvince province) {

        int provinceId = (int)province;
        // Rows come back ordered by turn ascending; an empty province yields null, not an empty
        // list.
        List<Stage>  dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Stage>("Select * From Stage Where province =" + provinceId + " order by turn asc");
        if (dbSearch.Count == 0){
            Debug.LogError("there is no id in Stage DB.province:" + provinceId);
            return null;
        }
        return dbSearch;
    }
    public int GetStageAmount(int provinceId) {
        // Only the WHERE fragment is passed; CountStaticRecord<Stage> is given the table through
        // its type argument.
        return SingletonMonoBehaviour<StorageManagerFacade>.Instance.CountStaticRecord<Stage>("Where province =" + provinceId);
    }
}
