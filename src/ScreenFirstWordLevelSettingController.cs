/*
 * Tutorial step where picking a word level stores the choice as both the word and grammar level
 * setting and marks level setting done. It then prepares questions, preloads sprites and opens the
 * next opening screen, and logs the choice to Firebase. Choice 7 also sets the story language
 * setting and three category setting flags.
 */
using UnityEngine;

public class ScreenFirstWordLevelSettingController : MonoBehaviour {
	public IxdaLixViewRadioGroup wordRadioGroup;
	
	void Start () {
		wordRadioGroup.AddOnChangeListner(delegate (int no){
            if(no == 7){
                GameFlagDao.GetInst().SetInt("StoryLanguageSetting", 1);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ANTO", true);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_ENDE", true);
                GameFlagDao.GetInst().SetFlag("CATEGORY_SETTING_SYNO", true);
            }

			Debug.Log("no" + no);
			GameFlagDao.GetInst().SetInt("WordLevelSetting", no);
			GameFlagDao.GetInst().SetInt("GrammerLevelSetting", no);
			GameFlagDao.GetInst().SetFlag("PRE_KEY_DONE_LEVELSETTING", true);
			AnalyticsFacade.Instance.Reach("0_Tutorial_2_ScreenFirstLevelSetting");
            QuestionHolder.PrepareQuestion(EnumEvent.All);
			LoadManager.Instance.LoadSpritesByStage(StageDao.GetInst().Get(9999), true);
            LoadManager.Instance.LoadSpritesByStory(736);
            LoadManager.Instance.LoadSpritesByStory(737);
			ScreenManager.Instance.ShowScreen("ScreenOpening2");

            // Analytics use the choice plus one, so radio index 0 is reported as event suffix 1
            // with the name from GetLevelName(1).
            string levelName = new StudyWordFactory().GetLevelName(no + 1);
            string eventText = "EventFirstLevel_" + (no + 1);
            FirebaseAnalyticsWrapper101.EventCustom(eventText);
            FirebaseAnalyticsWrapper101.SetUserProperty("FirstLevel", levelName);
		});
	}
}
