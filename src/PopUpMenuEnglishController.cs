/*
 * Runs the English study settings popup: the text-to-speech engine row, the Studyplus link toggle,
 * a sample speech, and links to the level and category screens. Awake shows the engine row only on
 * Android when an engine name exists, and sets the toggle sprite from the stored flag. Switching
 * Studyplus off commits the flag at once. Switching it on only asks for confirmation and starts
 * authentication, and SuccessAuth later sets and commits the flag and the sprite.
 */
using UnityEngine;
using System;

public class PopUpMenuEnglishController : MonoBehaviour, IClosable {
	public System.Action onClose;
	public TextMesh engineName;

	public GameObject groupTTSEngine;

	public SpriteRenderer studyplusToggle;
	public Sprite studyplusToggleOn;
	public Sprite studyplusToggleOff;

	/// <summary>
	/// The popup is dismissed before onClose runs, so the caller's Pop happens after this popup is
	/// gone.
	/// </summary>
	public void Close() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		if (onClose != null) {
			onClose();
		}
	}

	public void ButtonLevelSetting() {
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudyLevelSetting");
	}

	public void ButtonSelectCategory() {
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenSelectCategory");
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

		if (GameFlagDao.GetInst().onStudyplus) {
			studyplusToggle.sprite = studyplusToggleOn;
		} else {
			studyplusToggle.sprite = studyplusToggleOff;
		}
	}

	public void StudyplusToggleButton () {
		if (GameFlagDao.GetInst().onStudyplus) {
			GameFlagDao.GetInst().onStudyplus = false;
			GameFlagDao.GetInst().Commit("onStudyplus");
			studyplusToggle.sprite = studyplusToggleOff;
		} else {
			// Neither the flag nor the sprite changes here. They wait for SuccessAuth, so a
			// cancelled or failed authentication leaves the toggle off.
			GameObject confirmScreen = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmConnectStudyplus");
			confirmScreen.GetComponent<ConfirmCommon>().onYes = delegate() {
				if (IxdaLixUtil.GetOs() == "android") {
					EasyStudyplusUtil.Initialize("STUDYPLUS_ANDROID_CONSUMER_KEY"
						, "STUDYPLUS_ANDROID_CONSUMER_SECRET");
				} else {
					EasyStudyplusUtil.Initialize("STUDYPLUS_IOS_CONSUMER_KEY"
						, "STUDYPLUS_IOS_CONSUMER_SECRET");
				}
			};
		}
	}
	
	public void ButtonSelect() {
		// With no engine list, the device's TTS settings open instead, and OnApplicationPause
		// picks up the new engine name when the app resumes.
		if (EasyTTSUtil.GetEngineNameArray() != null) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmSelectTTSEngine").GetComponent<ConfirmSelectTTSEngineController>().onFinish = delegate()  {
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
			// On resume the engine name is read again, because it may have changed in the system
			// settings.
			engineName.text = TTSManager.GetEngineName();
		}
	}
	
	public void TrySelect() {
		SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech("This is sample for text to speech function. Please enjoy our game. Thank you so much!");
	}
	
	
	public void SuccessAuth() {
		GameFlagDao.GetInst().onStudyplus = true;
		GameFlagDao.GetInst().Commit("onStudyplus");
		studyplusToggle.sprite = studyplusToggleOn;
	}
	
}
