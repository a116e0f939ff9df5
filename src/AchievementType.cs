/*
 * Row with an id, phase and place ids, and display title and detail text.
 */
using UnityEngine;

public class AchievementType
{
    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public int phaseId { get; set; }
    public int placeId { get; set; }
    public string title { get; set; }
    public string detail { get; set; }
}
