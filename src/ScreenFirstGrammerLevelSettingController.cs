/*
 * Tutorial step that, once the player picks a grammar level on the radio group, stores it, marks
 * level setting as done, records the tutorial reach event and reinitialises the screens.
 */
using UnityEngine;

public class ScreenFirstGrammerLevelSettingController : MonoBehaviour {
	public IxdaLixViewRadioGroup grammerRadioGroup;
	
	void Start () {
		grammerRadioGroup.AddOnChangeListner(delegate (int no){
			GameFlagDao.GetInst().SetInt("GrammerLevelSetting", no);
			GameFlagDao.GetInst().SetFlag("PRE_KEY_DONE_LEVELSETTING", true);
			AnalyticsFacade.Instance.Reach("0_Tutorial_2_ScreenFirstGrammerLevelSetting");
			ScreenInisializer.InitScreen();
		});
	}
}
