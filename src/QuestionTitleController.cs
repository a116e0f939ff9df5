/*
 * Writes a question's title into the attached TextMesh, or clears it to empty.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class QuestionTitleController : MonoBehaviour {

	public void Show(Question question){
		GetComponent<TextMesh> ().text = question.GetQuestionTitle ();
	}

	public void Clear(){
		GetComponent<TextMesh> ().text = string.Empty;
	}
}
