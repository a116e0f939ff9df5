/*
 * Reads and writes per-question answer state in the dynamic database and decides when a missed
 * question enters the spaced review cycle. Answer loads or creates a QuestionState keyed
 * "category_testId_formId", records the result, and on a miss flags it for review with its three
 * stage flags review0, review1 and review7 cleared. The review queries then select flagged rows
 * whose stage is unset and whose reviewTime is old enough. Whether a miss qualifies for review
 * depends on static settings that are loaded once from GameFlagDao. The count and list methods
 * share CreateWhere to filter by category, level, type and mark.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestionStateDao
{
	private static QuestionStateDao inst;

	/// <summary>
	/// Created on the first call and reused afterward; the DAO has no instance fields, only static
	/// ones, so every caller shares the same settings.
	/// </summary>
	public static QuestionStateDao GetInst()
	{
		if(inst == null)
		{
			inst = new QuestionStateDao();
		}
		return inst;
	}

	/// <summary>
	/// 获取所有复习中，达到复习条件的QuestionIndex列
	/// </summary>
	public List<QuestionIndex> GetReviewQuestionIndexList(int limit)
	{
		// Times are DateTime ticks divided by 1000000, which gives tenths of a second, the same
		// unit Answer writes to reviewTime; one day is 864000 units. A row is due when any unset
		// stage has waited long enough: review0 right away, review1 after one day, review7 after
		// seven days. Rows come back oldest reviewTime first, capped at limit.
		long time0 = DateTime.Now.AddDays(0).Ticks / 1000000;
		long time1 = DateTime.Now.AddDays(-1).Ticks / 1000000;
		long time7 = DateTime.Now.AddDays(-7).Ticks / 1000000;
		string key = string.Format("Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category From QuestionState INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and ((review0 = 0 and reviewTime < {0}) or (review1 = 0 and reviewTime < {1}) or (review7 = 0 and reviewTime < {2})) Order by reviewTime asc Limit {3};",time0,time1,time7,limit);
		return StorageManagerFacade.Instance.QueryDynamicDB<QuestionIndex>(key);
	}

	public List<string> GetLatestReviewStateList()
	{
		// Each of these three lists picks one stage: never reviewed; past stage 0 but not 1 and
		// over a day old; or past stages 0 and 1 but not 7 and over seven days old. Rows come back
		// newest reviewTime first.
		long time0 = DateTime.Now.AddDays(0).Ticks / 1000000;

		string key = string.Format("Select QuestionState.id From QuestionState INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 0 and reviewTime < {0} Order by reviewTime desc;",time0);
		return StorageManagerFacade.Instance.dynamicDB.ExecuteSelectString(key);
	}
	public List<string> GetOneWeekReviewStateList()
	{
		long time1 = DateTime.Now.AddDays(-1).Ticks / 1000000;

		string key = string.Format("Select QuestionState.id From QuestionState INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 1 and review1 = 0 and reviewTime < {0} Order by reviewTime desc;",time1);
		return StorageManagerFacade.Instance.dynamicDB.ExecuteSelectString(key);
	}
	public List<string> GetOneMonthReviewStateList()
	{
		long time7 = DateTime.Now.AddDays(-7).Ticks / 1000000;

		string key = string.Format("Select QuestionState.id From QuestionState INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 1 and review1 = 1 and review7 = 0 and reviewTime < {0} Order by reviewTime desc;",time7);
		return StorageManagerFacade.Instance.dynamicDB.ExecuteSelectString(key);
	}
	public int CountLatestReviewStateList()
	{
		long time0 = DateTime.Now.AddDays(0).Ticks / 1000000;

		// CountDynamicRecord receives only the join and Where tail, not a Select, so the text
		// starts at INNER JOIN. The stage conditions match the corresponding list methods.
		string key = string.Format("INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 0 and reviewTime < {0} Order by reviewTime asc;",time0);
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionState>(key);
	}
	public int CountOneWeekReviewStateList()
	{
		long time1 = DateTime.Now.AddDays(-1).Ticks / 1000000;

		string key = string.Format("INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 1 and review1 = 0 and reviewTime < {0} Order by reviewTime asc;",time1);
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionState>(key);
	}
	public int CountOneMonthReviewStateList()
	{
		long time7 = DateTime.Now.AddDays(-7).Ticks / 1000000;

		string key = string.Format("INNER JOIN QuestionIndex On QuestionIndex.id = QuestionState.id Where reviewFlag =1 and review0 = 1 and review1 = 1 and review7 = 0 and reviewTime < {0} Order by reviewTime desc;",time7);
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionState>(key);
	}

	public void Put(QuestionState testState)
	{
		StorageManagerFacade.Instance.Put(testState);
	}

	public void UpdateAllTestState(List<QuestionState> testState)
	{
		StorageManagerFacade.Instance.UpdateDynamic(testState);
	}

	public QuestionState Get(int category,int testId,int formId)
	{
		// Builds the id the same way Answer does, so category 1, test 12, form 3 looks up
		// "1_12_3". Returns null when no row matches, otherwise the first row.
		var result = StorageManagerFacade.Instance.QueryDynamicDB<QuestionState>("Select * From QuestionState Where id ='" + category + "_" + testId + "_" + formId + "';");
		if (result.Count == 0)
		{
			return null;
		}
		return result[0];
	}

	public QuestionState Get(string id)
	{
		// Single quotes are doubled so an id containing ' stays inside the SQL string literal; a
		// null id stays null. A miss is logged before null is returned.
		string safeId = id == null ? null : id.Replace("'", "''");
		var result = StorageManagerFacade.Instance.QueryDynamicDB<QuestionState>("Select * From QuestionState Where id ='" + safeId + "';");
		if (result.Count == 0)
		{
			UnityEngine.Debug.Log("error" + id);
			return null;
		}
		return result[0];
	}
	/// <summary>
	/// These settings are cached for all calls and stay fixed until InitState runs again; doneInit
	/// makes IsNeedReview load them on first use.
	/// </summary>
	private static bool enableWord;
	private static bool enableGrammer;
	private static bool enablePronunciation;
	private static bool enableCenter;
	private static bool enableToiecWord;
	private static int wordLevelSetting;
	private static int grammerLevelSetting;
	private static bool anto;//反穿
	private static bool ende;//英德
	private static bool enjp;//英日
	private static bool jpen;//日英
	private static bool syno;//同穿
	private static bool doneInit = false;

	public static void InitState(bool enableWord_,bool enableGrammer_, bool enablePronunciation_, bool enableCenter_, bool enableToiecWord_)
	{
		enableWord = enableWord_;
		enableGrammer = enableGrammer_;
		enablePronunciation = enablePronunciation_;
		enableCenter = enableCenter_;
		enableToiecWord = enableToiecWord_;

		// A stored value of 0 becomes 1, so IsNeedReview accepts only questions whose levelId is 1
		// or lower.
		wordLevelSetting = 1 + GameFlagDao.GetInst().GetInt("WordLevelSetting",0);
		grammerLevelSetting = 1 + GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0);
		// The five word-form switches default to true, so every form qualifies until one is turned
		// off.
		anto = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ANTO", true);
		ende = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENDE", true);
		enjp = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENJP", true);
		jpen = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_JPEN", true);
		syno = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_SYNO", true);
		doneInit = true;
	}
	public static void InitState()
	{
		// The category enables are read from CategoryEnable1 to CategoryEnable5, in the same order
		// as the five parameters, and default to false.
		bool enableWord_ = GameFlagDao.GetInst().GetFlag("CategoryEnable"+1,false);
		bool enableGrammer_ = GameFlagDao.GetInst().GetFlag("CategoryEnable"+2,false);
		bool enablePronunciation_ = GameFlagDao.GetInst().GetFlag("CategoryEnable"+3,false);
		bool enableCenter_ = GameFlagDao.GetInst().GetFlag("CategoryEnable"+4,false);
		bool enableToiecWord_ = GameFlagDao.GetInst().GetFlag("CategoryEnable"+5,false);
		InitState(enableWord_,enableGrammer_,enablePronunciation_,enableCenter_,enableToiecWord_);
	}
	private static bool IsNeedReview(Question question, EnumCategory category)
	{
		// Settings load lazily, so Answer works even if InitState was never called.
		if(!doneInit)
		{
			InitState();
		}
		switch(category)
		{
		case EnumCategory.Word:
			if(!enableWord)
			{
				return false;
			}
			if(question.levelId > wordLevelSetting)
			{
				return false;
			}
			// Word questions are also gated by form: forms 1 to 5 map to the enjp, jpen, syno,
			// anto and ende switches. An unknown form is logged and still counts as needing
			// review.
			switch(question.formId)
			{
			case 1:
				return enjp;
			case 2:
				return jpen;
			case 3:
				return syno;
			case 4:
				return anto;
			case 5:
				return ende;
			default:
				UnityEngine.Debug.LogError("crazy question.formId:" + question.formId);
				return true;
			}
		case EnumCategory.Grammer:
			if(!enableGrammer)
			{
				return false;
			}
			if(question.levelId > grammerLevelSetting)
			{
				return false;
			}
			return true;
		case EnumCategory.Pronunciation:
			return enablePronunciation;
		case EnumCategory.Center:
			return enableCenter;
		case EnumCategory.ToeicWord:
			return enableToiecWord;
		// Any unlisted category is logged and treated as needing review.
		default:
			UnityEngine.Debug.LogError("crazy category:" + category.ToString());
			return true;
		}

	}
	/// <summary>
	/// 回答问题后，把作答结果写入数据库。如果结果是不正确的，会将该问题设为复习。
	/// </summary>
	public void Answer(Question question, EnumCategory category, int testId, int formId, EnumQuizeResult state, int selection, long beforeDate = 0)
	{
		// The existing state is loaded first so that the counters and flags it carries survive; a
		// new state starts with showCount, masterFlag and starFlag at zero.
		QuestionState testState = Get((int)category, testId, formId);

		//空数据をセットする
		if (testState == null)
		{
			testState = new QuestionState();
			testState.id = ((int)category) + "_" + testId + "_" + formId;
			testState.category = (int)category;
			testState.testId = testId;
			testState.formId = formId;
			testState.showCount = 0;
			testState.masterFlag = 0;
			testState.starFlag = 0;
		}

		testState.time = DateTime.Now.Ticks / 1000000;
		testState.selection = selection;
		testState.state = (int)state;

		testState.AddResult(state);//10.0 update
		switch (state)
		{
		case EnumQuizeResult.DoubleCircle:
		case EnumQuizeResult.Correct:
			// A correct answer advances review only when the question is already flagged and
			// QuestionHolder reports a review session; other correct answers leave review state
			// untouched.
			if (testState.reviewFlag == 1 && QuestionHolder.IsReview())//10.0 update
			{
				testState.ReviewAuto();
			}
			break;
		case EnumQuizeResult.Wrong:
		case EnumQuizeResult.Pass:
		case EnumQuizeResult.TimeOver:
			if(IsNeedReview(question,category))
			{
				testState.reviewFlag = 1;
				// beforeDate backdates the miss by that many days. With beforeDate 1 the
				// reviewTime is already a day old, so the review1 condition in
				// GetReviewQuestionIndexList holds at the next query.
				testState.reviewTime = DateTime.Now.AddDays(-beforeDate).Ticks / 1000000; //間違えた時間
				// All three stage flags are cleared, so a repeated miss restarts the cycle from
				// stage 0.
				testState.review0 = 0;
				testState.review1 = 0;
				testState.review7 = 0;
			}
			break;
		}
		// The daily question counter goes up on every answer, whatever the result; the updated
		// state is then handed to TestStateHolder rather than stored here.
		ReportModel.CountUpQuestionNo();
		TestStateHolder.AddTestStateRecored(testState,question);//10.0 update
	}

	/// <summary>
	/// 根据设置的筛选条件，获取已回答的问题数量。
	/// </summary>
	public int GetAnsweredCount(EnumCategory category, int level, int typeId = 0, EnumMark mark = EnumMark.All)
	{
		string key = string.Empty;
		// Counting starts from QuestionState with an inner join, so questions that have no state
		// row are not counted.
		key += " Inner Join QuestionIndex On QuestionState.id = QuestionIndex.id";
		key += CreateWhere(category, level, typeId, mark);
		key += " ;";
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionState>(key);
	}

	/// <summary>
	/// 根据设置的筛选条件，获取总问题数量。
	/// </summary>
	public int GetTotalCount(EnumCategory category, int level, int typeId, EnumMark mark)
	{
		string key = string.Empty;
		// Counts every indexed question. QuestionState is joined only when a mark filter needs its
		// columns. The left outer join keeps unanswered questions with null state columns, so
		// UnMaster's COALESCE counts them while Master, Review and Star drop them.
		if (mark != EnumMark.All)
		{
			key += " Left Outer Join QuestionState On QuestionState.id = QuestionIndex.id";
		}
		key += CreateWhere(category, level, typeId, mark);
		key += " ;";
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionIndex>(key);
	}

	/// <summary>
	/// 获取完成数
	/// </summary>
	public int GetAllCount(EnumCategory category, int level, int typeId, EnumMark mark)
	{
		string key = string.Empty;
		// The inner join limits the count to questions that have state, counted on the
		// QuestionIndex side.
		key += " Inner Join QuestionState On QuestionState.id = QuestionIndex.id";
		key += CreateWhere(category, level, typeId, mark);
		key += " ;";
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionIndex>(key);
	}

	/// <summary>
	/// 获取正确数（不包括Pass、Wrong）
	/// </summary>
	public int GetCorrectCount(EnumCategory category, int level = 0, int typeId = 0, EnumMark mark = EnumMark.All)
	{
		string key = string.Empty;
		key += " Inner Join QuestionState On QuestionState.id = QuestionIndex.id";
        // Builds its own Where because the state condition is always present, so each later filter
        // appends with a plain and. Unlike CreateWhere, it has no UnMaster case.
        key += " Where QuestionState.state <= 2";
		if (category != EnumCategory.All)
		{
			key += " and QuestionIndex.category = " + (int)category;
		}
		if (level != 0)
		{
			key += " and QuestionIndex.levelId =" + level;
		}
		if (typeId != 0)
		{
			key += " and QuestionIndex.typeId = " + typeId;
		}

		switch (mark)
		{
			case EnumMark.Master:
				key += " and QuestionState.masterFlag = 1";
				break;
			case EnumMark.Review:
				key += " and QuestionState.reviewFlag = 1";
				break;
			case EnumMark.Star:
				key += " and QuestionState.starFlag = 1";
				break;
		}
		key += " ;";
		return StorageManagerFacade.Instance.CountDynamicRecord<QuestionIndex>(key);
	}

	/// <summary>
	/// 根据设置的筛选条件，随机获取QuestionIndex的ID。
	/// </summary>
	public List<int> GetRondomly(EnumCategory category, int level = 0, int typeId = 0, EnumMark mark = EnumMark.All)
	{
		string key = "Select QuestionState.testId From QuestionState";
		key += " INNER Join QuestionIndex On QuestionState.id = QuestionIndex.id";
		key += CreateWhere(category, level, typeId, mark);
		// SQLite's RANDOM() gives a fresh order of the matching testIds on each call.
		key += " ORDER BY RANDOM();";
		List<int> result = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectInt(key);
		if (result.Count == 0)
		{
			return new List<int>();
		}
		return result;
	}

	/// <summary>
	/// 根据设置的条件（时间、显示次数、正确次数、错误次数）筛选并排序QuestionIndex的ID。
	/// </summary>
	public List<string> GetList(EnumCategory category, int level, int typeId, EnumMark mark, EnumSortType sortType, EnumSort sort)
	{
		string key = "Select QuestionState.id From QuestionState";
			key += " INNER Join QuestionIndex On QuestionState.id = QuestionIndex.id";
		key += CreateWhere(category, level, typeId, mark);

		switch (sortType)
		{
			case EnumSortType.TimeSort://根据时间排序
				key += " ORDER BY time " + MyConst.GetSortName(sort) + ";";
				break;
			case EnumSortType.ShowCountSort://根据显示次数排序
				key += " ORDER BY showCount " + MyConst.GetSortName(sort) + ";";
				break;
			case EnumSortType.CorrectCountSort://根据正确次数排序
				// COALESCE turns null counters into 0 so the sum stays defined; a row with null
				// speedyCount and correctCount 4 sorts as 4.
				key += " ORDER BY COALESCE(speedyCount,0)+COALESCE(correctCount,0) " + MyConst.GetSortName(sort) + ";";
				break;
			case EnumSortType.WrongCountSort://根据错误次数排序
				key += " ORDER BY COALESCE(wrongCount,0)+COALESCE(passCount,0)+COALESCE(timeoverCount,0) " + MyConst.GetSortName(sort) + ";";
				break;
		}

		List<string> result = StorageManagerFacade.Instance.dynamicDB.ExecuteSelectString(key);
		if (result.Count == 0)
		{
			return new List<string>();
		}
		return result;
	}

	/// <summary>
	/// 创建WHERE语句
	/// </summary>
	private string CreateWhere(EnumCategory category, int level, int typeId, EnumMark mark)
	{
		// With no filter there is no Where clause at all, so callers can append the result
		// unconditionally.
		if (category == EnumCategory.All && level == 0 && typeId == 0 && mark == EnumMark.All)
		{
			return string.Empty;
		}
		string key = string.Empty;
		if (category != EnumCategory.All)
		{
			// Each filter adds a leading " and", and the first one is cut off at the end.
			key = " and QuestionIndex.category = " + (int)category;
		}
		if (level != 0)
		{
			key += " and QuestionIndex.levelId =" + level;
		}
		if (typeId != 0)
		{
			key += " and QuestionIndex.typeId =" + typeId;
		}

		switch (mark)
		{
			case EnumMark.Master:
				key += " and QuestionState.masterFlag = 1";
				break;
			case EnumMark.UnMaster:
				// COALESCE makes a null masterFlag, as on left-joined unanswered questions, count
				// as unmastered.
				key += " and COALESCE(QuestionState.masterFlag,0) = 0";
				break;
			case EnumMark.Review:
				key += " and QuestionState.reviewFlag = 1";
				break;
			case EnumMark.Star:
				key += " and QuestionState.starFlag = 1";
				break;
		}
		
		// Substring(4) drops the first " and": " and QuestionIndex.category = 1 and
		// QuestionIndex.levelId =2" becomes " Where  QuestionIndex.category = 1 and
		// QuestionIndex.levelId =2".
		key = " Where " + key.Substring(4);
		return key;
	}
}
