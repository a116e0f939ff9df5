/// <summary>
/// Row of the Tips table: id is the primary key, and each row has a turn number, title and detail
/// text.
/// </summary>
public class Tips
{
	public Tips()
	{
	}

	/// <summary>ID</summary>
	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }

	/// <summary>ターン</summary>
	public int turn { get; set; }

	/// <summary>タイトル</summary>
	public string title { get; set; }

	/// <summary>詳細</summary>
	public string detail { get; set; }
}
