/*
 * Shows a question's explanation text, plus a button that opens the segment detail popup when the
 * question's category factory has a segment title for its test id. SetQuestion must run before
 * ExplanationMoreButton, which reads the stored question and hideReport flag.
 */
using UnityEngine;

public class ConfirmExplanationController : MonoBehaviour {

	public TextMesh explanationText;
	public GameObject explanationMoreButton;

	Question question;
	bool hideReport;

	public void BlackScreen() {
		CloseButton();
	}
	
	public void CloseButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void SetQuestion(Question question, bool hideReport = false) {
		this.question = question;
		explanationText.text = question.explanation;
		this.hideReport = hideReport;

		StudyAbstractFactory factory = StudyFactory.CreateFactory((EnumCategory)question.category);
		string segmentTitle = factory.GetSegmentTitleByTestId(question.testId);
		if (segmentTitle == null) {
			explanationMoreButton.SetActive(false);
		} else {
			explanationMoreButton.SetActive(true);
		}
	}

	public void ExplanationMoreButton() {
		// Popup state is saved before the detail popup is shown, and this dialog is closed
		// afterwards.
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		StudyAbstractFactory factory = StudyFactory.CreateFactory((EnumCategory)question.category);
		factory.ShowPopUpSegmentDetail(question, hideReport);
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
