/*
 * Supplies the word category's side of the study screens: labels, level and genre names, question
 * titles, popups, and the question lists and Question objects built from the word tables. Level
 * figures come from the stored "WordLevelSetting" flag, which holds a zero-based value; the
 * methods here add one before using it. CreateQuestionIndexList picks which question ids to ask by
 * querying QuestionIndex joined with QuestionState. GetQuestion then builds one Question from a
 * WordTest record and its QuestionIndex row. Lookups by id go through WordTestDao, and popups are
 * opened through PopUpManager.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 単語のファクトリークラス
/// </summary>
public class StudyWordFactory : StudyAbstractFactory
{

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StudyWordFactory()
	{
	}
	/// <summary>
	/// 覚えた単語数を取得する
	/// </summary>
	public string GetVocabularyLabel()
	{
		return "覚えた単語数";
	}
	/// <summary>
	/// Forms 1 to 4 return true; form 5 and any unknown form return false.
	/// </summary>
	public bool IsCenterPosition(int formId)
	{
		switch (formId)
		{
			case 1:
				return true;
			case 2:
				return true;
			case 3:
				return true;
			case 4:
				return true;
			case 5:
				return false;
			default:
				return false;
		}
	}
	/// <summary>
	/// ジャンル一覧ポップアップを表示する
	/// </summary>
	public GameObject ShowCategoryDetail()
	{
		return PopUpManager.Instance.ShowPopUp("PopUpCategoryDetailWord", 1, false, true);
	}

	/// <summary>
	/// タイトルを取得する
	/// </summary>
	public string GetGenreTitle(Question question)
	{
		return GetTypeName(question.typeId);
	}

	/// <summary>
	/// レベルを取得する
	/// </summary>
	public int GetLevel()
	{
		// The flag is stored zero-based, so a stored 0 (also the default when unset) gives level
		// 1.
		return GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
	}

	/// <summary>
	/// 最大レベルを取得する
	/// </summary>
	public int GetMaxLevel()
	{
		// Upper bound of the level scale; CreateQuestionIndexList uses it to stop widening its
		// level window.
		return 8;
	}

	/// <summary>
	/// 区切りを取得する
	/// </summary>
	public ISegment GetSegment(int segmentId)
	{
		return WordTestDao.GetInst().Get(segmentId);
	}

	/// <summary>
	/// タイトルを取得する
	/// </summary>
	public string GetQuestionTitle(Question question)
	{
		// Each formId maps to its own instruction text, and forms 3 and 4 carry Unity rich-text
		// color tags; any other form yields "error".
		switch (question.formId)
		{
			case 1:
				return "日本語と同様の適切な語句を選びなさい。";
			case 2:
				return "英語と同様の適切な語句を選びなさい。";
			case 3:
				return "<color=red>もっとも近い</color>意味を持つ語を選びなさい。";
			case 4:
				return "<color=blue>もっとも対照的な</color>意味を持つ語を選びなさい。";
			case 5:
				return "問題文全体の意味と同様の英語を選びなさい。";
			default:
				return "error";
		}
	}

	/// <summary>
	/// 語彙数を取得する
	/// </summary>
	public int GetVocabulary()
	{
		// Adds the Master-marked segment count at the current level to WordTestDao's count for
		// every lower level, so earlier levels count in full. Example: level 3 gives mastered-at-3
		// plus the counts for levels 1 and 2; at level 1 the loop does not run.
		int level = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
		int sum = SegmentStateDao.GetInst().GetCount(EnumCategory.Word, level, 0, EnumMark.Master);

		int sum2 = 0;
		for (int i = 1; i < level; i++)
		{
			sum2 += WordTestDao.GetInst().GetCount(i, 0);
		}
		int vocabulary = sum + sum2;
		return vocabulary;
	}

	/// <summary>
	/// レベル名を取得する
	/// </summary>
	public string GetLevelName()
	{
		int level = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
		return GetLevelName(level);
	}
	public string GetLevelName(int level)
	{
		// Levels above 8 are clamped to 8, 0 gives the all-levels label, and negative values fall
		// through to "error".
		if (level > 8)
		{
			level = 8;
		}
		switch (level)
		{
			case 0:
				return "すべて";
			case 1:
				return "小学生";
			case 2:
				return "中１";
			case 3:
				return "中２";
			case 4:
				return "中３";
			case 5:
				return "高１";
			case 6:
				return "高２";
			case 7:
				return "高３";
			case 8:
				return "難関";
			default:
				return "error";
		}
	}

	/// <summary>
	/// タイプを取得する
	/// </summary>
	public EnumQuestionType GetGenreTypeId(Question question)
	{
		// Casts the stored typeId straight to the enum with no range check.
		return (EnumQuestionType)question.typeId;
	}

	/// <summary>
	/// 辞書の文を取得する
	/// </summary>
	public string GetDictionaryText(int segmentId)
	{
		return WordTestDao.GetInst().Get(segmentId).GetTitle();
	}

	/// <summary>
	/// 単語を取得する
	/// </summary>
	public string GetSegmentTitle(int segmentId)
	{
		return WordTestDao.GetInst().Get(segmentId).GetTitle();
	}

	/// <summary>
	/// 単語を取得する
	/// </summary>
	public string GetSegmentTitleByTestId(int testId)
	{
		return WordTestDao.GetInst().Get(testId).GetTitle();
	}

	/// <summary>
	/// ジャンルを取得する
	/// </summary>
	public int GetTypeId(int segmentId)
	{
		return WordTestDao.GetInst().Get(segmentId).typeId;
	}

	/// <summary>
	/// 出題範囲詳細ポップアップを表示する
	/// </summary>
	public void ShowPopUpSegmentDetail(Question question, bool hideReview = false)
	{
		// Opens without animation and shows the segment detail for the question's testId, with no
		// callback.
		PopUpDetailSegmentController popUpController = PopUpManager.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment", 1).GetComponent<PopUpDetailSegmentController>();

		popUpController.Show(EnumCategory.Word, question.testId, null, hideReview);
	}

	/// <summary>
	/// 区切りタイトルを取得する
	/// </summary>
	public string GetSegmentTitle(Question question)
	{
		return WordTestDao.GetInst().Get(question.testId).GetTitle();
	}

	/// <summary>
	/// 問題詳細ポップアップを表示する
	/// </summary>
	public void ShowPopUpQuestionDetail(QuestionState testQuestionState, EnumReviewType reviewType)
	{
		PopUpDetailSegmentController popUpController = PopUpManager.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment", 1).GetComponent<PopUpDetailSegmentController>();
		// When the segment popup invokes this callback, a second popup opens and shows the same
		// question state with the given review type.
		popUpController.Show(EnumCategory.Word, testQuestionState.testId, () =>
			{
				PopUpQuestionDetailForReviewController innerController = PopUpManager.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetailForReview", 1).GetComponent<PopUpQuestionDetailForReviewController>();
				innerController.Show(testQuestionState, reviewType);
			}, false);
	}

	/// <summary>
	/// 問題IDのリストを作る
	/// </summary>
	public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0)
	{
		// Each question form has its own setting flag, and all default to on: enjp is form 1, jpen
		// form 2, syno form 3, anto form 4 and ende form 5, as mapped in the filter built below.
		bool anto = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ANTO", true);
		bool ende = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENDE", true);
		bool enjp = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_ENJP", true);
		bool jpen = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_JPEN", true);
		bool syno = GameFlagDao.GetInst().GetFlag("CATEGORY_SETTING_SYNO", true);

		// English-only mode overrides the stored settings, keeping forms 3, 4 and 5 and dropping
		// the two translation forms.
		if (needOnlyEnglish)
		{
			anto = true;
			ende = true;
			enjp = false;
			jpen = false;
			syno = true;
		}

		// If every form is switched off, forms 4 and 5 are turned back on, so the filter always
		// has at least one clause.
		if (!anto && !ende && !enjp && !jpen && !syno)
		{
			anto = true;
			ende = true;
		}

		// A levelSetting of 0 means the player's stored level, converted to one-based.
		if (levelSetting == 0)
		{
			levelSetting = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0) + 1;
		}
		// English-only mode never queries below level 5.
		if (needOnlyEnglish && levelSetting < 5)
		{
			levelSetting = 5;
		}

		string typeText = string.Empty;
		if (enjp)
		{
			typeText += " or QuestionIndex.formId = 1";
		}
		if (jpen)
		{
			typeText += " or QuestionIndex.formId = 2";
		}
		if (syno)
		{
			typeText += " or QuestionIndex.formId = 3";
		}
		if (anto)
		{
			typeText += " or QuestionIndex.formId = 4";

		}
		if (ende)
		{
			typeText += " or QuestionIndex.formId = 5";
		}
		// Substring(4) strips the leading " or " of the first clause, which the check above
		// guarantees exists. Example: forms 1 and 3 give " and (QuestionIndex.formId = 1 or
		// QuestionIndex.formId = 3)".
		typeText = " and (" + typeText.Substring(4) + ")";

		List<QuestionIndex> list;

		// Each pass takes questions whose levelId lies in the four levels from levelSetting-3 to
		// levelSetting. It orders unmastered first, then lowest speedyCount*2+correctCount, then
		// starred, then random; COALESCE ranks questions with no QuestionState row as zeros.
		// Example: starting at 8 with no rows, windows 5–8, 6–9, 7–10 and 8–11 are tried before
		// the loop stops.
		do
		{
			//問題リスト取得
			list =
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
					"Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
					"Where " +
					"levelId<=" + levelSetting +
					" and levelId >=" + (levelSetting - 3) +
					" and QuestionIndex.category=1" + typeText + " " +
					"ORDER BY COALESCE(masterFlag,0) asc, COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, COALESCE(starFlag,0) desc, RANDOM() Limit " + limitCount + ";");

			// If nothing matches, the window moves up one level and the query runs again. The loop
			// stops once rows are found or the window has passed the top level.
			levelSetting++;
		} while (list.Count == 0 && levelSetting - 3 <= GetMaxLevel());


		return list;
	}

	/// <summary>
	/// 記録画面で表示するタイトルを取得する
	/// </summary>
	public string GetQuestionRecordTitle(int testId)
	{
		return WordTestDao.GetInst().Get(testId).GetTitle();
	}

	/// <summary>
	/// 記録画面で表示する区切りタイトルを取得する
	/// </summary>
	public string GetSegmentRecordTitle(int segmentId)
	{
		return WordTestDao.GetInst().Get(segmentId).GetTitle();
	}

	/// <summary>
	/// 種別名を取得する
	/// </summary>
	public string GetCategoryName()
	{
		return "単語";
	}

	/// <summary>
	/// 種別名を取得する
	/// </summary>
	public string GetCategoryLongName()
	{
		return "受験単語";
	}

	/// <summary>
	/// ジャンル名を取得する
	/// </summary>
	public string GetTypeName(int typeId)
	{
		// Type ids 1 to 4 are parts of speech, matching GetMaxTypeCount. 0 is the all-types label,
		// and any other id logs an error and returns "error".
		switch (typeId)
		{
			case 0:
				return "すべて";
			case 1:
				return "名詞";
			case 2:
				return "動詞";
			case 3:
				return "形容詞";
			case 4:
				return "副詞他";
			default:
				Debug.LogError("error" + typeId);
				return "error";
		}
	}
	public int GetMaxTypeCount()
	{
		return 4;
	}

	/// <summary>
	/// Builds a word Question (category 1) from the WordTest record and the level stored in
	/// QuestionIndex.
	/// </summary>
	public Question GetQuestion(int testId, int formId)
	{
		Question question = new Question();
		WordTest wordTest = WordTestDao.GetInst().Get(testId);

		question.category = 1;
		question.testId = testId;
		question.formId = formId;
		// The QuestionIndex id is the text "category_testId_formId", e.g. "1_25_3" for test 25 in
		// form 3. A row must exist, since indexing an empty result throws.
		question.levelId = SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteSelectInt("Select levelId from QuestionIndex Where id = '" + string.Format("{0}_{1}_{2}", 1, testId, formId) + "'")[0];
		question.typeId = wordTest.typeId;
		question.questionTitleId = formId;

		// Form 1 uses the Japanese answer as subjectId; every other form uses the English answer.
		if (formId == 1)
		{
			question.subjectId = wordTest.answerJp;
		}
		else
		{
			question.subjectId = wordTest.answer;
		}

		// The WordTest getters choose the text for this form, so the question, the answer and the
		// three wrong choices all follow formId.
		question.question = wordTest.GetQuestion(formId);
		question.answer = wordTest.GetAnswer(formId);
		question.miss1 = wordTest.GetMiss1(formId);
		question.miss2 = wordTest.GetMiss2(formId);
		question.miss3 = wordTest.GetMiss3(formId);

		question.questionJp = wordTest.GetQuestionJp(formId);
		question.answerJp = wordTest.GetAnswerJp(formId);
		question.miss1Jp = wordTest.GetMiss1Jp(formId);
		question.miss2Jp = wordTest.GetMiss2Jp(formId);
		question.miss3Jp = wordTest.GetMiss3Jp(formId);

		question.soundQuestion = wordTest.GetQuestionSound(formId);
		question.soundAnswer = wordTest.GetAnswerSound(formId);
		question.soundMiss1 = wordTest.GetMiss1Sound(formId);
		question.soundMiss2 = wordTest.GetMiss2Sound(formId);
		question.soundMiss3 = wordTest.GetMiss3Sound(formId);

		question.explanation = string.Empty;

		return question;
	}

}
