/*
 * StageState is the per-stage progress row kept in the dynamic database, keyed by stageId, with a
 * clear flag and three stamp flags; CreateTabel creates its table with the flags as INTEGER
 * columns.
 */
using static EasySQLiteManager;
using UnityEngine;

public class StageState {

    public StageState() {
    }

    [EasySQLiteManager.PrimaryKey]
    public int stageId { get; set; }

    public bool isClear { get; set; }

	public bool stamp1 { get; set; }

	public bool stamp2 { get; set; }

	public bool stamp3 { get; set; }

    public static void CreateTabel() {
        string query = "CREATE TABLE \"StageState\" (\"stageId\" INTEGER PRIMARY KEY NOT NULL, \"isClear\" INTEGER,\"stamp1\" INTEGER,\"stamp2\" INTEGER,\"stamp3\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(query);
    }
}
