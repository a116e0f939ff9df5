/*
 * Row model for a word quiz item that maps a question form number to the strings shown as
 * question, correct answer and three wrong choices. Forms 1 to 5 take the question from answerJp,
 * answer, synonym, antonym or description, and the answer and choices follow from the form. The
 * Jp-suffixed getters give the mirror-language set, and the Sound getters pick plain-field
 * strings. Unknown form numbers yield the text "error" rather than null.
 */
using UnityEngine;

public class WordTest :  ISegment{
	
	public WordTest ()
	{
	}
	[EasySQLiteManager.PrimaryKey]
	public int segmentId{ get; set; }
	public int levelId{get;set;}
	public int typeId{ get; set; }
	public string answer { get; set; }
	public string miss1 { get; set; }
	public string miss2 { get; set; }
	public string miss3 { get; set; }
	public string synonym { get; set; }
	public string antonym { get; set; }
	public int je { get; set; }
	public int ej { get; set; }
	public int sy { get; set; }
	public int an { get; set; }
	public int de { get; set; }
	public string description{get;set;}
	public string answerPronunciation{get;set;}
	public string answerJp{get;set;}
	public string miss1Jp{get;set;}
	public string miss2Jp{get;set;}
	public string miss3Jp{get;set;}
	public string synonymJp{get;set;}
	public string antonymJp{get;set;}
	public string descriptionJp{get;set;}
	public int usability{get;set;}

	public string GetJp(){
		return answerJp;
	}
	public string GetPronunciation(){
		return answerPronunciation;
	}
	public string GetTitle(){
		return answer;
	}
	public int GetSegmentId(){
		return segmentId;
	}
	/// <summary>
	/// Returns the same value as GetJp.
	/// </summary>
	public string GetExplanation(){
		return answerJp;
	}
	/// <summary>
	/// Accepts only 1 to 3; any other number logs an error and returns null, unlike the form
	/// getters, which return "error".
	/// </summary>
	public string GetSelection(int no){
		switch (no) {
		case 1:
			return miss1;
		case 2:
			return miss2;
		case 3:
			return miss3;
		default:
			Debug.LogError ("GetSelection param is 1~3 but no is" + no);
			break;
		}
		return null;
	}
		
	public string GetQuestion(int formId){
		switch (formId) {
		case 1:
			return answerJp;
		case 2:
			return answer;
		case 3:
			return synonym;
		case 4:
			return antonym;
		case 5:
			return description;
		default:
			return "error";
		}
	}
	/// <summary>
	/// Form 2 is the reverse direction: the question is the plain answer and the expected answer is
	/// answerJp, while every other valid form expects the plain answer.
	/// </summary>
	public string GetAnswer(int formId){
		switch (formId) {
		case 1:
			return answer;
		case 2:
			return answerJp;
		case 3:
			return answer;
		case 4:
			return answer;
		case 5:
			return answer;
		default:
			return "error";
		}
	}
	/// <summary>
	/// Wrong choices use the same language as GetAnswer for each form, so only form 2 switches to
	/// the Jp fields; GetMiss2 and GetMiss3 follow the same pattern.
	/// </summary>
	public string GetMiss1(int formId){
		switch (formId) {
		case 1:
			return miss1;
		case 2:
			return miss1Jp;
		case 3:
			return miss1;
		case 4:
			return miss1;
		case 5:
			return miss1;
		default:
			return "error";
		}
	}
	public string GetMiss2(int formId){
		switch (formId) {
		case 1:
			return miss2;
		case 2:
			return miss2Jp;
		case 3:
			return miss2;
		case 4:
			return miss2;
		case 5:
			return miss2;
		default:
			return "error";
		}
	}
	public string GetMiss3(int formId){
		switch (formId) {
		case 1:
			return miss3;
		case 2:
			return miss3Jp;
		case 3:
			return miss3;
		case 4:
			return miss3;
		case 5:
			return miss3;
		default:
			return "error";
		}
	}


	// jp
	public string GetQuestionJp(int formId){
		switch (formId) {
		case 1:
			return answer;
		case 2:
			return answerJp;
		case 3:
			return synonymJp;
		case 4:
			return antonymJp;
		case 5:
			return descriptionJp;
		default:
			return "error";
		}
	}
	/// <summary>
	/// Opposite of GetAnswer per form, so only form 2 answers with the plain answer; the Jp miss
	/// getters below mirror the plain ones the same way.
	/// </summary>
	public string GetAnswerJp(int formId){
		switch (formId) {
		case 1:
			return answerJp;
		case 2:
			return answer;
		case 3:
			return answerJp;
		case 4:
			return answerJp;
		case 5:
			return answerJp;
		default:
			return "error";
		}
	}
	public string GetMiss1Jp(int formId){
		switch (formId) {
		case 1:
			return miss1Jp;
		case 2:
			return miss1;
		case 3:
			return miss1Jp;
		case 4:
			return miss1Jp;
		case 5:
			return miss1Jp;
		default:
			return "error";
		}
	}
	public string GetMiss2Jp(int formId){
		switch (formId) {
		case 1:
			return miss2Jp;
		case 2:
			return miss2;
		case 3:
			return miss2Jp;
		case 4:
			return miss2Jp;
		case 5:
			return miss2Jp;
		default:
			return "error";
		}
	}
	public string GetMiss3Jp(int formId){
		switch (formId) {
		case 1:
			return miss3Jp;
		case 2:
			return miss3;
		case 3:
			return miss3Jp;
		case 4:
			return miss3Jp;
		case 5:
			return miss3Jp;
		default:
			return "error";
		}
	}


	//sound
	public string GetQuestionSound(int formId){
		switch (formId) {
		case 1:
			return answer;
		case 2:
			return answer;
		case 3:
			return synonym;
		case 4:
			return antonym;
		case 5:
			return description;
		default:
			return "error";
		}
	}
	/// <summary>
	/// formId is ignored here and in the three miss sound getters below; the plain field is
	/// returned for every form.
	/// </summary>
	public string GetAnswerSound(int formId){
		return answer;
	}
	public string GetMiss1Sound(int formId){
		return miss1;
	}
	public string GetMiss2Sound(int formId){
		return miss2;
	}
	public string GetMiss3Sound(int formId){
		return miss3;
	}
}
