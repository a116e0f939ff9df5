/*
 * Runs the text-to-speech settings popup. Awake shows the engine row only on Android when an
 * engine name is found, and sets the volume toggle from the stored TTS_ENABLE value, which
 * defaults to on. ButtonSelect opens the engine picker when an engine list exists and the system
 * TTS settings when it does not, and a resume after pausing reloads the engine name. Start resets
 * the locale whenever the language radio changes, and ButtonSwitch moves on to the sound popup and
 * passes onClose to it.
 */
using UnityEngine;
using System;

public class PopUpMenuTTSController : MonoBehaviour {
	
	public IxdaLixViewToggleButton volumeToggleButton;
	public IxdaLixViewSlider volumeSlider;
	public IxdaLixViewSlider speedSlider;
	public System.Action onClose;
	public IxdaLixViewRadioGroup langSettingRadio;

	public TextMesh engineName;
	
	public GameObject groupTTSEngine;

	
	public void CloseButton() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		if (onClose != null) {
			onClose();
		}
	}
	
	void Awake() {
		if (IxdaLixUtil.GetOs() == "android") {
			string engine = TTSManager.GetEngineName();
			if (engine != null) {
				groupTTSEngine.SetActive(true);
				engineName.text = engine;
			} else {
				groupTTSEngine.SetActive(false);
			}
		} else {
			groupTTSEngine.SetActive(false);
		}

		bool isEnable = IxdaLixUtil.GetBool("TTS_ENABLE", true);
		// TTS counts as enabled until the value is stored as false.
		volumeToggleButton.SetOn(isEnable);
	}

	public void ButtonSelect() {
		if (EasyTTSUtil.GetEngineNameArray() != null) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmSelectTTSEngine").GetComponent<ConfirmSelectTTSEngineController>().onFinish = delegate()  {
				// The picker runs this callback before dismissing itself, so the label shows the
				// engine just saved.
				engineName.text = TTSManager.GetEngineName();
			};
		} else {
			EasyTTSUtil.OpenTTSSetting();
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Debug.Log("applicationWillResignActive or onPause");
			
		} else {
			Debug.Log("applicationDidBecomeActive or onResume");
			// The name is read again on resume, because the engine may have been changed in the
			// device settings.
			engineName.text = TTSManager.GetEngineName();
		}
	}

	
	public void TrySelect() {
		
		SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech("Water Water Water Water This is sample for text to speech function. Please enjoy our game. Thank you so much!");
	}

	void Start() {
		langSettingRadio.AddOnChangeListner(delegate(int no) {
			// The radio's chosen index is not used here, and TTSManager sets the locale itself.
			TTSManager.SetLocale();
		});
	}

	public void ShowSwitch() {
		this.transform.FindChild("ButtonSwitch").gameObject.SetActive(true);
	}
	
	public void ButtonSwitch() {
		PopUpMenuSoundController menuSoundController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuSound", 1, false).GetComponent<PopUpMenuSoundController>();
		// onClose is passed on, so closing any popup in the switch chain still reaches the caller.
		menuSoundController.onClose = onClose;
		menuSoundController.ShowSwitch();
	}
}
