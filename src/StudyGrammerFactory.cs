/*
 * Serves grammar questions (category 2), which are read from GrammerTestDao and, when a test has a
 * nonzero segmentId, grouped under a GrammerSegmentDao segment. The user's level comes from the
 * GrammerLevelSetting game flag, stored zero-based and read back with 1 added. That level drives
 * both the vocabulary count and the window of levels CreateQuestionIndexList draws from. Selected
 * index rows are shuffled before being returned, and GetQuestion turns each one into a Question by
 * asking the test record for the text of the requested formId. A segmentId of 0 means the test has
 * no segment, and title lookups return null for it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StudyGrammerFactory : StudyAbstractFactory{

	public StudyGrammerFactory(){
	}
    
	public string GetVocabularyLabel() {
		return "覚えた文法の数";
	}
	public bool IsCenterPosition(int formId){
		return false;
	}

    public GameObject ShowCategoryDetail(){
        return SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCategoryDetailGrammer",1);
    }
    public string GetGenreTitle (Question question) {
        return "文法";
    }

    public int GetMaxLevel () {
        return 8;
    }
	public string GetQuestionTitle (Question question) {
		// Prompts depend on formId; ids without a case, such as 1, 5 and 8, log the test and form
		// ids and return "error".
		switch(question.formId){
		case 2:
			return "( )内に当てはまる適切な語句を選びなさい。";
		case 3:
			return "＿内に当てはまる適切な語句を選びなさい。";
		case 4:
			return "日本語と同様の適切な語句を選びなさい。";
		case 6:
			return "次の文章中から<color=blue>誤ったもの</color>を選びなさい。";	
		case 7:
			return "この文に対応する応答を選びなさい。";
		case 9:
			return "___内に<color=blue>当てはまらない</color>語句を選びなさい。";
        case 10:
            return "以下の問いに答えなさい。";
        default:
            Debug.LogError("question.formId"+question.testId+"_"+question.formId);
            return "error";
        }
	}
    public ISegment GetSegment(int segmentId){
        return GrammerSegmentDao.GetInst().Get(segmentId);
    }
   
	public int GetVocabulary()
	{
		// The flag is zero-based, so a stored 2 gives level 3.
		int levelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0)+1;
        // Mastered answered questions are counted only at the current level setting.
        var answeredCount = QuestionStateDao.GetInst().GetAnsweredCount(EnumCategory.Grammer,levelSetting,0,EnumMark.Master);
		int countOfSegment = 0;
		// Every segment below the current level counts as learned: at level 3 the loop adds the
		// segment counts of levels 1 and 2 to the mastered count.
		for(int i =1; i< levelSetting;i++){
            countOfSegment += GrammerSegmentDao.GetInst().GetCount(i,0);
		}
		return answeredCount+countOfSegment;
	}
	public int GetLevel()
	{
		return GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0)+1;
	}
	public string GetLevelName()
	{
		int levelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0)+1;
		return GetLevelName(levelSetting);
	}
	public string GetLevelName(int level){
		// Levels above 8 clamp to the last name, so a level of 9 or more still reads as level 8;
		// negative values reach the default and return "error".
		if(level>8){
			level = 8;
		}
		switch(level ){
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
	public EnumQuestionType GetGenreTypeId(Question question)
	{
		return EnumQuestionType.Grammar;
	}	
	public string GetSegmentTitle (int segmentId) {
		return GrammerSegmentDao.GetInst().Get(segmentId).GetTitle();
    }
    /// <summary>
    /// Segment 0 marks a test with no segment, so null is returned instead of looking up a segment
    /// row.
    /// </summary>
    public string GetSegmentTitleByTestId (int testId) {
        var test = GrammerTestDao.GetInst().Get(testId);
        var segmentId = test.segmentId;
        if (segmentId == 0)
        {
            return null;
        }
		return GrammerSegmentDao.GetInst().Get(segmentId).GetTitle();
    }
	/// <summary>
	/// The argument is a segment id, and the type is that segment's typeId.
	/// </summary>
	public int GetTypeId (int segmentId) {
		return GrammerSegmentDao.GetInst().Get(segmentId).typeId;
	}

	public void ShowPopUpSegmentDetail (Question question,bool hideReview = false) {
		var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
		// The segment id comes from the test record, so a segment-less test passes 0 to the popup.
		controller.Show(EnumCategory.Grammer,GrammerTestDao.GetInst().Get(question.testId).segmentId,null,hideReview);
	}

    public string GetSegmentTitle (Question question) {
        var segmentId =GrammerTestDao.GetInst().Get(question.testId).segmentId;
        if (segmentId == 0)
        {
            return null;
        }
		return GrammerSegmentDao.GetInst().Get(segmentId).GetTitle();
	}

    public void ShowPopUpQuestionDetail (QuestionState testQuestionState,EnumReviewType reviewType) {
        var controller = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment",1).GetComponent<PopUpDetailSegmentController>();
		// The segment popup opens first, without animation; the callback opens the review popup
		// for the question state, and it runs only when the controller invokes it.
		controller.Show(EnumCategory.Grammer,GrammerTestDao.GetInst().Get(testQuestionState.testId).segmentId,()=>{
            var obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpQuestionDetailForReview",1);
            var popUp = obj.GetComponent<PopUpQuestionDetailForReviewController>();
            popUp.Show(testQuestionState,reviewType);
        });

    }
    
    public string GetQuestionRecordTitle (int testId) {
        // Uses the raw title field rather than GetTitle, and returns null for a test with no
        // segment.
        var segmentId = GrammerTestDao.GetInst().Get(testId).segmentId;
        if (segmentId == 0)
        {
            return null;
        }
        return GrammerSegmentDao.GetInst().Get(segmentId).title;
    }

    public string GetSegmentRecordTitle (int segmentId) {
        return GrammerSegmentDao.GetInst().Get(segmentId).GetTitle();
    }

    public List<QuestionIndex> CreateQuestionIndexList(int limitCount, bool needOnlyEnglish = false, int levelSetting = 0) {
        // A 0 argument means no explicit level, so the stored setting is used with the same +1 as
        // GetLevel.
        if (levelSetting == 0) {
            levelSetting = GameFlagDao.GetInst().GetInt("GrammerLevelSetting",0)+1;
        }
        // The window covers the chosen level and the three below it: level 5 selects levelId 2
        // through 5, and at level 1 the lower bound goes negative, leaving levelId up to 1.
        // Unmastered rows sort first, then the lowest speedy-weighted score, then starred, with
        // RANDOM breaking ties before the limit.
        var questionIndexList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryDynamicDB<QuestionIndex>(
            "Select QuestionIndex.id,QuestionIndex.segmentId,QuestionIndex.testId,QuestionIndex.formId,QuestionIndex.levelId,QuestionIndex.category " +
            "From QuestionIndex Left Outer Join QuestionState On QuestionIndex.id = QuestionState.id " +
            "Where levelId<=" + levelSetting + " and levelId >=" + (levelSetting-3) +" and QuestionIndex.category="+2+
            " ORDER BY COALESCE(masterFlag,0) asc, COALESCE(speedyCount,0)*2+COALESCE(correctCount,0) asc, COALESCE(starFlag,0) desc, RANDOM() Limit " + limitCount + ";" );
        // The ORDER BY only decides which rows make the limit; the shuffle then mixes their order
        // so the returned list does not follow that ranking.
        Shuffle(questionIndexList);
        return questionIndexList;
    }

    /// <summary>
    /// Swaps each position in place with a random index anywhere in the list. Random.Range with int
    /// bounds excludes the upper bound, so the index stays in range, and an empty list is left as
    /// it is.
    /// </summary>
    private void Shuffle(List<QuestionIndex> deck)
    {
        for (int i = 0; i < deck.Count; i++) 
        {
            QuestionIndex temp = deck[i];
            int randomIndex = UnityEngine.Random.Range(0, deck.Count);
            deck[i] = deck[randomIndex];
            deck[randomIndex] = temp;
        }
    }
    
    public string GetCategoryName() {
        return "文法";
    }
    public string GetCategoryLongName() {
        return "文法";
    }

    /// <summary>
    /// Type 0 is answered here, so GrammerTypeDao is looked up only for nonzero ids.
    /// </summary>
    public string GetTypeName(int typeId){
        if(typeId == 0){
            return "すべて";
        }
        return GrammerTypeDao.GetInst().Get(typeId).typeName;
    }
    /// <summary>
    /// The count comes from the type table rather than a fixed number as in the other categories.
    /// </summary>
    public int GetMaxTypeCount(){
        return GrammerTypeDao.GetInst().GetCount();
    }

    public Question GetQuestion(int testId, int formId) {
        var question = new Question();
        var test = GrammerTestDao.GetInst().Get(testId);
        // With a segment, typeId and subjectId come from it; without one, subjectId is the test's
        // own and typeId keeps its default.
        if (test.segmentId != 0) {
            var segment = GrammerSegmentDao.GetInst().Get(test.segmentId);
            question.typeId = segment.typeId;
            question.subjectId = segment.title;
        } else {
            question.subjectId = test.subjectId;
        }
        question.category = 2;
        question.testId = testId;
        question.formId = formId;
        question.levelId = test.levelId;
        // Every text, translation and sound field is chosen by formId inside the test record, so
        // one test yields a different question for each form.
        question.questionTitleId = test.GetQuestionTitleId(formId); 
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
		question.soundQuestion = test.GetQuestionSound(formId);
		question.soundAnswer = test.GetAnswerSound(formId); 
		question.soundMiss1 = test.GetMiss1Sound(formId); 
		question.soundMiss2 =  test.GetMiss2Sound(formId);   
		question.soundMiss3 = test.GetMiss3Sound(formId);  
        question.explanation = test.explanation; 
        return question;
    }
}
