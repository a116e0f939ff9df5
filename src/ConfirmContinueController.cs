/*
 * Offers a continue either by watching a video or by spending one chocolate. Both success paths
 * run onYes, close the dialog and call ChainHolder.DoContine. The static alreadyContinue flag is
 * shared by every instance and hides the video option after one successful video continue. When
 * chocolate is short, a lack-of-chocolate dialog is shown whose close callback reopens a fresh
 * continue dialog carrying the same onYes and onNo.
 */
using UnityEngine;

public class ConfirmContinueController : MonoBehaviour {
	public DelegateList.OnYes onYes;
	public DelegateList.OnNo onNo;
	public GameObject videoGroup;

	public static bool alreadyContinue = false;

	public void VideoButton() {
		videoGroup.SetActive(false);
		// Save is called before the video plays so that a failed video can Pop back to the saved
		// confirm state in VideoResult.
		SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
		SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo(VideoResult);
	}

	void Start() {
		if(alreadyContinue) {
			videoGroup.SetActive(false);
		}
	}

	void VideoResult(bool result) {
		if(result){
			videoGroup.SetActive(false);
			alreadyContinue = true;
			onYes();
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			ChainHolder.DoContine();
		}else{
			videoGroup.SetActive(true);
			SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
		}
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete("continue", result);
	}

	public void PopUpCommonNoOff() {
		onNo();
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
	
	public void PopUpCommonYesOff() {
		if(!UserInfoDao.GetInst().HasEnoughChocolate(1)){
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			GameObject obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true);
			obj.GetComponent<ConfirmLackOfChocolateController>().close = AfterConfirmLackOfChocolate;
			obj.GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("Continue");
		}else{
			onYes();
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			ChainHolder.DoContine();
			// The chocolate is consumed only after the continue has been carried out.
			UserInfoDao.GetInst().ConsumeChocolate(1, "Continue");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Continue", ChainHolder.IsDidContine().ToString(), -1);
		}
	}

	public void AfterConfirmLackOfChocolate() {
		// ポップアップをクリアする
		SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
		GameObject obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmContinue", true);
		obj.GetComponent<ConfirmContinueController>().onYes = onYes;
		obj.GetComponent<ConfirmContinueController>().onNo = onNo;
	}

}
