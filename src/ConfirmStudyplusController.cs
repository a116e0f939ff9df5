/*
 * Yes/No dialog whose optional callbacks run before it closes; a null callback is simply skipped.
 */
using UnityEngine;

public class ConfirmStudyplusController : MonoBehaviour {

	public System.Action onYes;
	public System.Action onNo;
	public void ButtonYes() {
		if (onYes != null) {
			onYes();
		}
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void ButtonNo() {
		if (onNo != null) {
			onNo();
		}
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
