/*
 * Row shape for AchievementList entries, which AchievementListStateDao reads from the static
 * database by kindId when it resets achievement states.
 */
using UnityEngine;

public class AchievementList
{
    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public int kindId { get; set; }
    public int typeId { get; set; }
    public int amount { get; set; }
    public string stageId { get; set; }
    public int needId { get; set; }
    public int presentType { get; set; }
    public int presentAmount { get; set; }
}
