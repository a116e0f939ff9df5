/*
 * Runs the sound and display settings popup. Awake connects the mute toggles and volume sliders to
 * EasySoundManager and sets the sliders' default ratios. Start stores the skill animation flags,
 * reapplies the resolution on a radio change, and tells the current explore screen when the
 * explore animation toggle changes. ButtonSwitch opens the story popup and passes this popup's
 * onClose to it, so switching between settings pages keeps the caller's callback.
 */
using UnityEngine;
using System;

public class PopUpMenuSoundController : MonoBehaviour, IClosable {
	public IxdaLixViewToggleButton bgmToggleButton;
	public IxdaLixViewToggleButton sfxToggleButton;
	public IxdaLixViewToggleButton ttsToggleButton;
	public IxdaLixViewSlider bgmVolumeSlider;
	public IxdaLixViewSlider sfxVolumeSlider;
	public System.Action onClose;
	public IxdaLixViewRadioGroup resolutionSettingRadio;
	public IxdaLixViewToggleButton exploreAnimation;

	/// <summary>
	/// Shows the switch button, which a popup that opened this one through its own switch button
	/// asks for.
	/// </summary>
	public void ShowSwitch() {
		this.transform.FindChild("ButtonSwitch").gameObject.SetActive(true);
	}
	
	public void ButtonSwitch() {
		PopUpMenuStoryController menuStoryController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuStory", 1, false).GetComponent<PopUpMenuStoryController>();
		// onClose is handed on unchanged, so the caller that opened the first settings popup still
		// gets its callback when the last one closes.
		menuStoryController.onClose = onClose;
		menuStoryController.ShowSwitch();
	}
	
	public void Close() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
		if (onClose != null) {
			onClose();
		}
	}

	void Start(){
		// When reading a flag gives false, false is written, so the key is stored with its default
		// value.
		if (!GameFlagDao.GetInst().GetFlag("SkillAnimationSetting", false)) {
			GameFlagDao.GetInst().SetFlag("SkillAnimationSetting", false);
		}
		if (!GameFlagDao.GetInst().GetFlag("SkillExploreSetting", false)) {
			GameFlagDao.GetInst().SetFlag("SkillExploreSetting", false);
		}
		resolutionSettingRadio.AddOnChangeListner(delegate(int no) {
			StartCoroutine(PerformanceManager.ChangeResolution(true));
		});
		exploreAnimation.AddOnChangeToggleListner(delegate(bool isOn) {
			// Only the first entry of the shown screens is checked. Either explore controller type
			// is accepted, and nothing happens when neither is found.
			GameObject mainScreenObj = SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0];
			if (mainScreenObj == null) {
				return;
			}
			ScreenExploreController exploreController = mainScreenObj.GetComponent<ScreenExploreController>();
			if(exploreController == null) {
				exploreController = mainScreenObj.GetComponent<ScreenTournamentExploreController>();
			}
			if(exploreController!=null){
				exploreController.ChangeExploreSetting();
			}
		});
	}

	void Awake() {
		
		bgmToggleButton.AddOnChangeToggleListner(delegate(bool isOn) {
			// The toggles show sound being on, so muting is the inverse of isOn.
			SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(!isOn);
		});

		sfxToggleButton.AddOnChangeToggleListner(delegate(bool isOn) {
			SingletonMonoBehaviour<EasySoundManager>.Instance.MuteSfx(!isOn);
		});

		bgmVolumeSlider.AddOnChangeSliderListner(delegate(float ratio) {
			SingletonMonoBehaviour<EasySoundManager>.Instance.SetVolumeBgm(ratio);
		});
		// Default ratios the sliders use: 0.1 for background music and 0.3 for sound effects.
		bgmVolumeSlider.defRatio = 0.1f;

		sfxVolumeSlider.AddOnChangeSliderListner(delegate(float ratio) {
			SingletonMonoBehaviour<EasySoundManager>.Instance.SetVolumeSfx(ratio);
		});
		sfxVolumeSlider.defRatio = 0.3f;
		
	}
}
