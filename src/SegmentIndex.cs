/*
 * Rebuilds the SegmentIndex table in the dynamic database from the segment tables of the static
 * database. Each segment is tagged with a category number: 1 for WordTest, 2 for GrammerSegment, 3
 * for PronunciationSegment and 5 for ToeicWord. Each row's id is "category_segmentId".
 */
using System.Collections.Generic;

public class SegmentIndex
{
    public SegmentIndex() { }

	[EasySQLiteManager.PrimaryKey]
	public string id { get; set; }
	public int category { get; set; }
	public int segmentId { get; set; }
	public int levelId { get; set; }
	public int typeId { get; set; }

	public static void CreateTabel()
	{
		string key = "CREATE TABLE \"SegmentIndex\" (\"id\" TEXT PRIMARY KEY  NOT NULL, \"category\" INTEGER,\"segmentId\" INTEGER,\"levelId\" INTEGER,\"typeId\" INTEGER)";
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery (key);
	}

	public static void UpdateTable()
	{
		// The table is emptied first, so a repeated run does not insert duplicate primary-key ids.
		StorageManagerFacade.Instance.DeleteAllDB<SegmentIndex>();
			
		List<SegmentIndex> segmentIndexList = StorageManagerFacade.Instance.staticDB.Select<SegmentIndex>("Select segmentId,typeId,levelId From WordTest");
		// Each source's inserts are grouped in one BEGIN ... COMMIT transaction.
		StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
		foreach(SegmentIndex item in segmentIndexList)
		{
			Insert(1,item.segmentId,item.levelId,item.typeId);
		}
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");


		List<SegmentIndex> segmentIndexList_ = StorageManagerFacade.Instance.staticDB.Select<SegmentIndex>("Select segmentId,typeId,levelId From GrammerSegment");
		StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
		foreach(SegmentIndex item_ in segmentIndexList_)
		{
			Insert(2,item_.segmentId,item_.levelId,item_.typeId);
		}
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");


		// PronunciationSegment is read without levelId, so these rows take whatever levelId each
		// mapped item holds.
		List<SegmentIndex> segmentIndexList1 = StorageManagerFacade.Instance.staticDB.Select<SegmentIndex>("Select segmentId,typeId From PronunciationSegment");
		StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
		foreach(SegmentIndex item1 in segmentIndexList1)
		{
			Insert(3,item1.segmentId,item1.levelId,item1.typeId);
		}
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");

		
		List<SegmentIndex> segmentIndexList2 = StorageManagerFacade.Instance.staticDB.Select<SegmentIndex>("Select segmentId,typeId,levelId From ToeicWord");
		StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose("BEGIN;");
		foreach(SegmentIndex item2 in segmentIndexList2)
		{
			Insert(5,item2.segmentId,item2.levelId,item2.typeId);
		}
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery("COMMIT;");
	}
	/// <summary>
	/// The first two placeholders form the id and the rest fill the columns, so Insert passes
	/// category and segmentId twice: category 2, segment 15, level 3, type 1 gives
	/// ('2_15',2,15,3,1).
	/// </summary>
	private const string format = "INSERT INTO SegmentIndex (id,category,segmentId,levelId,typeId) values ('{0}_{1}',{2},{3},{4},{5});";
	static void Insert(int category,int segmentId,int levelId,int typeId)
	{
		StorageManagerFacade.Instance.dynamicDB.ExecuteWithoutClose(string.Format(format,category, segmentId,category, segmentId, levelId,typeId));
	}
}
