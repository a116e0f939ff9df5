/*
 * Serves TOEIC word questions (category 5), where one ToeicWordDao record is both the test and its
 * segment, so a testId is used wherever a segment id is needed. Levels appear only as names and
 * list filters, progress is the count of mastered segments, and type ids 1 to 5 have fixed names.
 * Two SQL queries over QuestionIndex and QuestionState pick index rows: one across all levels with
 * penalties for wrong answers, the other for a single levelId. GetQuestion builds a Question whose
 * subject and sound choices depend on formId.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudyToeicWordFactory : StudyAbstractFactory{

    public StudyToeicWordFactory(){
	}

	public string GetVocabularyLabel() {
		return "覚えた単語の数";
	}
	/// <summary>
	/// Returns true for every formId.
	/// </summary>
	public bool IsCenterPosition(int formId){
		return true;
	}
    public GameObject ShowCategoryDetail(){
        return SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCategoryDetailToeicWord",1);
    }
    public string GetGenreTitle (Question question) {
        return "TOEIC\n単語";
    }

    public int GetMaxLevel () {
        return 5;
    }
    public ISegment GetSegment(int segmentId){
        return ToeicWordDao.GetInst().Get(segmentId);
    }
    public string GetQuestionTitle (Question question) {
		// Only forms 1 and 2 exist; GetQuestion branches on the same two.
		switch(question.formId){
		case 1:
			return "日本語と同様の適切な語句を選びなさい。";
		case 2:
			return "英語と同様の適切な語句を選びなさい。";
		default:
			return "error";
		}
	}

	public int GetLevel()
	{
		return 0;
	}
	public int GetVocabulary()
	{
        // This counts mastered TOEIC word segments.
        var count =SegmentStateDao.GetInst().GetCount(EnumCategory.ToeicWord,0,0,EnumMark.Master);
		return count;
	}
	public string GetLevelName()
	{
		return GetLevelName(0);
	}

	public string GetLevelName(int level)
	{
        // 0 gets its own label; any other level shows as "Lv." plus the number, so 3 gives "Lv.3".
        if(level == 0){
            return "すべて";
        }
        return "Lv."+level;
	}
	public EnumQuestionType GetGenreTypeId(Question question)
	{
		return EnumQuestionType.ToeicWord;
	}	

	/// <summary>
	/// A segment's title is its English answer text.
	/// </summary>
	public string GetSegmentTitle (int segmentId) {
		return ToeicWordDao.GetInst().Get(segmentId).answer;
	}
    /// <summary>
    /// Logs an error and returns null for every testId.
    /// </summary>
    public string GetSegmentTitleByTestId (int testId) {
        Debug.LogError("todo");
        return null;
    }
    public int GetTypeId (int segmentId) {
		return ToeicWordDao.GetInst().Get(segmentId).typeId;
	}

	public void ShowPopUpSegmentDetail (Question question,bool hideReview = false) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
        // The testId is passed as the segment id because the record serves as both.
        controller.Show(EnumCategory.ToeicWord,question.testId,null,hideReview);
	}

	public string GetSegmentTitle (Question question) {
        return ToeicWordDao.GetInst().Get(question.testId).answer;
	}

	public void ShowPopUpQuestionDetail (QuestionState testQuestionState,EnumReviewType reviewType) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
        // As in ShowPopUpSegmentDetail, the state's testId is also the segment id; the review
        // popup opens from the callback.
        controller.Show(EnumCategory.ToeicWord,testQuestionState.testId,()=>{
            var obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpQuestionDetailForReview",1);
            var popUp = obj.GetComponent<PopUpQuestionDetailForReviewController>();
            popUp.Show(testQuestionState,reviewType);
        });

    }

	/// <summary>
	/// Record titles, like segment titles, are the record's answer text.
	/// </summary>
	public string GetQuestionRecordTitle (int testId) {
		return ToeicWordDao.GetInst().Get(testId).answer;
	}
    public string GetSegmentRecordTitle (int segmentId) {
        return ToeicWordDao.GetInst().Get(segmentId).answer;
    }
    /// <summary>
    /// The English-only and levelSetting arguments are ignored. Unmastered rows come first. Within
    /// them the score adds speedy answers twice and correct answers once, then subtracts wrong,
    /// pass and timeover counts, so correctCount 1 with wrongCount 3 scores -2 and sorts ahead of
    /// an unanswered row at 0. Ties go to starred, then lower levelId, then random.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0) {
        var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
                    "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category " +
                    "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
                    "Where QuestionIndex.category=" + 5 + " " +
            "ORDER BY COALESCE(masterFlag,0) asc, COALESCE(speedyCount,0)*2+COALESCE(correctCount,0)-COALESCE(wrongCount,0)-COALESCE(passCount,0)-COALESCE(timeoverCount,0) asc, COALESCE(starFlag,0) desc,levelId asc,RANDOM() Limit " + limitCount + ";");
        return questionIndexList;
    }

    /// <summary>
    /// Restricted to one exact levelId and ranked without the wrong, pass and timeover penalties,
    /// then by lower formId; levelSetting is ignored.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexListAndLevel(int limitCount, int levelId, int levelSetting=0) {
        var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
                    "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.typeId,QuestionIndex.category " +
                    "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
                    "Where QuestionIndex.category=" + 5 + " and QuestionIndex.levelId = " + levelId + " " +
                    "ORDER BY COALESCE(masterFlag,0) asc, COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, QuestionIndex.formId asc, COALESCE(starFlag,0) desc,RANDOM() Limit " + limitCount + ";");
        return questionIndexList;
    }

    public string GetCategoryName() {
        return "TOEIC単語";
    }
    public string GetCategoryLongName() {
        return "TOEIC単語";
    }
    public string GetTypeName(int typeId){
        switch(typeId){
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
        case 5:
            return "熟語";
        default:
            Debug.LogError("error"+typeId);
            return "error";
        }
    }
    public int GetMaxTypeCount(){
        return 5;
    }
    public Question GetQuestion(int testId, int formId) {
        var question = new Question();
        var test = ToeicWordDao.GetInst().Get(testId);
        question.category = 5;
        question.testId = testId;
        question.formId = formId;
        question.levelId = test.levelId;
        question.typeId = test.typeId;
        question.questionTitleId = formId; 
        // Form 1 uses the Japanese answer as subject; any other form uses the English answer.
        if(formId == 1){
            question.subjectId = test.answerJp;
        }else{
            question.subjectId = test.answer;
        }

        question.question = test.GetQuestion(formId);
        question.answer = test.GetAnswer(formId);
        question.miss1 = test.GetMiss1(formId);
        question.miss2 = test.GetMiss2(formId); 	
        question.miss3 = test.GetMiss3(formId);
        question.questionJp = test.GetQuestionJp(formId);
        question.answerJp = test.GetAnswerJp(formId);
        question.miss1Jp = test.GetMiss1Jp(formId); 
        question.miss2Jp = test.GetMiss2Jp(formId);  
        question.miss3Jp = test.GetMiss3Jp(formId);   
		// The question and answer sounds both use the English answer, whatever the form.
		question.soundQuestion = test.answer;
        question.soundAnswer = test.answer; 
        // Form 1 sounds the miss texts and form 2 the Japanese miss texts; any other form leaves
        // the miss sounds unset.
        if(formId == 1){
            question.soundMiss1 = question.miss1;
            question.soundMiss2 = question.miss2;
            question.soundMiss3 = question.miss3;
            question.explanation = null;
        }else if(formId == 2){
            question.soundMiss1 = question.miss1Jp; 
            question.soundMiss2 =  question.miss2Jp;   
            question.soundMiss3 = question.miss3Jp;  
        }
        // The answer pronunciation comes from the record, and the miss pronunciations from its
        // per-form sound getters.
        question.answerPronunciation = test.pronunciation;
        question.miss1Pronunciation = test.GetMiss1Sound(formId); 
        question.miss2Pronunciation = test.GetMiss2Sound(formId);  
        question.miss3Pronunciation = test.GetMiss3Sound(formId);  
        return question;
    }
}
