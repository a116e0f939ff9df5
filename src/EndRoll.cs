/*
 * Row type for an SQLite table with a string primary key id, holding text fields and a cardId.
 */
using UnityEngine;

public class Endroll {
    
    [EasySQLiteManager.PrimaryKey]
    public string id { get; set; }
    public string text { get; set; }
    public string comment { get; set; }
    public string shape { get; set; }
    public string explore { get; set; }
    public int cardId { get; set; }
}
