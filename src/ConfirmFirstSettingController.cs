/*
 * Records the first-run choice to skip or read the story by storing StorySetting as 2 or 0. It
 * then opens the first word-level setting screen and logs the choice as a Firebase event and user
 * property.
 */
using UnityEngine;


public class ConfirmFirstSettingController : MonoBehaviour {
	
	void SkipStoryButton() {
		GameFlagDao.GetInst().SetInt("StorySetting", 2);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenFirstWordLevelSetting");
		FirebaseAnalyticsWrapper101.EventCustom("EventFirstSettingSkip");
		FirebaseAnalyticsWrapper101.SetUserProperty("FirstSetting", "skip");
	}
	
	void ShowStoryButton() {
		GameFlagDao.GetInst().SetInt("StorySetting", 0);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenFirstWordLevelSetting");
		FirebaseAnalyticsWrapper101.EventCustom("EventFirstSettingRead");
		FirebaseAnalyticsWrapper101.SetUserProperty("FirstSetting", "read");
	}
}
