/*
 * Draws a read-only table of the rows in staticDB's Item table. OnGUI draws the frame and column
 * headers at fixed positions, then selects all rows on each call and lays out id, name and count
 * for each one; nothing is written back.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoEasySQLiteStaticController : MonoBehaviour {

    public EasySQLiteManager staticDB;


    /// <summary>
    /// Row type for the Item table; property names are matched to the selected columns and id is
    /// marked as the primary key.
    /// </summary>
    public class Item
    {
        [EasySQLiteManager.PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; }
    }

    public void OnGUI()
    {
        GUI.Box(new Rect(30, 25, 400, 450), string.Empty);
        GUI.Box(new Rect(50, 40, 360, 30), string.Empty);

        GUI.Label(new Rect(60, 45, 100, 20), "Id Number   |");
        GUI.Label(new Rect(160, 45, 100, 20), "Item Name  ");
        GUI.Label(new Rect(300, 45, 100, 20), "|       Stocks  ");


        GUI.BeginGroup(new Rect(Screen.width / 2 - 160, Screen.height / 2 - 235, 1000, 1000));

        // Re-queried on every GUI call; each row is placed 22 pixels below the previous one, e.g.
        // row 3 at y = 66.
        List<Item> itemList = staticDB.Select<Item>("Select * from Item ");
        for (int i = 0; i < itemList.Count; i++)
        {
            GUI.Label(new Rect(1, (i) * 22, 100, 20), itemList[i].id.ToString());
            GUI.Label(new Rect(80, (i) * 22, 100, 20), itemList[i].name);
            GUI.Label(new Rect(260, (i) * 22, 150, 20), itemList[i].count.ToString());
        }

        GUI.EndGroup();
    }
   
	
}
