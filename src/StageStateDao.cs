/*
 * Reads and updates StageState progress rows in the dynamic database. Every setter does the same
 * read-modify-write: select the full row, or make a new one keyed by the stage id when none
 * exists, change one flag and write the object back through the facade's Put, so the other flags
 * keep their stored values. A stage with no row reads as not cleared and with no stamps. IsOpen
 * joins this progress to the static Stage data through needId, and IsClearAllStamp walks a
 * province's stages via StageDao.
 */
using System;
using System.Collections.Generic;
using static EasySQLiteManager;

[Serializable]
public class StageStateDao {

    private static StageStateDao inst;

    public StageStateDao() {

    }

    public static StageStateDao GetInst() {
        if (inst == null) {
            inst = new StageStateDao();
        }
        return inst;
    }

    /// <summary>
    /// A null stage is closed and needId 0 means no prerequisite; otherwise the stage opens once
    /// the needed stage is cleared. Example: needId 5 with a stored row for stage 5 whose isClear
    /// is true makes the stage open.
    /// </summary>
    public bool IsOpen(Stage stage) {
        if (stage == null){
            return false;
        }
        if (stage.needId == 0) {
            return true;
        }
        if (IsClear(stage.needId)) {
            return true;
        }
        return false;
    }

    public bool IsClear(int stageId) {
        // Only isClear is selected, so the other properties of the returned object keep their
        // defaults.
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select isClear from StageState where stageId =" + stageId);
        if (dbSearch.Count == 0) {
            return false;
        }
        return dbSearch[0].isClear;
    }

    /// <summary>
    /// The stage must be non-null. With no row a fresh StageState is returned with all flags false
    /// and stageId 0.
    /// </summary>
    public StageState GetClearState(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select stamp1,stamp2,stamp3 from StageState where stageId =" + stage.id);
        if (dbSearch.Count == 0) {
            return new StageState();
        }
        return dbSearch[0];
    }

    public bool IsClearStamp1(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select stamp1 from StageState where stageId =" + stage.id);
        if (dbSearch.Count == 0) {
            return false;
        }
        return dbSearch[0].stamp1;
    }

    public bool IsClearStamp2(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select stamp2 from StageState where stageId =" + stage.id);
        if (dbSearch.Count == 0) {
            return false;
        }
        return dbSearch[0].stamp2;
    }

    public bool IsClearStamp3(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select stamp3 from StageState where stageId =" + stage.id);
        if (dbSearch.Count == 0) {
            return false;
        }
        return dbSearch[0].stamp3;
    }

    public void ClearStamp1(Stage stage) {
        // Selects every column so the written object carries the stored isClear and the other
        // stamps.
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select * from StageState where stageId =" + stage.id);
        StageState state;
        if (dbSearch.Count == 0) {
            state = new StageState();
            state.stageId = stage.id;
        }
        else {
            state = dbSearch[0];
        }
        state.stamp1 = true;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(state);
    }

    public void ClearStamp2(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select * from StageState where stageId =" + stage.id);
        StageState state;
        if (dbSearch.Count == 0) {
            state = new StageState();
            state.stageId = stage.id;
        }
        else {
            state = dbSearch[0];
        }
        state.stamp2 = true;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(state);
    }

    public void ClearStamp3(Stage stage) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select * from StageState where stageId =" + stage.id);
        StageState state;
        if (dbSearch.Count == 0) {
            state = new StageState();
            state.stageId = stage.id;
        }
        else {
            state = dbSearch[0];
        }
        state.stamp3 = true;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(state);
    }

    /// <summary>
    /// A null stage is ignored instead of throwing.
    /// </summary>
    public void ClearStage(Stage stage) {
        if (stage == null) {
            return;
        }
        this.ClearStageInt(stage.id);
    }
		
	/// <summary>
	/// True only if every stage of the province has all three stamps; it stops at the first missing
	/// one. The province needs at least one stage, because GetStages returns null for none.
	/// </summary>
	public bool IsClearAllStamp(EnumProvince province) {
		var stages = StageDao.GetInst().GetStages(province);
        foreach (var stage in stages) {
            var state = this.GetClearState(stage);
            if (!state.stamp1) {
                return false;
            }
            if (!state.stamp2) {
                return false;
            }
            if (!state.stamp3) {
                return false;
            }
        }
        return true;
	}

    /// <summary>
    /// Sets only isClear; any stamps already stored are kept.
    /// </summary>
    public void ClearStageInt(int stageId) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select * from StageState where stageId =" + stageId);
        StageState state;
        if (dbSearch.Count == 0) {
            state = new StageState();
            state.stageId = stageId;
        }
        else {
            state = dbSearch[0];
        }
        state.isClear = true;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(state);
    }

    /// <summary>
    /// Writes a row with isClear false even when none existed before.
    /// </summary>
    public void UnClearStage(int stageId) {
        List<StageState> dbSearch = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.Select<StageState>("Select * from StageState where stageId =" + stageId);
        StageState state;
        if (dbSearch.Count == 0) {
            state = new StageState();
            state.stageId = stageId;
        }
        else {
            state = dbSearch[0];
        }
        state.isClear = false;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(state);
    }

    public void _ClearAllState() {
        // Deletes every StageState row; afterwards every read in this class reports false.
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.DeleteAll<StageState>();
    }

    /// <summary>
    /// Marks each stage from the static table as cleared; GetAll returns null when the table is
    /// empty.
    /// </summary>
    public void _TrueAllState() {
        List<Stage> dbSearch = StageDao.GetInst().GetAll();
        foreach (var stage in dbSearch) {
            this.ClearStage(stage);
        }
    }
}
