/*
 * Supplies the category-specific answers for category 4 questions, whose content comes from
 * CenterTestDao records keyed by testId. The category has no segments, levels or vocabulary count,
 * so those members return fixed placeholders. The popup methods open the shared popups with the
 * testId where other categories pass a segment id. Question lists come from one SQL query over
 * QuestionIndex joined to QuestionState, and GetQuestion then rebuilds each listed entry into a
 * Question from its test record.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudyCenterFactory : StudyAbstractFactory{

	public StudyCenterFactory(){
	}
    
	public string GetVocabularyLabel() {
		return "-";
	}
	public bool IsCenterPosition(int formId){
		return false;
	}
    public GameObject ShowCategoryDetail(){
        return SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCategoryDetailCenter",1);
    }
    public string GetGenreTitle (Question question) {
        return "センター";
    }

    public int GetLevel () {
        return 0;
    }

    public int GetMaxLevel () {
        return 0;
    }
    public ISegment GetSegment(int segmentId){
		return null;
	}

	public string GetQuestionTitle (Question question) {
		// The prompt is chosen by the test's typeId, not by formId as in the other categories; any
		// id other than 1 to 3 logs and falls through to the "error" string.
		switch(question.typeId){
		case 1:
			return "(  )内の発音が\n他の三つと異なるものを選びなさい。";
		case 2:
			return "第一アクセントが\n他の三つと異なるものを選びなさい。";
		case 3:
			return "(  )に当てはまるものを選びなさい。";
		default:
			Debug.Log ("error");
			break;
		}
		return "error";
	}
	public int GetVocabulary()
	{
		return 0;
	}
	public string GetLevelName()
	{
		return "なし";
	}

	public string GetLevelName(int level)
	{
		return "なし";
	}
	public EnumQuestionType GetGenreTypeId(Question question)
	{
		// A straight cast, so stored typeId values must line up with EnumQuestionType members; an
		// id with no matching member still casts without error.
		return (EnumQuestionType)question.typeId;
	}
	public string GetSegmentTitle (int segmentId) {
        return "error";
    }
    public string GetSegmentTitleByTestId(int testId){
        return null;
    }
	/// <summary>
	/// Unlike the segment-based categories, the argument here is a testId, and the type comes from
	/// the test record itself.
	/// </summary>
	public int GetTypeId (int testId) {
		return CenterTestDao.GetInst().Get(testId).typeId;
	}

	public void ShowPopUpSegmentDetail (Question question,bool hideReport) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
        // The testId is passed where other categories pass a segment id, since these tests have no
        // segment; null means no follow-up callback is given.
        controller.Show(EnumCategory.Center,question.testId,null,hideReport);
	}

	public string GetSegmentTitle (Question question) {
        return CenterTestDao.GetInst().Get(question.testId).GetTitle();
	}

    public void ShowPopUpQuestionDetail (QuestionState testQuestionState,EnumReviewType reviewType) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetailForReview",1).GetComponent<PopUpQuestionDetailForReviewController>();
        controller.Show(testQuestionState,reviewType);
    }
    
    /// <summary>
    /// needOnlyEnglish and levelSetting are ignored, so every category 4 row is a candidate.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0) {
		// Rows with no QuestionState yet get 0 from COALESCE, so unanswered items sort first.
		// Speedy answers count double, so speedyCount 1 and correctCount 2 scores 4 and sorts
		// after a row scoring 3. Ties go to higher levelId, then unmastered, then starred, then
		// random, and Limit keeps the first limitCount rows.
		var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
            "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category " +
            "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
            "Where  QuestionIndex.category=" + 4 +
            " ORDER BY COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, levelId desc, COALESCE(masterFlag,0) asc, COALESCE(starFlag,0) desc, RANDOM() Limit " + limitCount + ";");
		return questionIndexList;
	}

	public string GetQuestionRecordTitle (int testId) {
        return CenterTestDao.GetInst().Get(testId).subjectId;
    }
    
    public string GetSegmentRecordTitle (int segmentId) {
        return "error";
    }

    public string GetCategoryName() {
        return "センター";
    }
    public string GetCategoryLongName() {
        return "センター試験(改題)";
    }

    /// <summary>
    /// Ids 1 to 3 match the cases in GetQuestionTitle and the 3 from GetMaxTypeCount; 0 has its own
    /// label in addition to these.
    /// </summary>
    public string GetTypeName(int typeId){
        switch(typeId){
        case 0:
            return "すべて";           
        case 1:
            return "発音";
        case 2:
            return "アクセント";
        case 3:
            return "文法";
        default:
            Debug.LogError("error"+typeId);
            return "error";
        }
    }
    public int GetMaxTypeCount(){
        return 3;
    }
    /// <summary>
    /// The record is read once and copied field by field; category 4 here must match the filter in
    /// CreateQuestionIndexList so a listed index comes back through StudyFactory.GetQuestion to
    /// this factory.
    /// </summary>
    public Question GetQuestion(int testId, int formId) {
        var question = new Question();
        var test = CenterTestDao.GetInst().Get(testId);
        question.category = 4;
        question.testId = testId;
        question.formId = formId;
        question.levelId = test.levelId;
        question.typeId = test.typeId;
        // questionTitleId takes the formId directly, and subjectId takes the correct answer text.
        question.questionTitleId = formId;
        question.subjectId = test.answer;
        question.question = test.question;
        question.answer = test.answer;
        question.miss1 = test.miss1;
        question.miss2 = test.miss2;
        question.miss3 = test.miss3;
        question.questionJp = test.questionJp;
        question.answerJp = test.answerJp;
        question.miss1Jp = test.miss1Jp;
        question.miss2Jp = test.miss2Jp;
        question.miss3Jp = test.miss3Jp;
        question.explanation = test.explanation;
        // The sound fields reuse the displayed question and choice text; no separate sound columns
        // are read here.
        question.soundQuestion = test.question;
        question.soundAnswer = test.answer;
        question.soundMiss1 = test.miss1;
        question.soundMiss2 = test.miss2;
        question.soundMiss3 = test.miss3;
        return question;
    }
}
