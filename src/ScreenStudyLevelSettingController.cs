/*
 * Study level settings screen whose radio groups reset the stored word or grammar accuracy counter
 * to 0 on any change. The check buttons swap this screen for a check popup. BackButton runs a
 * one-shot static onClose if a caller set one, or otherwise returns to ScreenStudy.
 */
using UnityEngine;

public class ScreenStudyLevelSettingController : MonoBehaviour {
	public static System.Action onClose;

	public IxdaLixViewRadioGroup wordRadioGroup;
	public IxdaLixViewRadioGroup grammerRadioGroup;
	
	void Start () {
		wordRadioGroup.AddOnChangeListner(delegate (int no){
			GameFlagDao.GetInst().SetInt("PREF_KEY_WORD_ACCURACY_COUNT", 0);
		});

		grammerRadioGroup.AddOnChangeListner(delegate (int no){
			GameFlagDao.GetInst().SetInt("PREF_KEY_GRAMMER_ACCURACY_COUNT", 0);
		});
	}

	public void WordCheckBack(){
		ScreenManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.ShowPopUp("PopUpCheckWord");
	}

	public void GrammerCheckBack(){
		PopUpManager.Instance.ShowPopUp("PopUpCheckGrammer");
		ScreenManager.Instance.Dismiss(this.gameObject);
	}

	public void BackButton(){
		ScreenManager.Instance.Dismiss(this.gameObject);
		if(onClose != null){
			onClose();
			// Cleared after use because the field is static and would otherwise fire again on a
			// later visit.
			onClose = null;
		}else{
			ScreenManager.Instance.ShowScreen("ScreenStudy");
		}
	}
}
