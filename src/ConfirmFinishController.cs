/*
 * Asks whether to quit the app: Yes calls Application.Quit and No closes the dialog, and each logs
 * a Quit click. The two banner methods open external pages.
 */
using UnityEngine;

public class ConfirmFinishController : MonoBehaviour {
	public GameObject adsBtn;
	
	void Awake() {
		adsBtn.SetActive(false);
	}

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Click("Quit", "No");
	}
	
	public void PopUpCommonYesOff() {
		Application.Quit();
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Click("Quit", "Yes");
	}

	public void BannerEikomuso() {
		Application.OpenURL("http://m.onelink.me/3c297471");
	}

	public void BannerStamp() {
		Application.OpenURL("http://line.me/S/sticker/1026536");
	}
}
