/*
 * Fills one review list row from a QuestionState with its one-based number, title, category name
 * and short review date, and keeps that state and the callback so Back can hand the same state to
 * the owner.
 */
using UnityEngine;

public class PartReviewRecordController : MonoBehaviour {
	public TextMesh noText;
	public TextMesh titleText;
	public TextMesh timeText;

	System.Action<QuestionState> onSelectead;
	QuestionState state;
	public TextMesh categoryText;
	
	public void Show(int index,QuestionState state,System.Action<QuestionState> onSelectead) {
		this.onSelectead = onSelectead;
		this.state = state;
		titleText.text = StudyFactory.CreateFactory((EnumCategory)state.category).GetQuestionRecordTitle(state.testId);
		titleText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		// The shown number is one-based, so index 0 displays as 1.
		noText.text = (index+1)+"";
		timeText.text = MyConst.GetShortDateName(state.reviewTime);
		categoryText.text = StudyFactory.CreateFactory((EnumCategory)state.category).GetCategoryName();
		titleText.gameObject.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
	}
	public void Back() {
		if(onSelectead!=null) {
			onSelectead(state);
		}
	}
}
