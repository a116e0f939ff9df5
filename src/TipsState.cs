/// <summary>
/// Row type holding only an id. CreateTabel creates its one-column table in the dynamic database
/// without IF NOT EXISTS, so the statement fails if the table already exists.
/// </summary>
public class TipsState
{
	public TipsState()
	{
	}

	/// <summary>ID</summary>
	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }

	/// <summary>テーブルを作る</summary>
	public static void CreateTabel()
	{
		string query =
			 "CREATE TABLE \"TipsState\" " +
			 "(\"id\" INTEGER PRIMARY KEY NOT NULL)";

		SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery(query);
	}
}
