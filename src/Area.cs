/*
 * Row shape for Area entries in the static database: names, the stories shown before and after the
 * area, the id of the area that must be cleared first, and a present.
 */
using UnityEngine;

public class Area
{
    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }
    public string name { get; set; }
    public string nameJp { get; set; }
    public int beforeStory { get; set; }
    public int afterStory { get; set; }
    public int needId { get; set; }
    public int presentType { get; set; }
    public int presentAmount { get; set; }

}
