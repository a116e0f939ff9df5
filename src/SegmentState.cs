/// <summary>
/// Maps one row of the SegmentState table, which holds per-segment progress: last time, show and
/// correct counts, and master and star flags. CreateTabel issues the matching CREATE TABLE, with id
/// as a text primary key.
/// </summary>
public class SegmentState
{
	public SegmentState() { }

	[EasySQLiteManager.PrimaryKey]
	public string id { get; set; }
	public int categoryId { get; set; }
	public int segmentId { get; set; }
	public long time { get; set; }
	public int showCount { get; set; }
	public int correctCount { get; set; }
	public int masterFlag { get; set; }
	public int starFlag { get; set; }

	public static void CreateTabel()
	{
		string key = "CREATE TABLE \"SegmentState\" (\"id\" TEXT PRIMARY KEY  NOT NULL, \"categoryId\" INTEGER,\"segmentId\" INTEGER,\"time\" INTEGER,\"showCount\" INTEGER,\"correctCount\" INTEGER,\"masterFlag\" INTEGER,\"starFlag\" INTEGER)";
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery (key);
	}
}
