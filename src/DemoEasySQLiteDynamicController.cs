/*
 * Shows an immediate-mode GUI over a SQLite table of items held in dynamicDB. Start creates the
 * DynamicItem table if it is absent and loads the rows. OnGUI then re-queries the rows on every
 * call and draws each one with Update and Delete buttons, plus a form for inserting a new row.
 * Typed text lives in the id, itemName and count string fields and in the per-row countList
 * buffer, which UpdateList sizes to the current row count. Inserts and updates only reach
 * dynamicDB after their text parses as an int.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class DemoEasySQLiteDynamicController : MonoBehaviour {

    /// <summary>
    /// Set from outside this class; every table check, read and write below goes through it.
    /// </summary>
    public EasySQLiteManager dynamicDB;

    /// <summary>
    /// Row type for the DynamicItem table, whose property names match the columns CreateTable
    /// declares; id is marked as the primary key.
    /// </summary>
    class DynamicItem
    {
        [EasySQLiteManager.PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; }
    }

    void Start()
    {
        if (!dynamicDB.ExistTable<DynamicItem>())
        {
            CreateTable();
        }
        UpdateList();
    }
    void CreateTable() {
        // Column names and types mirror DynamicItem's properties so Select and Insert can map
        // between them.
        string SQL = "CREATE TABLE \"DynamicItem\" (\"id\" INTEGER PRIMARY KEY NOT NULL, \"name\" Text,\"count\" INTEGER)";
        dynamicDB.ExecuteNonQuery(SQL);
    }
    void InsertRecord()
    {
        DynamicItem item = new DynamicItem();
        // Both fields are parsed as ints, so an empty or dotted entry is skipped before anything is
        // inserted.
        int parsedId, parsedCount;
        if (!int.TryParse(id, out parsedId) || !int.TryParse(count, out parsedCount))
        {
            return;
        }
        item.id = parsedId;
        item.name = itemName;
        item.count = parsedCount;
        dynamicDB.Insert(item);
    }
    void DeleteRecord(DynamicItem item)
    {
        dynamicDB.Delete(item);
    }
    void UpdateRecord(DynamicItem item)
    {
        dynamicDB.UpdateRecord(item);
    }
    List<DynamicItem> QueryRecord()
    {
        return dynamicDB.Select<DynamicItem>("Select * from DynamicItem");
    }

    /// <summary>
    /// One edit buffer per listed row, indexed like list; UpdateList allocates it and OnGUI fills
    /// null slots with empty strings before use.
    /// </summary>
    string[] countList;
	string itemName = string.Empty;
	string count = string.Empty;
	string id = string.Empty;
	
	private List<DynamicItem> list;
	
	void OnGUI()
	{

		GUI.Box(new Rect(20, 10, 440, 500), string.Empty);
		GUI.Box(new Rect(30, 20, 420, 200), string.Empty);
		GUI.Box(new Rect(70, 300, 350, 200), string.Empty);
		
		// Group origin is offset from the screen centre, e.g. on a 1920x1080 screen it sits at
		// (770, 270); the row and form Rects below are relative to it.
		GUI.BeginGroup(new Rect(Screen.width/2 - 190, Screen.height/2 - 270, 1000, 1000));
	
		// Re-queried on each OnGUI call, so inserts, updates and deletes show up on the next
		// repaint.
		list = QueryRecord();
		for (int i = 0; i < list.Count; i++)
		{
			// Rows are stacked 25 pixels apart, so row 2 is drawn at y = 50 within the group.
			GUI.Label(new Rect(10, (i)*25, 100, 20), list[i].id.ToString());
			GUI.Label(new Rect(40, (i)*25, 100, 20), list[i].name);
			GUI.Label(new Rect(130, (i)*25, 150, 20), list[i].count.ToString());
			
			if (countList[i] == null)
			{
				countList[i] = string.Empty;
			}
			// Keeps only digits and dots typed in the per-row box; a dot or an empty box is not
			// written back.
			countList[i] = Regex.Replace(GUI.TextArea(new Rect(300, (i)*25, 60, 20),countList[i]), "[^.0-9]", string.Empty);
			if (GUI.Button(new Rect(230, (i)*25,60, 20), "Update"))
             {
				int newCount;
				if (int.TryParse(countList[i], out newCount))
				{
					list[i].count = newCount;
					UpdateRecord(list[i]);
				}
				// Resets only the insert form; the row's countList entry keeps its text.
				Clear();
				
			}else if (GUI.Button(new Rect(160, (i)*25,60, 20), "Delete"))
			{
				DeleteRecord(list[i]);
			}
    	
		}
		
		GUI.Label(new Rect(100, 300, 100, 20), "Id: ");
		id = Regex.Replace(GUI.TextArea(new Rect(200, 300, 100, 20),id), "[^.0-9]", string.Empty);

		GUI.Label(new Rect(100, 320, 100, 100), "ItemName: ");
		// The third argument caps the name at 20 characters.
		itemName = GUI.TextArea(new Rect(200, 320, 100, 20),itemName, 20);

		GUI.Label(new Rect(100, 340, 100, 100), "Stock");
		count = Regex.Replace(GUI.TextArea(new Rect(200, 340, 100, 20),count), "[^.0-9]", string.Empty);
		
		
		if(GUI.Button(new Rect(140, 400, 100, 40), "Insert"))
		{
			InsertRecord();
			UpdateList();
			Clear();
			
		}
		
		GUI.contentColor = Color.yellow;
		GUI.Label(new Rect(135, 265, 180, 30), "Please input all fields");
		
		for (int i = 0; i < list.Count; i++)
		{
			// Compares text, so a typed "007" does not match a stored id of 7.
			if (list[i].id.ToString() == id)
			{
				GUI.Label(new Rect(300, 180, 150, 30), "Id already exist");
			}
		}
    	
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Empties the three insert-form fields so the boxes start blank on the next repaint.
	/// </summary>
	void Clear()
	{
		id = string.Empty;
		itemName = string.Empty;
		count = string.Empty;
	}
	/// <summary>
	/// Reloads the rows and gives every row a fresh, empty edit buffer; Start and the Insert button
	/// call it.
	/// </summary>
	void UpdateList()
	{
	   list = QueryRecord();
        countList = new string[list.Count];
	}
}
