/*
 * Holds a PopUpQuestionDetailController reference and a testId field, with no behavior.
 */
using UnityEngine;

public class _MockPopUpQuestionDetail : MonoBehaviour {
	public PopUpQuestionDetailController target;

	public int testId;

}
