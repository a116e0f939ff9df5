/*
 * Closes the story settings popup with its onClose callback, and its switch button opens the TTS
 * popup and passes that callback on.
 */
using UnityEngine;
using System;

public class PopUpMenuStoryController : MonoBehaviour, IClosable {

	public IxdaLixViewRadioGroup storySettingRadio;
	public System.Action onClose;

	public void Close() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		if (onClose != null) {
			onClose();
		}
	}
	
	public void ShowSwitch() {
		this.transform.FindChild("ButtonSwitch").gameObject.SetActive(true);
	}

	/// <summary>
	/// Passing onClose forward lets the sound, story and TTS popups cycle while one callback still
	/// reaches the caller.
	/// </summary>
	public void ButtonSwitch() {
		PopUpMenuTTSController menuTTSController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuTTS", 1, false).GetComponent<PopUpMenuTTSController>();
		menuTTSController.onClose = onClose;
		menuTTSController.ShowSwitch();
	}
}
