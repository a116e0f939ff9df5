/*
 * Serves pronunciation questions (category 3), where each test reaches its segment indirectly. The
 * test's answerId names a word definition, and that definition's segmentId names the pronunciation
 * segment, whose mark is used as its title. Levels are not used, so the level members return 0 or
 * a fixed name, and progress is the number of mastered segments. Question lists come from SQL over
 * QuestionIndex and QuestionState, optionally filtered by typeId. GetQuestion assembles a Question
 * from the test, its answer's word definition and that word's segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudyPronunciationFactory : StudyAbstractFactory{

	public StudyPronunciationFactory(){
	}

	public string GetVocabularyLabel() {
		return "覚えた発音の数";
	}
	/// <summary>
	/// Returns true for every formId.
	/// </summary>
	public bool IsCenterPosition(int formId){
		return true;
	}
    public GameObject ShowCategoryDetail(){
        return SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCategoryDetailPronunciation",1);
    }
    public string GetGenreTitle (Question question) {
        return "発音";
    }

    public int GetMaxLevel () {
        return 0;
    }

    public ISegment GetSegment(int segmentId){
        return PronunciationSegmentDao.GetInst().Get(segmentId);
    }
    public string GetQuestionTitle (Question question) {
		// Forms 1 to 4 each have a prompt; any other formId returns "error" without logging.
		switch(question.formId){
		case 1:
			return "[  ]内の発音が次の発音記号と同じものを\n選びなさい。";
		case 2:
			return "[  ]内の発音記号が次のものを選びなさい。";
		case 3:
			return "[  ]内の発音が次の単語と同じものを選びなさい。";
		case 4:
			return "[  ]内の発音が一つだけ<color=blue>異なるもの</color>を選びなさい。";
		default:
			return "error";
		}
	}

    public int GetLevel () {
        return 0;
    }
	public int GetVocabulary()
	{
        // Counts segments marked mastered, with both the level and type arguments set to 0.
        var count =SegmentStateDao.GetInst().GetCount(EnumCategory.Pronunciation,0,0,EnumMark.Master);
		return count;
	}
	public string GetLevelName()
	{
		return GetLevelName(0);
        }

	public string GetLevelName(int level)
	{
		return "なし";
	}
	public EnumQuestionType GetGenreTypeId(Question question)
	{
		return EnumQuestionType.Pronunciation;
	}	
	/// <summary>
	/// Same lookup as GetSegmentTitle: the segment's mark.
	/// </summary>
	public string GetDictionaryText(int segmentId){
		return PronunciationSegmentDao.GetInst().Get(segmentId).mark;
	}
	public string GetSegmentTitle (int segmentId) {
		return PronunciationSegmentDao.GetInst().Get(segmentId).mark;
	}
    /// <summary>
    /// Walks from the test to its answerId, from there to the word definition, and from its
    /// segmentId to the segment's mark.
    /// </summary>
    public string GetSegmentTitleByTestId (int testId) {
        var test = PronunciationTestDao.GetInst().Get(testId);
        var answerId = test.answerId;
        var wordDef = PronunciationWordDefinitionDao.GetInst().Get(answerId);
        var segmentId = wordDef.segmentId;
		return PronunciationSegmentDao.GetInst().Get(segmentId).mark;
	}
	/// <summary>
	/// Takes a segment id, not a test id.
	/// </summary>
	public int GetTypeId (int segmentId) {
		return PronunciationSegmentDao.GetInst().Get(segmentId).typeId;
	}

	public void ShowPopUpSegmentDetail (Question question,bool hideReview = false) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
        // The popup needs a segment id, which the test does not hold, so it is found through the
        // answer's word definition.
        var wordDefId = PronunciationTestDao.GetInst().Get(question.testId).answerId;
        var segmentId = PronunciationWordDefinitionDao.GetInst().Get(wordDefId).segmentId;
        controller.Show(EnumCategory.Pronunciation,segmentId,null,hideReview);
	}

	public string GetSegmentTitle (Question question) {
        var wordDefId = PronunciationTestDao.GetInst().Get(question.testId).answerId;
        var segmentId = PronunciationWordDefinitionDao.GetInst().Get(wordDefId).segmentId;
		return PronunciationSegmentDao.GetInst().Get(segmentId).mark;
	}

	public void ShowPopUpQuestionDetail (QuestionState testQuestionState,EnumReviewType reviewType) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
		// Here the state's testId goes through the test to its answer's word definition, as in
		// GetSegmentTitle.
		var wordDefId = PronunciationTestDao.GetInst().Get(testQuestionState.testId).answerId;
		// The segment popup opens first, and the review popup for the question state is opened
		// from the callback handed to it.
		controller.Show(EnumCategory.Pronunciation,PronunciationWordDefinitionDao.GetInst().Get(wordDefId).segmentId,()=>{
            var obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpQuestionDetailForReview",1);
            var popUp = obj.GetComponent<PopUpQuestionDetailForReviewController>();
            popUp.Show(testQuestionState,reviewType);
        });

    }
    /// <summary>
    /// The record title is the answer word itself rather than the segment mark.
    /// </summary>
    public string GetQuestionRecordTitle (int testId) {
        var wordDefId = PronunciationTestDao.GetInst().Get(testId).answerId;
        return PronunciationWordDefinitionDao.GetInst().Get(wordDefId).word;
    }
    public string GetSegmentRecordTitle (int segmentId) {
        return PronunciationSegmentDao.GetInst().Get(segmentId).mark;
    }
    /// <summary>
    /// The level and English-only arguments are ignored. The lowest speedy-weighted score comes
    /// first, so an unanswered row (score 0) precedes one with correctCount 1 (score 1). Ties go to
    /// lower formId, then unmastered, then starred, then random.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0) {
        var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
                    "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category " +
                    "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
                    "Where QuestionIndex.category=" + 3 + " " +
                    "ORDER BY COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, QuestionIndex.formId asc, COALESCE(masterFlag,0) asc, COALESCE(starFlag,0) desc, RANDOM() Limit " + limitCount + ";");
        return questionIndexList;
    }
    /// <summary>
    /// Same ranking as CreateQuestionIndexList but restricted to one typeId, and the rows also
    /// carry typeId; levelSetting is ignored.
    /// </summary>
    public List<QuestionIndex> CreateQuestionIndexListAndType(int limitCount, int typeId,int levelSetting=0) {
        var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
                    "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.typeId,QuestionIndex.category " +
                    "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
                    "Where QuestionIndex.category=" + 3 + " and QuestionIndex.typeId = " + typeId + " "+
                    "ORDER BY COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, QuestionIndex.formId asc, COALESCE(masterFlag,0) asc, COALESCE(starFlag,0) desc,RANDOM() Limit " + limitCount + ";");
        return questionIndexList;
    }
    public string GetCategoryName() {
        return "発音";
    }
    public string GetCategoryLongName() {
        return "ネイティブ発音";
    }

    /// <summary>
    /// Type ids 1 and 2 match GetMaxTypeCount; other ids return "error" without logging.
    /// </summary>
    public string GetTypeName(int typeId){
        switch(typeId){
        case 0:
            return "すべて";
        case 1:
            return "母音";
        case 2:
            return "子音";
        default:
            return "error";
        }
    }
    public int GetMaxTypeCount(){
        return 2;
    }
    public Question GetQuestion(int testId, int formId) {
        var question = new Question();
        var test = PronunciationTestDao.GetInst().Get(testId);
        var wordDef = PronunciationWordDefinitionDao.GetInst().Get(test.answerId);
        var segment = PronunciationSegmentDao.GetInst().Get(wordDef.segmentId);
        question.category = 3;
        question.testId = testId;
        question.formId = formId;
        // Level is fixed at 0, matching GetLevel and GetMaxLevel.
        question.levelId = 0;
        question.typeId = segment.typeId;
        question.questionTitleId = formId; 
        // subjectId is the answer's word, the same text GetQuestionRecordTitle returns.
        question.subjectId = wordDef.word;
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
		// Only the question has its own sound from the test. The answer and miss sounds are copied
		// from the choice texts set above, so these lines must stay after those assignments.
		question.soundQuestion = test.GetQuestionSound(formId);
        question.soundAnswer = question.answer; 
        question.soundMiss1 = question.miss1; 
        question.soundMiss2 =  question.miss2;   
        question.soundMiss3 = question.miss3;  
        // explanation is explicitly null for this category.
        question.explanation = null;

        // Per-choice pronunciations are filled from the test for the given form.
        question.answerPronunciation = test.GetAnswerPronunciation(formId);
        question.miss1Pronunciation = test.GetMiss1Pronunciation(formId); 
        question.miss2Pronunciation = test.GetMiss2Pronunciation(formId);  
        question.miss3Pronunciation = test.GetMiss3Pronunciation(formId);  
        
        return question;
    }
}
