/*
 * Holds one state value per achievement id in the dynamic database, and CreateTabel runs the
 * CREATE TABLE statement for the table those rows are stored in.
 */
using UnityEngine;

public class AchievementListState
{
    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public int state { get; set; }

    /// <summary>
    /// Creates the tabel.
    /// </summary>
    public static void CreateTabel()
    {
        var q = "CREATE TABLE \"AchievementListState\" (\"id\" INTEGER PRIMARY KEY NOT NULL, \"state\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(q);
    }
}
