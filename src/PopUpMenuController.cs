/*
 * Drives the main menu popup, and each button opens a page, dialog, web view or sub-popup.
 * Sub-popups for notifications, sound, story and English settings are shown after a PopUpManager
 * Save, and their onClose calls Pop, so each Save is paired with a Pop when the child closes.
 * Start sets the backup button's visibility by build and platform and moves the shared half
 * blackout view. Close dismisses the menu and then refreshes the present display of a question
 * part if one is in the scene.
 */
using UnityEngine;

public class PopUpMenuController : MonoBehaviour, IClosable {

	/// <summary>
	/// The blackout view is owned by PopUpManager, and this field only holds it so Start can
	/// reposition it.
	/// </summary>
	GameObject partBlackOutHalf;
	
	public GameObject backupButton;

	void Start () {
		
		// The backup button is shown only on an Android build that is not the Amazon build.
		if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild) {
			backupButton.SetActive(false);	
		} else if (IxdaLixUtil.GetOs() == "android") {
			backupButton.SetActive(true);	
		} else {
			backupButton.SetActive(false);	
		}
		
		partBlackOutHalf = SingletonMonoBehaviour<PopUpManager>.Instance.blackOutHaftView;
		// Moves the half blackout view to local y 250 so it sits where this menu needs it.
		partBlackOutHalf.transform.SetLocalPositionY(250);
	}

	public void ButtonTerm() {
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://story-app.example/?p=615", this.gameObject, null);
	}

	public void ButtonSpeak() {
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuTTS", 1);
	}
		
	public void ButtonReview() {
		Application.OpenURL(MyConst.GetMarket());
	}

	public void ButtonHelp() {
		StudyLogic.OpenReccomendPage("englishstory_help", this.gameObject);
	}
	
	public void ButtonShop() {
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShop", 1, true);
	}
	
	
	public void ButtonSurvey() {
		
		// Any OS string other than "android" or "amazon" is labelled iOS in the survey form.
		string os = IxdaLixUtil.GetOs();
		if (os == "android") {
			os = "Android(Google+Play)";
		} else if (os == "amazon") {
			os = "Android(Amazon)";
		} else {
			os = "iOS";
		}

		// The device's OS text is URL-escaped because it can contain spaces and symbols. The build
		// version code is added as-is.
		Application.OpenURL("https://docs.google.com/forms/d/SURVEY_FORM_ID/viewform?entry.1986490942=" + os + "&entry.790551377=" + WWW.EscapeURL(SystemInfo.operatingSystem) + "&entry.83315550=" + EasyBundleInfoUtil.GetVersionCode());
	}
	
	public void ButtonNotification() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuNotification", 1, false).GetComponent<PopUpMenuNotificationController>().onClose = delegate() {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		};
	}
	
	public void ButtonSound() {

		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuSound", 1, false).GetComponent<PopUpMenuSoundController>().onClose = delegate() {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			// The sound popup's onClose also reapplies the performance setting after popping,
			// since the sound popup holds display options too.
			PerformanceManager.ChangeLowPerformance();
		};
	}
	

	public void ButtonStory() {

		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuStory", 1, false).GetComponent<PopUpMenuStoryController>().onClose = delegate() {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		};
	}

	public void ButtonEnglish() {

		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuEnglish", 1, false).GetComponent<PopUpMenuEnglishController>().onClose = delegate() {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		};
	}
	
	public void ButtonQuit() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFinish");
		// The finish confirmation is shown first, and FriendUtil.Login runs right after it.
		FriendUtil.Login();
	}
	
	
	public void ButtonBackUp() {
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuBackUp", 1, false);
	}

	
	
	public void Close() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);

		// The lookup uses the instance name Unity gives a clone of the PartQuestJapan prefab. When
		// no such object exists, dismissing is all that happens.
		GameObject partQuestJapanObj = GameObject.Find("PartQuestJapan(Clone)");
		if (partQuestJapanObj == null) {
			return;
		}
		PartQuestionJapanController partQuestionJapanController = partQuestJapanObj.GetComponent<PartQuestionJapanController>();
		if(partQuestionJapanController != null){
			partQuestionJapanController.UpdatePresent();
		}
	}
}
