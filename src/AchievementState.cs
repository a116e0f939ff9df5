/*
 * Progress counters for one achievement id, stored in the dynamic database: daily, weekly and
 * monthly counters plus onceCount, which AchievementStateDao's Refresh methods leave untouched.
 * CreateTabel creates the matching table.
 */
using UnityEngine;

public class AchievementState
{
    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public int daylyCount { get; set; }
    public int weeklyCount { get; set; }
    public int monthlyCount { get; set; }
    public int onceCount { get; set; }

    /// <summary>
    /// Creates the tabel.
    /// </summary>
    public static void CreateTabel()
    {
        var q = "CREATE TABLE \"AchievementState\" (\"id\" INTEGER PRIMARY KEY NOT NULL, \"daylyCount\" INTEGER,\"weeklyCount\" INTEGER,\"monthlyCount\" INTEGER,\"onceCount\" INTEGER)";
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(q);
    }
}
