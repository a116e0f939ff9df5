/// <summary>
/// Row model for the Word table, keyed by id for EasySQLiteManager.
/// </summary>
public class Word {
	public Word ()
	{
	}
	[EasySQLiteManager.PrimaryKey]
	public int id{ get; set; }
	public string word { get; set; }
	public string japanese { get; set; }
	public int level { get; set; }
}
