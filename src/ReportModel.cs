/*
 * Keeps one row of daily study statistics per day, keyed by the local date as a yyyyMMdd integer.
 * Each CountUp method reads the day's counter, creates the row through Init or InitBefore when the
 * read returns -1, and writes the incremented value with an UPDATE. Getters turn -1 into 0. Word
 * and grammar level snapshots go into yesterday's row, which CheckYesterday creates when it is
 * absent.
 */
using System;


public class ReportModel
{
    public ReportModel() { }

	[EasySQLiteManager.PrimaryKey]
	public int date { get; set; }
	public int questionNo { get; set; }
	public int factoryNo { get; set; }
	public int reviewNo { get; set; }
	public int glNo { get; set; }
	public int wlNo { get; set; }

	public static void CreateTabel()
	{
		string key = "CREATE TABLE \"ReportModel\" (\"date\" INTEGER PRIMARY KEY NOT NULL, \"questionNo\" INTEGER,\"factoryNo\" INTEGER,\"reviewNo\" INTEGER,\"glNo\" INTEGER,\"wlNo\" INTEGER)";
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery (key);
	}

	public static void Insert(int dateBefore,int questionNo,int factoryNo)
	{
		// Insert marks reviewNo, wlNo and glNo as -1, meaning not recorded, while Init leaves
		// reviewNo at its default 0.
		int date = int.Parse(DateTime.Now.AddDays(-dateBefore).ToString("yyyyMMdd"));
		ReportModel report = new ReportModel();
		report.date = date;
		report.questionNo = questionNo;
		report.factoryNo = factoryNo;
		report.reviewNo = -1;
		report.wlNo = -1;
		report.glNo = -1;

		StorageManagerFacade.Instance.Put(report);
	}

	public static ReportModel Get(int date)
	{
		return StorageManagerFacade.Instance.QueryDynamicDBSingle<ReportModel> ("Select * from ReportModel Where date = " + date);
	}

	/// <summary>
	/// 获取累计做题总量
	/// </summary>
	public static int GetTotalQuestionNo()
	{
		return StorageManagerFacade.Instance.dynamicDB.SumField<ReportModel> ("questionNo");
	}

	/// <summary>
	/// 获取累计复习总量
	/// </summary>
	public static int GetTotalReviewNo()
	{
		// Rows created by Insert hold -1 in reviewNo, so -1 is left out of this sum.
		return StorageManagerFacade.Instance.dynamicDB.SumField<ReportModel> ("reviewNo", "Where reviewNo != -1");
	}


	private static int GetKey()
	{
		return int.Parse (DateTime.Now.ToString("yyyyMMdd"));
	}

	private static int GetKeyBefore(int before)
	{
		return int.Parse (DateTime.Now.AddDays(-before).ToString("yyyyMMdd"));
	}

