/// <summary>
/// Row of the Tweet table: a text grouped by type and keyed by id.
/// </summary>
public class Tweet
{
	public Tweet()
	{
	}

	/// <summary>ID</summary>
	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }

	/// <summary>タイプ</summary>
	public string type { get; set; }

	/// <summary>ツイート文</summary>
	public string text { get; set; }
}
