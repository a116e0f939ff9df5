/*
 * OK closes this dialog and shows the next queued confirm, while the level-setting button closes
 * it and opens the study level setting screen.
 */
using UnityEngine;

public class ConfirmCanChangeLevelController : MonoBehaviour {

	void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowQueuedConfirm();
	}

	void ButtonLevelSetting() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLevelSetting");
	}

}