	private static int GetYesterdayKey()
	{
		return int.Parse (DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
	}
	/// <summary>
	/// 获取今日工厂量
	/// </summary>
	public static int GetTodayFactoryNo()
	{
		int key = GetKey();
		// The code treats -1 from ExecuteSelectIntSingle as no row for that date, so a day with no
		// activity reads as 0.
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select factoryNo from ReportModel Where date = " + key);
		if(todays == -1)//新的一天首次获取
		{
			return 0;
		}
		return todays;
	}

	public static int GetWordLevel(int daybefore)
	{
		int key = int.Parse (DateTime.Now.AddDays(-daybefore).ToString("yyyyMMdd"));
		int yesterdayWordNo = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select wlNo from ReportModel Where date = " + key);
		// A missing row and a level left at -1 by Insert or Init both come back as -1.
		if(yesterdayWordNo == -1)
		{
			return -1;
		}
		return yesterdayWordNo;
	}

	public static int GetGrammerLevel(int daybefore)
	{
		int key = int.Parse (DateTime.Now.AddDays(-daybefore).ToString("yyyyMMdd"));
		int yesterdayWordNo = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select glNo from ReportModel Where date = " + key);
		if(yesterdayWordNo == -1)
		{
			return -1;
		}
		return yesterdayWordNo;
	}

	/// <summary>
	/// 获取今日回答总量
	/// </summary>
	public static int GetTodayQuestionNo()
	{
		int key = GetKey();
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select questionNo from ReportModel Where date = " + key);
		if(todays == -1)//新的一天首次获取
		{
			return 0;
		}
		return todays;
	}

	/// <summary>
	/// 获取昨日回答量
	/// </summary>
	public static int GetYesterdayQuestionNo()
	{
		int key = GetYesterdayKey ();
		int yesterdays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select questionNo from ReportModel Where date = " + key);
		if(yesterdays == -1)
		{
			return 0;
		}
		return yesterdays;
	}

	/// <summary>
	/// 获取昨日工厂量
	/// </summary>
	public static int GetYesterdayFactoryNo()
	{
		int key = GetYesterdayKey ();
		int yesterdays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select factoryNo from ReportModel Where date = " + key);
		if(yesterdays == -1)
		{
			return 0;
		}
		return yesterdays;
	}

	/// <summary>
	/// 获取昨日复习数
	/// </summary>
	public static int GetYesterdayReviewNo()
	{
		int key = GetYesterdayKey ();
		int yesterdays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select reviewNo from ReportModel Where date = " + key);
		if(yesterdays == -1)
		{
			return 0;
		}
		return yesterdays;
	}

	/// <summary>
	/// 统计今日做题数量
	/// </summary>
	public static void CountUpQuestionNo()
	{
		int key = GetKey();
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select questionNo from ReportModel Where date = " + key);
		// A missing row is created before the UPDATE, which would otherwise change nothing.
		// Counting then starts from 0, so the first answer of the day stores 1.
		if(todays == -1)//新的一天首次统计
		{
			Init ();
			todays = 0;
		}

		todays = todays + 1;
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET questionNo = " + todays + " Where date = " + key);
	}

	/// <summary>
	/// 统计今日完成工厂数量
	/// </summary>
	public static void CountUpFactoryNo()
	{
		int key = GetKey();
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select factoryNo from ReportModel Where date = " + key);
		if(todays == -1)//新的一天首次统计
		{
			Init ();
			todays = 0;
		}

		todays = todays + 1;
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET factoryNo = " + todays + " Where date = " + key);
	}

	/// <summary>
	/// 统计今日完成复习工厂数量
	/// </summary>
	public static void CountUpReviewNo()
	{
		int key = GetKey();
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select reviewNo from ReportModel Where date = " + key);
		if(todays == -1)//新的一天首次统计
		{
			// reviewNo can be -1 on an existing row made by Insert, so the row is checked before
			// Init to avoid putting a second row for the same date. Either way, counting restarts
			// at 0.
			if(Get (key) == null)
			{
				Init ();
			}
			todays = 0;
		}

		todays = todays + 1;
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET reviewNo = " + todays + " Where date = " + key);
	}
	/// <summary>
	/// 统计文法关卡
	/// </summary>
	/// <param name="nowNo"></param>
	public static void SetGlNo(int nowNo)
	{
		//昨日の報告
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET glNo = " + nowNo + " Where date = " + (GetYesterdayKey ()));
	}
	/// <summary>
	/// 统计词库关卡
	/// </summary>
	/// <param name="nowNo"></param>
	public static void SetWlNo(int nowNo)
	{
		//昨日の報告
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET wlNo = " + nowNo + " Where date = " + (GetYesterdayKey ()));
	}

	/// <summary>
	/// Starts today's row with wlNo and glNo at -1 and the other counters at 0.
	/// </summary>
	private static void Init()
	{
		ReportModel report = new ReportModel();
		report.date = GetKey();
		report.wlNo = -1;
		report.glNo = -1;
		StorageManagerFacade.Instance.Put(report);
	}

	private static void InitBefore(int before)
	{
		ReportModel report = new ReportModel();
		report.date = GetKeyBefore(before);
		report.wlNo = -1;
		report.glNo = -1;
		StorageManagerFacade.Instance.Put(report);
	}

	/// <summary>
	/// Creates yesterday's row when it is missing, because SetGlNo and SetWlNo only UPDATE
	/// yesterday's row and change nothing without it.
	/// </summary>
	public static void CheckYesterday()
	{
		ReportModel report = ReportModel.Get (GetYesterdayKey());
		if(report == null)
		{
			InitBefore(1);
		}
	}

	/// <summary>
	/// 统计指定日期的做题数量
	/// </summary>
	public static void CountUpQuestionNoBefor(int before,int amount)
	{
		int key = GetKeyBefore(before);
		int todays = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectIntSingle ("Select questionNo from ReportModel Where date = " + key);
		UnityEngine.Debug.Log ("nowNo:" + todays+"__"+before);
		if(todays == -1)//新的一天首次统计
		{
			InitBefore (before);
			todays = 0;
		}

		// Adds amount rather than 1 to the day that is before days back; with before 2, a stored 3
		// and amount 5, the row stores 8.
		todays = todays + amount;
		StorageManagerFacade.Instance.dynamicDB.ExecuteNonQuery ("UPDATE ReportModel SET questionNo = " + todays + " Where date = " + GetKeyBefore(before));
	}
}
