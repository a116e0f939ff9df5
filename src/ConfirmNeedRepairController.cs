/*
 * Backs a confirmation screen with three choices: restart through the top controller of the first
 * shown screen, open the transfer-id confirm, or open the backup load confirm. The backup button
 * is hidden on Start when the analytics singleton reports amazonBuild.
 */
using UnityEngine;

public class ConfirmNeedRepairController : MonoBehaviour {
	public GameObject backupButton;

	void Start () {
		if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild) {
			backupButton.SetActive (false);
		} else {
			backupButton.SetActive (true);
		}
	}

	public void ButtonStart () {
		SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen [0].GetComponent<ScreenTopController> ().StartProcess ();
	}

	public void ButtonTransfer () {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmTransferEnterId", true);
	}

	public void ButtonBackUp () {
		BackUpManager.OpenLoadConfirm ();
	}

}
