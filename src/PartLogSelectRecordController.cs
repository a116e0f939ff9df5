/*
 * Fills one row of a question log from the stored state of a question: title, master sprite, star
 * and review markers, grouped correct and wrong counts, time and category name. The row keeps its
 * index so Back can report it to the owning ILogQuestionSelectable. MarkMaster toggles the master
 * flag and writes the state back.
 */
using UnityEngine;

public class PartLogSelectRecordController : IxdaLixPartableBehaviour<ILogQuestionSelectable> {
	public TextMesh titleText;
	public TextMesh correctCountText;
	public TextMesh wrongCountText;
	public TextMesh timeText;

	public SpriteRenderer master;
	public GameObject review;
	public GameObject star;

	public Sprite masterOn;
	public Sprite masterOff;
	
	int index;
	QuestionState testQuestionState;
	Question question;

    public TextMesh categoryText;

	public void Show(int index, string questionId){
		this.index = index;
		
		testQuestionState = QuestionStateDao.GetInst().Get(questionId);
		question = testQuestionState.GetQuestion();
        // When the question has no subjectId, the answer text is copied into the loaded question
        // so the title falls back to it.
        if (question.subjectId == null)
        {
            question.subjectId = question.answer;
            Debug.Log ("error");
        }
		titleText.text = question.subjectId;
		titleText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		
		if(testQuestionState.masterFlag == 1){
			master.sprite = masterOn;
		}else{
			master.sprite = masterOff;
		}
		
		if(testQuestionState.starFlag == 1){
			star.SetActive(true);
		}else{
			star.SetActive(false);
		}
		
		if(testQuestionState.reviewFlag == 1){
			review.SetActive(true);
		}else{
			review.SetActive(false);
		}
		
		// Speedy answers count as correct, and pass and timeout count as wrong; 2 speedy plus 3
		// correct shows 5, and 1 wrong, 1 pass and 1 timeout shows 3.
		correctCountText.text = (testQuestionState.speedyCount + testQuestionState.correctCount) + "";
		wrongCountText.text = (testQuestionState.wrongCount + testQuestionState.passCount + testQuestionState.timeoverCount)  + "";
		timeText.text = MyConst.GetTimeName(testQuestionState.time);

        // The stored category is an int, cast to EnumCategory to pick the factory.
        categoryText.text = StudyFactory.CreateFactory((EnumCategory)testQuestionState.category).GetCategoryName();
	}
	
	public void Back(){
		this.owner.SelectQuestion(index);
	}

	/// <summary>
	/// Flips the flag between 1 and 0, treating any value other than 1 as off, and persists the
	/// whole state through Put.
	/// </summary>
	public void MarkMaster(){
		if(testQuestionState.masterFlag == 1){
			master.sprite = masterOff;
			testQuestionState.masterFlag = 0;
		}else{
			master.sprite = masterOn;
			testQuestionState.masterFlag = 1;
		}
		
		QuestionStateDao.GetInst().Put(testQuestionState);
	}
}
