/// <summary>
/// Row of the Tutorial table: an entry numbered by no within categoryId, with an animation id, a
/// position and text; id is the primary key.
/// </summary>
public class Tutorial
{
	public Tutorial()
	{
	}

	/// <summary>ID</summary>
	[EasySQLiteManager.PrimaryKey]
	public int id { get; set; }
	/// <summary>カテゴリID</summary>
	public int categoryId { get; set; }
	/// <summary>第何番か</summary>
	public int no { get; set; }
	/// <summary>アニメーション</summary>
	public string animationId { get; set; }
	/// <summary>ポジション</summary>
	public int position { get; set; }
	/// <summary>テキスト</summary>
	public string text { get; set; }
}
