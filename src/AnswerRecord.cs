using UnityEngine;

/// <summary>
/// One stored answer; each Put inserts a new row.
/// </summary>
public class AnswerRecord : IDataBaseInsertable
{
    /// <summary>
    /// Several rows can share a testId; GetByTestId returns them all.
    /// </summary>
    public int testId { get; set; } 
    [EasySQLiteManager.PrimaryKey]
	public int id { get; set; } // row id, set by InsertDB
	public int state { get; set; }
	public int exploreCount { get; set; }
	public int selection { get; set; }
	public double time { get; set; }

    /// <summary>
    /// Logs every public property name and value for debugging.
    /// </summary>
    public void LogAll()
    {
        System.Type myType = this.GetType();
        System.Reflection.PropertyInfo[] props = myType.GetProperties();
        foreach (System.Reflection.PropertyInfo f in props)
        {
            Debug.Log("f.Name;" + f.Name + " value:" + f.GetValue(this, null));
        }
    }
}
