/*
 * Yes runs onYes, which must be set, before closing the dialog; No only closes it.
 */
using UnityEngine;

public class ConfirmPlayerSkillController : MonoBehaviour {
	public DelegateList.OnYes onYes;

	public void YesButton() {
		onYes();
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
	
	public void NoButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
