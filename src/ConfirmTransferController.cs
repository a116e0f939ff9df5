/*
 * Transfer menu: From and To open the id-entry or transfer-to confirm on top of this one, and
 * Close dismisses it.
 */
using UnityEngine;

public class ConfirmTransferController : MonoBehaviour {

	public void ButtonFrom() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransferEnterId", true);
	}
	
	public void ButtonTo() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransferTo", true);
	}

	public void ButtonClose() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
