/*
 * Row type for one grammar question in the static database: the question, its answer, three wrong
 * choices, and Japanese versions of each. The getters ignore their formId argument, except
 * GetQuestionTitleId, which returns it unchanged. The sound getters choose the English or Japanese
 * text by jpSelection.
 */
using UnityEngine;

public class GrammerTest {

	[EasySQLiteManager.PrimaryKey]
	public int testId{ get; set; }
	public int levelId{ get; set; }
	public int segmentId{ get; set; }
	public int formId{ get; set; }
	public string question{ get; set; }
	public string explanation{ get; set; }
	public string answer{ get; set; }
	public string miss1{ get; set; }
	public string miss2{ get; set; }
	public string miss3{ get; set; }
	public string subjectId{ get; set; }
	public int jpSelection{ get; set; }
	public string questionPronunciation{ get; set; }
	public string questionJp{ get; set; }
	public string answerJp{ get; set; }
	public string miss1Jp{ get; set; }
	public string miss2Jp{ get; set; }
	public string miss3Jp{ get; set; }

	public string GetSelection(int no){

		// Only the wrong choices are numbered, from 1 to 3. Any other number logs an error and
		// returns null.
		switch (no)
		{
			case 1:
				return miss1;
			case 2:
				return miss2;
			case 3:
				return miss3;
			default:
				Debug.LogError ("GetSelection param is 1~3 but no is"+no);
				break;
		}
		return null;

	}

	/// <summary>
	/// A test without a segment (segmentId 0), or whose segment has no type, has no type name.
	/// </summary>
	public string GetTypeName(){
		// This makes two lookups: the segment first, then its typeId. GrammerSegmentDao.Get falls
		// back to segment 1 for an unknown id, so an unknown nonzero segmentId yields segment 1's
		// type name.
		GrammerType type = segmentId == 0 ? null : GrammerTypeDao.GetInst().Get (GrammerSegmentDao.GetInst ().Get (segmentId).typeId);
		return type == null ? string.Empty : type.typeName;
	}

	public string GetQuestion(int formId)
	{
		return question;
	}

	//inputのanswer無視
	public string GetAnswer(int formId)
	{
		// The correct answer is the same whatever formId is passed.
		return answer;
	}

	public string GetMiss1(int formId)
	{
		return miss1;
	}

	public string GetMiss2(int formId)
	{
		return miss2;
	}

	public string GetMiss3(int formId)
	{
		return miss3;
	}

	public string GetQuestionJp(int formId){
		return questionJp;
	}

	public string GetAnswerJp(int formId){
		return answerJp;
	}

	public string GetMiss1Jp(int formId){
		return miss1Jp;
	}

	public string GetMiss2Jp(int formId){
		return miss2Jp;
	}

	public string GetMiss3Jp(int formId){
		return miss3Jp;
	}
		
	public int GetQuestionTitleId(int formId)
	{
		return formId;
	}

	public string GetQuestionSound(int formId)
	{
		return questionPronunciation;
	}

	public string GetAnswerSound(int formId)
	{
		// jpSelection 0 selects the English field. Any other value, negatives included, selects
		// the Japanese field. The three miss-sound getters below follow the same rule.
		if (jpSelection == 0) {
			return answer;
		}
		return answerJp;
	}

	public string GetMiss1Sound(int formId)
	{
		if (jpSelection == 0) {
			return miss1;
		}
		return miss1Jp;
	}

	public string GetMiss2Sound(int formId)
	{
		if (jpSelection == 0) {
			return miss2;
		}
		return miss2Jp;
	}

	public string GetMiss3Sound(int formId)
	{
		if (jpSelection == 0) {
			return miss3;
		}
		return miss3Jp;
	}
}
