/*
 * Notice dialog whose OK button only dismisses it.
 */
using UnityEngine;

public class ConfirmMaxCardController : MonoBehaviour {

	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
