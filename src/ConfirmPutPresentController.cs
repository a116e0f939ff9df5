/*
 * Notice dialog whose single button only dismisses it.
 */
using UnityEngine;

public class ConfirmPutPresentController : MonoBehaviour {

	public void PopUpCommonYesOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

}
